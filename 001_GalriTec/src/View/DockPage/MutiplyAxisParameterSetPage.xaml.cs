using GalriTec.BasicCommunication;
using GalriTec.Communication;
using GalriTec.View.ChildWindow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Layout;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// 多轴参数界面
    /// </summary>
    public partial class MutiplyAxisParameterSetPage : Page
    {
        /// <summary>
        /// 多轴参数界面是否打开
        /// </summary>
        public static bool OpenMutiParamPage = false;

        /// <summary>
        /// These events are static so that each axis table can subscribe without holding a
        /// reference to this page.
        /// </summary>
        public delegate void AlllParameterHandler(MutiAxisOpMode mode, object value);
        /// <summary>
        /// 全部参数处理
        /// </summary>
        public static event AlllParameterHandler AlllParameterHandlerEvent;

        public delegate void MultiplyAddModbusQueue
             (List<ParameterMsg> ParamSendList, bool isSelect, bool isHideRead);
        /// <summary>
        /// 创建排序队列事件
        /// </summary>
        public static event MultiplyAddModbusQueue MultiplyAddModbusQueueEvent;

        public delegate void ParameterFileHandler(MutiAxisOpMode mode, string filePath, List<int> selectAxisList);
        /// <summary>
        /// 参数文件处理
        /// </summary>
        public static event ParameterFileHandler ParameterFileHandlerEvent;

        public delegate void ParameterTableViewHandler(ushort[] CurrentValue, string EditTableName, ushort RowIndex, ushort axisPos, CommModel Cmd);
        /// <summary>
        /// 返回处理事件
        /// </summary>
        public static event ParameterTableViewHandler ParameterTableViewHandlerEvent;


        public delegate void ParameterTableInitClose(bool isClosed);
        /// <summary>
        /// 参数表断连关闭事件
        /// </summary>
        public static event ParameterTableInitClose ParameterTableInitCloseEvent;


        /// <summary>
        /// At start the bar is labelled as read progress, and the write label stays hidden.
        /// </summary>
        private ElementVisibleBinding readOpVisible   = new ElementVisibleBinding { VisibleValue = Visibility.Visible };
        private ElementVisibleBinding writeOpVisible  = new ElementVisibleBinding { VisibleValue = Visibility.Collapsed };

        //当前操作模式
        private MutiAxisOpMode operatorMode;

        //机号
        private string        machineNum = "";                     
        //柔和的几种表头的颜色
        private List<SolidColorBrush> color = new List<SolidColorBrush>();
        private Dictionary<string, Brush> headerColorDic = new Dictionary<string, Brush>();

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="machineNum"></param>
        public MutiplyAxisParameterSetPage(string machineNum)
        {
            InitializeComponent();
            this.machineNum = machineNum;
            // This static flag marks the multi-axis page as open for code outside this class.
            OpenMutiParamPage = true;
            ShowInit();
            // The brushes are added after ShowInit has built the tabs. The header borders only
            // raise Loaded once the page is shown, so the list is filled before Border_Loaded
            // reads it.
            this.color.Add(new SolidColorBrush(Color.FromArgb(255, 140, 232, 194)));
            this.color.Add(new SolidColorBrush(Color.FromArgb(255, 243, 213, 109)));
            this.color.Add(Brushes.Red);
        }

        private void ParamSetPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Every Loaded event clears the shared progress state, including each time the page is
            // shown again.
            InitParam();
        }

        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            Border border = (Border)sender;
            TextBlock tb = (TextBlock)border.Child;

            // Colours are keyed by the header text, so two tabs with the same title would share
            // one brush.
            if (headerColorDic.ContainsKey(tb.Text))
            {
                ((Border)sender).Tag = headerColorDic[tb.Text];
            }
            else
            {
                // Each header title not seen before takes the first remaining brush and removes it
                // from the list, so no two titles share a brush. A title seen before reuses the
                // brush stored under its text, which keeps a tab's colour when its header is
                // reloaded.
                headerColorDic.Add(tb.Text, color[0]);
                ((Border)sender).Tag = color[0];
                color.RemoveAt(0);
            }

        }

        //页面初始化
        private void ShowInit()
        {
            // The progress state and request list are static and shared by all tables, so a new
            // page starts from zero.
            ParameterTableInit.AllParameterMsgList.Clear();
            ParameterTableInit.allPbBar = 0.0;
            ParameterTableInit.currentPbBar = 0.0;
            ParameterTableInit.RefreshReadNum = 0;
            ParameterTableInit.RefreshWriteNum = 0;
            this.readBarName.DataContext = readOpVisible;
            this.writeBarName.DataContext = writeOpVisible;

            for (int i = 0; i < MainWindow.AxisCount; i++)
            {
                Frame paramFrame = new Frame();
                // Axis slave addresses are consecutive from the main station address. With a base
                // of 1 and 3 axes the addresses are 1, 2 and 3.
                ushort slaveAddress = (ushort)(MainWindow.stationAddressMain + i);
                ParameterTableInit parameterTableInit = new ParameterTableInit(machineNum, slaveAddress);
                // The same 1-based index string is set on the table and on its frame.
                // frame_ContentRendered compares the frame Tag with AxisCount.
                parameterTableInit.Tag = (i + 1).ToString();

                paramFrame.Tag = (i + 1).ToString();
                paramFrame.Content = parameterTableInit;
                paramFrame.ContentRendered += frame_ContentRendered;

                LayoutDocument document = new LayoutDocument();
                document.CanClose = false;
                // The tab title is the localized axis label, the 1-based index and the address as
                // at least two uppercase hex digits, for example "2(0x05)".
                document.Title = this.FindResource("AxisLang") + (i + 1).ToString() + "(0x" + parameterTableInit.AxisSlaveAddress.ToString("X2") + ")";
                document.Content = paramFrame;
                this.docPanel.Children.Add(document);
            }

            MainWindow.MainViewAuthorityEvent += MainWindow_MainViewAuthorityToMutiParamEvent;
            MainWindow.ParamRederRenderedEvent += MainWindow_ParamRederRenderedEvent;
            MainWindow.CloseParameterPageEvent += MainWindow_CloseParameterPageEvent;
            ParameterTableInit.ParameterPbBarCallBack += ParameterTableInit_ParameterPbBarCallBack;
            CommunicationControl.ConnectFailedToViewEvent += CommunicationControl_ConnectFailedToMutiParamEvent;
            CommunicationControl.ConnectSuccessToPageEvent += CommunicationControl_ConnectSuccessToMutiParamEvent;
            CommunicationControl.MutiplyParamSetResaultViewEvent += CommunicationControl_ParamSetResaultViewEvent;
        }

        private void MainWindow_MainViewAuthorityToMutiParamEvent()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only SuperPermission shows the save button. Every lower level hides it, and
                    // unknown values leave it as it is.
                    switch (MainWindow.currentMainPermission)
                    {
                        case ParameterPermission.ZeroPermission:
                            {
                                this.saveParamBtn.Visibility = Visibility.Collapsed;
                                break;
                            }
                        case ParameterPermission.FirstPermission:
                            {
                                this.saveParamBtn.Visibility = Visibility.Collapsed;
                                break;
                            }
                        case ParameterPermission.SecondPermission:
                            {
                                this.saveParamBtn.Visibility = Visibility.Collapsed;
                                break;
                            }
                        case ParameterPermission.SuperPermission:
                            {
                                this.saveParamBtn.Visibility = Visibility.Visible;
                                break;
                            }
                        default:
                            break;
                    }
                }));
        }

        /// <summary>
        /// 关闭参数界面事件
        /// </summary>
        /// <param name="isClosed"></param>
        private void MainWindow_CloseParameterPageEvent(bool isClosed)
        {
            InitParam();
            if (ParameterTableInitCloseEvent != null)
            {
                ParameterTableInitCloseEvent(isClosed);
            }

            // The static event is cleared after the tables have been told the page is closing.
            // Handlers from this page's tables then no longer receive later close notifications.
            ParameterTableInitCloseEvent = null;
            // The page leaves the static events it joined in ShowInit. Otherwise those events
            // would keep the closed page alive and keep updating it.
            MainWindow.MainViewAuthorityEvent -= MainWindow_MainViewAuthorityToMutiParamEvent;
            MainWindow.ParamRederRenderedEvent -= MainWindow_ParamRederRenderedEvent;
            ParameterTableInit.ParameterPbBarCallBack -= ParameterTableInit_ParameterPbBarCallBack;
            CommunicationControl.ConnectFailedToViewEvent -= CommunicationControl_ConnectFailedToMutiParamEvent;
            CommunicationControl.ConnectSuccessToPageEvent -= CommunicationControl_ConnectSuccessToMutiParamEvent;
            CommunicationControl.MutiplyParamSetResaultViewEvent -= CommunicationControl_ParamSetResaultViewEvent;
        }

        /// <summary>
        /// 最后一轴加载完后自动读取参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void frame_ContentRendered(object sender, EventArgs e)
        {
            InitParam();
            // The frame Tag is the 1-based axis index, so this matches only the last axis's frame.
            // The full read then starts once, after every table has rendered, and only while
            // connected.
            if (MainWindow.OnConnectionToAll && MainWindow.AxisCount.ToString() == ((Frame)sender).Tag.ToString())
            {
                // A null sender marks the call as automatic, so CheckedCommnunication shows no
                // "not connected" dialog.
                UpdataAllBtn_Click(null, null);
            }
        }

        //连接成功
        private void CommunicationControl_ConnectSuccessToMutiParamEvent(string machineNum)
        {
            InitParam();
            this.machineNum = machineNum;
            // The UI reset is queued on the dispatcher because this event is raised from the
            // communication side.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                paraPbBar.Value = 0.0;
                ReWrReasultLb.Content = "";
                RefreshLb.Content = "";
                if (AlllParameterHandlerEvent != null)
                {
                    operatorMode = MutiAxisOpMode.ConnectionSuccess;
                    // The tables receive the new machine number before the automatic read. That
                    // read runs only if the page is already loaded.
                    AlllParameterHandlerEvent(operatorMode, machineNum);
                    if (this.IsLoaded)
                    {
                        UpdataAllBtn_Click(null, null);
                    }
                }
            }));
        }

        /// <summary>
        /// 与主轴连接失败触发
        /// </summary>
        /// <param name="isCloseBtn"></param>
        /// <param name="isMainFailed"></param>
        private void CommunicationControl_ConnectFailedToMutiParamEvent(bool isCloseBtn, bool isMainFailed)
        {
            InitParam();
            // Invoke waits until the UI has been updated before the failing connection handler
            // continues.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!isCloseBtn && ParameterTableInit.allPbBar != 0 && !isMainFailed)
                {
                    ReWrReasultLb.Foreground = Brushes.Red;
                    ReWrReasultLb.Content = (this.TryFindResource("ParamRefreshFailedLang") as string);
                }
            }));
        }

        /// <summary>
        /// clear all
        /// </summary>
        private void InitParam()
        {
            ParameterTableInit.AllParameterMsgList.Clear();
            ParameterTableInit.allPbBar = 0.0;
            ParameterTableInit.currentPbBar = 0.0;
            ParameterTableInit.RefreshReadNum = 0;
            ParameterTableInit.RefreshWriteNum = 0;
        }

        //多轴参数读取/写入成功后提示到界面
        private void CommunicationControl_ParamSetResaultViewEvent
            (ushort[] CurrentValue, string EditTableName, ushort RowIndex, ushort axisPos, CommModel Cmd)
        {
            // Invoke blocks the communication thread until the tables and counters are updated on
            // the UI thread, so responses are counted one at a time in arrival order.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A response with a null value array is ignored. It neither reaches the tables nor
                // advances the progress count.
                if (CurrentValue != null)
                {
                    //返回内容
                    if (ParameterTableViewHandlerEvent != null)
                    {
                        ParameterTableViewHandlerEvent(CurrentValue, EditTableName, RowIndex, axisPos, Cmd);
                    }

                    //pgbar
                    ParameterTableInit.currentPbBar++;
                    // The bar's Maximum is 1, so progress is the fraction of responses received.
                    // For example, 30 of 120 responses gives 0.25.
                    double pbValue = ParameterTableInit.currentPbBar / ParameterTableInit.allPbBar;
                    paraPbBar.Value = pbValue;
                    // The counters are cleared as soon as the last expected response arrives,
                    // which returns the page to the idle state checked by the buttons.
                    if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar)
                    {
                        var finishedTotal = ParameterTableInit.allPbBar;
                        InitParam();
                        ReWrReasultLb.Foreground = Brushes.Green;

                        if (Cmd == CommModel.Read_03)
                        {
                            ParameterTableInit.RefreshReadNum++;
                            ReWrReasultLb.Content = (Application.Current.TryFindResource("ReadParaSuccLang") as string);
                            RefreshLb.Content = (this.TryFindResource("NumLang") as string) + ParameterTableInit.RefreshReadNum.ToString();
                        }
                        else
                        {
                            ParameterTableInit.RefreshWriteNum++;
                            ReWrReasultLb.Content = (Application.Current.TryFindResource("WriteParaSuccLang") as string);
                            RefreshLb.Content = (this.TryFindResource("NumLang") as string) + ParameterTableInit.RefreshWriteNum.ToString();
                        }

                        //写入成功
                        if (Cmd == CommModel.Write_06 && finishedTotal > 1)
                        {
                            if (operatorMode == MutiAxisOpMode.WriteAllParameter)
                            {
                                ViewHandler viewHandler = new ViewHandler();
                                viewHandler.WarningWindowOpen("AllParamDownOkLang");
                            }
                            else if (operatorMode == MutiAxisOpMode.WriteCheckedParameter)
                            {
                                ViewHandler viewHandler = new ViewHandler();
                                viewHandler.WarningWindowOpen("CheckedParamDownOkLang");
                            }
                        }
                        operatorMode = MutiAxisOpMode.None;
                    }
                }
            }));
        }

        //多轴参数处理回调
        private void ParameterTableInit_ParameterPbBarCallBack(int mode, object value)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Modes 6 and 7 prepare the bar for a write or a read. Modes 2 and 5 report a
                // failed read, mode 4 a missing handler, and mode 9 an empty selection. Modes 1, 3
                // and 8 change nothing here.
                switch (mode)
                {
                    case 1:
                        {
                            break;
                        }
                    case 2:
                        {
                            ReWrReasultLb.Foreground = Brushes.Red;
                            ReWrReasultLb.Content = (string)this.TryFindResource("ParamUpFaileLang");
                            RefreshLb.Content = "";
                            break;
                        }
                    case 3:
                        {
                            break;
                        }
                    case 4:
                        {
                            ReWrReasultLb.Foreground = Brushes.Red;
                            ReWrReasultLb.Content = (string)this.TryFindResource("NoHandlerWarnLang");
                            RefreshLb.Content = "";
                            break;
                        }
                    case 5:
                        {
                            ReWrReasultLb.Foreground = Brushes.Red;
                            ReWrReasultLb.Content = (string)this.TryFindResource("ParamUpFaileLang");
                            // Unlike mode 2, this failure also empties the progress bar.
                            paraPbBar.Value = 0.0;
                            break;
                        }
                    case 6:
                        {
                            paraPbBar.Value = 0.0;
                            ReWrReasultLb.Content = "";
                            RefreshLb.Content = "";
                            this.writeBarName.Visibility = Visibility.Visible;
                            this.readBarName.Visibility = Visibility.Collapsed;
                            ReWrReasultLb.Foreground = Brushes.Green;
                            break;
                        }
                    case 7:
                        {
                            paraPbBar.Value = 0.0;
                            ReWrReasultLb.Content = ""; 
                            RefreshLb.Content = "";
                            this.writeBarName.Visibility = Visibility.Collapsed;
                            this.readBarName.Visibility = Visibility.Visible;
                            ReWrReasultLb.Foreground = Brushes.Green;
                            break;
                        }
                    case 8:
                        {
                            break;
                        }
                    case 9:
                        {
                            ViewHandler viewHandler = new ViewHandler();
                            viewHandler.WarningWindowOpen("NoSelectParamLang");
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }));
        }

        //参数界面渲染完成事件
        private void MainWindow_ParamRederRenderedEvent()
        {

        }

        /// <summary>
        /// 导入所有参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportParaBtn_Click(object sender, RoutedEventArgs e)
        {
            // The page counts as idle when the response count has reached the expected total, or
            // when nothing was queued (allPbBar is 0). Every completed or cancelled operation
            // resets both counters to 0.
            if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar || ParameterTableInit.allPbBar == 0)
            {
                operatorMode = MutiAxisOpMode.ImportParameterFile;
                MultiplyDialogOpen(operatorMode);
            }
            else
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("ParamRunWarnLang");
            }
        }

        /// <summary>
        /// 另存为写入所有参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveAsParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar || ParameterTableInit.allPbBar == 0)
            {
                operatorMode = MutiAxisOpMode.SaveAsParameterFile;
                MultiplyDialogOpen(operatorMode);
            }
            else
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("ParamRunWarnLang");
            }
        }

        /// <summary>
        /// 写入所有参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar || ParameterTableInit.allPbBar == 0)
            {
                operatorMode = MutiAxisOpMode.SaveParameterFile;
                MultiplyDialogOpen(operatorMode);
            }
            else
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("ParamRunWarnLang");
            }
        }

        /// <summary>
        /// 多轴文件处理窗口
        /// </summary>
        /// <param name="mode"></param>
        private void MultiplyDialogOpen(MutiAxisOpMode mode)
        {
            MultiplyAxisParamWindow msgWindow = new MultiplyAxisParamWindow(mode);
            msgWindow.SelsctReasultCallBack += new MultiplyAxisParamWindow.SelsctReasultBack(AxisSelectReasult);
            // The window is modal and owned by the main window, so the page waits until the axis
            // selection callback has run.
            msgWindow.Owner = Application.Current.MainWindow;
            msgWindow.ShowDialog();
        }

        /// <summary>
        /// 轴选择完成后回调
        /// </summary>
        /// <param name="selectList">选择轴</param>
        /// <param name="mode">模式</param>
        /// <returns></returns>
        private bool AxisSelectReasult(List<int> selectList, MutiAxisOpMode mode)
        {
            bool isWriteAll = false;
            switch (mode)
            {
                case MutiAxisOpMode.ImportParameterFile:
                    {
                        System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                        string deciption = Application.Current.TryFindResource("OpenFileLang") as string;
                        dlg.Title = deciption;
                        // Only .xml parameter files can be picked.
                        dlg.Filter = "(*.xml)|*.xml";
                        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            if (AlllParameterHandlerEvent != null)
                            {
                                operatorMode = MutiAxisOpMode.ImportParameterFile;
                                ParameterFileHandlerEvent(operatorMode, dlg.FileName, selectList);
                                // An empty axis selection makes the callback return true to the
                                // selection window.
                                if (selectList.Count == 0)
                                {
                                    isWriteAll = true;
                                }
                                paraPbBar.Value = 0.0;
                                RefreshLb.Content = "";
                                ReWrReasultLb.Content = "";
                            }
                        }
                        break;
                    }
                case MutiAxisOpMode.SaveAsParameterFile:
                    {
                        if (AlllParameterHandlerEvent != null)
                        {
                            operatorMode = MutiAxisOpMode.SaveAsParameterFile;
                            ParameterFileHandlerEvent(operatorMode, "", selectList);
                            if (selectList.Count == 0)
                            {
                                isWriteAll = true;
                            }
                        }
                        break;
                    }
                case MutiAxisOpMode.SaveParameterFile:
                    {
                        if (AlllParameterHandlerEvent != null)
                        {
                            operatorMode = MutiAxisOpMode.SaveParameterFile;
                            ParameterFileHandlerEvent(operatorMode, "", selectList);
                            if (selectList.Count == 0)
                            {
                                isWriteAll = true;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
            return isWriteAll;
        }

        /// <summary>
        /// 刷新所有参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
            {
                return;
            }
            if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar || ParameterTableInit.allPbBar == 0)
            {
                if (AlllParameterHandlerEvent != null)
                {
                    readOpVisible.VisibleValue = Visibility.Visible;
                    writeOpVisible.VisibleValue = Visibility.Collapsed;
                    operatorMode = MutiAxisOpMode.ReadAllParameter;
                    // The list is cleared first. Its length after the handlers run is then exactly
                    // the number of requests for this read.
                    ParameterTableInit.AllParameterMsgList.Clear();
                    AlllParameterHandlerEvent(operatorMode, null);
                    if (ParameterTableInit.AllParameterMsgList.Count != 0)
                    {
                        // The expected total is set before queueing, so every response is measured
                        // against the full count.
                        ParameterTableInit.allPbBar = ParameterTableInit.AllParameterMsgList.Count;
                        // A copy is queued, so clearing the shared list afterwards does not empty
                        // what was sent.
                        MultiplyAddModbusQueueEvent(ParameterTableInit.AllParameterMsgList.ToList(), false, false);
                    }
                    else
                    {
                        // If no table added a request, nothing is queued and a failure is shown
                        // instead. The counters stay at 0, so the page remains idle.
                        ReWrReasultLb.Foreground = Brushes.Red;
                        ReWrReasultLb.Content = (string)this.TryFindResource("ParamUpFaileLang");
                        paraPbBar.Value = 0.0;
                    }
                }
            }
            else
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("ParamRunWarnLang");
            }
        }

        /// <summary>
        /// 写入所有参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DowndataAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
            {
                return;
            }
            if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar || ParameterTableInit.allPbBar == 0)
            {
                ViewHandler viewHandler = new ViewHandler();
                if (viewHandler.QuestionWindowOpen("DownloadWarnLang"))
                {
                    if (AlllParameterHandlerEvent != null)
                    {
                        // Only the write label is shown, so the bar reads as write progress.
                        this.writeBarName.Visibility = Visibility.Visible;
                        this.readBarName.Visibility = Visibility.Collapsed;
                        operatorMode = MutiAxisOpMode.WriteAllParameter;
                        AlllParameterHandlerEvent(operatorMode, null);

                        if (ParameterTableInit.AllParameterMsgList.Count != 0)
                        {
                            ParameterTableInit.allPbBar = ParameterTableInit.AllParameterMsgList.Count;
                            MultiplyAddModbusQueueEvent(ParameterTableInit.AllParameterMsgList.ToList(), false, false);

                            ParameterTableInit.AllParameterMsgList.Clear();
                        }
                    }
                }
            }
            else
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("ParamRunWarnLang");
            }
        }

        /// <summary>
        /// 勾选写入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
            {
                return;
            }

            if (ParameterTableInit.currentPbBar == ParameterTableInit.allPbBar || ParameterTableInit.allPbBar == 0)
            {
                if (AlllParameterHandlerEvent != null)
                {
                    // The confirmation text is rebuilt on every checked write, starting from a
                    // heading line. It is shown by ParamCheckedDownWarn below.
                    ParameterTableInit.CheckDownParamDecipt = (string)this.TryFindResource("ParamCheckedLang") + "\n";

                    operatorMode = MutiAxisOpMode.WriteCheckedParameter;
                    ParameterTableInit.AllParameterMsgList.Clear();
                    // The flag starts true and the tables may clear it. If it is false after the
                    // call, no parameter was checked and the write stops with a warning.
                    ParameterTableInit.SelectFlag = true;
                    AlllParameterHandlerEvent(operatorMode, null);

                    if (ParameterTableInit.SelectFlag == false)
                    {
                        ViewHandler viewHandler = new ViewHandler();
                        viewHandler.WarningWindowOpen("NoSelectParamLang");
                        return;
                    }

                    if (ParameterTableInit.AllParameterMsgList.Count != 0)
                    {
                        ViewHandler viewHandler = new ViewHandler();
                        bool isDown = viewHandler.ParamCheckedDownWarn(ParameterTableInit.CheckDownParamDecipt, true);

                        if (isDown)
                        {
                            this.writeBarName.Visibility = Visibility.Visible;
                            this.readBarName.Visibility = Visibility.Collapsed;
                            ParameterTableInit.allPbBar = ParameterTableInit.AllParameterMsgList.Count;
                            // The second argument is true only for checked writes. Reads and full
                            // writes pass false.
                            MultiplyAddModbusQueueEvent(ParameterTableInit.AllParameterMsgList.ToList(), true, false);
                        }
                        else
                        {
                            // When the user declines, both counters go back to 0 so the page is
                            // not left looking busy.
                            ParameterTableInit.currentPbBar = ParameterTableInit.allPbBar = 0;
                        }
                        // The request list is emptied whether or not the write was confirmed.
                        ParameterTableInit.AllParameterMsgList.Clear();
                    }
                    else
                    {
                        ViewHandler viewHandler = new ViewHandler();
                        viewHandler.WarningWindowOpen("OnlyParamWriteFailedLang");
                    }
                }
            }
            else
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("ParamRunWarnLang");
            }
        }

        /// <summary>
        /// 检查通讯状态
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool CheckedCommnunication(object sender)
        {
            if (MainWindow.OnConnectionToAll)
            {
                return true;
            }
            else
            {
                // Programmatic calls pass a null sender and fail silently. Only a real button
                // click shows the warning.
                if (null!=sender)
                {
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.WarningWindowOpen("NoConnectLang");
                }
                return false;
            }
        }

        /// <summary>
        /// 参数对比
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContrastParaBtn_Click(object sender, RoutedEventArgs e)
        {
            if (AlllParameterHandlerEvent != null)
            {
                operatorMode = MutiAxisOpMode.ContrastParameterOpen;
                AlllParameterHandlerEvent(operatorMode, null);
            }
        }

        /// <summary>
        /// 隐藏导航栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hideCheBox_Click(object sender, RoutedEventArgs e)
        {
            if (AlllParameterHandlerEvent != null)
            {
                operatorMode = MutiAxisOpMode.HideTreeView;
                // The checkbox itself is passed on so the handlers can read its checked state.
                AlllParameterHandlerEvent(operatorMode, sender);
            }
        }

        private void ParamSetPage_Unloaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
