using GalriTec.View.DockPage;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// 编辑值的多重值绑定
    /// </summary>
    public class EditValueBgMulitConverter : IMultiValueConverter
    {
        /// <summary>
        /// 设置datagridview的背景色
        /// </summary>
        public object Convert(object[] value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Falls back to the Colors.Transparent Color value, not a brush. This happens when the
            // row view is missing, column 3 is not an EditParameterValue, or no values are
            // supplied.
            try
            {
                DataRowView drv = value[0] as DataRowView;
                if (drv == null) return System.Windows.Media.Colors.Transparent;//新增一行时，会进入，防止空指针
                var d = drv.Row[3] as EditParameterValue;
                return d.EditBackground;
            }
            catch (Exception)
            {
                return System.Windows.Media.Colors.Transparent;
            }
        }

        public object[] ConvertBack(object value, Type[] TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
