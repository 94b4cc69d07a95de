using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Runtime.InteropServices;
using GalriTec.InitConfiguration.FileHandle;
using GalriTec.View.MyChartControl.ChartToolControl;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
namespace GalriTec.View.MyChartControl
{
    /// <summary>
    /// ScopeChartControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScopeChartControl : System.Windows.Controls.UserControl
    {
        public List<Point>[] pointRes;
        /// <summary>
        /// 主界面点绘制图的委托事件，用于数据超限和断开链接停止绘图
        /// </summary>
        public delegate void StopDrawLine(bool isDataOutRange);
        /// <summary>
        /// The event is static, so it is shared by every instance of this control.
        /// </summary>
        public static event StopDrawLine StopDrawLineEvent;
        /// <summary>
        /// 主界面点绘制图的委托事件,用于重新申请电脑缓存
        /// </summary>
        public delegate void StartRefreshMode();
        public static event StartRefreshMode StartRefreshModeEvent;
        private EnumerableDataSource<Point>[] LinePointSources;//绘图的点数据
        private List<Point>[] resPoolListArray;//公共内存池
        private LineAndMarker<ElementMarkerPointsGraph>[] MarkLineSources;//线性图形
        private LineGraph[] lineGraphArray;
        private List<double>[] yAxisMinMax;//每个轴的实时参数
        public List<int> lineInPanelPosition;
        private List<int> deciamlPlace;//小数点位数
        private bool isOnlyTrigger;
        private bool isTriggerMode;
        private bool IsLineRun;
        private double InitXMin;
        private double DynamicXMinView;
        private double currentXValue;
        private double XAxisRange  = 100;
        private double XMaxAxisFitView = 100;
        private ElementStrBinding backViewStrBind=new ElementStrBinding();
        private List<DataRect[]> backPlotterView = new List<DataRect[]>();
        public int pointNum;//最大PC缓存点数
        /// <summary>
        /// This is the point limit for one visible line; AddNewPointData stops the capture one
        /// point before it.
        /// </summary>
        private int maxPointNum = 100000;//绘图整体点数
        private List<double> timeList=new List<double>();
        private Brush[] allAxisColors;
        private int pageCount = 1;
        private List<bool> isFixedInterval=new List<bool>();
        private int MainPanelPosition = -1;//在2维图形化中有没有轴位置
        /// <summary>
        /// This is indexed by panel position, filled by ChangeIntervalValue, and read by LineUpdate
        /// on page turns in fixed mode.
        /// </summary>
        private DataRect[] intervalDr=new DataRect[4];//记录定值模式下的Rect数据
        private List<int> linePosSlider=new List<int>();
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
         public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);
        /// <summary>
        /// 主界面用坐标轴显示波形图的委托事件,用于同步联动示波器曲线
        /// </summary>
        public delegate void CursorChangeToPage(double[] abTime, DataRect visible,List<Nullable<double>[]> abVertHorizValue);
        public static event CursorChangeToPage CursorChangeToPageEvent;
        /// <summary>
        /// 主界面点绘制图的委托事件,用于截图自由坐标轴的截图
        /// </summary>
        public delegate void ScreenShootToClipboard();
        public static event ScreenShootToClipboard ScreenShootToClipboardEvent;
        public Brush[] AllAxisColors
        {
            get
            {
                return allAxisColors;
            }
            set
            {
                allAxisColors = value;
                ChangeAllAxisColor();
            }
        }
        private List<string> lineNames;
        public List<string> LineNames
        {
            get
            {
                return lineNames;
            }
            set
            {
                lineNames = value;
            }
        }
        public ScopeChartControl()
        {
            InitializeComponent();
            ScopeChartShowInit();
            BandingCustomScale();
            // The event is static, so this subscription keeps the instance referenced until
            // UnBindingHandler removes it.
            FilterSliderControl.SliderPositionChangeEvent += MyFilterSlider_SliderPositionChangeEvent;
            backViewStrBind.TextStr = (string)TryFindResource("BackViewLang") + "(0)";
            backViewItem.DataContext = backViewStrBind;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Restores the default mouse navigation and drops the cursor slider, so a reloaded
            // control starts in the normal mode.
            if (plotter.Children.Contains(myFilterSlider)){
                 plotter.Children.Remove(myFilterSlider);
            }
            if (!plotter.Children.Contains(plotter.MouseNavigation))
            {
                plotter.Children.Add(plotter.MouseNavigation);
            }
        }
        /// <summary>
        /// 图表初始化：四个轴的默认颜色（OscilloscopePage 随后换成保存的通道颜色），游标读数的格式，
        /// X 轴的初始范围
        /// </summary>
        private void ScopeChartShowInit()
        {
            allAxisColors = new Brush[] { Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.DarkOrange };
            ChangeAllAxisColor();
            // The cursor shows X with two decimals and, for each line, its value at that X.
            cursorCoordinateGraph.XTextMapping = ChangeFullXValue;
            cursorCoordinateGraph.YTextMapping = ChangeFullYValue;
            ChangeXAxisRange(XAxisRange);
        }
        public void UnBindingHandler()
        {
            FilterSliderControl.SliderPositionChangeEvent -= MyFilterSlider_SliderPositionChangeEvent;
        }
        private string LableAxisHandle(double tick)
        {
            // The value is formatted with three decimals, then trailing zeros are stripped: 1.500
            // becomes 1.5 and 1.230 becomes 1.23. 2.000 becomes 2, because the last step drops the
            // final zero and the separator together.
            string temp = tick.ToString("F3");
            if (temp[temp.Length-1] == '0')
            {
                temp = temp.Remove(temp.Length - 1);
                if (temp[temp.Length - 1] == '0')
                {
                    temp = temp.Remove(temp.Length - 1);
                }
                if (temp[temp.Length - 1] == '0')
                {
                    temp = temp.Remove(temp.Length - 1);
                    temp = temp.Remove(temp.Length - 1);
                }
            }
            return temp;
        }
        /// <summary>
         /// 初始化曲线
         /// </summary>
         /// <param name="linePosition">线位置</param>
         /// <param name="lineNames">线名称</param>
         /// <returns></returns>
        public bool PanelLineInit(List<int> linePosition, List<string> lineNames, List<bool> interval,double xAxisMin, double xAxisMax,bool isAutoStop,bool isTrigger,List<int> deplace)
        {
            bool isSucceed;
            try
            {
                // SourceClear still reads the previous lineInPanelPosition to find which plotter
                // holds each old graph, so it must run before lineInPanelPosition is replaced
                // below.
                SourceClear();
                pageCount = 1;
                LineNames = lineNames;
                InitXMin = DynamicXMinView = xAxisMin;
                XAxisRange = XMaxAxisFitView = xAxisMax - xAxisMin;
                isFixedInterval = interval;
                deciamlPlace = deplace;
                
                int pointResCount = 0;
                isOnlyTrigger = isAutoStop;
                isTriggerMode = isTrigger;
                // ChangeXAxisRange overwrites XAxisRange and XMaxAxisFitView with xAxisMax itself.
                // It also shows X from 0 to xAxisMax on all four plotters, keeping each plotter's
                // Y range.
                ChangeXAxisRange(xAxisMax);
                if (linePosition.Contains(1))
                {
                    pointResCount = linePosition.Count;
                    // MainPanelPosition is the line index drawn on the main plotter, or -1 when
                    // none is. LineUpdate then moves the main plotter's X on its own.
                    MainPanelPosition = linePosition.IndexOf(1);
                }
                else 
                {
                    pointResCount = linePosition.Count + 1;
                    MainPanelPosition = -1;
                }
                lineInPanelPosition = linePosition;
                PanelResPropertyInit(linePosition.Count, pointResCount,true);
                CreateLineBindingRes(linePosition);
                IsLineRun = true;
                plotter.MouseNavigation.LastViewList.Clear();
                isSucceed = true;
            }
            catch (Exception ex)
            {
                isSucceed = false;
            }
            return isSucceed;
        }
        private void PanelResPropertyInit(int lineResCount, int panelCount, bool poolInit)
        {
            if (poolInit)
            {
                resPoolListArray = new List<Point>[lineResCount];
            }
            pointRes = new List<Point>[lineResCount];
            LinePointSources = new EnumerableDataSource<Point>[lineResCount];
            MarkLineSources = new LineAndMarker<ElementMarkerPointsGraph>[lineResCount];
            lineGraphArray = new LineGraph[lineResCount];
            yAxisMinMax = new List<double>[lineResCount];
            for (int i = 0; i < lineResCount; i++)
            {
                // Pass false to keep the existing pool, which may be null.
                if(poolInit){
                    resPoolListArray[i] = new List<Point>();
                }
                pointRes[i] = new List<Point>();
                // The graph is drawn from pointRes[i] through this source. Code that changes the
                // list raises DataChanged afterwards.
                LinePointSources[i] = new EnumerableDataSource<Point>(pointRes[i]);
                LinePointSources[i].SetXYMapping(point => point);
                MarkLineSources[i] = new LineAndMarker<ElementMarkerPointsGraph>();
                yAxisMinMax[i]=new List<double>();
                // yAxisMinMax[i] holds two entries, [0] the minimum and [1] the maximum, both
                // starting at 0.
                yAxisMinMax[i].Add(0);
                yAxisMinMax[i].Add(0);
            }
        }
        private void SourceClear()
        {
            if (MarkLineSources != null)
            {
                for (int i = 0; i < MarkLineSources.Length; i++)
                {
                    //插件移除线图形
                    int panelPos=lineInPanelPosition[i];
                    switch (panelPos)
                    {
                        case 0:
                            // Graphs removed by the axis show/hide methods are not children any
                            // more and are skipped here.
                            if (plotterL.Children.Contains(MarkLineSources[i].MarkerGraph) &
                                plotterL.Children.Contains(MarkLineSources[i].LineGraph))
                            {
                                plotterL.Children.Remove(MarkLineSources[i].MarkerGraph);
                                plotterL.Children.Remove(MarkLineSources[i].LineGraph);
                            }
                            break;
                        case 1:
                            if (plotter.Children.Contains(MarkLineSources[i].MarkerGraph) &
                                plotter.Children.Contains(MarkLineSources[i].LineGraph))
                            {
                                plotter.Children.Remove(MarkLineSources[i].MarkerGraph);
                                plotter.Children.Remove(MarkLineSources[i].LineGraph);
                            }
                            break;
                        case 2:
                            if (plotterR1.Children.Contains(MarkLineSources[i].MarkerGraph) &
                                plotterR1.Children.Contains(MarkLineSources[i].LineGraph))
                            {
                                plotterR1.Children.Remove(MarkLineSources[i].MarkerGraph);
                                plotterR1.Children.Remove(MarkLineSources[i].LineGraph);
                            }
                            break;
                        case 3:
                            if (plotterR2.Children.Contains(MarkLineSources[i].MarkerGraph) &
                                plotterR2.Children.Contains(MarkLineSources[i].LineGraph))
                            {
                                plotterR2.Children.Remove(MarkLineSources[i].MarkerGraph);
                                plotterR2.Children.Remove(MarkLineSources[i].LineGraph);
                            }
                            break;
                    }
                }
            }            
            lineGraphArray = null;            
            LinePointSources = null;
            pointRes = null;
            lineGraphArray = null;
            yAxisMinMax = null;
            MarkLineSources = null;
            lineInPanelPosition = null;
            deciamlPlace = null;
            MainPanelPosition = -1;
            timeList.Clear();
            // A new list is used so the list object handed to PanelLineInit is left untouched.
            isFixedInterval = new List<bool>();
        }
        private void CreateLineBindingRes(List<int> linePosition)
        {
            List<Brush> selectColors = new List<Brush>();
            plotterL.Viewport.UseApproximateContentBoundsComparison = false;
            plotter.Viewport.UseApproximateContentBoundsComparison = false;
            plotterR1.Viewport.UseApproximateContentBoundsComparison = false;
            plotterR2.Viewport.UseApproximateContentBoundsComparison = false;

            for (int i = 0; i < linePosition.Count; i++)
            {
                int pos = linePosition[i];
                var pen = new PenDescription
                {
                    Visibility=Visibility.Collapsed,
                    DescriptionString = LineNames[i]
                };
                // AllAxisColors is indexed by panel position 0..3 and needs four entries.
                // LineNames is indexed by line.
                switch (pos)
                {
                    case 0:
                        //线链接到插件表上
                        MarkLineSources[i] = plotterL.AddLineGraph(
                                LinePointSources[i], new Pen(AllAxisColors[pos], 1.3),
                                new CircleElementPointMarker{ Size = 3.0, Brush = Brushes.Red, Fill = Brushes.Orange },
                                pen);
                        MarkLineSources[i].MarkerGraph.DataSource = null;
                        selectColors.Add(AllAxisColors[pos]);
                        break;
                    case 1:
                        MarkLineSources[i] = plotter.AddLineGraph(
                               LinePointSources[i], new Pen(AllAxisColors[pos], 1.3),
                               new CircleElementPointMarker { Size = 3.0, Brush = Brushes.Red, Fill = Brushes.Orange },
                               pen);
                        MarkLineSources[i].MarkerGraph.DataSource = null;
                        selectColors.Add(AllAxisColors[pos]);
                        break;
                    case 2:
                        MarkLineSources[i] = plotterR1.AddLineGraph(
                                LinePointSources[i], new Pen(AllAxisColors[pos], 1.3),
                                new CircleElementPointMarker { Size = 3.0, Brush = Brushes.Red, Fill = Brushes.Orange },
                                pen);
                        MarkLineSources[i].MarkerGraph.DataSource = null;
                        selectColors.Add(AllAxisColors[pos]);
                        break;
                    case 3:
                        MarkLineSources[i] = plotterR2.AddLineGraph(
                                LinePointSources[i], new Pen(AllAxisColors[pos], 1.3),
                                new CircleElementPointMarker { Size = 3.0, Brush = Brushes.Red, Fill = Brushes.Orange },
                                pen);
                        MarkLineSources[i].MarkerGraph.DataSource = null;
                        selectColors.Add(AllAxisColors[pos]);
                        break;
                }
                
                // Markers stay hidden until SamPointShowHandle(true) attaches the line's source to
                // them.
                MarkLineSources[i].MarkerGraph.DataSource = null;
                Viewport2D.SetUsesApproximateContentBoundsComparison(MarkLineSources[i].LineGraph, false);
                Viewport2D.SetUsesApproximateContentBoundsComparison(MarkLineSources[i].MarkerGraph, false);
            }
            // Colors are passed in line order, matching the line indices used elsewhere.
            cursorCoordinateGraph.MyChannelInit(selectColors.ToList());
        }
        /// <summary>
        /// 改变X轴的范围
        /// </summary>
        public void ChangeXAxisRange(double xAxisMax)
        {
            XAxisRange = xAxisMax;
            double yMin = plotter.Viewport.Visible.YMin;
            XMaxAxisFitView = xAxisMax;
            plotterL.Visible= new DataRect(0, plotterL.Visible.YMin, xAxisMax, plotterL.Visible.Height);
            plotter.Visible = new DataRect(0, plotter.Visible.YMin, xAxisMax, plotter.Visible.Height);
            plotterR1.Visible= new DataRect(0, plotterR1.Visible.YMin, xAxisMax, plotterR1.Visible.Height);
            plotterR2.Visible= new DataRect(0, plotterR2.Visible.YMin, xAxisMax, plotterR2.Visible.Height);
        }
        //------------------------------------绘制------------------------
        public void Stop()
        {

            try
            {
                // Clearing IsLineRun enables the X clamping in the viewport handlers and the
                // actions that run only while stopped.
                IsLineRun = false;
                if (resPoolListArray != null && LinePointSources != null)
                {
                    for (int i = 0; i < resPoolListArray.Length; i++)
                    {
                        // Earlier pages from the pool go back in front of the visible tail, so the
                        // stopped view holds the whole capture.
                        pointRes[i].InsertRange(0, resPoolListArray[i]);
                    }
                    timeList.Clear();
                    foreach (var point in pointRes[0])
                    {
                        timeList.Add(point.X);
                    }
                    // With the pool null, later Stop calls skip the merge. PanelLineInit allocates
                    // a new pool.
                    resPoolListArray = null;
                }
            }
            catch (Exception ex)
            {
            }
        }
        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes removes as many pages as possible from the process
                // working set. This runs after a full collection so freed memory is trimmed too.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
        public void AddNewPointData(List<List<Point>> newPointData)
        {
            // Dispatcher.Invoke runs the whole batch on the UI thread and blocks the calling
            // thread until it is done. Each inner list is one sample with one point per line, in
            // line order, so it must not be longer than pointRes.
            Dispatcher.Invoke(new Action(() =>
            {
                for (int i = 0; i < newPointData.Count; i++)
                {
                    var curNewPointData = newPointData[i];
                    for (int j = 0; j < curNewPointData.Count; j++)
                    {
                        pointRes[j].Add(curNewPointData[j]);
                        LinePointSources[j].RaiseDataChanged();
                    }
                    LineUpdate(curNewPointData);
                    //达到最大值触发模式下，终止数据采集
                    if (pointRes[0].Count == pointNum && isTriggerMode)
                    {
                        if (isOnlyTrigger)
                        {
                            isOnlyTrigger = false;
                            Stop();
                            if (StopDrawLineEvent != null)
                            {
                                StopDrawLineEvent(false);
                            }
                            return;
                        }
                        else
                        {
                            if (StartRefreshModeEvent != null)
                            {
                                StartRefreshModeEvent();
                            }
                        }
                    }
                    //达到PC端申请的最大缓存数，将数据传送公共数据池
                    if (pointRes[0].Count == pointNum + 1)
                    {
                        for (int j = 0; j < LinePointSources.Length; j++)
                        {
                            List<Point> temp = pointRes[j].ToList();
                            temp.RemoveAt(pointNum);
                            resPoolListArray[j].AddRange(temp);
                            pointRes[j].RemoveRange(0, pointNum);
                            LinePointSources[j].RaiseDataChanged();
                            timeList.Clear();
                        }
                    }
                    // Pooling keeps a line at most pointNum + 1 points long. This limit of 99999
                    // points is therefore reached only when pointNum is at least 99998. It stops
                    // the capture and reports true to StopDrawLineEvent, and the return skips any
                    // remaining samples in the batch.
                    if (pointRes[0].Count + 1 >= maxPointNum)
                    {
                        Stop();
                        if (StopDrawLineEvent != null)
                        {
                            StopDrawLineEvent(true);
                        }
                        return;
                    }
                }
            }));
        }
        private void LineUpdate(List<Point> newPointData)
        {
            try
            {                
                DataRect[] oldVisible = new DataRect[] { plotterL.Visible, plotter.Visible, plotterR1.Visible, plotterR2.Visible };
                timeList.Add(newPointData[0].X);
                bool isPageModel=false;//判断是否有翻页
                DataRect visibleRanges=new DataRect();
                // A page turn happens only when the newest X equals XAxisRange * pageCount
                // exactly, so sample X values must land exactly on page boundaries. With
                // XAxisRange = 100 the window moves to 100..200 at X = 100 and to 200..300 at X =
                // 200.
                if (newPointData[0].X == XAxisRange * pageCount)
                {
                    XMaxAxisFitView = newPointData[0].X + XAxisRange*pageCount;
                    DynamicXMinView = newPointData[0].X;
                    isPageModel = true;
                    pageCount++;
                }
                for (int i = 0; i < newPointData.Count; i++)
                {
                    DataRect perVisible=new DataRect();//单个轴的Rect
                    perVisible.XMin = DynamicXMinView;
                    perVisible.Width = XAxisRange;//固定范围
                    //自动模式
                    if (!isFixedInterval[i])
                    {
                        double tempYMin = yAxisMinMax[i][0];//刷新前的轴大小值
                        double tempYMax = yAxisMinMax[i][1];
                        // A single entry in timeList means this is the first sample since start or
                        // since the last pool flush. The auto range then restarts at this point
                        // with zero height. A signal that never changes keeps YLen at 0.
                        if (timeList.Count == 1)
                        {
                            yAxisMinMax[i][0] = yAxisMinMax[i][1] = newPointData[i].Y;
                        }
                        else
                        {
                            if (newPointData[i].Y > tempYMax)
                            {
                                yAxisMinMax[i][1] = newPointData[i].Y;
                            }
                            else if (newPointData[i].Y < tempYMin)
                            {
                                yAxisMinMax[i][0] = newPointData[i].Y;
                            }
                        }
                        double YLen = yAxisMinMax[i][1] - yAxisMinMax[i][0];
                        perVisible.YMin = yAxisMinMax[i][0];
                        perVisible.Height = YLen;
                        // Each line writes its own panel's viewport. If two lines share a panel,
                        // the later line's range wins.
                        switch (lineInPanelPosition[i])
                        {
                            case 0:
                                plotterL.Viewport.Visible = perVisible;
                                break;
                            case 1:
                                plotter.Viewport.Visible = perVisible;
                                break;
                            case 2:
                                plotterR1.Viewport.Visible = perVisible;
                                break;
                            case 3:
                                plotterR2.Viewport.Visible = perVisible;
                                break;
                        }
                        //刷新轴采用最后一条曲线显示的范围
                        visibleRanges = perVisible;
                    }
                    else//定值模式
                    {
                        // Fixed mode leaves the viewport alone until a page turn. It then applies
                        // the Y window that ChangeIntervalValue stored for this panel. If that was
                        // never called, intervalDr still holds its default value.
                        switch (lineInPanelPosition[i])
                        {
                            case 0:
                                if (isPageModel)
                                {
                                    perVisible.YMin = intervalDr[0].YMin;
                                    perVisible.Height = intervalDr[0].Height;
                                    plotterL.Viewport.Visible = perVisible;
                                }                                
                                break;
                            case 1:
                                if (isPageModel)
                                {
                                    perVisible.YMin = intervalDr[1].YMin;
                                    perVisible.Height = intervalDr[1].Height;
                                    plotter.Viewport.Visible = perVisible;
                                }
                                
                                break;
                            case 2:
                                if (isPageModel)
                                {
                                    perVisible.YMin = intervalDr[2].YMin;
                                    perVisible.Height = intervalDr[2].Height;
                                    plotterR1.Viewport.Visible = perVisible;
                                }
                                
                                break;
                            case 3:
                                if (isPageModel)
                                {
                                    perVisible.YMin = intervalDr[3].YMin;
                                    perVisible.Height = intervalDr[3].Height;
                                    plotterR2.Viewport.Visible = perVisible;
                                }
                                
                                break;
                        }
                        visibleRanges=perVisible;
                    }
                }
                // No line lives on the main plotter, so it follows only the last line's X window
                // and keeps its own Y. It is assigned only when the rect differs, to avoid a
                // needless viewport change.
                if (MainPanelPosition == -1)
                {
                    DataRect tempPlotter = new DataRect(visibleRanges.XMin, plotter.Visible.YMin, visibleRanges.Width, plotter.Visible.Height);
                    if (oldVisible[1] != tempPlotter)
                    {
                        plotter.Visible = tempPlotter;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void UnBandingCustomScale()
        {
            plotter.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            plotterL.Viewport.PropertyChanged -= LeftViewport_PropertyChanged;
            plotterR1.Viewport.PropertyChanged -= Right1Viewport_PropertyChanged;
            plotterR2.Viewport.PropertyChanged -= Right2Viewport_PropertyChanged;
        }
        private void BandingCustomScale()
        {
            plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
            plotterL.Viewport.PropertyChanged += LeftViewport_PropertyChanged;
            plotterR1.Viewport.PropertyChanged += Right1Viewport_PropertyChanged;
            plotterR2.Viewport.PropertyChanged += Right2Viewport_PropertyChanged;
        }
        private void LeftViewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            if (!IsLineRun)
            {
                if (lineInPanelPosition != null)
                {
                    // Setting Visible here raises this handler again, which then finds XMin at 0
                    // and stops.
                    if (plotterL.Viewport.Visible.XMin < 0)
                    {
                        DataRect temp = plotterL.Viewport.Visible;
                        temp.XMin = 0;
                        plotterL.Viewport.Visible = temp;
                    }
                }
            }
        }
        private void Right1Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            if (!IsLineRun)
            {
                if (lineInPanelPosition != null)
                {
                    if (plotterR1.Viewport.Visible.XMin < 0)
                    {
                        DataRect temp = plotterR1.Viewport.Visible;
                        temp.XMin = 0;
                        plotterR1.Viewport.Visible = temp;
                    }
                }
            }
        }
        private void Right2Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            if (!IsLineRun)
            {
                if (lineInPanelPosition != null)
                {
                    if (plotterR2.Viewport.Visible.XMin < 0)
                    {
                        DataRect temp = plotterR2.Viewport.Visible;
                        temp.XMin = 0;
                        plotterR2.Viewport.Visible = temp;
                    }
                }
            }
        }
        private void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            if (!IsLineRun)
            {
                if (lineInPanelPosition != null)
                {
                    if (plotter.Viewport.Visible.XMin < 0)
                    {
                        DataRect temp = plotter.Viewport.Visible;
                        temp.XMin = 0;
                        plotter.Viewport.Visible = temp;
                    }
                }
            }
        }
        public void SamPointShowHandle(bool isShowPoint)
        {
            // Markers can be toggled only while stopped. Each marker graph shares its line's data
            // source.
            if (MarkLineSources != null && !IsLineRun)
            {
                for (int i = 0; i < MarkLineSources.Length; i++)
                {
                    if (!isShowPoint)
                    {
                        MarkLineSources[i].MarkerGraph.DataSource = null;
                    }
                    else
                    {
                        MarkLineSources[i].MarkerGraph.DataSource = LinePointSources[i];
                    }
                }
            }
        }
        public void ChangeVerticalAxisLeft1Color(SolidColorBrush color)
        {
            // Color slots follow panel position: 0 is left, 2 is right 1, 3 is right 2.
            allAxisColors[0] = color;
            yAxisL.Foreground = color;
            yAxisL.AxisControl.TicksPath.Stroke = color;
            //进行颜色同步
            if (lineInPanelPosition != null && lineInPanelPosition.Contains(0))
            {
                // Only the first line on this panel is recolored.
                int tempLine = lineInPanelPosition.IndexOf(0);
                if (MarkLineSources != null && MarkLineSources[tempLine] != null)
                {
                    MarkLineSources[tempLine].LineGraph.Stroke = allAxisColors[0];
                    cursorCoordinateGraph.ChangeColor(allAxisColors);
                }
            }
        }
        public void ChangeMainVerticalAxisColor(SolidColorBrush color)
        {
            allAxisColors[1] = color;
            VerticalAxis mainAxis = (VerticalAxis)plotter.MainVerticalAxis;
            mainAxis.Foreground = color;
            mainAxis.AxisControl.TicksPath.Stroke = color;
            //进行颜色同步
            if (lineInPanelPosition != null && lineInPanelPosition.Contains(1))
            {
                int tempLine = lineInPanelPosition.IndexOf(1);
                if (MarkLineSources != null && MarkLineSources[tempLine] != null)
                {
                    MarkLineSources[tempLine].LineGraph.Stroke = allAxisColors[1];
                    cursorCoordinateGraph.ChangeColor(allAxisColors);
                }
            }
        }
        /// <summary>
        /// 四个通道颜色同步到坐标轴和曲线：位置 0 左轴，1 主轴，2 右1轴，3 右2轴
        /// </summary>
        private void ChangeAllAxisColor()
        {
            ChangeVerticalAxisLeft1Color((SolidColorBrush)allAxisColors[0]);
            ChangeMainVerticalAxisColor((SolidColorBrush)allAxisColors[1]);
            ChangeVerticalAxisRight1Color((SolidColorBrush)allAxisColors[2]);
            ChangeVerticalAxisRight2Color((SolidColorBrush)allAxisColors[3]);
        }
        public void ChangeVerticalAxisRight1Color(SolidColorBrush color)
        {
            allAxisColors[2] = color;
            yAxisR1.Foreground = color;
            yAxisR1.AxisControl.TicksPath.Stroke = color;
            //进行颜色同步
            if (lineInPanelPosition != null && lineInPanelPosition.Contains(2))
            {
                int tempLine = lineInPanelPosition.IndexOf(2);
                if (MarkLineSources != null && MarkLineSources[tempLine] != null)
                {
                    MarkLineSources[tempLine].LineGraph.Stroke = allAxisColors[2];
                    cursorCoordinateGraph.ChangeColor(allAxisColors);
                }
            }
        }
        public void ChangeVerticalAxisRight2Color(SolidColorBrush color)
        {
            allAxisColors[3] = color;
            yAxisR2.Foreground = color;
            yAxisR2.AxisControl.TicksPath.Stroke = color;
            //进行颜色同步
            if (lineInPanelPosition != null && lineInPanelPosition.Contains(3))
            {
                int tempLine = lineInPanelPosition.IndexOf(3);
                if (MarkLineSources != null && MarkLineSources[tempLine] != null)
                {
                    MarkLineSources[tempLine].LineGraph.Stroke = allAxisColors[3];
                    cursorCoordinateGraph.ChangeColor(allAxisColors);
                }
            }
        }

