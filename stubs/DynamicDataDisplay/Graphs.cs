// Stand-in for the outside DynamicDataDisplay chart library, written from GalriTec's calls: data
// sources, line and marker graphs, and the helpers that add them. The graphs keep their data and
// colours; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
        /// <summary>
        /// Raised when the points have changed.
        /// </summary>
        event EventHandler DataChanged;

        IEnumerable<Point> GetPoints();
    }

    /// <summary>
    /// Points taken from a collection of any type through the XY mapping; the collection is read
    /// as it is at each use.
    /// </summary>
    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> data;
        private Func<T, Point> xyMapping;

        public EnumerableDataSource(IEnumerable<T> data)
        {
            this.data = data;
        }

        public event EventHandler DataChanged;

        public void SetXYMapping(Func<T, Point> mapping)
        {
            xyMapping = mapping;
        }

        public IEnumerable<Point> GetPoints()
        {
            return data.Select(xyMapping);
        }

        public void RaiseDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged(this, EventArgs.Empty);
            }
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    public abstract class ShapeElementPointMarker
    {
        public double Size { get; set; }

        public Brush Brush { get; set; }

        public Brush Fill { get; set; }
    }

    public class CircleElementPointMarker : ShapeElementPointMarker
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// The legend entry of a graph.
    /// </summary>
    public abstract class Description : FrameworkElement
    {
    }

    public class PenDescription : Description
    {
        public string DescriptionString { get; set; }
    }

    public class LineGraph : DependencyObject, IPlotterElement
    {
        public IPointDataSource DataSource { get; set; }

        public Brush Stroke { get; set; }

        public Description Description { get; set; }

        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }

    /// <summary>
    /// Marks each point of its data source; with no data source it marks nothing.
    /// </summary>
    public class ElementMarkerPointsGraph : DependencyObject, IPlotterElement
    {
        public IPointDataSource DataSource { get; set; }

        public ShapeElementPointMarker Marker { get; set; }

        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }

    public class LineAndMarker<T>
    {
        public LineGraph LineGraph { get; set; }

        public T MarkerGraph { get; set; }
    }

    public static class Plotter2DExtensions
    {
        /// <summary>
        /// Adds a line through the source's points, drawn with the pen, and the markers of those
        /// points, to the plotter.
        /// </summary>
        public static LineAndMarker<ElementMarkerPointsGraph> AddLineGraph(this Plotter2D plotter, IPointDataSource pointSource, Pen linePen, ShapeElementPointMarker marker, Description description)
        {
            LineAndMarker<ElementMarkerPointsGraph> result = new LineAndMarker<ElementMarkerPointsGraph>
            {
                LineGraph = new LineGraph { DataSource = pointSource, Stroke = linePen.Brush, Description = description },
                MarkerGraph = new ElementMarkerPointsGraph { DataSource = pointSource, Marker = marker }
            };
            plotter.Children.Add(result.LineGraph);
            plotter.Children.Add(result.MarkerGraph);
            return result;
        }
    }

    public static class IListExtensions
    {
        public static void AddMany<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                list.Add(item);
            }
        }
    }
}
