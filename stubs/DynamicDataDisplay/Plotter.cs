// Stand-in for the outside DynamicDataDisplay chart library, written from GalriTec's calls. The
// library is a chart renderer; this stand-in draws nothing. It keeps what the program sets and
// reads back: the plotters' children, their visible rectangles and viewports, and converts
// screen points to data points.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts")]

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// A part of a chart: a graph, an axis, a navigation, or an inner plotter.
    /// </summary>
    public interface IPlotterElement
    {
        void OnPlotterAttached(Plotter plotter);

        void OnPlotterDetaching(Plotter plotter);
    }

    /// <summary>
    /// Tells each element when it is added to or removed from its plotter.
    /// </summary>
    public class PlotterChildrenCollection : Collection<IPlotterElement>
    {
        private readonly Plotter plotter;

        internal PlotterChildrenCollection(Plotter plotter)
        {
            this.plotter = plotter;
        }

        protected override void InsertItem(int index, IPlotterElement item)
        {
            base.InsertItem(index, item);
            item.OnPlotterAttached(plotter);
        }

        protected override void RemoveItem(int index)
        {
            this[index].OnPlotterDetaching(plotter);
            base.RemoveItem(index);
        }
    }

    [ContentProperty("Children")]
    public abstract class Plotter : Control
    {
        protected Plotter()
        {
            Children = new PlotterChildrenCollection(this);
        }

        public PlotterChildrenCollection Children { get; private set; }

        /// <summary>
        /// Nothing is drawn; the transparent area lets the plotter take the mouse, e.g. for its
        /// context menu.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        }
    }

    public abstract class Plotter2D : Plotter
    {
        protected Plotter2D()
        {
            Viewport = new Viewport2D(this);
        }

        public Viewport2D Viewport { get; private set; }

        public DataRect Visible
        {
            get { return Viewport.Visible; }
            set { Viewport.Visible = value; }
        }

        public CoordinateTransform Transform
        {
            get { return Viewport.Transform; }
        }

        /// <summary>
        /// The screen area the viewport is shown on.
        /// </summary>
        internal virtual Size ScreenSize
        {
            get { return RenderSize; }
        }

        /// <summary>
        /// Shows all points of this plotter's line graphs; with no points the view stays.
        /// </summary>
        public void FitToView()
        {
            List<Point> points = Children.OfType<LineGraph>()
                .Where(graph => graph.DataSource != null)
                .SelectMany(graph => graph.DataSource.GetPoints())
                .ToList();
            if (points.Count == 0)
            {
                return;
            }
            double xMin = points.Min(point => point.X);
            double yMin = points.Min(point => point.Y);
            Visible = new DataRect(xMin, yMin, points.Max(point => point.X) - xMin, points.Max(point => point.Y) - yMin);
        }
    }

    public class ChartPlotter : Plotter2D
    {
        public ChartPlotter()
        {
            MouseNavigation = new MouseNavigation();
            MainVerticalAxis = new VerticalAxis { Placement = AxisPlacement.Left };
            Children.Add(MouseNavigation);
        }

        public MouseNavigation MouseNavigation { get; private set; }

        /// <summary>
        /// The vertical axis of the plotter's own viewport.
        /// </summary>
        public VerticalAxis MainVerticalAxis { get; private set; }

        public Visibility MainVerticalAxisVisibility
        {
            get { return MainVerticalAxis.Visibility; }
            set { MainVerticalAxis.Visibility = value; }
        }
    }

    /// <summary>
    /// A plotter laid over the plotter it is added to, with its own viewport (its own Y axis).
    /// </summary>
    public class InjectedPlotter : Plotter2D, IPlotterElement
    {
        private Plotter hostPlotter;

        internal override Size ScreenSize
        {
            get { return hostPlotter != null ? hostPlotter.RenderSize : RenderSize; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            hostPlotter = plotter;
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            hostPlotter = null;
        }
    }

    public class HorizontalAxisTitle : ContentControl, IPlotterElement
    {
        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }
}
