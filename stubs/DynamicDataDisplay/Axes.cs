// Stand-in for the outside DynamicDataDisplay chart library, written from GalriTec's calls: the
// vertical axes, which keep their placement, colours and visibility; nothing is drawn.
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public enum AxisPlacement
    {
        Left,
        Right
    }

    public class VerticalAxis : Control, IPlotterElement
    {
        public VerticalAxis()
        {
            AxisControl = new AxisControl();
        }

        public AxisPlacement Placement { get; set; }

        public AxisControl AxisControl { get; private set; }

        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }

    /// <summary>
    /// The drawing parts of an axis: TicksPath holds the tick marks' stroke.
    /// </summary>
    public class AxisControl
    {
        public AxisControl()
        {
            TicksPath = new Path();
        }

        public Path TicksPath { get; private set; }
    }
}
