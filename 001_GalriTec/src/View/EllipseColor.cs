using System.Windows.Media;

namespace GalriTec.View
{
    /// <summary>
    /// 状态栏指示灯的填充颜色
    /// </summary>
    public class EllipseColor
    {
        /// <summary>
        /// Setting it raises no change notice to bindings.
        /// </summary>
        public SolidColorBrush FillColor { get; set; }
    }
}
