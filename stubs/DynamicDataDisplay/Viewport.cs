// Stand-in for the outside DynamicDataDisplay chart library, written from GalriTec's calls: the
// data rectangle a plotter shows, its viewport, and the conversion from screen to data points.
using System;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// A rectangle in data coordinates: X from XMin, Y from YMin up to YMax.
    /// </summary>
    public struct DataRect
    {
        public DataRect(double xMin, double yMin, double width, double height) : this()
        {
            XMin = xMin;
            YMin = yMin;
            Width = width;
            Height = height;
        }

        public double XMin { get; set; }

        public double YMin { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double YMax
        {
            get { return YMin + Height; }
        }

        public static bool operator ==(DataRect left, DataRect right)
        {
            return left.XMin == right.XMin && left.YMin == right.YMin && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(DataRect left, DataRect right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is DataRect && this == (DataRect)obj;
        }

        public override int GetHashCode()
        {
            return XMin.GetHashCode() ^ YMin.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
        }
    }

    public class ExtendedPropertyChangedEventArgs : EventArgs
    {
        public ExtendedPropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// What a plotter shows: its Visible rectangle, on the plotter's screen area.
    /// </summary>
    public class Viewport2D
    {
        public static readonly DependencyProperty UsesApproximateContentBoundsComparisonProperty =
            DependencyProperty.RegisterAttached("UsesApproximateContentBoundsComparison", typeof(bool), typeof(Viewport2D), new PropertyMetadata(true));

        private readonly Plotter2D plotter;
        private DataRect visible = new DataRect(0, 0, 1, 1);

        internal Viewport2D(Plotter2D plotter)
        {
            this.plotter = plotter;
        }

        /// <summary>
        /// Raised when Visible changes.
        /// </summary>
        public event EventHandler<ExtendedPropertyChangedEventArgs> PropertyChanged;

        public DataRect Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                {
                    return;
                }
                visible = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new ExtendedPropertyChangedEventArgs("Visible"));
                }
            }
        }

        public CoordinateTransform Transform
        {
            get { return new CoordinateTransform(visible, new Rect(plotter.ScreenSize)); }
        }

        /// <summary>
        /// Kept only: this stand-in compares no content bounds.
        /// </summary>
        public bool UseApproximateContentBoundsComparison { get; set; } = true;

        public static void SetUsesApproximateContentBoundsComparison(DependencyObject obj, bool value)
        {
            obj.SetValue(UsesApproximateContentBoundsComparisonProperty, value);
        }
    }

    /// <summary>
    /// Maps a screen area (Y down) onto a data rectangle (Y up).
    /// </summary>
    public class CoordinateTransform
    {
        private readonly DataRect visible;
        private readonly Rect screen;

        internal CoordinateTransform(DataRect visible, Rect screen)
        {
            this.visible = visible;
            this.screen = screen;
        }

        internal Point ToViewport(Point screenPoint)
        {
            return new Point(
                visible.XMin + (screenPoint.X - screen.Left) / screen.Width * visible.Width,
                visible.YMin + (screen.Bottom - screenPoint.Y) / screen.Height * visible.Height);
        }
    }

    public static class CoordinateTransformExtensions
    {
        public static Point ScreenToViewport(this Point screenPoint, CoordinateTransform transform)
        {
            return transform.ToViewport(screenPoint);
        }
    }
}
