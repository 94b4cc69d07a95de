// Stand-in for the outside DynamicDataDisplay chart library, written from GalriTec's calls: the
// mouse and axis navigation, and the two chart parts that only the program's own build of the
// library had, the A/B cursor slider and the cursor read-out. Nothing is drawn or dragged.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace Microsoft.Research.DynamicDataDisplay.Charts.Navigation
{
    public class MouseNavigation : IPlotterElement
    {
        public MouseNavigation()
        {
            LastViewList = new List<DataRect[]>();
        }

        /// <summary>
        /// The views to go back to, newest last.
        /// </summary>
        public List<DataRect[]> LastViewList { get; private set; }

        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }

    public class AxisNavigation : IPlotterElement
    {
        public AxisPlacement Placement { get; set; }

        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }

    /// <summary>
    /// Two cursors, A and B, over the plotter it is added to: vertical lines (IsVerticalShow) or
    /// horizontal ones. They stand at a third and two thirds of the plotter, and report their
    /// screen points once shown and when their direction changes.
    /// </summary>
    public class FilterSliderControl : DependencyObject, IPlotterElement
    {
        private Plotter plotter;
        private bool isVerticalShow = true;

        /// <summary>
        /// Gives the screen points of cursors A and B, a new array each time.
        /// </summary>
        public static event Action<Point[]> SliderPositionChangeEvent;

        public bool IsVerticalShow
        {
            get { return isVerticalShow; }
            set
            {
                isVerticalShow = value;
                ReportPosition();
            }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            this.plotter = plotter;
            ReportPosition();
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            this.plotter = null;
        }

        /// <summary>
        /// Reports after the caller's current work, as a dragged cursor would.
        /// </summary>
        private void ReportPosition()
        {
            if (plotter == null)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (plotter != null && SliderPositionChangeEvent != null)
                {
                    Size size = plotter.RenderSize;
                    SliderPositionChangeEvent(new Point[] { new Point(size.Width / 3, size.Height / 3), new Point(size.Width * 2 / 3, size.Height * 2 / 3) });
                }
            }));
        }
    }

    /// <summary>
    /// The read-out of each channel's value under the mouse, in the channel's colour.
    /// </summary>
    public class CursorGraphControl : IPlotterElement
    {
        public IList<Brush> ChannelColors { get; private set; }

        /// <summary>
        /// The texts shown for the X and the Y under the mouse; X is asked first.
        /// </summary>
        public Func<double, string> XTextMapping { get; set; }

        public Func<double, string> YTextMapping { get; set; }

        public void MyChannelInit(List<Brush> colors)
        {
            ChannelColors = colors;
        }

        public void ChangeColor(Brush[] colors)
        {
            ChannelColors = colors;
        }

        void IPlotterElement.OnPlotterAttached(Plotter plotter) { }

        void IPlotterElement.OnPlotterDetaching(Plotter plotter) { }
    }
}
