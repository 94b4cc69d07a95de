using System.Collections.Generic;
using System.Windows;

namespace GalriTec.View.MyChartControl.ChartToolControl
{
    /// <summary>
    /// 查找结果：Index 为左侧采样点的下标，Index + 1 为右侧采样点
    /// </summary>
    public struct SearchResult1d
    {
        public static readonly SearchResult1d Empty = new SearchResult1d(-1);

        public SearchResult1d(int index)
        {
            Index = index;
        }

        public int Index { get; }

        public bool IsEmpty
        {
            get { return Index < 0; }
        }
    }

    /// <summary>
    /// 在按 X 升序排列的采样点中查找包含某个 X 的相邻两点
    /// </summary>
    public class SortedXSearcher1d
    {
        private readonly IList<Point> points;

        public SortedXSearcher1d(IList<Point> points)
        {
            this.points = points;
        }

        /// <summary>
        /// Returns the index i with points[i].X &lt;= x &lt;= points[i + 1].X, or Empty when x lies
        /// outside the points. The cursor read-out passes Empty as the previous result.
        /// </summary>
        public SearchResult1d SearchXBetween(double x, SearchResult1d result)
        {
            int count = points.Count;
            if (count < 2 || x < points[0].X || x > points[count - 1].X)
            {
                return SearchResult1d.Empty;
            }
            int low = 0;
            int high = count - 2;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (points[middle + 1].X < x)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            return new SearchResult1d(low);
        }
    }
}
