using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Data;
using Microsoft.Research.DynamicDataDisplay;
using GalriTec.View.ChildWindow;
using GalriTec.InitConfiguration.FileHandle;
using System.Collections.ObjectModel;
using GalriTec.Communication;
using GalriTec.View.MyChartControl;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// OscilloscopePage 
    /// </summary>  
    public partial class OscilloscopePage : Page
    {
        /// <summary>
        /// These are static, so a new page instance shares and overwrites the values left by an
        /// older one.
        /// </summary>
        public static bool isOnMonitor = false;
        public static bool isNewVersion = false;
        public static int pointNum;
        public static event ScopeMonitorHandle ScopeMonitorHandleEvent;
        public static event ScopeModeSetHandle ScopeModeSetHandleEvent;
        public static event ScopeStopHandle ScopeStopHandleEvent;
        public static event ScopeInquiryHandle ScopeInquiryHandleEvent;
        public static event InquiryVersionHandle InquiryVersionHandleEvent;
        public static event OpenParameterPage OpenParameterPageEvent;
        public static event MaxPageHandle MaxPageHandleEvent;
        public static event CloseCustomMonitorPage closeCustomMonitorPageEvent;
        bool isMaxView = true;
        public bool IsMaxView
        {
            get { return isMaxView; }
            set
            {
                isMaxView = value;
                if (isMaxView == true)
                {
                    maxBtn.Content = this.TryFindResource("fullImage") as System.Windows.Controls.Image;
                    maxBtn.ToolTip = this.TryFindResource("MaxScrrenLang") as string;
                }
                else
                {
                    maxBtn.Content = this.TryFindResource("notFullImage") as System.Windows.Controls.Image;
                    maxBtn.ToolTip = this.TryFindResource("NoMaxScrrenLang") as string;
                }
            }
        }
        ElementBoolBinding samPointEnable = new ElementBoolBinding();
        ElementBoolBinding startEnableBtn = new ElementBoolBinding();
        ElementBoolBinding chl1ShowEnabled = new ElementBoolBinding();
        ElementBoolBinding chl2ShowEnabled = new ElementBoolBinding();
        ElementBoolBinding chl3ShowEnabled = new ElementBoolBinding();
        ElementBoolBinding chl4ShowEnabled = new ElementBoolBinding();
        DataTable initDt = new DataTable();          //参数配置表
        ObservableCollection<string> ParamNameCh1 = new ObservableCollection<string>();//参数集合
        ObservableCollection<string> ParamNameCh2 = new ObservableCollection<string>();//参数集合
        ObservableCollection<string> ParamNameCh3 = new ObservableCollection<string>();//参数集合
        ObservableCollection<string> ParamNameCh4 = new ObservableCollection<string>();//参数集合
        ObservableCollection<object> DimenObjectList = new ObservableCollection<object>();//量纲集合
        List<string> saveScopDataList = new List<string>();//保存文件表头
        List<string> samFrequency = new List<string>();//采样频率集合
        ObservableCollection<string> samFrequencyList;
        ObservableCollection<string> samPeriodList;
        List<string> samFreModBus = new List<string>();//采样频率寄存器值
        string sampingTime;//采样点数
        List<string> initDimenList = new List<string>();  //所有量纲集合
        List<string> defaultParamName32 = new List<string>();//32位数据名
        List<string> defaultParamName16 = new List<string>();//16位数据名

        double[] dimValue = new double[4];//量纲尺度进率
        string[] dimSymbol = new string[] { "0", "0", "0", "0" };//量纲尺度符号
        double[] triLevelDim = new double[4];//触发电平尺度系数

        ushort readRegisterNum;//一次读取的寄存器数量
        int scopePeriod;//每次采样点的时标
        uint samplingPoint;//采样点序号
        double rateFrequency;//采样率：mm秒

        //定点、示波工作模式选择、四通道工作模式
        string[] modeChannel = new string[12];//定点四通道 4个参数 和示波四通道 8个参数 默认
        string[] histroyModeArray = new string[12];//点数、频率、触发通道、触发条件、触发电平、触发前量、通道1-通道4
        /// <summary>
        /// Holds the 16 saved view fields, in the order written at close.
        /// </summary>
        string[] hisScopeView = new string[16];

        string initFilePath = "";

        //监测读取数据窗口显示
        bool isReadRegister = false;//示波初始化完成、寄存器数据已经读完才能再读。
        bool isReadInquiry = false;//查询寄存器
        bool isOnlyTrigger = false;


        bool[] isShowLine = new bool[4];
        ushort[] scopeModeModBusValue = new ushort[8];//采样率频率、datanum、单/多次
        bool isInitSuccess = true;//是否初始化成功
        bool[] is32Bit = new bool[4];
        string machineModelNum = "513";
        bool[] isNegative = new bool[] { true, true, true, true };//该参数是否允许带符号。
        bool isPageRender = false;//是否页面呈现完成
        bool openParamPage = true;
        DataRect[] dataRects = new DataRect[4];
        Point[] historyPosition = new Point[2];

        public OscilloscopePage(string machineModelNum)
        {
            InitializeComponent();
            this.machineModelNum = machineModelNum;
            initFilePath = GetScopeConfigPath(this.machineModelNum);
            ScopeShowInit();
        }

        /// <summary>
        /// 伺服连接示波器失败与否事件响应：是否在连接伺服状态下点击了主站示波按钮；是否是主站连接失败导致页面关闭
        /// </summary>
        private void CommunicationControl_ConnectFailedToScopeEvent(bool isCloseBtn, bool isMainFailed)
        {
            // Passing false stops any running capture without the out-of-range warning.
            ScopeChartControl_StopDrawLineEvent(false);
        }

        /// <summary>
        /// TCP连接成功事件响应
        /// </summary>
        private void MainWindow_ConnectSuccessToScopeEvent(string machineNum)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (machineNum == "514")
                {
                    quickGrid.Visibility = Visibility.Hidden;
                }
                else
                {
                    quickGrid.Visibility = Visibility.Visible;
                }

                // The config and name lists reload only when the connected model differs from the
                // current one, so the same model keeps the current selections.
                if (machineModelNum != machineNum) //TCP连接成功时，PC机型和伺服机型不一致才能调用语言切换函数
                {
                    machineModelNum = machineNum;
                    initFilePath = GetScopeConfigPath(machineModelNum);
                    LanuageChangeHander();
                }
            }));

        }

        /// <summary>
        /// 切换参数展示级别
        /// </summary>
        private void MainWindow_AuthorityToScopeEvent()
        {
            // Dimension selectors are visible only at SuperPermission. The two lower levels hide
            // them, and any other value changes nothing.
            switch (MainWindow.currentMainPermission)
            {
                case ParameterPermission.FirstPermission://最低级别
                    ch1DimenSp.Visibility = Visibility.Hidden;
                    ch2DimenSp.Visibility = Visibility.Hidden;
                    ch3DimenSp.Visibility = Visibility.Hidden;
                    ch4DimenSp.Visibility = Visibility.Hidden;
                    break;
                case ParameterPermission.SecondPermission://第二级
                    ch1DimenSp.Visibility = Visibility.Hidden;
                    ch2DimenSp.Visibility = Visibility.Hidden;
                    ch3DimenSp.Visibility = Visibility.Hidden;
                    ch4DimenSp.Visibility = Visibility.Hidden;
                    break;
                case ParameterPermission.SuperPermission://最高级，可展示最多的参数
                    ch1DimenSp.Visibility = Visibility.Visible;
                    ch2DimenSp.Visibility = Visibility.Visible;
                    ch3DimenSp.Visibility = Visibility.Visible;
                    ch4DimenSp.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        private void MainToScope_ChangeLanguageEvent(string rootPath, string machineModelNum)
        {
            if (isMaxView == true)
            {
                maxBtn.ToolTip = this.TryFindResource("MaxScrrenLang") as string;
            }
            else
            {
                maxBtn.ToolTip = this.TryFindResource("NoMaxScrrenLang") as string;
            }
            initFilePath = GetScopeConfigPath(machineModelNum);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LanuageChangeHander();//机型参数还没有读取完成的情况下，无法更改语言
            }));
        }
        private void LanuageChangeHander()
        {
            try
            {
                // Every list is cleared first because the init methods only append.
                initDt = null;
                ParamNameCh1.Clear();
                ParamNameCh2.Clear();
                ParamNameCh3.Clear();
                ParamNameCh4.Clear();
                DimenObjectList.Clear();
                saveScopDataList.Clear();
                samFrequency.Clear();
                samFreModBus.Clear();
                initDimenList.Clear();
                defaultParamName32.Clear();
                defaultParamName16.Clear();
                GetInitDataTable();
                ChannelNameComboBoxInit();
                GetQuickSetChannelName();
                ChannelSetValueInit();
                // Selecting the slot 2 names runs each channel's SelectionChanged handler. A
                // failure anywhere in this reload is swallowed.
                quickBtn2_Click(null, null);//刚刚连接进来是四通道
            }
            catch (Exception) { }
        }
        private string GetScopeConfigPath(string machineModelNum)
        {
            string language = this.TryFindResource("ParamInfoPathLang") as string;
            // The path is relative to the process working directory. Model 513 gives
            // File\_513\{lang}\ScopeConfig_513_{lang}.xml, where {lang} is the ParamInfoPathLang
            // resource. A missing file returns "", which GetInitDataTable treats as a failed load.
            string path = System.Environment.CurrentDirectory + string.Format("\\File\\_{0}\\{1}\\{2}_{3}_{4}.xml",
                machineModelNum, language, "ScopeConfig", machineModelNum, language);
            if (File.Exists(path))
            {
                return path;
            }
            return "";
        }

        //关闭示波页面
        private void MainWindow_CloseScopePageEvent(bool isClosing)
        {
            StopBtn_Click(null, null);
            if (isClosing)
            {
                try
                {
                    // Names are saved only when all four channels have one; otherwise fields 8 to
                    // 11 keep their last values.
                    if (ch1NameComBo.SelectedValue != null &&ch2NameComBo.SelectedValue != null && ch3NameComBo.SelectedValue != null && ch4NameComBo.SelectedValue != null)
                    {
                        histroyModeArray[8] = ch1NameComBo.SelectedValue.ToString();
                        histroyModeArray[9] = ch2NameComBo.SelectedValue.ToString();
                        histroyModeArray[10] = ch3NameComBo.SelectedValue.ToString();
                        histroyModeArray[11] = ch4NameComBo.SelectedValue.ToString();
                    }

                    string historyModeStr = "";
                    for (int i = 0; i < histroyModeArray.Length; i++)
                    {
                        // Null fields become empty, so the joined string always has 12 fields,
                        // such as "8#15#0#True#...". On restore, empty fields are treated as
                        // unset.
                        if (histroyModeArray[i] == "" | histroyModeArray[i] == null)//如果页面打开之前没有给过值
                        {
                            histroyModeArray[i] = "";
                        }
                        if (i != histroyModeArray.Length - 1)
                        {
                            historyModeStr = historyModeStr + histroyModeArray[i] + "#";
                        }
                        else
                        {
                            historyModeStr += histroyModeArray[i];
                        }
                    }
                    GalriTec.Properties.Settings.Default.hisScopeModeSet = historyModeStr;

                    // Field order must match HistoryScopeShow: show flags, fixed flags, then div
                    // and bias per channel.
                    hisScopeView[0] = checkBox1.IsChecked.Value.ToString();
                    hisScopeView[1] = checkBox2.IsChecked.Value.ToString();
                    hisScopeView[2] = checkBox3.IsChecked.Value.ToString();
                    hisScopeView[3] = checkBox4.IsChecked.Value.ToString();
                    hisScopeView[4] = fixeCheckBox1.IsChecked.Value.ToString();
                    hisScopeView[5] = fixeCheckBox2.IsChecked.Value.ToString();
                    hisScopeView[6] = fixeCheckBox3.IsChecked.Value.ToString();
                    hisScopeView[7] = fixeCheckBox4.IsChecked.Value.ToString();
                    hisScopeView[8] = divCh1Tb.Text;
                    hisScopeView[9] = biasCh1Tb.Text;
                    hisScopeView[10] = divCh2Tb.Text;
                    hisScopeView[11] = biasCh2Tb.Text;
                    hisScopeView[12] = divCh3Tb.Text;
                    hisScopeView[13] = biasCh3Tb.Text;
                    hisScopeView[14] = divCh4Tb.Text;
                    hisScopeView[15] = biasCh4Tb.Text;
                    string historyViewStr = "";
                    for (int i = 0; i < 16; i++)
                    {
                        historyViewStr += hisScopeView[i];
                        if (i != 15)
                        {
                            historyViewStr += "#";
                        }
                    }
                    GalriTec.Properties.Settings.Default.hisScopeViewShow = historyViewStr;
                    GalriTec.Properties.Settings.Default.hisSamTimeSet = sampingTime;
                }
                catch (Exception)
                {
                    // Any failure clears both strings, so the next start falls back to defaults.
                    GalriTec.Properties.Settings.Default.hisScopeModeSet = "";
                    GalriTec.Properties.Settings.Default.hisScopeViewShow = "";
                }
                // Static events hold a reference to this page. Without removing these handlers, a
                // closed page would stay alive and keep reacting to chart and connection events.
                ScopeChartControl.CursorChangeToPageEvent -= new ScopeChartControl.CursorChangeToPage(ScopeChartControl_CursorChangeToPageEvent);
                ScopeChartControl.StartRefreshModeEvent -= new ScopeChartControl.StartRefreshMode(ScopeChartControl_StartRefreshModeEvent);
                ScopeChartControl.StopDrawLineEvent -= new ScopeChartControl.StopDrawLine(ScopeChartControl_StopDrawLineEvent);
                ScopeChartControl.ScreenShootToClipboardEvent -= new ScopeChartControl.ScreenShootToClipboard(ScopeChartControl_ScreenShootToClipboardEvent);
                CommunicationControl.ConnectFailedToViewEvent -= new CommunicationControl.ConnectFailedToView(CommunicationControl_ConnectFailedToScopeEvent);
                CommunicationControl.ScopeMonResaultViewEvent -= new CommunicationControl.ScopeMonResaultView(CommunicationControl_ScopeMonResaultViewEvent);
                CommunicationControl.ScopeVersionResltEvent -= new CommunicationControl.ScopeVersionReslt(CommunicationControl_ScopeVersionResltEvent);
                CommunicationControl.ConnectSuccessToPageEvent -= new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToScopeEvent);
                MainWindow.ChangeLanguageEvent -= new MainWindow.ChangeLaguage(MainToScope_ChangeLanguageEvent);
                MainWindow.MainViewAuthorityEvent -= new MainWindow.ChangeParameterTable(MainWindow_AuthorityToScopeEvent);
                MainWindow.CloseScopePageEvent -= new MainWindow.CloseScopePage(MainWindow_CloseScopePageEvent);
                MainWindow.ScopeRederRenderedEvent -= new MainWindow.ScopeRederRendered(MainWindow_ScopeRederRenderedEvent);
                chart.UnBindingHandler();
            }
        }
        //示波页面和窗口初始化
        private void ScopeShowInit()
        {
            try
            {
                ch1NameComBo.ItemsSource = ParamNameCh1;
                ch2NameComBo.ItemsSource = ParamNameCh2;
                ch3NameComBo.ItemsSource = ParamNameCh3;
                ch4NameComBo.ItemsSource = ParamNameCh4;
                ch1DimenCom.ItemsSource = DimenObjectList;
                ch2DimenCom.ItemsSource = DimenObjectList;
                ch3DimenCom.ItemsSource = DimenObjectList;
                ch4DimenCom.ItemsSource = DimenObjectList;

                chl1ShowEnabled.BoolFlag = true;
                chl2ShowEnabled.BoolFlag = true;
                chl3ShowEnabled.BoolFlag = true;
                chl4ShowEnabled.BoolFlag = true;
                checkBox1.DataContext = chl1ShowEnabled;
                checkBox2.DataContext = chl2ShowEnabled;
                checkBox3.DataContext = chl3ShowEnabled;
                checkBox4.DataContext = chl4ShowEnabled;

                // The Points toggle stays disabled until a capture stops or a file is opened.
                samPointEnable.BoolFlag = false;
                SamPointCheBox.DataContext = samPointEnable;
                // Controls bound to startEnableBtn are disabled together while sampling. Stop,
                // Back and Parameters have no binding and stay usable.
                startEnableBtn.BoolFlag = true;
                runBtn.DataContext = startEnableBtn;
                modeGroupBox.DataContext = startEnableBtn;
                hideCheBox.DataContext = startEnableBtn;
                maxBtn.DataContext = startEnableBtn;
                quickGrid.DataContext = startEnableBtn;
                ch1NameComBo.DataContext = startEnableBtn;
                ch2NameComBo.DataContext = startEnableBtn;
                ch3NameComBo.DataContext = startEnableBtn;
                ch4NameComBo.DataContext = startEnableBtn;
                FitViewBtn.DataContext = startEnableBtn;
                cursorCheBox.DataContext = startEnableBtn;
                screenBtn.DataContext = startEnableBtn;
                saveFileBtn.DataContext = startEnableBtn;
                openFileBtn.DataContext = startEnableBtn;

                // Order matters. The name lists, quick-set keys and frequency lists must exist
                // before HistoryScopeShow looks up names and frequencies, and IntervalInit runs
                // after it so the restored fixed flags decide which boxes are editable.
                GetInitDataTable();
                ChannelNameComboBoxInit();
                GetQuickSetChannelName();
                ChannelSetValueInit();
                ColorInit();
                HistoryScopeShow();
                IntervalInit();

                IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(System.Environment.CurrentDirectory + @"\Init\Config\ScopeInit.ini");
                string readPointNum = iniFileOperatoin.ReadValueIniFile("BasicConfig", "ReadPointNum");
                pointNum = Convert.ToInt32(readPointNum);
                // Reads bring five samples each, so the count must divide by 5; any other value
                // becomes 1000. Zero passes this check, and an empty or non-numeric value throws
                // into the catch.
                if (pointNum % 5 != 0)
                {
                    pointNum = 1000;
                }
                MainWindow_AuthorityToScopeEvent();//参数权限初始     
            }
            catch (Exception)
            {

                isInitSuccess = false;
            }
            // Handlers are attached even after a failed init, so connect and language events can
            // still reload the config.
            if (!isInitSuccess)
            {
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("ScopeInitFailedLang");
            }
            MainWindow.CloseScopePageEvent += new MainWindow.CloseScopePage(MainWindow_CloseScopePageEvent);
            MainWindow.ChangeLanguageEvent += new MainWindow.ChangeLaguage(MainToScope_ChangeLanguageEvent);
            MainWindow.MainViewAuthorityEvent += new MainWindow.ChangeParameterTable(MainWindow_AuthorityToScopeEvent);
            MainWindow.ScopeRederRenderedEvent += new MainWindow.ScopeRederRendered(MainWindow_ScopeRederRenderedEvent);
            ScopeChartControl.ScreenShootToClipboardEvent += new ScopeChartControl.ScreenShootToClipboard(ScopeChartControl_ScreenShootToClipboardEvent);
            ScopeChartControl.StopDrawLineEvent += new ScopeChartControl.StopDrawLine(ScopeChartControl_StopDrawLineEvent);
            ScopeChartControl.StartRefreshModeEvent += new ScopeChartControl.StartRefreshMode(ScopeChartControl_StartRefreshModeEvent);
            CommunicationControl.ConnectFailedToViewEvent += new CommunicationControl.ConnectFailedToView(CommunicationControl_ConnectFailedToScopeEvent);
            CommunicationControl.ScopeMonResaultViewEvent += new CommunicationControl.ScopeMonResaultView(CommunicationControl_ScopeMonResaultViewEvent);
            CommunicationControl.ScopeVersionResltEvent += new CommunicationControl.ScopeVersionReslt(CommunicationControl_ScopeVersionResltEvent);
            CommunicationControl.ConnectSuccessToPageEvent += new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToScopeEvent);
            ScopeChartControl.CursorChangeToPageEvent += new ScopeChartControl.CursorChangeToPage(ScopeChartControl_CursorChangeToPageEvent);
        }
        private void MainWindow_ScopeRederRenderedEvent()
        {
            // From here on, channel name changes in trigger mode rebuild the status text and
            // trigger registers.
            isPageRender = true;
            isShowLine[0] = checkBox1.IsChecked.Value;
            isShowLine[1] = checkBox2.IsChecked.Value;
            isShowLine[2] = checkBox3.IsChecked.Value;
            isShowLine[3] = checkBox4.IsChecked.Value;
            // The click handlers ignore sender and e, so calling them pushes each checkbox state
            // and fixed range to the chart.
            checkBox1_Click(null, null);
            checkBox2_Click(null, null);
            checkBox3_Click(null, null);
            checkBox4_Click(null, null);
            ChangeIntervalTb(1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
            ChangeIntervalTb(0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
            ChangeIntervalTb(2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
            ChangeIntervalTb(3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
        }

        /// <summary>
        /// 量纲固定
        /// </summary>
        private void IntervalInit()
        {
            try
            {
                if ((bool)!(fixeCheckBox1.IsChecked))
                {
                    divCh1Tb.IsEnabled = false;
                    biasCh1Tb.IsEnabled = false;
                }
                if ((bool)!(fixeCheckBox2.IsChecked))
                {
                    divCh2Tb.IsEnabled = false;
                    biasCh2Tb.IsEnabled = false;
                }
                if ((bool)!(fixeCheckBox3.IsChecked))
                {
                    divCh3Tb.IsEnabled = false;
                    biasCh3Tb.IsEnabled = false;
                }
                if ((bool)!(fixeCheckBox4.IsChecked))
                {
                    divCh4Tb.IsEnabled = false;
                    biasCh4Tb.IsEnabled = false;
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 历史选择展示
        /// </summary>
        private void HistoryScopeShow()
        {
            // Restores the mode and view settings saved at close. The mode string is accepted only
            // if it has 12 '#'-separated fields and a mode of 2, 4 or 8; otherwise point mode with
            // period 15 and the quick-set slot 2 names apply.
            try
            {
                IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(System.Environment.CurrentDirectory + @"\Init\Config\ScopeInit.ini");
                if (machineModelNum == "514")
                {
                    quickGrid.Visibility = Visibility.Hidden;
                }
                else
                {
                    quickGrid.Visibility = Visibility.Visible;
                }
                string historyModeSet = Properties.Settings.Default.hisScopeModeSet;
                string[] hisTmp = historyModeSet.Split('#');
                if ((hisTmp[0] == "2" | hisTmp[0] == "4" | hisTmp[0] == "8") && hisTmp.Length == histroyModeArray.Length)
                {
                    for (int i = 0; i < histroyModeArray.Length; i++)
                    {
                        histroyModeArray[i] = hisTmp[i];
                    }
                }
                else//非法数组
                {
                    histroyModeArray[0] = "8";
                    histroyModeArray[1] = "15";
                    // FindIndex returns -1 when no name contains the key, and indexing with -1
                    // throws. The catch repeats these lookups, so a second failure leaves this
                    // method, and ScopeShowInit marks init as failed.
                    histroyModeArray[8] = defaultParamName32[defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[4]))];
                    histroyModeArray[9] = defaultParamName32[defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[5]))];
                    histroyModeArray[10] = defaultParamName16[defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[6]))];
                    histroyModeArray[11] = defaultParamName16[defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[7]))];
                }
                //工作模式详情
                if (histroyModeArray[0] == "2")
                {
                    stackPanel12.Visibility = Visibility.Visible;
                    stackPanel3.Visibility = Visibility.Hidden;
                    radioBtn1.IsChecked = true;
                }
                else if (histroyModeArray[0] == "4")
                {
                    stackPanel12.Visibility = Visibility.Visible;
                    stackPanel3.Visibility = Visibility.Hidden;
                    radioBtn2.IsChecked = true;
                }
                else
                {
                    stackPanel12.Visibility = Visibility.Hidden;
                    stackPanel3.Visibility = Visibility.Visible;
                    radioBtn3.IsChecked = true;
                }
                //自动、多次、通道2和四通道
                pointSamComBo.SelectedValue = histroyModeArray[1];//这是为之后保存历史采样点数据
                // Each empty field gets a default: frequency index 0, single-trigger on, and the
                // trigger fields from the ini section TriggerModeDefault.
                if (histroyModeArray[2] == "")
                {
                    histroyModeArray[2] = "0";
                    samFreComBo.SelectedIndex = 0;

                }
                else
                {
                    samFreComBo.SelectedIndex = Convert.ToInt16(histroyModeArray[2]);
                }
                if (histroyModeArray[3] == "")
                {
                    onlyManySamChBox.IsChecked = (isOnlyTrigger = true);
                    histroyModeArray[3] = isOnlyTrigger.ToString();
                }
                else
                {
                    onlyManySamChBox.IsChecked = (isOnlyTrigger = Convert.ToBoolean(histroyModeArray[3]));
                }            
                if (histroyModeArray[4] == "")
                {
                    histroyModeArray[4] = iniFileOperatoin.ReadValueIniFile("TriggerModeDefault", "TriChSelect");
                }
                if (histroyModeArray[5] == "")
                {
                    histroyModeArray[5] = iniFileOperatoin.ReadValueIniFile("TriggerModeDefault", "TriCoSelect");
                }
                if (histroyModeArray[6] == "")
                {
                    histroyModeArray[6] = iniFileOperatoin.ReadValueIniFile("TriggerModeDefault", "TriLevelSelect");
                }
                if (histroyModeArray[7] == "")
                {
                    histroyModeArray[7] = iniFileOperatoin.ReadValueIniFile("TriggerModeDefault", "TriPreSelect");
                }
                //通道显示名
                ch1NameComBo.SelectedIndex = defaultParamName32.IndexOf(histroyModeArray[8]);
                // As with channel 1 above, these selections raise the SelectionChanged handlers.
                // Fields 8 to 11 already equal the names, so div and bias are not reloaded from
                // the table, and the saved view values below then overwrite the text boxes.
                ch2NameComBo.SelectedIndex = defaultParamName32.IndexOf(histroyModeArray[9]);
                ch3NameComBo.SelectedIndex = defaultParamName16.IndexOf(histroyModeArray[10]);
                ch4NameComBo.SelectedIndex = defaultParamName16.IndexOf(histroyModeArray[11]);


                // This runs while isPageRender is still false, so channel name changes made so far
                // did not rebuild the trigger registers; this call builds them once from the
                // restored mode.
                ScopeStatusBarSet(histroyModeArray, false);
                //量纲设置项
                sampingTime = Properties.Settings.Default.hisSamTimeSet;
                string historyViewStr = Properties.Settings.Default.hisScopeViewShow;
                string[] hisViewTmp = historyViewStr.Split('#');
                // Exactly 16 fields are required: four show flags, four fixed flags, then div and
                // bias for channels 1 to 4.
                if ((hisViewTmp.Length == hisScopeView.Length) && (historyViewStr != ""))
                {
                    for (int i = 0; i < hisViewTmp.Length; i++)
                    {
                        hisScopeView[i] = hisViewTmp[i];
                    }
                    checkBox1.IsChecked = Convert.ToBoolean(hisViewTmp[0]);
                    checkBox2.IsChecked = Convert.ToBoolean(hisViewTmp[1]);
                    checkBox3.IsChecked = Convert.ToBoolean(hisViewTmp[2]);
                    checkBox4.IsChecked = Convert.ToBoolean(hisViewTmp[3]);
                    fixeCheckBox1.IsChecked = Convert.ToBoolean(hisViewTmp[4]);
                    fixeCheckBox2.IsChecked = Convert.ToBoolean(hisViewTmp[5]);
                    fixeCheckBox3.IsChecked = Convert.ToBoolean(hisViewTmp[6]);
                    fixeCheckBox4.IsChecked = Convert.ToBoolean(hisViewTmp[7]);
                    divCh1Tb.Text = hisViewTmp[8];
                    biasCh1Tb.Text = hisViewTmp[9];
                    divCh2Tb.Text = hisViewTmp[10];
                    biasCh2Tb.Text = hisViewTmp[11];
                    divCh3Tb.Text = hisViewTmp[12];
                    biasCh3Tb.Text = hisViewTmp[13];
                    divCh4Tb.Text = hisViewTmp[14];
                    biasCh4Tb.Text = hisViewTmp[15];
                    isShowLine[0] = checkBox1.IsChecked.Value;
                    isShowLine[1] = checkBox2.IsChecked.Value;
                    isShowLine[2] = checkBox3.IsChecked.Value;
                    isShowLine[3] = checkBox4.IsChecked.Value;   
                }
            }
            catch (Exception)
            {
                histroyModeArray[0] = "8";
                histroyModeArray[1] = "15";
                histroyModeArray[8] = defaultParamName32[defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[4]))];
                histroyModeArray[9] = defaultParamName32[defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[5]))];
                histroyModeArray[10] = defaultParamName16[defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[6]))];
                histroyModeArray[11] = defaultParamName16[defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[7]))];
            }
        }

        /// <summary>
        /// 通道量纲配置表初始化
        /// </summary>
        private void ChannelSetValueInit()
        {
            TextBox dimenTb = this.TryFindResource("DimeTextbox") as TextBox;
            // Item 0 of the dimension list is the editable TextBox. That is why the dimension
            // combos select tmpDex + 1 for ini entries and read index 0 as custom text.
            DimenObjectList.Add(dimenTb);
            IniFileOperatoin pcINI = new IniFileOperatoin(System.Environment.CurrentDirectory + @"\Init\Config\ScopeInit.ini");
            List<string> allDimenList = pcINI.GetUnKnowStringValueList("AllDimension", "dimension");

            List<string> samDataFre = pcINI.GetUnKnowStringValueList("SamFrequencyModBus", "FreModBusValue");
            List<string> samTextFre = pcINI.GetUnKnowStringValueList("SamFrequencyConfig", "SamFrequency");
            List<string> samTextTime = pcINI.GetUnKnowStringValueList("SamPeriodConfig", "SamPeriod");
            // All three checked ini lists must be non-empty; otherwise init is marked failed and
            // no frequency or period list is set.
            if (allDimenList.Count != 0 && samDataFre.Count != 0 && samTextTime.Count != 0)
            {
                DimenObjectList.AddMany(allDimenList);
                initDimenList.AddMany(allDimenList);//不能从下拉列表中取数据，只能通过datarow[5] 'DimenIndex'取
                samFreModBus.AddMany(samDataFre);
                samFrequencyList = new ObservableCollection<string>(samTextFre);
                samPeriodList = new ObservableCollection<string>(samTextTime);
                samFreComBo.ItemsSource = samFrequencyList;
                samFreComBo.SelectedIndex = 0;
                pointSamComBo.ItemsSource = samPeriodList;
                pointSamComBo.SelectedIndex = 0;

                // A "k" or "K" suffix means thousands, so "2.5k" becomes 2500; the suffix must be
                // the last character. The combo keeps the original text because its
                // ObservableCollection copied samTextFre above.
                for (int i = 0; i < samTextFre.Count; i++)
                {
                    if (samTextFre[i].Contains('k') || samTextFre[i].Contains('K'))
                    {
                        samTextFre[i] = samTextFre[i].Remove(samTextFre[i].Length - 1);
                        double tmp = Convert.ToDouble(samTextFre[i]) * 1000;
                        samTextFre[i] = ((int)tmp).ToString();
                    }
                }
                samFrequency.AddMany(samTextFre);
            }
            else
            {
                isInitSuccess = false;
            }
        }

        /// <summary>
        ///  颜色初始化
        /// </summary>
        private void ColorInit()
        {
            Brush[] allColors = new Brush[4];
            allColors[0] = Ch1ColorBtn.Background = GalriTec.Properties.Settings.Default.OldColorCh1;
            allColors[1] = Ch2ColorBtn.Background = GalriTec.Properties.Settings.Default.OldColorCh2;
            allColors[2] = Ch3ColorBtn.Background = GalriTec.Properties.Settings.Default.OldColorCh3;
            allColors[3] = Ch4ColorBtn.Background = GalriTec.Properties.Settings.Default.OldColorCh4;
            chart.AllAxisColors = allColors;
        }

        /// <summary>
        /// Loads a copy of the first table in the config XML. A missing file, no table or no rows
        /// leaves an empty table and marks init failed.
        /// </summary>
        private void GetInitDataTable()
        {

            bool isScoteFileOk = true;
            XmlOperation xmlOper = new XmlOperation();
            if (File.Exists(initFilePath))
            {
                DataSet initdsScope = new DataSet();
                initdsScope = xmlOper.XmlReadToDataSet(initFilePath);
                if (initdsScope.Tables.Count != 0 && initdsScope.Tables[0].Rows.Count != 0)
                {
                    initDt = initdsScope.Tables[0].Copy();
                }
                else
                {
                    isScoteFileOk = false;
                }
            }
            else
            {
                isScoteFileOk = false;
            }
            if (isScoteFileOk == false)
            {
                initDt = new DataTable();
                isInitSuccess = false;
            }
        }

        /// <summary>
        /// The row of initDt that holds a selectable parameter's name, or -1. The name lists hold
        /// only the selectable rows, so a position in them is not a row of initDt.
        /// </summary>
        private int ScopeConfigRowIndex(string name)
        {
            if (defaultParamName32.Contains(name))
            {
                for (int i = 0; i < initDt.Rows.Count; i++)
                {
                    if (initDt.Rows[i][1].ToString() == name)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 示波可选择的参数名
        /// </summary>
        private void ChannelNameComboBoxInit()
        {
            try
            {
                if (initDt.Rows.Count != 0)
                {
                    foreach (DataRow dataRow in initDt.Rows)
                    {
                        // Column 6 true marks a parameter as selectable; column 1 is its name and
                        // column 2 its width. Channels 3 and 4 list only names not 32 bits wide,
                        // because the decoder reads one word for them. A non-boolean column 6
                        // stops the scan there, leaving the lists partly filled.
                        if (Convert.ToBoolean(dataRow[6].ToString()) == true)
                        {
                            defaultParamName32.Add(dataRow[1].ToString());
                            ParamNameCh1.Add(dataRow[1].ToString());
                            ParamNameCh2.Add(dataRow[1].ToString());
                            if (dataRow[2].ToString() != "32")
                            {
                                defaultParamName16.Add(dataRow[1].ToString());
                                ParamNameCh3.Add(dataRow[1].ToString());
                                ParamNameCh4.Add(dataRow[1].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        private void GetQuickSetChannelName()
        {
            IniFileOperatoin pcINI = new IniFileOperatoin(System.Environment.CurrentDirectory + @"\Init\Config\ScopeInit.ini");
            int tmpNum = 0;
            // Fills modeChannel as slot × 4 + channel from keys "{slot}NameCh{channel}" in section
            // "{model}ModeQuick", so key "1NameCh2" lands in modeChannel[6]. quickBtn1 uses 0–3,
            // quickBtn2 4–7 and quickBtn3 8–11.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    string mode = machineModelNum + "ModeQuick";
                    string str = string.Format("{0}NameCh{1}", i, j);
                    string tmp = pcINI.ReadValueIniFile(mode, str);
                    if (tmp != "")
                    {
                        modeChannel[tmpNum] = tmp;
                    }
                    else
                    {
                        // An empty value becomes "0", which matches the first name containing a 0.
                        modeChannel[tmpNum] = "0";
                    }
                    tmpNum++;
                }
            }
        }


        #region 示波读取操作---------------------------------------------

        private void CommunicationControl_ScopeVersionResltEvent(ushort[] CurrentValue, ushort address)
        {
            // Only the reply for address 2221 is used, and ScopeVerionShowHandler runs only when
            // the result changes.
            if (address == 2221)
            {
                bool isOk = false;
                if ((CurrentValue[0] & 0x30) == 0x30)
                {
                    isOk = true;
                }
                else
                {
                    isOk = false;
                }
                if (isOk != isNewVersion)
                {
                    isNewVersion = isOk;
                    ScopeVerionShowHandler();
                }
            }
        }

        /// <summary>
        /// 新版示波器能调用的功能，在软件进行展现
        /// </summary>
        private void ScopeVerionShowHandler()
        {
        }

        private void CommunicationControl_ScopeMonResaultViewEvent(ushort[] CurrentValue, ushort address)
        {
            try
            {
                // isOnMonitor gates every reply. After Stop, late replies from the connection fall
                // through here without effect.
                if (isOnMonitor == true)
                {
                    switch (address)
                    {
                        case 2210:
                            // For a 2210 reply outside an inquiry, the data gate opens and reads
                            // are requested once (count 1) with scopePeriod and readRegisterNum.
                            // During an inquiry, the reply only raises the inquiry event.
                            if (isReadInquiry == false)
                            {

                                isReadRegister = true;
                                ScopeMonitorHandleEvent(scopePeriod, readRegisterNum, isOnlyTrigger, 1);//单点模式下2210地址设为1
                            }
                            else
                            {
                                ScopeInquiryHandleEvent(true);
                            }
                            break;

                        case 2220:
                            // 2220 data is dropped until isReadRegister is set by a 2210 reply or
                            // by a ready 2020 reply, so words that arrive before the capture is
                            // armed never reach the chart.
                            if (isReadRegister)
                            {
                                // Tip changes are posted to the Dispatcher so they run on the UI
                                // thread, whichever thread raises this event.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    noTipTb.Visibility = Visibility.Hidden;
                                    preTipTb2.Visibility = Visibility.Hidden;
                                    onTipTb.Visibility = Visibility.Visible;
                                }));
                                List<List<Point>> pointRes = new List<List<Point>>();
                                // Each sample is six registers: channel 1 in words 0–1, channel 2
                                // in words 2–3, channel 3 in word 4 and channel 4 in word 5.
                                // Integer division drops a trailing partial sample, so a reply of
                                // 31 registers yields five samples.
                                for (int i = 0; i < CurrentValue.Length / 6; i++)
                                {
                                    List<Point> pointslist = new List<Point>();
                                    long[] value = new long[4];
                                    if (is32Bit[0])
                                    {
                                        if (isNegative[0])
                                        {
                                            // High word comes first. The ushort is promoted to int
                                            // before the shift, so words 0x0001,0x0002 give 65538,
                                            // and 0xFFFF,0xFFFF wraps to -1, which is the signed
                                            // reading.
                                            value[0] = ((CurrentValue[6 * i] << 16) + CurrentValue[6 * i + 1]);
                                        }
                                        else
                                        {
                                            // Casting the same int sum to uint gives the unsigned
                                            // reading, so 0xFFFF,0xFFFF becomes 4294967295 instead
                                            // of -1.
                                            value[0] = (uint)((CurrentValue[6 * i] << 16) + CurrentValue[6 * i + 1]);
                                        }
                                    }
                                    else
                                    {
                                        // A 16-bit parameter on channel 1 uses only the second
                                        // word of its pair. The short cast maps 0xFFFF to -1,
                                        // while the plain ushort keeps 65535.
                                        if (isNegative[0])
                                        {
                                            value[0] = (short)CurrentValue[6 * i + 1];
                                        }
                                        else
                                        {
                                            value[0] = CurrentValue[6 * i + 1];
                                        }
                                    }
                                    if (is32Bit[1])
                                    {
                                        if (isNegative[1])
                                        {
                                            value[1] = ((CurrentValue[6 * i + 2] << 16) + CurrentValue[6 * i + 3]);
                                        }
                                        else
                                        {
                                            value[1] = (uint)((CurrentValue[6 * i + 2] << 16) + CurrentValue[6 * i + 3]);
                                        }
                                    }
                                    else
                                    {
                                        if (isNegative[1])
                                        {
                                            value[1] = (short)CurrentValue[6 * i + 3];
                                        }
                                        else
                                        {
                                            value[1] = CurrentValue[6 * i + 3];
                                        }
                                    }
                                    // Channels 3 and 4 are always read as a single 16-bit word,
                                    // which is why only parameters that are not 32 bits wide are
                                    // offered for them.
                                    if (isNegative[2])
                                    {
                                        value[2] = (short)CurrentValue[6 * i + 4];
                                    }
                                    else
                                    {
                                        value[2] = CurrentValue[6 * i + 4];
                                    }
                                    if (isNegative[3])
                                    {
                                        value[3] = (short)CurrentValue[6 * i + 5];
                                    }
                                    else
                                    {
                                        value[3] = CurrentValue[6 * i + 5];
                                    }
                                    double[] tmpDim = DimensionHandler(value);

                                    // Only visible channels contribute points, so each inner list
                                    // holds the shown channels in channel order. With channels 1
                                    // and 3 shown it has two points, channel 1 first; the chart
                                    // must read it in that order.
                                    for (int j = 0; j < isShowLine.Length; j++)
                                    {
                                        if (isShowLine[j])
                                        {
                                            // Multiplying in decimal keeps X on the sample grid:
                                            // sample 3 at 0.2 ms gives 0.6, where double
                                            // arithmetic gives 0.6000000000000001.
                                            decimal x = samplingPoint * (decimal)rateFrequency;
                                            Point point = new Point() { X = (double)x, Y = (double)tmpDim[j] };
                                            pointslist.Add(point);
                                        }
                                    }
                                    pointRes.Add(pointslist);
                                    // samplingPoint keeps counting across replies and is reset to
                                    // 0 only when Run starts, so X grows through the whole
                                    // capture.
                                    samplingPoint++;
                                }
                                chart.AddNewPointData(pointRes);
                            }
                            break;
                        case 2020:
                            if (isReadInquiry)
                            {
                                // Both bits of 0x30 must be set. A value with only one of them
                                // counts as not ready, and the page keeps showing Waiting.
                                if ((CurrentValue[0] & 0x30) == 0x30)//END!=0
                                {
                                    isReadRegister = true;
                                    // pointNum / 5 reads of 30 registers, at six registers per
                                    // sample, give pointNum samples; 1000 points means 200 reads
                                    // of five samples each. This is why ScopeShowInit requires
                                    // pointNum to be a multiple of 5.
                                    ScopeMonitorHandleEvent(10, readRegisterNum, isOnlyTrigger, pointNum / 5);//多点倍乘模式下
                                    // With isReadInquiry cleared, a later 2210 reply requests
                                    // register reads rather than another inquiry.
                                    isReadInquiry = false;
                                    ScopeInquiryHandleEvent(false);
                                }
                                else
                                {
                                    isReadRegister = false;
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        noTipTb.Visibility = Visibility.Hidden;
                                        preTipTb2.Visibility = Visibility.Visible;
                                        onTipTb.Visibility = Visibility.Hidden;
                                    }));
                                }
                            }
                            break;

                        // This uses the same bit test as the version-result handler, but here
                        // isNewVersion is set without calling ScopeVerionShowHandler.
                        case 2221:
                            if ((CurrentValue[0] & 0x30) == 0x30)
                            {
                                isNewVersion = true;
                            }
                            else
                            {
                                isNewVersion = false;
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while decoding, including calling an event with no handler attached,
                // stops sampling and warns. StopBtn_Click clears isOnMonitor, so later replies are
                // ignored and the warning is not repeated.
                StopBtn_Click(null, null);
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("ScopeMonitorFailedLang");
            }

        }

        private void ScopeChartControl_StartRefreshModeEvent()
        {
            // This re-arms a capture. 2220 replies are ignored again until a 2020 reply reports
            // ready, and then the same mode block is resent. samplingPoint is not reset, so X
            // continues from the previous capture.
            isReadInquiry = true;
            isReadRegister = false;
            ScopeModeSetHandleEvent(scopeModeModBusValue);
        }
        /// <summary>
        /// Each channel's dimension rule is applied to its raw value. "/10" turns 1234 into 123.4,
        /// "+5" turns 100 into 105, and "=" or an unknown symbol keeps the raw value. dimSymbol
        /// starts as "0", so channels plot raw until a dimension is chosen.
        /// </summary>
        private double[] DimensionHandler(long[] value)
        {
            double[] res = new double[value.Length];
            try
            {
                for (int i = 0; i < value.Length; i++)
                {
                    switch (dimSymbol[i])
                    {
                        case "+":
                            decimal tmpp = (decimal)value[i] + (decimal)dimValue[i];
                            res[i] = (double)tmpp;
                            break;
                        case "-":
                            decimal tmpm = (decimal)value[i] - (decimal)dimValue[i];
                            res[i] = (double)tmpm;
                            break;
                        case "*":
                            // A factor of 1 skips the decimal round trip.
                            if (dimValue[i] == 1)
                            {
                                res[i] = value[i];
                            }
                            else
                            {
                                decimal tmp = (decimal)value[i] * (decimal)dimValue[i];
                                res[i] = (double)tmp;
                            }
                            break;
                        case "/":
                            decimal tmpt = (decimal)value[i];
                            // A raw zero stays zero without dividing. A zero divisor with a
                            // nonzero raw value throws and falls to the catch.
                            if (value[i] != 0)
                            {
                                tmpt = (decimal)value[i] / (decimal)dimValue[i];
                            }
                            res[i] = (double)tmpt;
                            break;
                        case "=":
                            res[i] = value[i];
                            break;
                        default:
                            res[i] = value[i];
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // On any failure, all four channels fall back to raw values, not only the one that
                // failed. A double too large for decimal also ends here.
                for (int i = 0; i < value.Length; i++)
                {
                    res[i] = value[i];
                }
                return res;
            }
            return res;
        }
        #endregion

        #region 示波界面操作---------------------------------------------
        /// <summary>
        /// isOnMonitor is static, so every page instance shares it. The reply handler and most
        /// buttons check it before acting.
        /// </summary>
        private void ScopeWorkShow(bool isWorking)
        {
            if (isWorking)
            {
                cursorCheBox.IsChecked = false;
                isOnMonitor = true;
                samPointEnable.BoolFlag = false;
                startEnableBtn.BoolFlag = false;
                chl1ShowEnabled.BoolFlag = false;
                chl2ShowEnabled.BoolFlag = false;
                chl3ShowEnabled.BoolFlag = false;
                chl4ShowEnabled.BoolFlag = false;
            }
            else
            {
                isOnMonitor = false;
                samPointEnable.BoolFlag = true;
                startEnableBtn.BoolFlag = true;
                chl1ShowEnabled.BoolFlag = true;
                chl2ShowEnabled.BoolFlag = true;
                chl3ShowEnabled.BoolFlag = true;
                chl4ShowEnabled.BoolFlag = true;
            }
        }


        /// <summary>
        /// 开始按钮
        /// </summary>
        private void RunBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!isOnMonitor)
                {
                    if (MainWindow.OnConnectionToAll == true)
                    {
                        // All four channels need a selected name. A null SelectedValue throws
                        // here, and the catch stops the chart and re-enables the controls.
                        string[] nameList = new string[] { ch1NameComBo.SelectedValue.ToString(), ch2NameComBo.SelectedValue.ToString(), ch3NameComBo.SelectedValue.ToString(), ch4NameComBo.SelectedValue.ToString() };
                        bool[] isFixeIntervals = new bool[] { (bool)fixeCheckBox1.IsChecked, (bool)fixeCheckBox2.IsChecked, (bool)fixeCheckBox3.IsChecked, (bool)fixeCheckBox4.IsChecked };

                        bool[] checkBoxEnableVisi = new bool[] { (bool)checkBox1.IsChecked, (bool)checkBox2.IsChecked, (bool)checkBox3.IsChecked, (bool)checkBox4.IsChecked };
                        List<int> pannelIndex = new List<int>();
                        List<string> paramName = new List<string>();
                        List<bool> intervalfixed = new List<bool>();
                        List<int> deciPlaceList = new List<int>();
                        for (int i = 0; i < checkBoxEnableVisi.Length; i++)
                        {
                            if (checkBoxEnableVisi[i])
                            {
                                pannelIndex.Add(i);
                                paramName.Add(nameList[i]);
                                intervalfixed.Add(isFixeIntervals[i]);
                                // Decimal places are added only for names found in
                                // defaultParamName32, read from the "DeciamlPlace" column of that
                                // name's row.
                                int dex = ScopeConfigRowIndex(nameList[i]);
                                if (dex != -1)
                                {
                                    deciPlaceList.Add(Convert.ToInt32(initDt.Rows[dex]["DeciamlPlace"]));
                                }
                            }
                        }
                        // With every channel hidden, nothing is sent and the page stays idle.
                        if(pannelIndex.Count == 0)
                        {
                            return;
                        }
                        ushort[] startAddr = GetChannelAddress();
                        ushort[] tmpArray = startAddr.ToArray();
                        bool isRepetition = false;
                        // Each word in the copy is replaced by 99, and the copy is then searched
                        // for the old value. Equal words, including the {0, 0} returned for
                        // unmatched or repeated names, are reported as a repetition and nothing is
                        // sent.
                        for (int i = 0; i < tmpArray.Length; i++)
                        {
                            ushort tmpValue = tmpArray[i];
                            tmpArray[i] = 99;
                            if (tmpArray.Contains(tmpValue))
                            {
                                isRepetition = true;
                                break;
                            }
                        }
                        if (!isRepetition)
                        {
                            if (closeCustomMonitorPageEvent != null)
                            {
                                closeCustomMonitorPageEvent();
                            }
                            // Words 1 and 2 of the mode block carry the packed channel addresses.
                            // GetChannelAddress always returns two words.
                            if (startAddr.Length == 2)
                            {
                                scopeModeModBusValue[1] = startAddr[0];
                                scopeModeModBusValue[2] = startAddr[1];
                            }

                            // Replaying the render step makes isShowLine and every fixed axis
                            // range match the checkboxes before the lines are built.
                            MainWindow_ScopeRederRenderedEvent();
                            // The X span passed below is rateFrequency × pointNum: 0.2 ms × 1000
                            // points = 200.
                            chart.pointNum = pointNum;
                            SamPointCheBox.IsChecked = false;
                            bool isTangle = true;
                            if (scopeModeModBusValue[7] == 8)
                            {
                                isTangle = false;
                            }
                            bool lineInit = chart.PanelLineInit(pannelIndex, paramName, intervalfixed, 0, rateFrequency * pointNum, isOnlyTrigger, isTangle,deciPlaceList);
                            if (lineInit)
                            {
                                cursorCheBox.IsChecked = false;
                                cursorCheBox_Click(null, null);
                                ScopeWorkShow(true);
                                // This is reset before the mode is sent, so the first sample of
                                // this capture plots at X = 0.
                                samplingPoint = 0;
                                // Auto and trigger modes wait for the 2020 readiness reply; point
                                // mode reads straight after 2210.
                                if (scopeModeModBusValue[7] != 8)
                                {
                                    isReadInquiry = true;
                                }
                                else
                                {
                                    isReadInquiry = false;
                                }
                                ScopeModeSetHandleEvent(scopeModeModBusValue);
                            }                           
                        }
                        else
                        {
                            isRepetition = false;
                            ViewHandler viewHandle = new ViewHandler();
                            viewHandle.WarningWindowOpen("RepetitionLang");
                        }

                    }
                    else//没有连接
                    {
                        ViewHandler viewHandle = new ViewHandler();
                        viewHandle.WarningWindowOpen("NoConnectLang");
                    }
                }
            }
            catch (Exception)
            {
                chart.Stop();
                ScopeWorkShow(false);
            }
        }

        /// <summary>
        /// 暂停按钮
        /// </summary>
        private void StopBtn_Click(object sender, RoutedEventArgs e)
        {

            chart.Stop();
            // The event is raised only when a handler is attached; the chart stops and the
            // controls re-enable either way.
            if (ScopeStopHandleEvent != null)
            {
                ScopeStopHandleEvent();
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                noTipTb.Visibility = Visibility.Visible;
                preTipTb2.Visibility = Visibility.Hidden;
                onTipTb.Visibility = Visibility.Hidden;
            }));
            ScopeWorkShow(false);
        }
        /// <summary>
        /// 获取读取数据输入输出口地址
        /// </summary>
        private ushort[] GetChannelAddress()
        {
            ushort[] startAddr = new ushort[2];
            // Quotes are doubled so a parameter name containing an apostrophe stays inside its
            // DataTable filter literal.
            string str = string.Format("ParameterName IN ('{0}', '{1}', '{2}', '{3}')",
                ch1NameComBo.SelectedValue.ToString().Replace("'", "''"), ch2NameComBo.SelectedValue.ToString().Replace("'", "''"),
                ch3NameComBo.SelectedValue.ToString().Replace("'", "''"), ch4NameComBo.SelectedValue.ToString().Replace("'", "''"));
            // Select returns rows in table order, not channel order, with one row per distinct
            // name. The loop below puts each row's column 4 back at its channel's position.
            DataRow[] initiRealRow = initDt.Select(str);//读基地址的输入口地址
            string[] strNameArray = new string[] { ch1NameComBo.SelectedValue.ToString(), ch2NameComBo.SelectedValue.ToString(),
                ch3NameComBo.SelectedValue.ToString(), ch4NameComBo.SelectedValue.ToString() };
            // Fewer than four rows, as when two channels share a name, returns {0, 0}.
            if (initiRealRow.Length == 4)
            {
                string[] str1 = new string[4];

                for (int i = 0; i < 4; i++)
                {
                    if (strNameArray.Contains(initiRealRow[i].ItemArray[1].ToString()))
                    {
                        int locationIndex = strNameArray.ToList().IndexOf(initiRealRow[i].ItemArray[1].ToString());
                        str1[locationIndex] = initiRealRow[i].ItemArray[4].ToString();
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    byte strHigh = Convert.ToByte(str1[2 * i].ToString());
                    byte strLow = Convert.ToByte(str1[2 * i + 1].ToString());
                    // Channels 1 and 2 fill word 0 and channels 3 and 4 fill word 1, with the odd
                    // channel in the low byte. Channel 1 = 12 and channel 2 = 34 give "22" + "0C"
                    // = 0x220C = 8716. A column-4 value above 255 throws in Convert.ToByte.
                    string str2 = strLow.ToString("X2") + strHigh.ToString("X2");
                    startAddr[i] = Convert.ToUInt16(str2, 16);
                }
            }
            return startAddr;
        }

        /// <summary>
        /// 数据超出展示范围
        /// </summary>
        private void ScopeChartControl_StopDrawLineEvent(bool isDataOutRange)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // This is checked inside the posted action, so a signal arriving after Stop
                    // does nothing and no second warning appears.
                    if (OscilloscopePage.isOnMonitor)
                    {
                        // A handler must be attached. The action runs later on the Dispatcher,
                        // outside this try, so an exception here is not caught below.
                        ScopeStopHandleEvent();
                        chart.Stop();
                        ScopeWorkShow(false);
                        noTipTb.Visibility = Visibility.Visible;
                        preTipTb2.Visibility = Visibility.Hidden;
                        onTipTb.Visibility = Visibility.Hidden;

                        if (isDataOutRange)
                        {
                            ViewHandler viewHandle = new ViewHandler();
                            viewHandle.WarningWindowOpen("OutRangeLang");
                        }

                    }
                }));
            }
            catch (Exception)
            {
                return;
            }

        }

        /// <summary>
        /// Excel打开xlsx文件
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!isOnMonitor)
            {
                ViewHandler openViewHandle = new ViewHandler();
                try
                {
                    textblock.Visibility = Visibility.Hidden;
                    Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                    string title = Application.Current.TryFindResource("OpenLang") as string;
                    openFileDialog.Title = title;
                    openFileDialog.Filter = "(*.xls,*.xlsx)|*.xls;*.xlsx";
                    List<string> points;
                    string path = "";
                    if ((bool)openFileDialog.ShowDialog())
                    {
                        path = openFileDialog.FileName;
                        points = chart.OpenExcelData(path);
                        // Entry 0 is "false" on failure; otherwise entry 0 is the status text and
                        // entries 1 to 4 are the channel names.
                        if (points[0] != "false")
                        {
                            samPointEnable.BoolFlag = true;
                            textblock.Visibility = Visibility.Visible;
                            scopeStatusTb.Text = points[0];
                            for (int i = 1; i < points.Count; i++)
                            {
                                // A name not in that channel's list leaves the selection as it
                                // was.
                                if (i == 1 && ParamNameCh1.Contains(points[1]))
                                {
                                    ch1NameComBo.SelectedIndex = ParamNameCh1.IndexOf(points[1]);
                                }
                                if (i == 2 && ParamNameCh2.Contains(points[2]))
                                {
                                    ch2NameComBo.SelectedIndex = ParamNameCh2.IndexOf(points[2]);
                                }
                                if (i == 3 && ParamNameCh3.Contains(points[3]))
                                {
                                    ch3NameComBo.SelectedIndex = ParamNameCh3.IndexOf(points[3]);
                                }
                                if (i == 4 && ParamNameCh4.Contains(points[4]))
                                {
                                    ch4NameComBo.SelectedIndex = ParamNameCh4.IndexOf(points[4]);
                                }
                            }
                            checkBox1.IsChecked = true;
                            checkBox2.IsChecked = true;
                            checkBox3.IsChecked = true;
                            checkBox4.IsChecked = true;
                            pathTBlock.Text = path;
                            pathGrid.ToolTip = path;
                            pathGrid.Visibility = Visibility.Visible;
                            cursorCheBox.IsChecked = false;
                            cursorCheBox_Click(null, null);

                            // The chart's ranges after loading are copied into the boxes, indexed
                            // as [channel, 0 = div or 1 = bias].
                            double[,] divBias = chart.GetAllPlotterDivBias();
                            divCh1Tb.Text = divBias[0, 0].ToString();
                            biasCh1Tb.Text = divBias[0, 1].ToString();
                            divCh2Tb.Text = divBias[1, 0].ToString();
                            biasCh2Tb.Text = divBias[1, 1].ToString();
                            divCh3Tb.Text = divBias[2, 0].ToString();
                            biasCh3Tb.Text = divBias[2, 1].ToString();
                            divCh4Tb.Text = divBias[3, 0].ToString();
                            biasCh4Tb.Text = divBias[3, 1].ToString();

                            openViewHandle.ReminderWindow("ScopeOpenSLang");
                        }
                        else
                        {
                            openViewHandle.ReminderWindow("ScopeOpenFLang");
                        }
                    }
                }
                catch (Exception)
                {

                    openViewHandle.ReminderWindow("ScopeOpenFLang");
                }
            }
        }

        /// <summary>
        /// 保存打开的Excel文件格式
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Saving works only while stopped and when the chart reports data; all four channels
            // need a selected name.
            if (!isOnMonitor && chart.GetResStatus())
            {
                string[] str = new string[] { ch1NameComBo.SelectedValue.ToString(), ch2NameComBo.SelectedValue.ToString(), ch3NameComBo.SelectedValue.ToString(), ch4NameComBo.SelectedValue.ToString() };
                List<string> saveData = new List<string>();
                saveData.AddMany(saveScopDataList);
                saveData.Add("#");
                bool isOK = false;
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.FileName = (string)this.TryFindResource("WaveFormFileLang") + DateTime.Now.ToString("MMdd");
                saveFileDialog.Title = this.TryFindResource("SaveLang") as string;
                saveFileDialog.Filter = "(*.xls)|*.xls|所有文件(*.*)|*.*";
                ViewHandler SaveViewHandle;
                if ((bool)saveFileDialog.ShowDialog())
                {
                    isOK = chart.SaveShowData(saveData, saveFileDialog.FileName, str);
                    SaveViewHandle = new ViewHandler();
                    if (isOK)
                    {
                        SaveViewHandle.ReminderWindow("SaveOKLang");
                    }
                    else
                    {
                        SaveViewHandle.ReminderWindow("SaveParaWarnLang");
                    }
                }
            }
        }

        #endregion

        #region 量纲和阈值选择设定model

        private void Ch1ColorBtn_Click(object sender, RoutedEventArgs e)
        {
            SolidColorBrush colorBtn = new SolidColorBrush();
            colorBtn = GetChannelColor();
            if (colorBtn != null)
            {
                Ch1ColorBtn.Background = colorBtn;
                chart.ChangeVerticalAxisLeft1Color(colorBtn);
                Properties.Settings.Default.OldColorCh1 = colorBtn;
            }
        }
        private void Ch2ColorBtn_Click(object sender, RoutedEventArgs e)
        {
            SolidColorBrush colorBtn = new SolidColorBrush();
            colorBtn = GetChannelColor();
            if (colorBtn != null)
            {
                Ch2ColorBtn.Background = colorBtn;
                chart.ChangeMainVerticalAxisColor(colorBtn);
                Properties.Settings.Default.OldColorCh2 = colorBtn;
            }
        }
        private void Ch3ColorBtn_Click(object sender, RoutedEventArgs e)
        {
            SolidColorBrush colorBtn = new SolidColorBrush();
            colorBtn = GetChannelColor();
            if (colorBtn != null)
            {
                Ch3ColorBtn.Background = colorBtn;
                chart.ChangeVerticalAxisRight1Color(colorBtn);
                Properties.Settings.Default.OldColorCh3 = colorBtn;
            }
        }
        private void Ch4ColorBtn_Click(object sender, RoutedEventArgs e)
        {
            SolidColorBrush colorBtn = new SolidColorBrush();
            colorBtn = GetChannelColor();
            if (colorBtn != null)
            {
                Ch4ColorBtn.Background = colorBtn;
                chart.ChangeVerticalAxisRight2Color(colorBtn);
                Properties.Settings.Default.OldColorCh4 = colorBtn;
            }
        }
        /// <summary>
        /// 获取当前颜色
        /// </summary>
        private SolidColorBrush GetChannelColor()
        {
            System.Windows.Forms.ColorDialog colorDlg = new System.Windows.Forms.ColorDialog();

            if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(colorDlg.Color);
                System.Windows.Media.SolidColorBrush color;
                System.Drawing.Color tmpColor = brush.Color;
                // The color is converted channel by channel, alpha included. Cancel returns null,
                // and the callers keep the old color.
                color = new SolidColorBrush(System.Windows.Media.Color.FromArgb(tmpColor.A, brush.Color.R, brush.Color.G, brush.Color.B));
                return color;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 各个通道下拉框初始化显示
        /// </summary>
        private void ch1ComBo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Div and bias are reloaded from columns 10 and 11 only when the name differs from
            // history field 8, so restoring history or reselecting the same name keeps the edited
            // text. This also sets the dimension (column 5), trigger factor (column 7), width
            // (column 2) and sign flag used by the decoder.
            if (ch1NameComBo.SelectedValue != null)
            {
                string str = ch1NameComBo.SelectedValue.ToString();
                int dex = ScopeConfigRowIndex(str);
                if (dex != -1)
                {
                    if (histroyModeArray[8] != str)
                    {
                        divCh1Tb.Text = initDt.Rows[dex][10].ToString();
                        biasCh1Tb.Text = initDt.Rows[dex][11].ToString();
                        ChangeIntervalTb(0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
                    }
                    // The history field must be updated after the comparison above, or the next
                    // change would compare against itself.
                    histroyModeArray[8] = str;
                    string dimenStr = initDt.Rows[dex][5].ToString();
                    // A dimension not among the ini entries is appended to both lists, so its
                    // combo index stays at tmpDex + 1.
                    if (!initDimenList.Contains(dimenStr))
                    {
                        initDimenList.Add(dimenStr);
                        DimenObjectList.Add(dimenStr);
                    }
                    int tmpDex = initDimenList.IndexOf(dimenStr);
                    ch1DimenCom.SelectedIndex = tmpDex + 1;
                    triLevelDim[0] = Convert.ToDouble(initDt.Rows[dex][7]);
                    // The trigger registers depend on triLevelDim, so in trigger mode they are
                    // rebuilt once the page has rendered.
                    if (histroyModeArray[0] == "4" && isPageRender == true)
                    {
                        ScopeStatusBarSet(histroyModeArray, false);
                    }
                    if (initDt.Rows[dex][2].ToString() == "32")
                    {
                        is32Bit[0] = true;
                    }
                    else
                    {
                        is32Bit[0] = false;
                    }
                    isNegative[0] = Convert.ToBoolean(initDt.Rows[dex]["isNegative"]);
                }
            }
        }
        /// <summary>
        /// These are the same steps as channel 1, applied to index 1 and history field 9.
        /// </summary>
        private void ch2ComBo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ch2NameComBo.SelectedValue != null)
            {
                string str = ch2NameComBo.SelectedValue.ToString();
                int dex = ScopeConfigRowIndex(str);
                if (dex != -1)
                {
                    if (histroyModeArray[9] != str)
                    {
                        divCh2Tb.Text = initDt.Rows[dex][10].ToString();
                        biasCh2Tb.Text = initDt.Rows[dex][11].ToString();
                        ChangeIntervalTb(1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
                    }
                    histroyModeArray[9] = str;
                    string dimenStr = initDt.Rows[dex][5].ToString();
                    if (!initDimenList.Contains(dimenStr))
                    {
                        initDimenList.Add(dimenStr);
                        DimenObjectList.Add(dimenStr);
                    }
                    int tmpDex = initDimenList.IndexOf(dimenStr);
                    ch2DimenCom.SelectedIndex = tmpDex + 1;
                    triLevelDim[1] = Convert.ToDouble(initDt.Rows[dex][7]);
                    //工作模式和名称联系不大，只和量纲、单无关
                    if (histroyModeArray[0] == "4" && isPageRender == true)
                    {
                        ScopeStatusBarSet(histroyModeArray, false);
                    }
                    if (initDt.Rows[dex][2].ToString() == "32")
                    {
                        is32Bit[1] = true;
                    }
                    else
                    {
                        is32Bit[1] = false;
                    }
                    isNegative[1] = Convert.ToBoolean(initDt.Rows[dex]["isNegative"]);
                }
            }
        }
        /// <summary>
        /// These are the same steps as channel 1, applied to index 2 and history field 10.
        /// </summary>
        private void ch3ComBo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ch3NameComBo.SelectedValue != null)
            {
                string str = ch3NameComBo.SelectedValue.ToString();
                int dex = ScopeConfigRowIndex(str);
                if (dex != -1)
                {
                    if (histroyModeArray[10] != str)
                    {
                        divCh3Tb.Text = initDt.Rows[dex][10].ToString();
                        biasCh3Tb.Text = initDt.Rows[dex][11].ToString();
                        ChangeIntervalTb(2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
                    }
                    histroyModeArray[10] = str;
                    string dimenStr = initDt.Rows[dex][5].ToString();
                    if (!initDimenList.Contains(dimenStr))
                    {
                        initDimenList.Add(dimenStr);
                        DimenObjectList.Add(dimenStr);
                    }
                    int tmpDex = initDimenList.IndexOf(dimenStr);
                    ch3DimenCom.SelectedIndex = tmpDex + 1;
                    triLevelDim[2] = Convert.ToDouble(initDt.Rows[dex][7]);
                    //工作模式中名称联系不大
                    if (histroyModeArray[0] == "4" && isPageRender == true)
                    {
                        ScopeStatusBarSet(histroyModeArray, false);
                    }
                    if (initDt.Rows[dex][2].ToString() == "32")
                    {
                        is32Bit[2] = true;
                    }
                    else
                    {
                        is32Bit[2] = false;
                    }
                    isNegative[2] = Convert.ToBoolean(initDt.Rows[dex]["isNegative"]);
                }
            }
        }
        /// <summary>
        /// These are the same steps as channel 1, applied to index 3 and history field 11.
        /// </summary>
        private void ch4ComBo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ch4NameComBo.SelectedValue != null)
            {
                string str = ch4NameComBo.SelectedValue.ToString();
                int dex = ScopeConfigRowIndex(str);
                if (dex != -1)
                {
                    if (histroyModeArray[11] != str)
                    {
                        divCh4Tb.Text = initDt.Rows[dex][10].ToString();
                        biasCh4Tb.Text = initDt.Rows[dex][11].ToString();
                        ChangeIntervalTb(3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
                    }
                    histroyModeArray[11] = str;
                    string dimenStr = initDt.Rows[dex][5].ToString();
                    if (!initDimenList.Contains(dimenStr))
                    {
                        initDimenList.Add(dimenStr);
                        DimenObjectList.Add(dimenStr);
                    }
                    int tmpDex = initDimenList.IndexOf(dimenStr);
                    ch4DimenCom.SelectedIndex = tmpDex + 1;
                    triLevelDim[3] = Convert.ToDouble(initDt.Rows[dex][7]);
                    if (histroyModeArray[0] == "4" && isPageRender == true)
                    {
                        ScopeStatusBarSet(histroyModeArray, false);
                    }
                    if (initDt.Rows[dex][2].ToString() == "32")
                    {
                        is32Bit[3] = true;
                    }
                    else
                    {
                        is32Bit[3] = false;
                    }
                    isNegative[3] = Convert.ToBoolean(initDt.Rows[dex]["isNegative"]);
                }
            }
        }


        /// <summary>
        /// 展示通道1
        /// </summary>
        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            // Channel 1 drives the Left1 axis, channel 2 the main axis, and channels 3 and 4
            // Right1 and Right2. The color buttons follow the same mapping.
            isShowLine[0] = checkBox1.IsChecked.Value;
            chart.ChangeLeft1AxisShow(isShowLine[0]);
            if (isShowLine[0])
            {
                // Showing a fixed channel reapplies its range from the text boxes.
                if ((bool)fixeCheckBox1.IsChecked)
                {
                    ChangeIntervalTb(0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
                }
                grid1.IsEnabled = true;
            }
            else
            {
                grid1.IsEnabled = false;
            }
        }
        /// <summary>
        /// 展示通道2
        /// </summary>
        private void checkBox2_Click(object sender, RoutedEventArgs e)
        {
            isShowLine[1] = checkBox2.IsChecked.Value;
            chart.ChangeMainAxisShow(isShowLine[1]);
            if (isShowLine[1])
            {
                if ((bool)fixeCheckBox2.IsChecked)
                {
                    ChangeIntervalTb(1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
                }
                grid2.IsEnabled = true;
            }
            else
            {
                grid2.IsEnabled = false;
            }
        }

        /// <summary>
        /// 展示通道3
        /// </summary>
        private void checkBox3_Click(object sender, RoutedEventArgs e)
        {
            isShowLine[2] = checkBox3.IsChecked.Value;
            chart.ChangeRight1AxisShow(isShowLine[2]);
            if (isShowLine[2])
            {
                if ((bool)fixeCheckBox3.IsChecked)
                {
                    ChangeIntervalTb(2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
                }
                grid3.IsEnabled = true;
            }
            else
            {
                grid3.IsEnabled = false;
            }
        }

        /// <summary>
        /// 展示通道4
        /// </summary>
        private void checkBox4_Click(object sender, RoutedEventArgs e)
        {
            isShowLine[3] = checkBox4.IsChecked.Value;
            chart.ChangeRight2AxisShow(isShowLine[3]);
            if (isShowLine[3])
            {
                if ((bool)fixeCheckBox4.IsChecked)
                {
                    ChangeIntervalTb(3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
                }
                grid4.IsEnabled = true;
            }
            else
            {
                grid4.IsEnabled = false;
            }
        }

        /// <summary>
        /// This is the filter for the custom dimension box: it allows digits, the numpad decimal
        /// and the numpad + - * / keys. Main-keyboard period and minus are blocked, so operators
        /// and fractions must be typed on the numpad.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Decimal)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Add)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Subtract)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Multiply)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Divide)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Index 0 is the editable TextBox, read as custom text; the other items are dimension
        /// strings. Text must start with *, /, + or -, followed by a number, as in "/1000", and
        /// "*1" maps to "=". Anything else, including empty text or a bad number, restores the
        /// previous rule, warns and selects item 1, the first ini dimension, which re-enters this
        /// handler.
        /// </summary>
        private void ch1DimenCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool isSelectionOk = false;
            string dimenSym = dimSymbol[0];
            double dimenValue = dimValue[0];
            try
            {
                if (ch1DimenCom.SelectedValue != null)
                {
                    string tmp = "";
                    if (ch1DimenCom.SelectedIndex == 0)
                    {
                        TextBox tb = (TextBox)ch1DimenCom.SelectedValue;
                        tmp = tb.Text;
                    }
                    else
                    {
                        tmp = ch1DimenCom.SelectedValue.ToString();
                    }
                    if (tmp == "*1")//*1
                    {
                        dimSymbol[0] = "=";
                        isSelectionOk = true;
                    }
                    else if (tmp != "")
                    {
                        if (tmp[0] == '*' | tmp[0] == '/' | tmp[0] == '+' | tmp[0] == '-')
                        {
                            dimSymbol[0] = tmp[0].ToString();
                            dimValue[0] = Convert.ToDouble(tmp.Substring(1));
                            isSelectionOk = true;
                        }
                        else
                        {
                            dimSymbol[0] = "=";
                        }
                    }
                    else
                    {
                        dimSymbol[0] = "=";
                    }
                }
                else//没有选择
                {
                    // With no selection, the current rule is kept and no warning is shown.
                    isSelectionOk = true;
                    dimSymbol[0] = dimenSym;
                    dimValue[0] = dimenValue;
                }
            }

            catch (Exception)
            {
                isSelectionOk = false;

            }
            if (isSelectionOk == false)
            {
                dimSymbol[0] = dimenSym;
                dimValue[0] = dimenValue;
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("DimensionWarnLang");
                ch1DimenCom.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// These are the same rules as channel 1, applied to index 1 of the dimension arrays.
        /// </summary>
        private void ch2DimenCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool isSelectionOk = false;
            string dimenSym = dimSymbol[1];
            double dimenValue = dimValue[1];
            try
            {
                if (ch2DimenCom.SelectedValue != null)
                {
                    string tmp = "";
                    if (ch2DimenCom.SelectedIndex == 0)
                    {
                        TextBox tb = (TextBox)ch2DimenCom.SelectedValue;
                        tmp = tb.Text;
                    }
                    else
                    {
                        tmp = ch2DimenCom.SelectedValue.ToString();
                    }
                    if (tmp =="*1")
                    {
                        dimSymbol[1] = "=";
                        isSelectionOk = true;
                    }
                    else if (tmp != "")
                    {
                        if (tmp[0] == '*' | tmp[0] == '/' | tmp[0] == '+' | tmp[0] == '-')
                        {
                            dimSymbol[1] = tmp[0].ToString();
                            dimValue[1] = Convert.ToDouble(tmp.Substring(1));
                            isSelectionOk = true;
                        }
                        else
                        {
                            dimSymbol[1] = "=";
                        }
                    }
                    else
                    {
                        dimSymbol[1] = "=";
                    }
                }
                else
                {
                    isSelectionOk = true;
                    dimSymbol[1] = dimenSym;
                    dimValue[1] = dimenValue;
                }
            }
            catch (Exception)
            {
                isSelectionOk = false;
            }
            if (isSelectionOk == false)
            {
                dimSymbol[1] = dimenSym;
                dimValue[1] = dimenValue;
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("DimensionWarnLang");
                ch2DimenCom.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// These are the same rules as channel 1, applied to index 2 of the dimension arrays.
        /// </summary>
        private void ch3DimenCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool isSelectionOk = false;
            string dimenSym = dimSymbol[2];
            double dimenValue = dimValue[2];
            try
            {
                if (ch3DimenCom.SelectedValue != null)
                {
                    string tmp = "";
                    if (ch3DimenCom.SelectedIndex == 0)
                    {
                        TextBox tb = (TextBox)ch3DimenCom.SelectedValue;
                        tmp = tb.Text;
                    }
                    else
                    {
                        tmp = ch3DimenCom.SelectedValue.ToString();
                    }
                    if (tmp =="*1")
                    {
                        isSelectionOk = true;
                        dimSymbol[2] = "=";
                    }
                    else if (tmp != "")
                    {
                        if (tmp[0] == '*' | tmp[0] == '/' | tmp[0] == '+' | tmp[0] == '-')
                        {
                            dimSymbol[2] = tmp[0].ToString();
                            dimValue[2] = Convert.ToDouble(tmp.Substring(1));
                            isSelectionOk = true;
                        }
                        else
                        {
                            dimSymbol[2] = "=";
                        }
                    }
                    else
                    {
                        dimSymbol[2] = "=";
                    }
                }
                else
                {
                    isSelectionOk = true;
                    dimSymbol[2] = dimenSym;
                    dimValue[2] = dimenValue;
                }
            }
            catch (Exception)
            {
                isSelectionOk = false;
            }
            if (isSelectionOk == false)
            {
                dimSymbol[2] = dimenSym;
                dimValue[2] = dimenValue;
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("DimensionWarnLang");
                ch3DimenCom.SelectedIndex = 1;
            }

        }

        /// <summary>
        /// These are the same rules as channel 1, applied to index 3 of the dimension arrays.
        /// </summary>
        private void ch4DimenCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool isSelectionOk = false;
            string dimenSym = dimSymbol[3];
            double dimenValue = dimValue[3];
            try
            {
                if (ch4DimenCom.SelectedValue != null)
                {
                    string tmp = "";
                    if (ch4DimenCom.SelectedIndex == 0)
                    {
                        TextBox tb = (TextBox)ch4DimenCom.SelectedValue;
                        tmp = tb.Text;
                    }
                    else
                    {
                        tmp = ch4DimenCom.SelectedValue.ToString();
                    }
                    if (tmp =="*1")
                    {
                        dimSymbol[3] = "=";
                        isSelectionOk = true;
                    }
                    else if (tmp != "")
                    {
                        if (tmp[0] == '*' | tmp[0] == '/' | tmp[0] == '+' | tmp[0] == '-')
                        {
                            dimSymbol[3] = tmp[0].ToString();
                            dimValue[3] = Convert.ToDouble(tmp.Substring(1));
                            isSelectionOk = true;
                        }
                        else
                        {
                            dimSymbol[3] = "=";
                        }
                    }
                    else
                    {
                        dimSymbol[3] = "=";
                    }
                }
                else
                {
                    isSelectionOk = true;
                    dimSymbol[3] = dimenSym;
                    dimValue[3] = dimenValue;
                }
            }
            catch (Exception)
            {
                isSelectionOk = false;

            }
            if (isSelectionOk == false)
            {
                dimSymbol[3] = dimenSym;
                dimValue[3] = dimenValue;
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("DimensionWarnLang");
                ch4DimenCom.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// 视野充满
        /// </summary>
        private void FitViewBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!isOnMonitor)
            {
                chart.FitToView();
            }
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        private void ScreenBtn_Click(object sender, RoutedEventArgs e)
         {
            if (!isOnMonitor)
            {
                ViewHandler viewHandle = new ViewHandler();
                try
                {
                    Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.FileName = (string)this.TryFindResource("WaveFormScerenLang") + DateTime.Now.ToString("MMdd");
                    sfd.Filter = "PNG(*.png)|*.png|JPEG(*.jpg)|*.jpg|BMP(*.bmp)|*.bmp";
                    sfd.FilterIndex = 1;
                    sfd.AddExtension = true;
                    if ((bool)sfd.ShowDialog())
                    {
                        string path = sfd.FileName;
                        // At 96 DPI one device-independent unit is one pixel, so the image matches
                        // the page size truncated to whole pixels. A page with zero width or
                        // height makes the constructor throw, which shows the failure reminder.
                        RenderTargetBitmap bimap = new RenderTargetBitmap((int)scopePage.ActualWidth, (int)scopePage.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                        bimap.Render(scopePage);
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bimap));

                        using (FileStream stream = new FileStream(path, FileMode.Create))
                        {
                            encoder.Save(stream);
                        }
                        string reminder = this.TryFindResource("ScreenSuccessLang") as string + "\r\n" + path;
                        viewHandle.FullReminderWindow(reminder);
                    }
                }
                catch (Exception)
                {
                    viewHandle.ReminderWindow("ScreenFailedLang");
                }
            }
        }
        private void ScopeChartControl_ScreenShootToClipboardEvent()
        {
            // This captures the page the same way as Screenshot but has no catch, so a zero-sized
            // page throws back to the chart event's caller.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)scopePage.ActualWidth, (int)scopePage.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(scopePage);
            System.Windows.Clipboard.SetImage(bmp);
        }
        private void DragCheBox_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 样点显示打勾
        /// </summary>
        private void SamPointCheBox_Click(object sender, RoutedEventArgs e)
        {
            if (!isOnMonitor)
            {
                chart.SamPointShowHandle(SamPointCheBox.IsChecked.Value);
            }
        }
        #endregion

        /// <summary>
        /// 一键设置
        /// </summary>
        private void quickBtn1_Click(object sender, RoutedEventArgs e)
        {
            // Matching is by substring, so the first name containing the key wins; no match gives
            // -1, which clears that channel's selection.
            ch1NameComBo.SelectedIndex = defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[0]));
            ch2NameComBo.SelectedIndex = defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[1]));
            ch3NameComBo.SelectedIndex = defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[2]));
            ch4NameComBo.SelectedIndex = defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[3]));
        }
        private void quickBtn2_Click(object sender, RoutedEventArgs e)
        {
            ch1NameComBo.SelectedIndex = defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[4]));
            ch2NameComBo.SelectedIndex = defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[5]));
            ch3NameComBo.SelectedIndex = defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[6]));
            ch4NameComBo.SelectedIndex = defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[7]));
        }
        private void quickBtn3_Click(object sender, RoutedEventArgs e)
        {
            ch1NameComBo.SelectedIndex = defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[8]));
            ch2NameComBo.SelectedIndex = defaultParamName32.FindIndex((string o) => o.Contains(modeChannel[9]));
            ch3NameComBo.SelectedIndex = defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[10]));
            ch4NameComBo.SelectedIndex = defaultParamName16.FindIndex((string o) => o.Contains(modeChannel[11]));
        }

        private void fixeCheckBox1_Click(object sender, RoutedEventArgs e)
        {
            // Unfixing disables the boxes but keeps their text; fixing enables them and reapplies
            // the text to the chart.
            bool isFixd = fixeCheckBox1.IsChecked.Value;
            chart.FixedIntervalChange(0, isFixd);
            if (!isFixd)
            {
                divCh1Tb.IsEnabled = false;
                biasCh1Tb.IsEnabled = false;
            }
            else
            {
                divCh1Tb.IsEnabled = true;
                biasCh1Tb.IsEnabled = true;
                ChangeIntervalTb(0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
            }
        }
        private void fixeCheckBox2_Click(object sender, RoutedEventArgs e)
        {
            bool isFixd = fixeCheckBox2.IsChecked.Value;
            chart.FixedIntervalChange(1, isFixd);
            if (!isFixd)
            {
                divCh2Tb.IsEnabled = false;
                biasCh2Tb.IsEnabled = false;
            }
            else
            {
                divCh2Tb.IsEnabled = true;
                biasCh2Tb.IsEnabled = true;
                ChangeIntervalTb(1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
            }
        }
        private void fixeCheckBox3_Click(object sender, RoutedEventArgs e)
        {
            bool isFixd = fixeCheckBox3.IsChecked.Value;
            chart.FixedIntervalChange(2, isFixd);
            if (!isFixd)
            {
                divCh3Tb.IsEnabled = false;
                biasCh3Tb.IsEnabled = false;
            }
            else
            {
                divCh3Tb.IsEnabled = true;
                biasCh3Tb.IsEnabled = true;
                ChangeIntervalTb(2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
            }
        }
        private void fixeCheckBox4_Click(object sender, RoutedEventArgs e)
        {
            bool isFixd = fixeCheckBox4.IsChecked.Value;
            chart.FixedIntervalChange(3, isFixd);
            if (!isFixd)
            {
                divCh4Tb.IsEnabled = false;
                biasCh4Tb.IsEnabled = false;
            }
            else
            {
                divCh4Tb.IsEnabled = true;
                biasCh4Tb.IsEnabled = true;
                ChangeIntervalTb(3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
            }
        }
        private void divCh1Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
        }
        private void biasCh1Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
        }
        private void divCh2Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
        }
        private void biasCh2Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
        }
        private void divCh3Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
        }
        private void biasCh3Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
        }
        private void divCh4Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
        }
        private void biasCh4Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeIntervalTb(3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
        }
        private void divCh1Tb_KeyDown(object sender, KeyEventArgs e)
        {
            ChannelIntervalSet(e, 0, new string[] { divCh1Tb.Text, biasCh1Tb.Text });
        }
        private void divCh2Tb_KeyDown(object sender, KeyEventArgs e)
        {
            ChannelIntervalSet(e, 1, new string[] { divCh2Tb.Text, biasCh2Tb.Text });
        }
        private void divCh3Tb_KeyDown(object sender, KeyEventArgs e)
        {
            ChannelIntervalSet(e, 2, new string[] { divCh3Tb.Text, biasCh3Tb.Text });
        }
        private void divCh4Tb_KeyDown(object sender, KeyEventArgs e)
        {
            ChannelIntervalSet(e, 3, new string[] { divCh4Tb.Text, biasCh4Tb.Text });
        }

        /// <summary>
        /// Enter applies the pair, and any other key goes through the numeric filter. KeyDown fires
        /// before the key changes the text, so str holds the text as it stood.
        /// </summary>
        private void ChannelIntervalSet(KeyEventArgs e, int plotterPos, string[] str)
        {
            if (e != null && e.Key == Key.Return)
            {
                ChangeIntervalTb(plotterPos, str);
                e.Handled = false;
            }
            else
            {
                MyKeyDown(null, e);
            }
        }
        /// <summary>
        /// Div must parse and be positive; bias must parse but may be zero or negative. Accepted
        /// values go to the chart and are written back into columns 10 and 11 of the parameter's
        /// row, so each parameter keeps its own scale for the session and gets it back when
        /// reselected.
        /// </summary>
        private void ChangeIntervalTb(int plotterPos, string[] str)
        {
            double[] tmp = isStringToDouble(str);
            string nameStr = "";
            int dex;
            if (tmp != null && tmp.Length == 2 && tmp[0] > 0)
            {
                chart.ChangeIntervalValue(plotterPos, tmp[0], tmp[1]);
                switch (plotterPos)
                {
                    case 0:
                        if (ch1NameComBo.SelectedValue != null)
                        {
                            nameStr = ch1NameComBo.SelectedValue.ToString();
                            dex = ScopeConfigRowIndex(nameStr);
                            initDt.Rows[dex][10] = divCh1Tb.Text;
                            initDt.Rows[dex][11] = biasCh1Tb.Text;
                        }
                        break;
                    case 1:
                        if (ch2NameComBo.SelectedValue != null)
                        {
                            nameStr = ch2NameComBo.SelectedValue.ToString();
                            dex = ScopeConfigRowIndex(nameStr);
                            initDt.Rows[dex][10] = divCh2Tb.Text;
                            initDt.Rows[dex][11] = biasCh2Tb.Text;
                        }
                        break;
                    case 2:
                        if (ch3NameComBo.SelectedValue != null)
                        {
                            nameStr = ch3NameComBo.SelectedValue.ToString();
                            dex = ScopeConfigRowIndex(nameStr);
                            initDt.Rows[dex][10] = divCh3Tb.Text;
                            initDt.Rows[dex][11] = biasCh3Tb.Text;
                        }
                        break;
                    case 3:
                        if (ch4NameComBo.SelectedValue != null)
                        {
                            nameStr = ch4NameComBo.SelectedValue.ToString();
                            dex = ScopeConfigRowIndex(nameStr);
                            initDt.Rows[dex][10] = divCh4Tb.Text;
                            initDt.Rows[dex][11] = biasCh4Tb.Text;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // A rejected pair resets only div, to its XAML default: 1000 for channels 1 and 2
                // and 5 for channels 3 and 4. Bias text is left as typed, and the chart is not
                // changed.
                switch (plotterPos)
                {
                    case 0:
                        divCh1Tb.Text = "1000";
                        break;
                    case 1:
                        divCh2Tb.Text = "1000";
                        break;
                    case 2:
                        divCh3Tb.Text = "5";
                        break;
                    case 3:
                        divCh4Tb.Text = "5";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Returns null if any entry fails to parse under the current culture; an empty string
        /// fails.
        /// </summary>
        private double[] isStringToDouble(string[] str)
        {
            double[] res = new double[str.Length];
            try
            {
                for (int i = 0; i < res.Length; i++)
                {
                    res[i] = Convert.ToDouble(str[i]);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return res;
        }
        /// <summary>
        /// This is the filter for div and bias: it allows digits and both the main and numpad minus
        /// and period keys.
        /// </summary>
        private void MyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.OemPeriod)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Decimal)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Subtract)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        #region 阈值选择
        private void maxBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!isOnMonitor)
            {
                // A handler must be attached. Any reply other than "min" sets the max-view state.
                string flage = MaxPageHandleEvent(IsMaxView);
                if (flage == "min")
                {
                    IsMaxView = false;
                }
                else
                {
                    IsMaxView = true;
                }
            }
        }

        /// <summary>
        /// 切换模式显示
        /// </summary>
        private void ScopeStatusBarSet(string[] modeStatusInfo, bool isChangeMode)
        {
            // modeStatusInfo[0] selects the mode: "2" auto, "4" trigger, "8" point, matching the
            // radio buttons. Index 1 is the point period, 2 the frequency index, 3 the
            // single-trigger flag, 4 the trigger channel, 5 the trigger condition, 6 the trigger
            // level, 7 the pre-trigger value, and 8 to 11 the channel names. Any other mode value
            // leaves every register field unchanged.
            try
            {
                switch (modeStatusInfo[0])
                {
                    case "2":
                        isReadInquiry = true;
                        scopePeriod = 0;
                        // 30 registers are five six-register samples per read; point mode uses 6
                        // registers, which is one sample.
                        readRegisterNum = 30;
                        isOnlyTrigger = Convert.ToBoolean(modeStatusInfo[3]);
                        int indexSam = Convert.ToUInt16(modeStatusInfo[2]);
                        double frequency = Convert.ToDouble(samFrequency[indexSam]);
                        // This is milliseconds per sample: 1000 Hz gives 1 and 5000 Hz gives 0.2.
                        // samFrequency already holds plain hertz, so a "5k" entry arrives here as
                        // 5000.
                        rateFrequency = (1 / frequency) * 1000;
                        // The register value is taken from the ini list at the same index as the
                        // displayed frequency, so the two ini lists must stay in step.
                        scopeModeModBusValue[0] = Convert.ToUInt16(samFreModBus[indexSam]);
                        scopeModeModBusValue[7] = 2;
                        CustomModeDetailShow(modeStatusInfo);
                        // The X range spans a thousand samples: at 0.2 ms per sample it is 200.
                        chart.ChangeXAxisRange(rateFrequency * 1000);
                        break;
                    case "4":
                        isReadInquiry = true;
                        scopePeriod = 0;
                        readRegisterNum = 30;
                        isOnlyTrigger = Convert.ToBoolean(modeStatusInfo[3]);

                        int indexSam1 = Convert.ToUInt16(modeStatusInfo[2]);
                        double frequency1 = Convert.ToDouble(samFrequency[indexSam1]);
                        rateFrequency = (1 / frequency1) * 1000;
                        scopeModeModBusValue[0] = Convert.ToUInt16(samFreModBus[indexSam1]);

                        // The pre-trigger value is truncated to a whole number and multiplied by
                        // ten, so "12.5" gives 120. Shifting it left three bits leaves the low
                        // three bits for the trigger condition: "20" with condition 2 packs to 200
                        // << 3 | 2 = 1602. A condition above 7 would overlap the value bits.
                        uint levelMod = (((uint)Convert.ToDouble(modeStatusInfo[7])) * 10);
                        uint levelControl = (uint)(levelMod << 3 | Convert.ToByte(modeStatusInfo[5]));
                        scopeModeModBusValue[5] = (ushort)levelControl;

                        scopeModeModBusValue[6] = Convert.ToUInt16(modeStatusInfo[4]);
                        scopeModeModBusValue[7] = 4;
                        // The trigger channel indexes triLevelDim, so it must be 0 to 3. The
                        // factor comes from column 7 of that channel's parameter row, which is why
                        // a name change in trigger mode reruns this method.
                        decimal y = (decimal)triLevelDim[scopeModeModBusValue[6]];//量纲对应y的倍数
                        // Level times factor is truncated to int and split into high and low
                        // words. A level of 1.5 with factor 1000 gives 1500, stored as words 0 and
                        // 1500; a level of -1 gives 0xFFFF and 0xFFFF.
                        double triggerLevel = (double)(Convert.ToDecimal(modeStatusInfo[6]) * y);
                        scopeModeModBusValue[3] = (ushort)((int)triggerLevel >> 16);
                        scopeModeModBusValue[4] = (ushort)((int)triggerLevel & 0xFFFF);
                        TriggerModeDetailShow(modeStatusInfo);
                        chart.ChangeXAxisRange(rateFrequency * 1000);
                        break;
                    case "8":
                        // Point mode reads straight after the 2210 reply, without the 2020
                        // readiness check, and never runs single-trigger.
                        isReadInquiry = false;
                        isOnlyTrigger = false;
                        scopeModeModBusValue[7] = 8;
                        // The period in ms from the point combo also serves as the X step. "15"
                        // plots samples 15 apart with an X range of 15000; text that is not a
                        // whole number throws and is swallowed below.
                        scopePeriod = Convert.ToUInt16(modeStatusInfo[1]);
                        readRegisterNum = 6;
                        rateFrequency = scopePeriod;
                        OnePointModeDetailShow(modeStatusInfo);
                        chart.ChangeXAxisRange(rateFrequency * 1000);
                        break;
                    default:
                        break;
                }
                // Only mode fields 0 to 7 are copied; the channel names in 8 to 11 stay with the
                // page. An array of any other length leaves the history untouched.
                if (histroyModeArray.Length == modeStatusInfo.Length)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        histroyModeArray[i] = modeStatusInfo[i];
                    }
                }
                //Excel中数据头
                if (scopeStatusTb != null)
                {
                    // The status-bar words become the header of a saved waveform file, so the mode
                    // detail text must be written before this point, as the switch above does.
                    saveScopDataList.Clear();
                    saveScopDataList = scopeStatusTb.Text.Split(' ').ToList();
                    for (int i = 0; i < saveScopDataList.Count; i++)
                    {
                        if (saveScopDataList[i] == "")
                        {
                            saveScopDataList.RemoveAt(i);
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 自定义模式详情显示
        /// </summary>
        private void CustomModeDetailShow(string[] modeStatusInfo)
        {
            scopeStatusTb.Text = "";
            scopeStatusTb.Text += "<" + this.TryFindResource("AutoModeLang") + ">";
            scopeStatusTb.Text += " " + this.TryFindResource("SamFreLang") + ":" + samFrequency[(int)Convert.ToUInt16(modeStatusInfo[2])] + "Hz";
            if (Convert.ToBoolean(modeStatusInfo[3]))
            {
                scopeStatusTb.Text += " " + this.TryFindResource("OneTriggerLang");
            }
            else
            {
                scopeStatusTb.Text += " " + this.TryFindResource("CollectLang");
            }
        }
        /// <summary>
        /// 触发模式模式详情显示
        /// </summary>
        private void TriggerModeDetailShow(string[] modeStatusInfo)
        {
            scopeStatusTb.Text = "";
            scopeStatusTb.Text += "<" + this.TryFindResource("TriggerModeLang") + ">";
            scopeStatusTb.Text += "  " + this.TryFindResource("SamFreLang") + ":" + samFrequency[(int)Convert.ToUInt16(modeStatusInfo[2])] + "Hz";
            if (Convert.ToBoolean(modeStatusInfo[3]))
            {
                scopeStatusTb.Text += "  " + this.TryFindResource("OneTriggerLang");
            }
            else
            {
                scopeStatusTb.Text += "  " + this.TryFindResource("CollectLang");
            }
            string tmpApp = string.Format("Channel{0}Lang", modeStatusInfo[4]);
            scopeStatusTb.Text += "  " + this.TryFindResource("TriChLang") + ":" + this.TryFindResource(tmpApp);
            string tmpApp1 = string.Format("TriCondi{0}Lang", modeStatusInfo[5]);
            scopeStatusTb.Text += "  " + this.TryFindResource("TriCondiLang") + ":" + this.TryFindResource(tmpApp1);
            scopeStatusTb.Text += "  " + this.TryFindResource("TriLevelLang") + ":" + modeStatusInfo[6];
            scopeStatusTb.Text += "  " + this.TryFindResource("TriPreLang") + ":" + modeStatusInfo[7];
        }
        /// <summary>
        /// 连续单点模式疑详情显示
        /// </summary>
        private void OnePointModeDetailShow(string[] modeStatusInfo)
        {
            scopeStatusTb.Text = "";
            scopeStatusTb.Text += "<" + this.TryFindResource("ConPointModeLang") + ">";
            scopeStatusTb.Text += "  " + this.TryFindResource("SamPeriodLang") + ":" + modeStatusInfo[1] + "ms";
        }

        /// <summary>
        /// 单点模式
        /// </summary>
        private void radioBtn3_Click(object sender, RoutedEventArgs e)
        {
            if (radioBtn3.IsChecked.Value)
            {
                stackPanel12.Visibility = Visibility.Hidden;
                stackPanel3.Visibility = Visibility.Visible;
                histroyModeArray[0] = "8";
                // This is the displayed period, the same value restored later as field 1.
                histroyModeArray[1] = pointSamComBo.Text;
                ScopeStatusBarSet(histroyModeArray, false);
                moreSetBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                stackPanel12.Visibility = Visibility.Visible;
                stackPanel3.Visibility = Visibility.Hidden;
            }
        }
        private void pointSamComBo_DropDownClosed(object sender, EventArgs e)
        {
            if (pointSamComBo.SelectedValue != null)
            {
                histroyModeArray[1] = pointSamComBo.SelectedValue.ToString();
                ScopeStatusBarSet(histroyModeArray, false);
            }
        }

        /// <summary>
        /// 自动模式
        /// </summary>
        private void radioBtn1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (radioBtn1.IsChecked == true)
                {
                    moreSetBtn.Visibility = Visibility.Hidden;
                    stackPanel3.Visibility = Visibility.Hidden;
                    stackPanel12.Visibility = Visibility.Visible;
                    histroyModeArray[0] = "2";
                    if (samFreComBo.SelectedValue != null)
                    {
                        histroyModeArray[2] = samFreComBo.SelectedIndex.ToString();
                    }
                    histroyModeArray[3] = onlyManySamChBox.IsChecked.ToString();
                    ScopeStatusBarSet(histroyModeArray, false);
                }
                else
                {
                    stackPanel3.Visibility = Visibility.Visible;
                    stackPanel12.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The flag is written to field 3 and the status rebuilt, so the next Run uses it.
        /// </summary>
        private void onlyManySamChBox_Click(object sender, RoutedEventArgs e)
        {
            if (onlyManySamChBox.IsChecked != null)
            {
                isOnlyTrigger = onlyManySamChBox.IsChecked.Value;
                histroyModeArray[3] = isOnlyTrigger.ToString();
                ScopeStatusBarSet(histroyModeArray, false);
            }             
        }
        private void samFreComBo_DropDownClosed(object sender, EventArgs e)
        {
            // The frequency index is stored as field 2 only when the dropdown closes with a
            // selection.
            if (samFreComBo.SelectedValue != null)
            {
                histroyModeArray[2] = samFreComBo.SelectedIndex.ToString();
                ScopeStatusBarSet(histroyModeArray, false);
            }
        }

        /// <summary>
        /// 触发模式
        /// </summary>
        private void radioBtn2_Click(object sender, RoutedEventArgs e)
        {
            if (radioBtn2.IsChecked == true)
            {
                moreSetBtn.Visibility = Visibility.Visible;
                stackPanel12.Visibility = Visibility.Visible;
                stackPanel3.Visibility = Visibility.Hidden;
                histroyModeArray[0] = "4";
                if (samFreComBo.SelectedValue != null)
                {
                    histroyModeArray[2] = samFreComBo.SelectedIndex.ToString();
                }
                histroyModeArray[3] = onlyManySamChBox.IsChecked.Value.ToString();
                ScopeStatusBarSet(histroyModeArray, false);
                // Choosing trigger mode opens the trigger window at once. The window reads all
                // four names, so each channel must have one.
                this.moreSetBtn_Click(null, null);
            }
            else
            {
                moreSetBtn.Visibility = Visibility.Hidden;
                stackPanel12.Visibility = Visibility.Hidden;
                stackPanel3.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 通道设置点击确定执行的事件
        /// </summary>
        private void TriModeCallBack(string[] scopeModeSet)
        {
            try
            {
                // This writes mode fields 0 to 7 into history through ScopeStatusBarSet, then
                // mirrors the single-trigger flag and frequency index into the controls.
                ScopeStatusBarSet(scopeModeSet, true);
                onlyManySamChBox.IsChecked = isOnlyTrigger;
                samFreComBo.SelectedIndex = Convert.ToInt32(histroyModeArray[2]);
            }
            catch (Exception)
            {

                // A failure zeroes the whole register block, so a later Run sends zeros rather
                // than a partly built mode.
                for (int i = 0; i < scopeModeModBusValue.Length; i++)
                {
                    scopeModeModBusValue[i] = 0;
                }
            }
        }

        /// <summary>
        /// 通道设置点击按钮事件
        /// </summary>
        private void moreSetBtn_Click(object sender, RoutedEventArgs e)
        {
            bool[] isIOTrigger = new bool[4];

            // Every channel needs a selected name; a null SelectedValue throws here with no catch.
            string[] nameStr = new string[] { ch1NameComBo.SelectedValue.ToString(), ch2NameComBo.SelectedValue.ToString(), ch3NameComBo.SelectedValue.ToString(), ch4NameComBo.SelectedValue.ToString() };
            for (int i = 0; i < 4; i++)
            {
                int dex = ScopeConfigRowIndex(nameStr[i]);
                if (dex != -1)
                {
                    isIOTrigger[i] = Convert.ToBoolean(initDt.Rows[dex]["IsIOTrigger"]);
                }
            }
            TriggerModeWindow triggerSetWindow = new TriggerModeWindow(histroyModeArray, isIOTrigger, sampingTime, isNewVersion);
            triggerSetWindow.Owner = Application.Current.MainWindow;
            triggerSetWindow.triModeCallBack += TriModeCallBack;//调用通道设置点击确认传参
            triggerSetWindow.ShowDialog();
        }
        #endregion

        #region 参数区相关-----------------------------------
        private void paraBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OpenParameterPageEvent != null)
            {
                OpenParameterPageEvent();
            }
        }
        #endregion

        /// <summary>
        /// 快速示波设置区折叠
        /// </summary>
        private void hideCheBox_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)hideCheBox.IsChecked)
            {
                setGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                setGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 回到上次位置
        /// </summary>
        private void backViewBtn_Click(object sender, RoutedEventArgs e)
        {
            chart.BackToView();
        }
        private void divCh1Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selection is deferred through the Dispatcher; selecting inside GotFocus would be
            // undone by the mouse click that gave the focus.
            divCh1Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                divCh1Tb.SelectAll();
            }));
        }

        private void biasCh1Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            biasCh1Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                biasCh1Tb.SelectAll();
            }));
        }

        private void divCh2Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            divCh2Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                divCh2Tb.SelectAll();
            }));
        }

        private void biasCh2Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            biasCh2Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                biasCh2Tb.SelectAll();
            }));
        }

        private void divCh3Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            divCh3Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                divCh3Tb.SelectAll();
            }));
        }

        private void biasCh3Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            biasCh3Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                biasCh3Tb.SelectAll();
            }));
        }

        private void divCh4Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            divCh4Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                divCh4Tb.SelectAll();
            }));
        }

        private void biasCh4Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            biasCh4Tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                biasCh4Tb.SelectAll();
            }));
        }

        /// <summary>
        /// 开启和关闭滑块
        /// </summary>      
        private void cursorCheBox_Click(object sender, RoutedEventArgs e)
        {
            // Opening the cursor panel snapshots the chart's points into X and Y lists and builds
            // one table row per channel, showing only rows marked visible. Later cursor moves read
            // these snapshots, not the live chart.
            if (!isOnMonitor)
            {
                if ((bool)cursorCheBox.IsChecked)
                {
                    chart.ShowFilterSliderOpenOff(true);
                    cursorGrid.Visibility = Visibility.Visible;
                    channelSetGrid.Visibility = Visibility.Hidden;
                    cursorlinePosition = new List<int>();
                    cursorChannelName = new List<string>();
                    cursorPointRes = new List<List<double>[]>();
                    if (chart.pointRes != null && chart.pointRes.Length != 0)
                    {
                        List<Point>[] tmpPointRes = chart.pointRes.ToArray();
                        cursorlinePosition = chart.lineInPanelPosition.ToList();//读取曲线面板顺序(有可能发生重复曲线），同通道在不同的举证的索引值
                        for (int i = 0; i < tmpPointRes.Length; i++)
                        {
                            List<double> allX = new List<double>();
                            List<double> allY = new List<double>();
                            for (int j = 0; j < tmpPointRes[i].Count; j++)
                            {
                                allX.Add(tmpPointRes[i][j].X);
                                allY.Add(tmpPointRes[i][j].Y);
                            }
                            List<double>[] tmp2 = new List<double>[] { allX, allY };
                            cursorPointRes.Add(tmp2);
                        }
                    }

                    string[] str;
                    if (ch1NameComBo.SelectedValue != null && ch2NameComBo.SelectedValue != null && ch3NameComBo.SelectedValue != null && ch4NameComBo.SelectedValue != null)
                    {
                        str = new string[] { ch1NameComBo.SelectedValue.ToString(), ch2NameComBo.SelectedValue.ToString(), ch3NameComBo.SelectedValue.ToString(), ch4NameComBo.SelectedValue.ToString() };
                    }
                    else
                    {
                        str = new string[] { "", "", "", "" };
                    }
                    cursorChannelName = str.ToList();//滑块表格的index对应名称的index

                    DataTable sliderDt = new DataTable();
                    string[] colunmStr = new string[] { "ChnlNameColumn", "AColumn", "BColumn", "ABColumn", "AverageColumn", "MinValueColumn", "MaxValueColumn", "VisibleColumn" };
                    for (int i = 0; i < colunmStr.Length; i++)
                    {
                        sliderDt.Columns.Add(colunmStr[i]);
                    }
                    for (int i = 0; i < str.Length; i++)
                    {
                        DataRow dataRow = sliderDt.NewRow();
                        if (i < str.Length)
                        {
                            string name = "Channel" + i + "Lang";
                            dataRow[0] = this.TryFindResource(name) as string + "：" + str[i];
                        }
                        dataRow["VisibleColumn"] = "false";
                        sliderDt.Rows.Add(dataRow);
                    }
                    // The chart's line positions decide which rows show; with no lines, the
                    // checkbox states decide.
                    if (cursorlinePosition != null && cursorlinePosition.Count != 0)
                    {
                        for (int i = 0; i < cursorlinePosition.Count; i++)
                        {
                            sliderDt.Rows[cursorlinePosition[i]]["VisibleColumn"] = "true";
                        }
                    }
                    else
                    {
                        for (int i = 0; i < sliderDt.Rows.Count; i++)
                        {
                            if (isShowLine[i])
                            {
                                sliderDt.Rows[i]["VisibleColumn"] = "true";
                            }
                        }
                    }
                    sliderDv = sliderDt.DefaultView;
                    // VisibleColumn holds the strings "true" and "false", so the filter compares
                    // text.
                    sliderDv.RowFilter = string.Format("VisibleColumn IN ('{0}')", "true");
                    CursorDataGrid.ItemsSource = sliderDv;
                    aTimeStr.TextStr = "0";
                    bTimeStr.TextStr = "0";
                    b_aTimeStr.TextStr = "0";
                    freStr.TextStr = "0";
                    aTimeTBlock.DataContext = aTimeStr;
                    bTimeTBlock.DataContext = bTimeStr;
                    b_aTimeTBlock.DataContext = b_aTimeStr;
                    freTBlock.DataContext = freStr;
                }
                else
                {
                    chart.ShowFilterSliderOpenOff(false);
                    cursorGrid.Visibility = Visibility.Hidden;
                    channelSetGrid.Visibility = Visibility.Visible;
                }
            }
        }
        List<string> cursorChannelName = new List<string>(); //滑块面板不可视的时候记录的名字
        List<List<double>[]> cursorPointRes = new List<List<double>[]>();//滑块面板不可视的时候记录的点数据
        List<int> cursorlinePosition = new List<int>();//滑块面板不可视的时候记录的位置
        ElementStrBinding aTimeStr = new ElementStrBinding();
        ElementStrBinding bTimeStr = new ElementStrBinding();
        ElementStrBinding b_aTimeStr = new ElementStrBinding();
        ElementStrBinding freStr = new ElementStrBinding();
        DataView sliderDv = new DataView();
        private void ScopeChartControl_CursorChangeToPageEvent(double[] abTime, DataRect visible, List<double?[]> abVertHorizValue)
        {
            try
            {
                if (sliderDv.Table != null && sliderDv.Table.Rows.Count != 0)
                {
                    if (vertRaBtn.IsChecked.Value)//滑块改变
                    {
                        double aTimeValue = abTime[0];
                        double bTimeValue = abTime[1];
                        aTimeStr.TextStr = Math.Round(aTimeValue, 3).ToString();
                        bTimeStr.TextStr = Math.Round(bTimeValue, 3).ToString();
                        b_aTimeStr.TextStr = Math.Abs(Math.Round(bTimeValue - aTimeValue, 3)).ToString();
                        // Times are in ms: A at 2 and B at 12 give 10 ms, and 1 / 0.010 s gives
                        // 100 Hz. A difference that rounds to zero at three places leaves the
                        // frequency blank.
                        if (Math.Round(bTimeValue - aTimeValue, 3) != 0)
                        {
                            double fre = 1 / (Math.Abs(bTimeValue - aTimeValue) * 0.001);
                            freStr.TextStr = Math.Round(fre, 3).ToString();
                        }
                        else
                        {
                            freStr.TextStr = "";
                        }
                    }
                    else
                    {
                        aTimeStr.TextStr = "";
                        bTimeStr.TextStr = "";
                        b_aTimeStr.TextStr = "";
                        freStr.TextStr = "";
                    }
                    if (cursorlinePosition != null)
                    {
                        int cursorlineNameCount = cursorlinePosition.Count;
                        for (int j = 0; j < cursorlineNameCount; j++)
                        {
                            if (vertRaBtn.IsChecked.Value)
                            {
                                if (abVertHorizValue != null)
                                {
                                    if (abVertHorizValue[j][0] != null)
                                    {
                                        sliderDv.Table.Rows[cursorlinePosition[j]][1] = Math.Round(abVertHorizValue[j][0].Value, 3);
                                    }
                                    else
                                    {
                                        sliderDv.Table.Rows[cursorlinePosition[j]][1] = "";
                                    }
                                    if (abVertHorizValue[j][1] != null)
                                    {
                                        sliderDv.Table.Rows[cursorlinePosition[j]][2] = Math.Round(abVertHorizValue[j][1].Value, 3);
                                    }
                                    else
                                    {
                                        sliderDv.Table.Rows[cursorlinePosition[j]][2] = "";
                                    }
                                }
                                double min = abTime[0];
                                double max = abTime[1];
                                // Cursor A may sit to the right of B; swapping them lets the range
                                // tests use min ≤ x ≤ max.
                                if (min > max)
                                {
                                    double tmp = max;
                                    max = min;
                                    min = tmp;
                                }

                                //寻找panel可视范围： 以Y为参考条件
                                int yValueIndexMin = cursorPointRes[j][1].FindIndex(x => x >= visible.YMin);
                                int yValueIndexMax = cursorPointRes[j][1].FindLastIndex(x => x <= visible.YMax);

                                //寻找滑动开关位置之间的数据： 以X为参考条件（X已经截取了yValueIndexMin和yValueIndexMax之间的数据
                                List<double> tmpValue = cursorPointRes[j][0].Skip(yValueIndexMin).Take(yValueIndexMax - yValueIndexMin + 1).ToList();
                                int xValueIndexMin = tmpValue.FindIndex(x => x >= min);
                                int xValueIndexMax = tmpValue.FindLastIndex(x => x <= max);

                                List<double> rangeValue;
                                //滑块的索引正常，且时间左边正常
                                if (xValueIndexMin != -1 && xValueIndexMax != -1)
                                {
                                    if (xValueIndexMin > xValueIndexMax)
                                    {
                                        int tmpIndex = xValueIndexMax;
                                        xValueIndexMax = xValueIndexMin;
                                        xValueIndexMin = tmpIndex;
                                    }
                                    rangeValue = cursorPointRes[j][1].Skip(Math.Max(yValueIndexMin, 0) + xValueIndexMin).Take(xValueIndexMax - xValueIndexMin + 1).ToList();
                                }
                                else
                                {
                                    //滑动区间和展示区间重合（时间相等）或滑动区间在展示区间之外
                                    rangeValue = new List<double>();
                                }
                                // Average throws on an empty list, so an empty range blanks the
                                // cells instead.
                                if (rangeValue.Count != 0)
                                {
                                    sliderDv.Table.Rows[cursorlinePosition[j]][4] = Math.Round(rangeValue.Average(), 3);
                                    sliderDv.Table.Rows[cursorlinePosition[j]][5] = rangeValue.Min();
                                    sliderDv.Table.Rows[cursorlinePosition[j]][6] = rangeValue.Max();
                                }
                                else
                                {
                                    sliderDv.Table.Rows[cursorlinePosition[j]][4] = "";
                                    sliderDv.Table.Rows[cursorlinePosition[j]][5] = "";
                                    sliderDv.Table.Rows[cursorlinePosition[j]][6] = "";
                                }
                            }
                            else
                            {
                                // Horizontal cursors give A and B levels per channel and their
                                // difference; average, min and max are hidden in this mode.
                                double tmpA = (double)abVertHorizValue[cursorlinePosition[j]][0];
                                double tmpB = (double)abVertHorizValue[cursorlinePosition[j]][1];
                                sliderDv.Table.Rows[cursorlinePosition[j]][1] = Math.Round(tmpA, 3);
                                sliderDv.Table.Rows[cursorlinePosition[j]][2] = Math.Round(tmpB, 3);
                                sliderDv.Table.Rows[cursorlinePosition[j]][3] = Math.Round(tmpB - tmpA, 3);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < cursorChannelName.Count; i++)
                        {
                            sliderDv.Table.Rows[i][1] = "";
                            sliderDv.Table.Rows[i][2] = "";
                            sliderDv.Table.Rows[i][3] = "";
                            sliderDv.Table.Rows[i][4] = "";
                            sliderDv.Table.Rows[i][5] = "";
                            sliderDv.Table.Rows[i][6] = "";
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        private void horizRaBtn_Click(object sender, RoutedEventArgs e)
        {
            // Column visibility follows the cursor orientation: B-A for horizontal; average, min
            // and max for vertical.
            chart.CursorPositionChanged(false);
            ColumnA_B.Visibility = Visibility.Visible;
            ColumnAverage.Visibility = Visibility.Hidden;
            ColumnMin.Visibility = Visibility.Hidden;
            ColumnMax.Visibility = Visibility.Hidden;

        }

        private void vertRaBtn_Click(object sender, RoutedEventArgs e)
        {

            chart.CursorPositionChanged(true);
            ColumnA_B.Visibility = Visibility.Hidden;
            ColumnAverage.Visibility = Visibility.Visible;
            ColumnMin.Visibility = Visibility.Visible;
            ColumnMax.Visibility = Visibility.Visible;

        }

        public delegate void CloseCustomMonitorPage();
        public delegate void InquiryVersionHandle();
        public delegate string MaxPageHandle(bool isMaxPage);
        public delegate void OpenParameterPage();
        public delegate void ScopeInquiryHandle(bool flag);
        public delegate void ScopeModeSetHandle(ushort[] modeValue);
        public delegate void ScopeMonitorHandle(int period, ushort registerNum, bool isOneTrriger, int sendCount);
        public delegate void ScopeStopHandle();
    }
}