        public void ChangeLeft1AxisShow(bool show)
        {
            // Runs only while stopped. Hiding removes the panel's first line from the plotter, and
            // showing adds it back only if both graphs are absent.
            if(!IsLineRun)
            {
                //不显示，则移除左轴上的曲线
                if (show)
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(0))
                        {
                            int index=lineInPanelPosition.IndexOf(0);
                            if (MarkLineSources[index] != null && 
                                !plotterL.Children.Contains(MarkLineSources[index].LineGraph) &&
                                !plotterL.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                // The marker is added before the line.
                                plotterL.Children.Add(MarkLineSources[index].MarkerGraph);
                                plotterL.Children.Add(MarkLineSources[index].LineGraph);
                            }
                        }  
                    }
                    yAxisL.Visibility = Visibility.Visible;
                }
                else 
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(0))
                        {
                            int index = lineInPanelPosition.IndexOf(0);
                            if (MarkLineSources[index] != null &&
                                plotterL.Children.Contains(MarkLineSources[index].LineGraph) &&
                                plotterL.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotterL.Children.Remove(MarkLineSources[index].MarkerGraph);
                                plotterL.Children.Remove(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    yAxisL.Visibility = Visibility.Hidden;
                }
            }
        }
        public void ChangeMainAxisShow(bool show)
        {
            if (!IsLineRun)
            {
                //不显示，则移除主轴上的曲线
                if (show)
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(1))
                        {
                            int index = lineInPanelPosition.IndexOf(1);
                            if (MarkLineSources[index] != null &&
                                !plotter.Children.Contains(MarkLineSources[index].LineGraph) &&
                                !plotter.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotter.Children.Add(MarkLineSources[index].MarkerGraph);
                                plotter.Children.Add(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    plotter.MainVerticalAxisVisibility = Visibility.Visible;
                }
                else
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(1))
                        {
                            int index = lineInPanelPosition.IndexOf(1);
                            if (MarkLineSources[index] != null &&
                                plotter.Children.Contains(MarkLineSources[index].LineGraph) &&
                                plotter.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotter.Children.Remove(MarkLineSources[index].MarkerGraph);
                                plotter.Children.Remove(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    plotter.MainVerticalAxisVisibility = Visibility.Hidden;
                }
            }
        }
        public void ChangeRight1AxisShow(bool show)
        {
            if (!IsLineRun)
            {
                //不显示，则移除右1轴上的曲线
                if (show)
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(2))
                        {
                            int index = lineInPanelPosition.IndexOf(2);
                            if (MarkLineSources[index] != null &&
                                !plotterR1.Children.Contains(MarkLineSources[index].LineGraph) &&
                                !plotterR1.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotterR1.Children.Add(MarkLineSources[index].MarkerGraph);
                                plotterR1.Children.Add(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    yAxisR1.Visibility = Visibility.Visible;
                }
                else
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(2))
                        {
                            int index = lineInPanelPosition.IndexOf(2);
                            if (MarkLineSources[index] != null &&
                                plotterR1.Children.Contains(MarkLineSources[index].LineGraph) &&
                                plotterR1.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotterR1.Children.Remove(MarkLineSources[index].MarkerGraph);
                                plotterR1.Children.Remove(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    yAxisR1.Visibility = Visibility.Hidden;
                }
            }
        }
        public void ChangeRight2AxisShow(bool show)
        {
            if (!IsLineRun)
            {
                //不显示，则移除右2轴上的曲线
                if (show)
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(3))
                        {
                            int index = lineInPanelPosition.IndexOf(3);
                            if (MarkLineSources[index] != null &&
                                !plotterR2.Children.Contains(MarkLineSources[index].LineGraph) &&
                                !plotterR2.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotterR2.Children.Add(MarkLineSources[index].MarkerGraph);
                                plotterR2.Children.Add(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    yAxisR2.Visibility = Visibility.Visible;
                }
                else
                {
                    if (MarkLineSources != null)
                    {
                        if (lineInPanelPosition.Contains(3))
                        {
                            int index = lineInPanelPosition.IndexOf(3);
                            if (MarkLineSources[index] != null &&
                                plotterR2.Children.Contains(MarkLineSources[index].LineGraph) &&
                                plotterR2.Children.Contains(MarkLineSources[index].MarkerGraph))
                            {
                                plotterR2.Children.Remove(MarkLineSources[index].MarkerGraph);
                                plotterR2.Children.Remove(MarkLineSources[index].LineGraph);
                            }
                        }
                    }
                    yAxisR2.Visibility = Visibility.Hidden;
                }
            }
        }
        //数据看评尺寸传递给MainWindow,用于控制
        public bool GetResStatus()
        {
            // True once a capture has been set up by PanelLineInit or loaded from a file.
            if (LinePointSources != null && LinePointSources.Length != 0)
            {
                return true;
            }
            return false;
        }
        //---------------数据Excel保存-------------------
        public bool SaveShowData(List<string> fileExplain, string filePath, string[] channelName)
        {
            // Runs only while stopped, and only after a capture exists, since lineInPanelPosition
            // and deciamlPlace must be set.
            if (!IsLineRun)
            {
                bool isSucceed = false;
                ExcelOperation excelOp = new ExcelOperation();
                List<int> panelPos = new List<int>();
                panelPos.AddRange(lineInPanelPosition);
                List<double> xAxisValue = new List<double>();
                List<double>[] xAxisValueY = new List<double>[LinePointSources.Length];
                List<string> lastView = new List<string>();
                for (int i = 0; i < LinePointSources.Length; i++)
                {
                    xAxisValueY[i]=new List<double>();
                    for (int j = 0; j < pointRes[i].Count; j++)
                    {
                        Point tempPoint = pointRes[i][j];
                        // xAxisValue receives every line's X values in turn, so three lines of 500
                        // points give 1500 entries.
                        xAxisValue.Add(tempPoint.X);
                        xAxisValueY[i].Add(tempPoint.Y);
                    }

                    DataRect newDataRect = plotter.Visible;
                    double dataRectX = newDataRect.XMin;
                    DataRect dataRect = plotter.Visible;
                    double dataRectWidth = dataRect.Width;
                    string viewValue = "";
                    if (lineInPanelPosition[i] == 0)
                    {
                        // Each entry reads "YMin#Height#XMin#Width". Y comes from the line's own
                        // panel, rounded to three places; X comes from the main plotter.
                        // ReadDataDrawLine parses the fields in this order.
                        viewValue = Math.Round(plotterL.Visible.YMin, 3).ToString() + '#' + 
                                    Math.Round(plotterL.Visible.Height, 3)+'#' + 
                                    dataRectX + '#' +
                                    dataRectWidth;
                    }
                    else if (lineInPanelPosition[i] == 1)
                    {
                        viewValue = Math.Round(plotter.Visible.YMin, 3).ToString() + '#' + 
                                    Math.Round(plotter.Visible.Height, 3) + '#' + 
                                    dataRectX + '#' +
                                    dataRectWidth;
                    }
                    else if (lineInPanelPosition[i] == 2)
                    {
                        viewValue = Math.Round(plotterR1.Visible.YMin, 3).ToString() + '#' + 
                                    Math.Round(plotterR1.Visible.Height, 3) + '#' +
                                    dataRectX + '#' +
                                    dataRectWidth;
                    }
                    else if (lineInPanelPosition[i] == 3)
                    {
                        viewValue = Math.Round(plotterR2.Visible.YMin, 3).ToString() + '#' +
                                    Math.Round(plotterR2.Visible.Height, 3) + '#' +
                                    dataRectX + '#' +
                                    dataRectWidth;
                    }
                    // The decimal places become the fifth field, e.g. "-13#20#0#100#4".
                    viewValue += '#' + deciamlPlace[i].ToString();
                    lastView.Add(viewValue);//添加精度
                }
                for (int i = 0; i < lineInPanelPosition.Count; i++)
                {
                    // Channel names are appended to the caller's fileExplain and looked up by
                    // panel position. channelName must therefore reach the highest position in
                    // use.
                    fileExplain.Add(channelName[lineInPanelPosition[i]]);
                }
                isSucceed = excelOp.ScopeDataToExcel(panelPos,fileExplain,xAxisValue, xAxisValueY, filePath, lastView);
                return isSucceed;
            }
            return false;
        }
        public List<string> OpenExcelData(string filePath)
        {
            List<string> readData = new List<string>();
            if (!IsLineRun)
            {
                bool isSucceed = false;
                ExcelOperation excelOp = new ExcelOperation();
                List<double> xAxisValue = new List<double>();
                List<List<double>> xAxisValueY = new List<List<double>>();
                List<string> channelNames = new List<string>();
                List<string> lastView = new List<string>();
                string triggerMode="";//参考轴
                // The result starts with the trigger mode and then lists the channel names, or
                // holds only "false" on failure or while running.
                isSucceed = excelOp.ExcelDataToChart(xAxisValue, xAxisValueY, channelNames,lastView,ref triggerMode, filePath);
                if (isSucceed)
                {
                    ReadDataDrawLine(xAxisValue, xAxisValueY, channelNames, lastView);
                    readData.Add(triggerMode);
                    readData.AddRange(channelNames);
                    // View history from the previous capture would not fit the loaded one, so it
                    // is cleared.
                    plotter.MouseNavigation.LastViewList.Clear();
                }
                else
                {
                    readData.Add("false");
                }
            }
            else
            {
                readData.Add("false");
            }
            return readData;
        }
        private void ReadDataDrawLine(List<double> xQueues, List<List<double>> yQueues, List<string> channelNames,List<string> lastView)
        {
            //参数初始化
            SourceClear();
            LineNames = channelNames;
            InitXMin = DynamicXMinView = 0;
            List<int> tempPointPosition=new List<int>();
            // A single channel goes on the main plotter. Otherwise channel i goes on panel i,
            // which makes the main plotter's line index 1 when there are two or more channels.
            if (yQueues.Count == 1)
            {
                tempPointPosition.Add(1);
                MainPanelPosition = 0;
            }
            else
            {
                for (int i=0;i<yQueues.Count;i++)
                {
                    tempPointPosition.Add(i);
                }
                MainPanelPosition = tempPointPosition.IndexOf(1);
            }
            lineInPanelPosition = tempPointPosition;
            // The pool is not reallocated here. After Stop it stays null, so a loaded capture is
            // never paged.
            PanelResPropertyInit(tempPointPosition.Count, channelNames.Count,false);
            // When the file has no X column, X is synthesized in steps of 2: three samples give 0,
            // 2, 4.
            if(xQueues.Count!=yQueues[0].Count && xQueues.Count==0)
            {
                for (int i = 0; i < yQueues[0].Count; i++)
                {
                    xQueues.Add(2 * i);
                }
            }
            // The range runs from the first to the last X, so X values 0..4 give 4.
            XAxisRange = XMaxAxisFitView = xQueues[xQueues.Count - 1] - xQueues[0];
            timeList = null;
            // The list is copied, so later changes to the caller's xQueues do not reach timeList.
            timeList = xQueues.ToList();

            for (int i = 0; i < yQueues.Count; i++)//点线之间的连接
            {
                for (int j = 0; j < yQueues[i].Count; j++)
                {
                    Point point = new Point
                    {
                        X = xQueues[j],
                        Y = yQueues[i][j],
                    };
                    pointRes[i].Add(point);
                }
                isFixedInterval.Add(false);
                double[] disPlayAxisRange = CalculateYAxisRange(yQueues, i);
                yAxisMinMax[i].Clear();
                yAxisMinMax[i].Add(disPlayAxisRange[0]);
                yAxisMinMax[i].Add(disPlayAxisRange[1]);
                LinePointSources[i].RaiseDataChanged();
            }
            CreateLineBindingRes(lineInPanelPosition);
            deciamlPlace = new List<int>();
            if (lastView.Count != 0)
            {
                
                for (int i = 0; i < lineInPanelPosition.Count; i++)
                {
                    string[] viewArr=lastView[i].Split('#');
                    double yAxisMin = Convert.ToDouble(viewArr[0]);
                    double yAxisHeight = Convert.ToDouble(viewArr[1]);
                    double xAxisMin = Convert.ToDouble(viewArr[2]);
                    double xAxisWidth = Convert.ToDouble(viewArr[3]);
                    DataRect dr = new DataRect(xAxisMin, yAxisMin, xAxisWidth, yAxisHeight);
                    switch (lineInPanelPosition[i])
                    {
                        case 0:
                            plotterL.Viewport.Visible = dr;
                            break;
                        case 1:
                            plotter.Viewport.Visible = dr;
                            break;
                        case 2:
                            plotterR1.Viewport.Visible = dr;
                            break;
                        case 3:
                            plotterR2.Viewport.Visible = dr;
                            break;
                    }
                    int tempDeciamlPlace = Convert.ToInt32(viewArr[4]);//小数点提取
                    deciamlPlace.Add(tempDeciamlPlace);
                }
            }
            else
            {
                for (int i = 0; i < lineInPanelPosition.Count; i++)
                {
                    // Without saved view data, every line shows four decimal places.
                    deciamlPlace.Add(4);
                }
            }
        }
        private double[] CalculateYAxisRange(List<List<double>> yQueues, int resIndex)
        {
            // Min and Max throw on an empty channel.
            return new double[]{ yQueues[resIndex].Min(), yQueues[resIndex].Max() };
        }
        public void FitToView()
        {
            fitViewItem_Click(null, null);
        }
        public void BackToView()
        {
            backViewItem_Click(null,null);
        }
        private void scrShotItem_Click(object sender, RoutedEventArgs e)
        {
             if (ScreenShootToClipboardEvent != null)
             {
                 ScreenShootToClipboardEvent();
             }
        }
        private void fitViewItem_Click(object sender, RoutedEventArgs e)
        {
            if (!IsLineRun)
            {
                //历史轴数据缓存
                DataRect[] dataRectTemp=new DataRect[4];
                dataRectTemp[0] = plotterL.Visible;
                dataRectTemp[1] = plotter.Visible;
                dataRectTemp[2] = plotterR1.Visible;
                dataRectTemp[3] = plotterR2.Visible;
                // The four rects are pushed in the order left, main, right 1, right 2, which
                // backViewItem_Click restores. They are pushed even when there is no data, so one
                // back step then restores the same view.
                this.plotter.MouseNavigation.LastViewList.Add(dataRectTemp);
                if (LinePointSources!=null && pointRes[0].Count != 0)
                {
                    plotterL.FitToView();
                    plotterR1.FitToView();
                    plotterR2.FitToView();
                    plotter.FitToView();
                    //主轴X不能为负
                    if (plotter.Viewport.Visible.XMin < 0)
                    {
                        DataRect temp = plotter.Viewport.Visible;
                        temp.XMin = 0;
                        plotter.Viewport.Visible = temp;
                    }
                }
            }
        }
        public void backViewItem_Click(object sender, RoutedEventArgs e)
        {
            if (plotter.MouseNavigation.LastViewList.Count != 0 && lineInPanelPosition!=null)
            {
                // Pops the newest entry from the history shared with the mouse navigation.
                DataRect[] dataRectTemp = plotter.MouseNavigation.LastViewList[plotter.MouseNavigation.LastViewList.Count-1];
                plotterL.Viewport.Visible = dataRectTemp[0];
                plotter.Viewport.Visible = dataRectTemp[1];
                plotterR1.Viewport.Visible = dataRectTemp[2];
                plotterR2.Viewport.Visible = dataRectTemp[3];
                plotter.MouseNavigation.LastViewList.RemoveAt(plotter.MouseNavigation.LastViewList.Count - 1);
            }
        }
        //--------------------------------定值图形化方法----------------------------------
        public void FixedIntervalChange(int value, bool isChange)
        {
            if (lineInPanelPosition != null && lineInPanelPosition.Contains(value))
            {
                lock (this)
                {
                    // value is a panel position; the flag is stored for the first line on that
                    // panel.
                    isFixedInterval[lineInPanelPosition.IndexOf(value)] = isChange;
                }
            }
        }
        public void ChangeIntervalValue(int plotterPos, double div, double bias)
        {
            // A zero or negative division would give an empty or inverted window, so it is
            // ignored.
            if (div <= 0)
                return;
            // The window is ten divisions centred on -bias. div = 2 and bias = 3 give YMin -13 and
            // height 20, so -13..7. X is kept, and the rect is stored in intervalDr for page turns
            // in fixed mode.
            double biasTemp = 0 - bias;
            switch (plotterPos)
            {
                case 0:
                    DataRect tempL = plotterL.Viewport.Visible;
                    double tempLMin = biasTemp - div * 5;
                    tempL.YMin = tempLMin;
                    tempL.Height = biasTemp + div * 5 - tempLMin;
                    plotterL.Visible = tempL;
                    intervalDr[0] = tempL;
                    break;
                case 1:
                    DataRect temp = plotter.Viewport.Visible;
                    double tempMin = biasTemp - div * 5;
                    temp.YMin = tempMin;
                    temp.Height = biasTemp + div * 5 - tempMin;
                    plotter.Visible = temp;
                    intervalDr[1] = temp;
                    break;
                case 2:
                    DataRect temp2 = plotterR1.Viewport.Visible;
                    double temp2Min = biasTemp - div * 5;
                    temp2.YMin = temp2Min;
                    temp2.Height = biasTemp + div * 5 - temp2Min;
                    plotterR1.Visible =temp2;
                    intervalDr[2] = temp2;
                    break;
                case 3:
                    DataRect temp3 = plotterR2.Viewport.Visible;
                    double temp3Min = biasTemp - div * 5;
                    temp3.YMin = temp3Min;
                    temp3.Height = biasTemp + div * 5 - temp3Min;
                    plotterR2.Visible = temp3;
                    intervalDr[3] = temp3;
                    break;
            }
        }
        //--------------------------------数值浮动窗口----------------------------
        private string ChangeFullYValue(double yValue)
        {
            try
            {
                String s = "";
                if (lineInPanelPosition != null && LinePointSources != null)
                {
                    for (int i = 0; i < lineInPanelPosition.Count; i++)
                    {
                        switch (lineInPanelPosition[i])
                        {
                            case 0:
                                // currentXValue is set by ChangeFullXValue, so the X readout must
                                // update before this text is built.
                                Nullable<double> xL = GetVerticalValue(currentXValue, i);
                                if (xL != null)
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], Math.Round(xL.Value, deciamlPlace[i]));
                                }
                                else
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], "");
                                }
                                break;
                            case 1:
                                Nullable<double> x = GetVerticalValue(currentXValue, i);
                                if (x != null)
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], Math.Round(x.Value, deciamlPlace[i]));
                                }
                                else
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], "");
                                }
                                break;
                            case 2:
                                Nullable<double> xR1 = GetVerticalValue(currentXValue, i);
                                if (xR1 != null)
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], Math.Round(xR1.Value, deciamlPlace[i]));
                                }
                                else
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], "");
                                }
                                break;
                            case 3:
                                Nullable<double> xR2 = GetVerticalValue(currentXValue, i);
                                if (xR2 != null)
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], Math.Round(xR2.Value, deciamlPlace[i]));
                                }
                                else
                                {
                                    s = s + string.Format("{0}:{1}\n", LineNames[i], "");
                                }
                                break;
                        }
                    }
                }
                else
                {
                    s = yValue.ToString();
                }
                return s.TrimEnd();
            }
            catch (Exception ex)
            {
                return "";
            }
            
        }
        private Nullable<double> GetVerticalValue(double xAxisValue,int resIndex)
        {
            try
            {
                var r = new Point();
                // The lookup order is: an exact match of the rounded X in timeList, then the first
                // time within the tolerance, then interpolation between the neighbouring samples.
                // X outside the data returns null, as does any exception.
                double tempValue = Math.Round(xAxisValue, 3);//保留3位小数点
                double range = 0.1;
                if (timeList.Count >= 2)
                {
                    // The tolerance is 10% of the first sample spacing. With samples 0.5 apart,
                    // any time within ±0.05 of the rounded X counts as a hit. Fewer than two
                    // samples use 0.1.
                    range = (timeList[1] - timeList[0]) * 0.1;
                }
                int between = timeList.FindIndex((time) =>
                {
                    return time >= tempValue - range && time <= tempValue + range;
                });
                if (timeList.Contains(tempValue))
                {
                    int index = timeList.IndexOf(tempValue);
                    r.X = tempValue;
                    // An index found in timeList is used directly on pointRes, so both must hold
                    // the same X values in the same order.
                    r.Y = pointRes[resIndex][index].Y;
                }
                else if (between != -1)
                {
                    r.X = tempValue;
                    r.Y = pointRes[resIndex][between].Y;
                }
                else
                {

                    SearchResult1d res = SearchResult1d.Empty;
                    var data = pointRes[resIndex];
                    SortedXSearcher1d helper = new ChartToolControl.SortedXSearcher1d(data);
                    res = helper.SearchXBetween(tempValue, res);
                    if (!res.IsEmpty)
                    {
                        Point point1 = data[res.Index];
                        Point point2 = data[res.Index + 1];
                        double Yvalue = 0;
                        if (tempValue - point1.X != 0)
                        {
                            // This is linear interpolation between the two neighbours: from (1,
                            // 10) and (2, 20), X = 1.25 gives 12.5.
                            double k1 = (tempValue - point1.X) / (point2.X - point1.X);
                            Yvalue = point1.Y + (point2.Y - point1.Y) * k1;
                        }
                        else
                        {
                            Yvalue = point2.Y;
                        }
                        r.X = tempValue;
                        r.Y = Yvalue;
                    }
                    else
                    {
                        return null;
                    }
                }
                return r.Y;
            }
            catch (Exception ex)
            {
                return null;
            }
            
        }
        /// <summary>
        /// 横坐标底部浮动值提取
        /// </summary>
        private String ChangeFullXValue(double arg)
        {
            // Stores X for the Y readout built by ChangeFullYValue. X is shown with two decimals.
            currentXValue = arg;
            return Math.Round(arg, 2).ToString();
        }
        //---------------------------游标框属性-------------------------
        public void ShowFilterSliderOpenOff(bool openCursor)
        {
            // After this call the cursor slider and the mouse navigation are never both children
            // of the plotter.
            if (openCursor)
            {
                if (!plotter.Children.Contains(myFilterSlider))
                {
                    plotter.Children.Add(myFilterSlider);
                }
                if (plotter.Children.Contains(plotter.MouseNavigation))
                {
                    plotter.Children.Remove(plotter.MouseNavigation);
                }
            }
            else
            {
                if (!plotter.Children.Contains(plotter.MouseNavigation))
                {
                    plotter.Children.Add(plotter.MouseNavigation);
                }
                if (plotter.Children.Contains(myFilterSlider))
                {
                    plotter.Children.Remove(myFilterSlider);
                }
            }
        }
        public bool isSliderShow = false;//判断游标框是不是存在
        
        private void sliderWindow_Closed(object sender, EventArgs e)
        {
            isSliderShow = false;
            if (!plotter.Children.Contains(plotter.MouseNavigation))
            {
                plotter.Children.Add(plotter.MouseNavigation);
            }
            if (plotter.Children.Contains(myFilterSlider))
            {
                plotter.Children.Remove(myFilterSlider);
            }
        }
        /// <summary>
        /// 改变游标值显示的类型(竖值还是横值)
        /// </summary>
        public void CursorPositionChanged(bool isVerti)
        {
            myFilterSlider.IsVerticalShow = isVerti;
        }
        private void MyFilterSlider_SliderPositionChangeEvent(Point[] data)
        {
            var ABValue = GetABValue(data);
            // screenGetData is the same array as data. The two assignments below therefore
            // overwrite the caller's screen points with viewport points. GetABValue has to run
            // first, while the array still holds screen coordinates. Any other subscriber to the
            // static event sees the converted values afterwards.
            Point[] screenGetData = data;
            screenGetData[0] = data[0].ScreenToViewport(plotter.Transform);
            screenGetData[1] = data[1].ScreenToViewport(plotter.Transform);
            double[] selectRange = new double[] { screenGetData[0].X, screenGetData[1].X };
            if (CursorChangeToPageEvent != null)
            {
                CursorChangeToPageEvent(selectRange, plotter.Viewport.Visible, ABValue);//保证同步
            }
        }
        private List<Nullable<double>[]> GetABValue(Point[] point)
        {
            try
            {
                List<Nullable<double>[]> ABValue = new List<Nullable<double>[]>();

                if (lineInPanelPosition != null)
                {
                    // Vertical mode gives one value pair per line, at the two cursor X positions.
                    // Horizontal mode gives four pairs in panel order (left, main, right 1, right
                    // 2), with each cursor's Y on that axis.
                    if (myFilterSlider.IsVerticalShow)
                    {
                        Point[] curData = new Point[2];
                        curData[0] = point[0].ScreenToViewport(plotter.Transform);
                        curData[1] = point[1].ScreenToViewport(plotter.Transform);
                        for (int i = 0; i < lineInPanelPosition.Count; i++)
                        {
                            Nullable<double> hrozA = GetVerticalValue(curData[0].X, i);
                            Nullable<double> hrozB = GetVerticalValue(curData[1].X, i);
                            ABValue.Add(new Nullable<double>[] { hrozA, hrozB });
                        }
                    }
                    else
                    {
                        Point pLeft1 = point[0].ScreenToViewport(plotterL.Viewport.Transform);
                        Point pLeft2 = point[1].ScreenToViewport(plotterL.Viewport.Transform);
                        ABValue.Add(new Nullable<double>[] { pLeft1.Y, pLeft2.Y });
                        Point p1 = point[0].ScreenToViewport(plotter.Viewport.Transform);
                        Point p2 = point[1].ScreenToViewport(plotter.Viewport.Transform);
                        ABValue.Add(new Nullable<double>[] { p1.Y, p2.Y });
                        Point pRight1 = point[0].ScreenToViewport(plotterR1.Viewport.Transform);
                        Point pRight2 = point[1].ScreenToViewport(plotterR1.Viewport.Transform);
                        ABValue.Add(new Nullable<double>[] { pRight1.Y, pRight2.Y });
                        Point pRight1_1 = point[0].ScreenToViewport(plotterR2.Viewport.Transform);
                        Point pRight2_2 = point[1].ScreenToViewport(plotterR2.Viewport.Transform);
                        ABValue.Add(new Nullable<double>[] { pRight1_1.Y, pRight2_2.Y });
                    }
                    return ABValue;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
            
        }
        
        private void plotter_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            String str = "";
            if (lineInPanelPosition != null)
            {
                // The menu text shows the history depth, e.g. "(3)".
                str = (string)TryFindResource("BackViewLang") + "(" + plotter.MouseNavigation.LastViewList.Count.ToString() + ")";
            }
            else
            {
                str = (string)TryFindResource("BackViewLang") + "(0)";
            }
            backViewStrBind.TextStr = str;
        }
        /// <summary>
        /// 将四个图形化界面当前的分度和基准发给PC
        /// </summary>
        public double[,] GetAllPlotterDivBias()
        {
            // This is the inverse of ChangeIntervalValue: a window of -13..7 gives div 2 and bias
            // -(-13 + 10) = 3. Rows follow panel order (left, main, right 1, right 2), and values
            // are rounded to three places.
            double[,] divAndBiaArr = new double[4, 2];
            double div1 = plotterL.Visible.Height * 0.1;
            double bias = -(plotterL.Visible.YMin + 5 * div1);
            divAndBiaArr[0, 0] = Math.Round(div1, 3);
            divAndBiaArr[0, 1] = Math.Round(bias, 3);

            double div2 = plotter.Visible.Height * 0.1;
            double bias2 = -(plotter.Visible.YMin + 5 * div2);
            divAndBiaArr[1, 0] = Math.Round(div2, 3);
            divAndBiaArr[1, 1] = Math.Round(bias2, 3);

            double div3 = plotterR1.Visible.Height * 0.1;
            double bias3 = -(plotterR1.Visible.YMin + 5 * div3);
            divAndBiaArr[2, 0] = Math.Round(div3, 3);
            divAndBiaArr[2, 1] = Math.Round(bias3, 3);

            double div4 = plotterR2.Visible.Height * 0.1;
            double bias4 = -(plotterR2.Visible.YMin + 5 * div4);
            divAndBiaArr[3, 0] = Math.Round(div4, 3);
            divAndBiaArr[3, 1] = Math.Round(bias4, 3);

            return divAndBiaArr;
        }
    }
}
