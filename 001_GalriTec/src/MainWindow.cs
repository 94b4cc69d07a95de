namespace GalriTec
{
    using Communication;
    using InitConfiguration.FileHandle;
    using ZENRETIXWindow.Controls;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Xml;
    using View;
    using View.ChildWindow;
    using View.DockPage;
    using Xceed.Wpf.AvalonDock.Layout;

    public partial class MainWindow : BlueWindow, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// Win32 SetThreadExecutionState flags.
        /// </summary>
        private const uint ES_SYSTEM_REQUIRED = 1u;
        private const uint ES_DISPALY_REQUIRED = 2u;
        private const uint ES_CONTINUOUS = 0x80000000;
        private CommunicationControl control;
        private SeriportSetWindow seriSetWin;
        public static ParameterPermission currentMainPermission = ParameterPermission.FirstPermission;
        public static bool OnConnectionToAll = false;
        /// <summary>
        /// Same fallback as the MachineModelNum getter.
        /// </summary>
        public static string MachineNumToAll = "512";
        /// <summary>
        /// 0 is the single-axis layout; 1 and 2 use the multi-axis combo and pages.
        /// </summary>
        public static int AxisCount = 0;
        /// <summary>
        /// Station address of the first axis; further axes follow it consecutively.
        /// </summary>
        public static ushort stationAddressMain = 1;
        public static bool isRestart = false;
        public static bool isMainWindowOpen = true;
        public static bool isMutiPlyAxisFuntion = true;
        private bool isSelectChange = true;
        private Visibility visibleValue = Visibility.Collapsed;
        private bool openAuthority = false;
        private string sendCountStr = "0";
        private string recvCountStr = "0";
        private bool firstFlag = true;
        private bool authorithyFlag = true;
        private LayoutAnchorable sliderAnchorable = null;
        private string RootPath = Environment.CurrentDirectory;
        private string LanguageRootPath = Environment.CurrentDirectory + @"/Init/LanguageIni/";
        private ElementVisibleBinding mutiStatusBarVisible = new ElementVisibleBinding { VisibleValue = Visibility.Collapsed };
        /// <summary>
        /// Pane that holds the parameter page beside the scope. After use it is replaced with a new
        /// pane, not reused.
        /// </summary>
        private LayoutDocumentPane paramPanel = new LayoutDocumentPane();
        private bool connectionStatus = false;
        private string onlineStatusStr = "Visible";
        private string offlineStatusStr = "Visible";
        private string machineModeNum = "";
        private string stm32Firmware = "16.1";
        private string fPGEFirmware = "17.1";
        private string machineName = "";
        private bool servoInitStatus = false;
        private bool servoFalutStatus = false;
        private bool servoWarnStatus = false;
        private int ii = 0;
        private bool closedEnabled = false;
        /// <summary>
        /// One fault-or-warning flag per axis, indexed by station address minus stationAddressMain.
        /// </summary>
        private bool[] multiWarnArray;
        public event PropertyChangedEventHandler PropertyChanged;
        public static event ChangeLaguage ChangeLanguageEvent;
        public static event ServoEnableHandler ServoEnableEvent;
        public static event ChangeParameterTable MainViewAuthorityEvent;
        public static event CloseParameterPage CloseParameterPageEvent;
        public static event CloseSystemMonitorPage CloseSystemMonitorPageEvent;
        public static event AddQuickMonitorItem addQuickMonitorItemEvent;
        public static event CloseAlarmPage CloseAlarmPageEvent;
        public static event CloseScopePage CloseScopePageEvent;
        public static event CloseUserQuickSetPage CloseUserQuickSetPageEvent;
        public static event ScopeRederRendered ScopeRederRenderedEvent;
        public static event ParamRederRendered ParamRederRenderedEvent;
        public static event MessageBoxMinState MessageBoxMinStateEvent;
        public static event ParamPageChange ParamPageChangeEvent;
        public static event MutiAxisAuthMainChange MutiAxisAuthMainChangeEvent;
        public static event CloseSliderPage CloseSliderPageEvent;
        public MainWindow()
        {
            // InitializeComponent must run first, because everything after it reads controls
            // assigned in IComponentConnector.Connect. control is created before
            // MainWindowSowInInit, which writes its settings.
            this.InitializeComponent();
            // The alarm text's blink runs through Storyboard.Begin(), which needs a direct target.
            Storyboard.SetTarget((Storyboard) base.Resources["blinkAnimation"], this.alarmTBlock);
            this.AuthorityShowInit();
            this.control = new CommunicationControl();
            this.MenuItemLanguageInit();
            this.MainWindowSowInInit();
            this.MainWindowEventInit();
            // Any power mode change, including suspend and resume, stops communication. The static
            // event keeps this window referenced while subscribed.
            Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);
            // Started last, once the settings are loaded and the handlers are attached.
            this.control.CommunicationControlInit();
        }
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            this.control.ComputerSystemStop();
        }
        private void AuthorityShowInit()
        {
            this.firstAuTb.Tag = ParameterPermission.FirstPermission;
            this.secondAuTb.Tag = ParameterPermission.SecondPermission;
            this.superAuTb.Tag = ParameterPermission.SuperPermission;
            this.mutiZeroAuTb.Tag = ParameterPermission.ZeroPermission;
            this.mutiFirstAuTb.Tag = ParameterPermission.FirstPermission;
            this.mutiSecondAuTb.Tag = ParameterPermission.SecondPermission;
            this.mutiSuperAuTb.Tag = ParameterPermission.SuperPermission;
        }
        /// <summary>
        /// Opening either drop-down marks the next pick as the user's. openAuthority allows the
        /// authority dialog. Setting isSelectChange matters because AuthorityHandler raises no
        /// SelectionChanged when the index doesn't change, which can leave the flag false after a
        /// programmatic call. Resetting it here keeps the user's next pick from being skipped.
        /// </summary>
        private void authorityCombox_DropDownOpened(object sender, EventArgs e)
        {
            this.openAuthority = true;
            this.isSelectChange = true;
        }
        /// <summary>
        /// Single-axis combo. FirstPermission is applied at once. Second and Super go through
        /// AutorityManageWindow, which opens only if the user opened the drop-down, and
        /// autorityManageCallBack applies its result. When isSelectChange is false, the change came
        /// from code and is skipped.
        /// </summary>
        private void authorityCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isSelectChange)
            {
                ParameterPermission authorityVaule = ParameterPermission.FirstPermission;
                // Each item is a TextBlock whose Tag was set to a ParameterPermission in
                // AuthorityShowInit.
                authorityVaule = (ParameterPermission) ((TextBlock) ((ComboBox) sender).SelectedItem).Tag;
                if (authorityVaule == ParameterPermission.FirstPermission)
                {
                    this.toolMemuItem.Visibility = Visibility.Hidden;
                    currentMainPermission = ParameterPermission.FirstPermission;
                    if (MainViewAuthorityEvent != null)
                    {
                        MainViewAuthorityEvent();
                    }
                }
                else if (((authorityVaule == ParameterPermission.SecondPermission) || (authorityVaule == ParameterPermission.SuperPermission)) && this.openAuthority)
                {
                    new AutorityManageWindow(authorityVaule, ((ComboBox) sender).Items.Count) { 
                        Owner = Application.Current.MainWindow, 
                        autorityManageCallBack = new AutorityManageWindow.AutorityManageDelefate(this.autorityManageCallBack)
                    }
                    .ShowDialog();
                }
                if (authorityVaule == ParameterPermission.SuperPermission)
                {
                    this.toolMemuItem.Visibility = Visibility.Visible;
                }
            }
            // Always re-armed, so a programmatic change suppresses only one SelectionChanged.
            this.isSelectChange = true;
        }
        /// <summary>
        /// The drive's answer to an authority request. Only a one-element result with dataRes 0 is
        /// applied; anything else is ignored. Both flags are cleared first so the combo change that
        /// follows doesn't turn into a new request. autorityManageCallBack only queues its work, so
        /// the confirmation below runs first and shows the combo text the user picked.
        /// </summary>
        private void CommunicationControl_MutiAxisAuthorityResaultViewToMainEvent(ushort[] CurrentValue, ushort dataRes)
        {
            if ((CurrentValue.Length == 1) && (dataRes == 0))
            {
                base.Dispatcher.Invoke(new Action(() => {
                    this.isSelectChange = false;
                    this.openAuthority = false;
                    this.autorityManageCallBack((ParameterPermission) CurrentValue[0]);
                    new ViewHandler().FullReminderWindow((string) base.FindResource("AuthorityChangeOKLang") + this.mutiAuthorityCombox.Text, this);
                }), new object[0]);
            }
        }
        /// <summary>
        /// Multi-axis combo. Zero, First and Second need no dialog. While online, the request goes
        /// to the drive through MutiAxisAuthMainChangeEvent and is applied only when the drive's
        /// answer arrives. Offline, it is applied at once. Super needs the dialog when the user
        /// opened the drop-down.
        /// </summary>
        private void mutiAuthorityCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isSelectChange)
            {
                ParameterPermission authorityVaule = ParameterPermission.FirstPermission;
                authorityVaule = (ParameterPermission) ((TextBlock) ((ComboBox) sender).SelectedItem).Tag;
                if (((authorityVaule == ParameterPermission.ZeroPermission) || (authorityVaule == ParameterPermission.FirstPermission)) || (authorityVaule == ParameterPermission.SecondPermission))
                {
                    this.toolMemuItem.Visibility = Visibility.Hidden;
                    if (OnConnectionToAll)
                    {
                        // Cleared so the combo isn't acted on again until the drive's answer has
                        // been applied.
                        this.isSelectChange = false;
                        this.openAuthority = false;
                        if (MutiAxisAuthMainChangeEvent != null)
                        {
                            MutiAxisAuthMainChangeEvent((ushort) authorityVaule, 0);
                        }
                    }
                    else
                    {
                        currentMainPermission = authorityVaule;
                        if (MainViewAuthorityEvent != null)
                        {
                            MainViewAuthorityEvent();
                        }
                    }
                }
                else if (authorityVaule == ParameterPermission.SuperPermission)
                {
                    this.toolMemuItem.Visibility = Visibility.Visible;
                    if (this.openAuthority)
                    {
                        new AutorityManageWindow(authorityVaule, ((ComboBox) sender).Items.Count) { 
                            Owner = Application.Current.MainWindow, 
                            autorityManageCallBack = new AutorityManageWindow.AutorityManageDelefate(this.autorityManageCallBack)
                        }
                        .ShowDialog();
                    }
                }
            }
            this.isSelectChange = true;
        }
        /// <summary>
        /// Applies the level returned by the authority dialog or the drive. None means no change
        /// and puts the combo back on the current level. Unknown values only clear openAuthority.
        /// MainViewAuthorityEvent fires only when the level actually changed. The work is queued
        /// with BeginInvoke, so it runs after the caller returns.
        /// </summary>
        private void autorityManageCallBack(ParameterPermission newPermission)
        {
            base.Dispatcher.BeginInvoke(new Action(delegate {
                // Previous level, kept to decide whether MainViewAuthorityEvent must fire.
                ParameterPermission authorityLevelTemp = currentMainPermission;
                switch (newPermission)
                {
                    case ParameterPermission.None:
                        this.openAuthority = false;
                        this.isSelectChange = false;
                        this.AuthorityHandler((int) currentMainPermission);
                        break;

                    case ParameterPermission.ZeroPermission:
                        this.toolMemuItem.Visibility = Visibility.Hidden;
                        currentMainPermission = ParameterPermission.ZeroPermission;
                        this.isSelectChange = false;
                        this.openAuthority = true;
                        this.AuthorityHandler((int) newPermission);
                        break;

                    case ParameterPermission.FirstPermission:
                        this.toolMemuItem.Visibility = Visibility.Hidden;
                        currentMainPermission = ParameterPermission.FirstPermission;
                        this.isSelectChange = false;
                        this.openAuthority = true;
                        this.AuthorityHandler((int) newPermission);
                        break;

                    case ParameterPermission.SecondPermission:
                        this.toolMemuItem.Visibility = Visibility.Hidden;
                        currentMainPermission = ParameterPermission.SecondPermission;
                        this.isSelectChange = false;
                        this.openAuthority = true;
                        this.AuthorityHandler((int) newPermission);
                        break;

                    case ParameterPermission.SuperPermission:
                        this.toolMemuItem.Visibility = Visibility.Visible;
                        currentMainPermission = ParameterPermission.SuperPermission;
                        this.isSelectChange = false;
                        this.openAuthority = true;
                        this.AuthorityHandler((int) newPermission);
                        break;
                    default:
                        this.openAuthority = false;
                        break;
                }
                if (authorityLevelTemp != currentMainPermission)
                {
                    if (MainViewAuthorityEvent != null)
                    {
                        MainViewAuthorityEvent();
                    }
                }
            }), new object[0]);
        }
        /// <summary>
        /// Selects the combo entry for a level without running the selection logic; callers clear
        /// isSelectChange first. SuperPermission is treated as 3. The single-axis combo is
        /// searched by Tag. The multi-axis combo is indexed directly, which needs the item at index
        /// n to carry the level whose value is n, and a level below the item count.
        /// </summary>
        private void AuthorityHandler(int authorityLevel)
        {
            base.Dispatcher.Invoke(new Action(delegate {
                if (authorityLevel == (int) ParameterPermission.SuperPermission)
                {
                    authorityLevel = 3;
                }
                if (AxisCount == 0)
                {
                    for (int ii = 0; ii < this.authorityCombox.Items.Count; ii++)
                    {
                        if (((int) ((ParameterPermission) ((TextBlock) this.authorityCombox.Items[ii]).Tag)) == authorityLevel)
                        {
                            this.authorityCombox.SelectedIndex = ii;
                            break;
                        }
                    }
                }
                else
                {
                    this.mutiAuthorityCombox.SelectedIndex = authorityLevel;
                }
            }), new object[0]);
        }
        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint flags);
        /// <summary>
        /// true keeps the system and display awake. false passes ES_CONTINUOUS alone, which
        /// clears the earlier request. The state belongs to the calling thread, so both calls
        /// should come from the same thread.
        /// </summary>
        public static void SleepControl(bool isSleep)
        {
            if (isSleep)
            {
                SetThreadExecutionState(ES_CONTINUOUS | ES_DISPALY_REQUIRED | ES_SYSTEM_REQUIRED);
            }
            else
            {
                SetThreadExecutionState(ES_CONTINUOUS);
            }
        }
        public Visibility VisibleValue
        {
            get
            {
                return this.visibleValue;
            }
            set
            {
                this.visibleValue = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("VisibleValue"));
                }
            }
        }
        public bool ConnectionStatus
        {
            get
            {
                return this.connectionStatus;
            }
            set
            {
                this.connectionStatus = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ConnectionStatus"));
                }
            }
        }
        public string OnlineStatusStr
        {
            get
            {
                return this.onlineStatusStr;
            }
            set
            {
                this.onlineStatusStr = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("OnlineStatusStr"));
                }
            }
        }
        public string OfflineStatusStr
        {
            get
            {
                return this.offlineStatusStr;
            }
            set
            {
                this.offlineStatusStr = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("OfflineStatusStr"));
                }
            }
        }
        /// <summary>
        /// An empty or null model number reads back as "512", so callers never get an empty string.
        /// Setting it raises no PropertyChanged.
        /// </summary>
        public string MachineModelNum
        {
            get
            {
                if ((this.machineModeNum == "") || (this.machineModeNum == null))
                {
                    return "512";
                }
                return this.machineModeNum;
            }
            set
            {
                this.machineModeNum = value;
            }
        }
        public string Stm32Firmware
        {
            get
            {
                return this.stm32Firmware;
            }
            set
            {
                this.stm32Firmware = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Stm32Firmware"));
                }
            }
        }
        public string FPGEFirmware
        {
            get
            {
                return this.fPGEFirmware;
            }
            set
            {
                this.fPGEFirmware = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FPGEFirmware"));
                }
            }
        }
        public string MachineName
        {
            get
            {
                return this.machineName;
            }
            set
            {
                this.machineName = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("MachineName"));
                }
            }
        }
        /// <summary>
        /// The body runs once per drop. OnlineStatusStr is "Collapsed" both after a previous call
        /// and after start-up, so repeated failures, and a failure before the first connect, change
        /// nothing. The status strings are bound as Visibility values.
        /// </summary>
        private void OffLineHandler()
        {
            if (this.OnlineStatusStr != "Collapsed")
            {
                this.OnlineStatusStr = "Collapsed";
                this.OfflineStatusStr = "Visible";
                this.ConnectionStatus = false;
                OnConnectionToAll = false;
                this.ServoInitStatus = false;
                this.ServoFalutStatus = false;
                this.ServoWarnStatus = false;
                // Greys the enable, fault and warning labels of each axis panel, children 2 to 4.
                for (int i = 0; i < this.wrapSp.Children.Count; i++)
                {
                    ((Label) ((StackPanel) this.wrapSp.Children[i]).Children[2]).Background = Brushes.Gainsboro;
                    ((Label) ((StackPanel) this.wrapSp.Children[i]).Children[3]).Background = Brushes.Gainsboro;
                    ((Label) ((StackPanel) this.wrapSp.Children[i]).Children[4]).Background = Brushes.Gainsboro;
                }
                this.alarmTBlock.Tag = "false";
                this.alarmTBlock.Foreground = new SolidColorBrush(Color.FromArgb(0xff, 0x44, 0x42, 0x42));
                Storyboard blink = base.TryFindResource("blinkAnimation") as Storyboard;
                blink.Stop();
            }
        }
        /// <summary>
        /// Runs on every connect result. With isMutiError the drive is treated as offline and the
        /// axis count is reset. Otherwise RegisterValues[0] picks the layout, and RegisterValues[1]
        /// and [4] are the firmware numbers, so the array needs at least five entries.
        /// </summary>
        private void CommunicationControl_ConnectResaultToMainViewEvent(string num, ushort addr, ushort[] RegisterValues, bool isMutiError)
        {
            base.Dispatcher.Invoke(new Action(delegate {
                this.authorithyFlag = true;
                if (isMutiError)
                {
                    this.OffLineHandler();
                    this.MachineModelNum = "";
                    AxisCount = 0;
                    new ViewHandler().WarningWindowOpen("MutiSeroSelectWarnLang");
                }
                else
                {
                    // The previous axis count is kept so that a switch between the single-axis and
                    // multi-axis layouts can close pages built for the old one.
                    int lastAxisCountTemp = AxisCount;
                    AxisCount = 0;
                    // The per-axis panels are rebuilt from scratch on each connect.
                    this.wrapSp.Children.Clear();
                    // With MutiPlyAxisFuntion off in BasicInit.ini, AxisCount stays 0 whatever the
                    // drive reports.
                    if (isMutiPlyAxisFuntion)
                    {
                        // A first register of 0x1002 sets up two axes and 0x1001 one axis. Any
                        // other value keeps the single-axis layout with AxisCount 0. AxisCount 1
                        // still uses the multi-axis combo and pages.
                        if (RegisterValues[0] == 0x1002)
                        {
                            this.multiWarnArray = new bool[2];
                            AxisCount = 2;
                            this.VisibleValue = Visibility.Visible;
                        }
                        else if (RegisterValues[0] == 0x1001)
                        {
                            this.multiWarnArray = new bool[1];
                            AxisCount = 1;
                            this.VisibleValue = Visibility.Visible;
                        }
                        else
                        {
                            this.VisibleValue = Visibility.Collapsed;
                            AxisCount = 0;
                        }
                        for (int i = 0; i < AxisCount; i++)
                        {
                            // Axes get consecutive addresses from this connect's address, for
                            // example 1 and 2 for a first address of 1. The address string becomes
                            // the Tag that status reports are matched against.
                            int addrTemp = addr + i;
                            string slaveAddr = addrTemp.ToString();
                            StackPanel multiSp = new StackPanel {
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(10.0, 2.0, 2.0, 2.0),
                                Orientation = Orientation.Horizontal,
                                Tag = slaveAddr
                            };
                            // Children must stay in this order: 0 axis name, 1 caption, 2 enable,
                            // 3 fault, 4 warning. OffLineHandler and the multi-axis status handler
                            // reach them by index.
                            Label multiAxisLabel = new Label();
                            multiAxisLabel.Content = ((string) this.TryFindResource("AxisLang")) + (i + 1);
                            multiAxisLabel.VerticalAlignment = VerticalAlignment.Center;
                            multiAxisLabel.Tag = slaveAddr;
                            multiSp.Children.Add(multiAxisLabel);
                            Label multiStatusLabel = new Label();
                            multiStatusLabel.Content = (string) this.TryFindResource("DriveStatusLang");
                            multiStatusLabel.VerticalAlignment = VerticalAlignment.Center;
                            multiStatusLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                            multiStatusLabel.Tag = slaveAddr;
                            multiSp.Children.Add(multiStatusLabel);
                            Label multiStatusLabel2 = new Label();
                            multiStatusLabel2.Content = (string) this.TryFindResource("NoEnabledLang");
                            multiStatusLabel2.Background = Brushes.Yellow;
                            multiStatusLabel2.Tag = slaveAddr;
                            multiSp.Children.Add(multiStatusLabel2);
                            Label multiStatusLabel3 = new Label();
                            multiStatusLabel3.Content = (string) this.TryFindResource("NoFaultLang");
                            multiStatusLabel3.VerticalAlignment = VerticalAlignment.Center;
                            multiStatusLabel3.Margin = new Thickness(15.0, 0.0, 0.0, 0.0);
                            multiStatusLabel3.Background = Brushes.Gray;
                            multiStatusLabel3.Tag = slaveAddr;
                            multiSp.Children.Add(multiStatusLabel3);
                            Label multiStatusLabel4 = new Label();
                            multiStatusLabel4.Content = (string) this.TryFindResource("NoWarnLang");
                            multiStatusLabel4.VerticalAlignment = VerticalAlignment.Center;
                            multiStatusLabel4.Margin = new Thickness(15.0, 0.0, 0.0, 0.0);
                            multiStatusLabel4.Background = Brushes.Gray;
                            multiStatusLabel4.Tag = slaveAddr;
                            multiSp.Children.Add(multiStatusLabel4);
                            this.wrapSp.Children.Add(multiSp);
                        }
                    }
                    // The combos are swapped only when the one for the new layout is not
                    // visible. openAuthority is cleared so the selection made by
                    // AuthorityHandler doesn't open the authority dialog.
                    if ((AxisCount != 0) && (this.mutiAuthorityCombox.Visibility != Visibility.Visible))
                    {
                        this.mutiAuthorityCombox.Visibility = Visibility.Visible;
                        this.authorityCombox.Visibility = Visibility.Hidden;
                        this.openAuthority = false;
                        this.AuthorityHandler((int) currentMainPermission);
                    }
                    else if ((AxisCount == 0) && (this.authorityCombox.Visibility != Visibility.Visible))
                    {
                        this.authorityCombox.Visibility = Visibility.Visible;
                        this.mutiAuthorityCombox.Visibility = Visibility.Hidden;
                        this.openAuthority = false;
                        // The single-axis combo has entries only for First, Second and Super, so a
                        // level of 0 is raised to FirstPermission before selecting.
                        if (currentMainPermission == ParameterPermission.ZeroPermission)
                        {
                            currentMainPermission = ParameterPermission.FirstPermission;
                        }
                        this.AuthorityHandler((int) currentMainPermission);
                    }
                    // Saved so the next start-up picks the matching combo and pages before any
                    // drive answers.
                    Properties.Settings.Default.AxisCountRes = AxisCount;
                    Properties.Settings.Default.hisMachineNum = num;
                    // Pages are built for one layout, for example ParameterSetPage versus
                    // MutiplyAxisParameterSetPage. A layout change therefore runs their close
                    // handlers directly to notify and drop the page subscribers, then empties both
                    // panes.
                    if (lastAxisCountTemp != AxisCount)
                    {
                        this.parameterDocument_Closing(null, null);
                        this.parameterDocument_Closed(null, null);
                        this.generalMonDocument_Closing(null, null);
                        this.generalMonDocument_Closing(null, null);
                        this.paramPanel.Children.Clear();
                        this.docPanel.Children.Clear();
                    }
                    // The status slider pane exists only in multi-axis mode. It is closed when
                    // switching to single-axis, and otherwise created once.
                    if (AxisCount == 0)
                    {
                        if (this.sliderAnchorable != null)
                        {
                            if (CloseSliderPageEvent != null)
                            {
                                CloseSliderPageEvent();
                            }
                            this.sliderAnchorable.Close();
                            this.sliderAnchorable = null;
                        }
                    }
                    else if (this.sliderAnchorable == null)
                    {
                        Frame sliderFrame = new Frame();
                        MachieStatusSliderBarPage sliderPage = new MachieStatusSliderBarPage("516");
                        sliderFrame.Content = sliderPage;
                        this.sliderAnchorable = new LayoutAnchorable {
                            Title = "状态栏",
                            AutoHideMinWidth = 250.0,
                            CanHide = false,
                            CanClose = false,
                            CanFloat = false,
                            CanDockAsTabbedDocument = false,
                            Content = sliderFrame
                        };
                        LayoutAnchorablePane anchorablePane = new LayoutAnchorablePane();
                        anchorablePane.DockWidth = new GridLength(250.0);
                        anchorablePane.Children.Add(this.sliderAnchorable);
                        // Inserting at 0 puts the pane before the document group.
                        this.layoutPanel.Children.Insert(0, anchorablePane);
                    }
                    // Set again so the next status report captures the enable state used when
                    // closing.
                    this.firstFlag = true;
                    this.MachineModelNum = num;
                    this.Stm32Firmware = RegisterValues[1].ToString();
                    this.FPGEFirmware = RegisterValues[4].ToString();
                    // From here on, the new address is used for matching status reports and
                    // multiWarnArray slots.
                    stationAddressMain = addr;
                    this.ConnectionStatus = true;
                    OnConnectionToAll = true;
                    this.OnlineStatusStr = "Visible";
                    this.OfflineStatusStr = "Collapsed";
                    MachineNumToAll = num;
                    // The display name is the resource "Machine" plus the model number, for
                    // example "Machine512". TryFindResource gives null when the current language
                    // has no such entry.
                    this.MachineName = base.TryFindResource("Machine" + num) as string;
                    if (MessageBoxMinStateEvent != null)
                    {
                        MessageBoxMinStateEvent(false);
                    }
                }
            }), new object[0]);
        }
        /// <summary>
        /// Rebuilds the parameter page when one is open: the tab or split pane is closed and
        /// emptied, and ParamSetBtn_Click opens a fresh page for the current layout.
        /// </summary>
        private void ChangeParameterPage()
        {
            try
            {
                if (ParameterSetPage.OpenParamPage || MutiplyAxisParameterSetPage.OpenMutiParamPage)
                {
                    for (int i = 0; i < this.docPanel.Children.Count; i++)
                    {
                        if ((((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString() == "ParameterSettingLang")
                        {
                            this.docPanel.Children[i].Close();
                            break;
                        }
                    }
                    if (this.paramPanel.Children.Count != 0)
                    {
                        this.paramPanel.Children.Clear();
                    }
                    this.ParamSetBtn_Click(null, null);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Acts only while a connection is believed up, so the loss is reported once. With isBtn
        /// false the user is told: an open MessageBoxMin is notified through the event, otherwise a
        /// new one is shown if the main window hasn't started closing.
        /// </summary>
        private void CommunicationControl_CustomMonFailedToMainEvent(bool isBtn)
        {
            if (OnConnectionToAll)
            {
                base.Dispatcher.Invoke(new Action(delegate {
                    this.OffLineHandler();
                    if (!isBtn)
                    {
                        if (MessageBoxMin.MessageBoxMinOpen && (MessageBoxMinStateEvent != null))
                        {
                            MessageBoxMinStateEvent(true);
                        }
                        else if (isMainWindowOpen)
                        {
                            new MessageBoxMin { Owner = this }.Show();
                        }
                    }
                }), new object[0]);
            }
        }
        /// <summary>
        /// Adds one menu item per language file before the last item of the Language menu, so that
        /// item stays at the end. The header comes from the resource named after the file plus
        /// "Lang"; for example, "en-US.xaml" gives "en-USLang". It is set through a resource
        /// reference so it follows language switches. CommandParameter is the file's LanguageCode
        /// entry.
        /// </summary>
        private void MenuItemLanguageInit()
        {
            List<string> rp = App.LanguagePathList;
            foreach (string path in rp)
            {
                string resourceKey = Path.GetFileNameWithoutExtension(path) + "Lang";
                ResourceDictionary resDic = new ResourceDictionary {
                    Source = new Uri(path, UriKind.RelativeOrAbsolute)
                };
                // Every file takes the MenuItemRes resource, so adding it more than once needs the
                // resource to give a new item per lookup.
                MenuItem newLanguageMenuItem = (MenuItem) this.LanguageMenuItem.Resources["MenuItemRes"];
                newLanguageMenuItem.CommandParameter = resDic["LanguageCode"] as string;
                newLanguageMenuItem.SetResourceReference(HeaderedItemsControl.HeaderProperty, resourceKey);
                int position = this.LanguageMenuItem.Items.Count - 1;
                this.LanguageMenuItem.Items.Insert(position, newLanguageMenuItem);
            }
        }
        private void addLangeMItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckMachineConnect())
            {
                new LanguageAddWindow { Owner = this }.ShowDialog();
            }
        }
        private void deleteLangeMItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckMachineConnect())
            {
                new LanguageDeleteWindow { Owner = this }.ShowDialog();
            }
        }
        /// <summary>
        /// Removes every item except the last, then rebuilds the list. With 4 items, the loop
        /// removes indexes 2, 1 and 0 and stops when one is left. Failures are ignored.
        /// </summary>
        private void LanguageWindow_AddNewLanuageVersionEvent()
        {
            try
            {
                int count = this.LanguageMenuItem.Items.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    if (this.LanguageMenuItem.Items.Count == 1)
                    {
                        break;
                    }
                    this.LanguageMenuItem.Items.RemoveAt(i - 1);
                }
                this.MenuItemLanguageInit();
            }
            catch (Exception)
            {
            }
        }
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        /// <summary>
        /// The language menu's command; its parameter is the chosen file's LanguageCode. Setting
        /// App.LanguageCode loads that dictionary, and the pages reload their language-dependent
        /// files through ChangeLanguageEvent.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string languageCode = e.Parameter as string;
            if ((languageCode == null) || (languageCode == App.LanguageCode))
            {
                return;
            }
            App.LanguageCode = languageCode;
            if (ChangeLanguageEvent != null)
            {
                ChangeLanguageEvent(this.RootPath, this.MachineModelNum);
            }
        }
        /// <summary>
        /// Writes the two built-in dictionaries to Init\LanguageInit as &lt;LanguageCode&gt;.xaml,
        /// overwriting files of the same name. XmlWriter.Create doesn't create the folder, so it
        /// must exist.
        /// </summary>
        private void RefershLangMenu_Click(object sender, RoutedEventArgs e)
        {
            string initLangPath = this.RootPath + @"\Init\LanguageInit\";
            ResourceDictionary defaultLangDic = new ResourceDictionary {
                Source = new Uri("pack://application:,,,/GalriTec;component/InitConfiguration/Language/SourceDictionary/zh-CN_Default.xaml", UriKind.RelativeOrAbsolute)
            };
            ResourceDictionary enLngDic = new ResourceDictionary {
                Source = new Uri("pack://application:,,,/GalriTec;component/InitConfiguration/Language/SourceDictionary/en-US_Default.xaml", UriKind.RelativeOrAbsolute)
            };
            List<ResourceDictionary> rdList = new List<ResourceDictionary>();
            rdList.Add(defaultLangDic);
            rdList.Add(enLngDic);
            for (int i = 0; i < rdList.Count; i++)
            {
                string path = initLangPath + string.Format("{0}.xaml", rdList[i]["LanguageCode"]);
                XmlWriterSettings settings = new XmlWriterSettings {
                    Indent = true
                };
                XmlWriter w = XmlWriter.Create(path, settings);
                XamlWriter.Save(rdList[i], w);
                settings.CloseOutput = true;
                w.Close();
            }
        }
        public bool ServoInitStatus
        {
            get
            {
                return this.servoInitStatus;
            }
            set
            {
                this.servoInitStatus = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ServoInitStatus"));
                }
            }
        }
        public bool ServoFalutStatus
        {
            get
            {
                return this.servoFalutStatus;
            }
            set
            {
                this.servoFalutStatus = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ServoFalutStatus"));
                }
            }
        }
        public bool ServoWarnStatus
        {
            get
            {
                return this.servoWarnStatus;
            }
            set
            {
                this.servoWarnStatus = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ServoWarnStatus"));
                }
            }
        }
        public string SendCountStr
        {
            get
            {
                return this.sendCountStr;
            }
            set
            {
                this.sendCountStr = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("SendCountStr"));
                }
            }
        }
        public string RecvCountStr
        {
            get
            {
                return this.recvCountStr;
            }
            set
            {
                this.recvCountStr = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("RecvCountStr"));
                }
            }
        }
        private void CommunicationControl_SendRecvCountToMainEvent(ulong sendCount, ulong recvCount)
        {
            this.SendCountStr = sendCount.ToString();
            this.RecvCountStr = recvCount.ToString();
        }
        /// <summary>
        /// Single-axis status: word 1 bit 0x8 is the enable state, word 0 bit 0x8000 the fault and
        /// bit 0x4000 the warning. A null array is ignored; otherwise it needs at least two words.
        /// </summary>
        private void CommunicationControl_MachineStatusToMainViewEvent(ushort[] machineStatus, ushort salveAddr)
        {
            if (machineStatus != null)
            {
                if ((machineStatus[1] & 8) == 8)
                {
                    this.ServoInitStatus = true;
                }
                else
                {
                    this.ServoInitStatus = false;
                }
                // The enable state seen in the first status after each connect is kept in
                // closedEnabled, and mainWindow_Closing hands it to CloseWindowEnabled.
                if (this.firstFlag)
                {
                    this.firstFlag = false;
                    this.closedEnabled = this.ServoInitStatus;
                }
                if ((machineStatus[0] & 0x8000) == 0x8000)
                {
                    this.ServoFalutStatus = true;
                }
                else
                {
                    this.ServoFalutStatus = false;
                }
                if ((machineStatus[0] & 0x4000) == 0x4000)
                {
                    this.ServoWarnStatus = true;
                }
                else
                {
                    this.ServoWarnStatus = false;
                }
                // The properties above are set on the calling thread; only the direct control
                // changes in here go through the dispatcher.
                base.Dispatcher.Invoke(new Action(delegate {
                    if (this.ServoInitStatus)
                    {
                        if (this.initStartTBlock.Visibility == Visibility.Visible)
                        {
                            this.initFIconTBlock.Foreground = Brushes.Red;
                            this.initStartTBlock.Visibility = Visibility.Hidden;
                            this.initStopTBlock.Visibility = Visibility.Visible;
                        }
                    }
                    else if (this.initStartTBlock.Visibility != Visibility.Visible)
                    {
                        this.initFIconTBlock.Foreground = Brushes.Green;
                        this.initStartTBlock.Visibility = Visibility.Visible;
                        this.initStopTBlock.Visibility = Visibility.Hidden;
                    }
                    if (this.ServoFalutStatus || this.ServoWarnStatus)
                    {
                        // The alarm text block's Tag holds "true" while the blink animation runs
                        // and "false" otherwise. Checking it keeps the storyboard from being
                        // restarted on every status poll. The text is made transparent so only the
                        // animation shows it.
                        if (this.alarmTBlock.Tag.ToString() == "false")
                        {
                            this.alarmTBlock.Foreground = Brushes.Transparent;
                            this.alarmTBlock.Tag = "true";
                            Storyboard blink = base.TryFindResource("blinkAnimation") as Storyboard;
                            blink.Begin();
                        }
                    }
                    else
                    {
                        this.control.IsWarnFlag = false;
                        if ((this.alarmTBlock.Tag.ToString() == "true") && (this.alarmTBlock.Tag.ToString() == "true"))
                        {
                            this.alarmTBlock.Tag = "false";
                            // 0xFF, 0x44, 0x42, 0x42 is the idle text colour, the same one set in
                            // OffLineHandler and on AlarmBtn at start-up.
                            this.alarmTBlock.Foreground = new SolidColorBrush(Color.FromArgb(0xff, 0x44, 0x42, 0x42));
                            Storyboard blink = base.TryFindResource("blinkAnimation") as Storyboard;
                            blink.Stop();
                        }
                    }
                }), new object[0]);
            }
        }
        private void CommunicationControl_MultiAxisMachineStatusToMainViewEvent(ushort[] machineStatus, ushort RegisterAddr, ushort salveAddr)
        {
            // Only the status of the axis at stationAddressMain drives the shared authority level,
            // and only while a multi-axis drive is connected. Other axes update just their own
            // status panel below.
            if ((AxisCount != 0) && (salveAddr == stationAddressMain))
            {
                this.authorithyFlag = false;
                ushort multiZeroAuthority = 0;
                if ((machineStatus[0] & 0x80) == 0x80)
                {
                    multiZeroAuthority = 0x80;
                }
                if ((machineStatus[0] & 0x100) == 0x100)
                {
                    multiZeroAuthority = (ushort) (multiZeroAuthority | 0x100);
                }
                if ((machineStatus[0] & 0x200) == 0x200)
                {
                    multiZeroAuthority = (ushort) (multiZeroAuthority | 0x200);
                }
                // The three authority bits 0x80, 0x100 and 0x200 are shifted down by 7, giving 1,
                // 2 and 4. For example, a status word holding 0x0180 gives 3 and selects
                // SuperPermission, 0x0100 gives 2 and selects SecondPermission, and none of the
                // bits gives 0 and selects ZeroPermission. A result of 4 to 7, meaning 0x200 is
                // set, matches no case and leaves the level as it is.
                switch ((multiZeroAuthority >> 7))
                {
                    case 0:
                        if (currentMainPermission != ParameterPermission.ZeroPermission)
                        {
                            // Each case acts only when the level differs, so repeated status polls
                            // don't keep rewriting the combo. isSelectChange is cleared first so
                            // the SelectionChanged raised by AuthorityHandler is skipped instead
                            // of opening the authority dialog.
                            this.openAuthority = false;
                            this.isSelectChange = false;
                            currentMainPermission = ParameterPermission.ZeroPermission;
                            this.AuthorityHandler((int) currentMainPermission);
                        }
                        break;

                    case 1:
                        if (currentMainPermission != ParameterPermission.FirstPermission)
                        {
                            this.openAuthority = false;
                            this.isSelectChange = false;
                            currentMainPermission = ParameterPermission.FirstPermission;
                            this.AuthorityHandler((int) currentMainPermission);
                        }
                        break;

                    case 2:
                        if (currentMainPermission != ParameterPermission.SecondPermission)
                        {
                            this.openAuthority = false;
                            this.isSelectChange = false;
                            currentMainPermission = ParameterPermission.SecondPermission;
                            this.AuthorityHandler((int) currentMainPermission);
                        }
                        break;

                    case 3:
                        if (currentMainPermission != ParameterPermission.SuperPermission)
                        {
                            this.openAuthority = false;
                            this.isSelectChange = false;
                            currentMainPermission = ParameterPermission.SuperPermission;
                            this.AuthorityHandler((int) currentMainPermission);
                        }
                        break;
                }
            }
            base.Dispatcher.Invoke(new Action(delegate {
                bool MutiInitFalg = false;
                bool MutiFaulFlag = false;
                bool MutiWarnFlag = false;
                // Same bit layout as the single-axis handler: word 1 bit 0x8 is the enable state,
                // word 0 bit 0x8000 the fault and bit 0x4000 the warning.
                if ((machineStatus[1] & 8) == 8)
                {
                    MutiInitFalg = true;
                }
                else
                {
                    MutiInitFalg = false;
                }
                if ((machineStatus[0] & 0x8000) == 0x8000)
                {
                    MutiFaulFlag = true;
                }
                else
                {
                    MutiFaulFlag = false;
                }
                if ((machineStatus[0] & 0x4000) == 0x4000)
                {
                    MutiWarnFlag = true;
                }
                else
                {
                    MutiWarnFlag = false;
                }
                // Finds the axis panel whose Tag equals the reporting station address. Children 2,
                // 3 and 4 are the enable, fault and warning labels, in the order the connect
                // handler adds them.
                for (int ii = 0; ii < this.wrapSp.Children.Count; ii++)
                {
                    if (((StackPanel) this.wrapSp.Children[ii]).Tag.ToString() == salveAddr.ToString())
                    {
                        this.ServoInitStatus = MutiInitFalg;
                        if (MutiInitFalg)
                        {
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[2]).Background = Brushes.Green;
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[2]).Content = (string) base.FindResource("EnableingLang");
                            // The shared start/stop button follows whichever axis reported last.
                            // With two axes it shows the most recent report, not a combination of
                            // both.
                            if (this.initStartTBlock.Visibility == Visibility.Visible)
                            {
                                this.initFIconTBlock.Foreground = Brushes.Red;
                                this.initStartTBlock.Visibility = Visibility.Hidden;
                                this.initStopTBlock.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[2]).Background = Brushes.Yellow;
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[2]).Content = (string) base.FindResource("NoEnabledLang");
                            if (this.initStartTBlock.Visibility != Visibility.Visible)
                            {
                                this.initFIconTBlock.Foreground = Brushes.Green;
                                this.initStartTBlock.Visibility = Visibility.Visible;
                                this.initStopTBlock.Visibility = Visibility.Hidden;
                            }
                        }
                        if (MutiFaulFlag)
                        {
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[3]).Background = Brushes.Red;
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[3]).Content = (string) base.FindResource("FaultingLang");
                        }
                        else
                        {
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[3]).Background = Brushes.Gray;
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[3]).Content = (string) base.FindResource("NoFaultLang");
                        }
                        if (MutiWarnFlag)
                        {
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[4]).Background = Brushes.Red;
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[4]).Content = (string) base.FindResource("WarningLang");
                        }
                        else
                        {
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[4]).Background = Brushes.Gray;
                            ((Label) ((StackPanel) this.wrapSp.Children[ii]).Children[4]).Content = (string) base.FindResource("NoWarnLang");
                        }
                    }
                }
                // The blink decision reads the array before this report's slot is written below.
                // It therefore reflects this axis's previous report and the latest reports of the
                // others.
                if (this.multiWarnArray.Contains<bool>(true))
                {
                    if (this.alarmTBlock.Tag.ToString() == "false")
                    {
                        this.alarmTBlock.Foreground = Brushes.Transparent;
                        this.alarmTBlock.Tag = "true";
                        Storyboard blink = base.TryFindResource("blinkAnimation") as Storyboard;
                        blink.Begin();
                    }
                }
                else
                {
                    this.control.IsWarnFlag = false;
                    if ((this.alarmTBlock.Tag.ToString() == "true") && (this.alarmTBlock.Tag.ToString() == "true"))
                    {
                        this.alarmTBlock.Tag = "false";
                        this.alarmTBlock.Foreground = new SolidColorBrush(Color.FromArgb(0xff, 0x44, 0x42, 0x42));
                        Storyboard blink = base.TryFindResource("blinkAnimation") as Storyboard;
                        blink.Stop();
                    }
                }
                if (MutiFaulFlag | MutiWarnFlag)
                {
                    // The slot is the axis offset from the first station address. With
                    // stationAddressMain 5, the axis at address 6 writes slot 1. salveAddr must
                    // lie between stationAddressMain and stationAddressMain + AxisCount - 1.
                    this.multiWarnArray[salveAddr - stationAddressMain] = true;
                }
                else
                {
                    this.multiWarnArray[salveAddr - stationAddressMain] = false;
                }
            }), new object[0]);
        }
        private void MainWindowEventInit()
        {
            CommunicationControl.SendRecvCountToMainEvent += new CommunicationControl.SendRecvCountToMain(this.CommunicationControl_SendRecvCountToMainEvent);
            CommunicationControl.CustomMonFailedToViewEvent += new CommunicationControl.CustomMonFailedToView(this.CommunicationControl_CustomMonFailedToMainEvent);
            CommunicationControl.ConnectResultToMainViewEvent += new CommunicationControl.ConnectResaultToMainView(this.CommunicationControl_ConnectResaultToMainViewEvent);
            CommunicationControl.MachineStatusToMainViewEvent += new CommunicationControl.MachineStatusToMainView(this.CommunicationControl_MachineStatusToMainViewEvent);
            CommunicationControl.MultiAxisMachineStatusToMainViewEvent += new CommunicationControl.MultiAxisMachineStatusToMainView(this.CommunicationControl_MultiAxisMachineStatusToMainViewEvent);
            CommunicationControl.MutiAxisAuthorityResaultViewEvent += new CommunicationControl.MutiAxisAuthorityResaultView(this.CommunicationControl_MutiAxisAuthorityResaultViewToMainEvent);
            SystemMonitorPage.AddQuickItemToMainEvent += new SystemMonitorPage.AddQuickItemToMain(this.SystemMonitorPage_AddQuickItemToMainEvent);
            MultiplyAxisSystemMonitorPage.AddQuickItemToMainEvent += new MultiplyAxisSystemMonitorPage.AddQuickItemToMain(this.SystemMonitorPage_AddQuickItemToMainEvent);
            OscilloscopePage.MaxPageHandleEvent += new OscilloscopePage.MaxPageHandle(this.OscilloscopePage_MaxPageHandleEvent);
            OscilloscopePage.OpenParameterPageEvent += new OscilloscopePage.OpenParameterPage(this.OscilloscopePage_OpenParameterPageEvent);
        }
        private void QuickWorkBtn_Click(object sender, RoutedEventArgs e)
        {
            // While the scope is sampling, the user must agree to stop it before the quick setup
            // page opens; declining leaves everything as it is.
            if (OscilloscopePage.isOnMonitor)
            {
                ViewHandler vh = new ViewHandler();
                if (vh.QuestionWindowOpen("StopMonitorWarnLang"))
                {
                    if (CloseScopePageEvent != null)
                    {
                        CloseScopePageEvent(false);
                    }
                }
                else
                {
                    return;
                }
            }
            // Each document in docPanel holds a Frame whose Tag is the resource key of its title.
            // The Tag is used to find an open tab and activate it instead of opening a second one.
            // Every document added to docPanel must keep that shape, or these casts throw.
            for (int i = 0; i < this.docPanel.Children.Count; i++)
            {
                string tagStr = (((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString();
                if (tagStr == "UserTitleLang")
                {
                    this.docPanel.Children[i].IsActive = true;
                    return;
                }
            }
            UserQuickSetPage userSetPage = new UserQuickSetPage();
            Frame userFrame = new Frame {
                Content = userSetPage,
                Tag = "UserTitleLang"
            };
            LayoutDocument userDocPane = new LayoutDocument();
            userDocPane.Closed += new EventHandler(this.userDocument_Closed);
            userDocPane.Title = (string) base.FindResource("UserTitleLang");
            userDocPane.Content = userFrame;
            userDocPane.CanMove = false;
            userDocPane.CanFloat = false;
            // Inserted at 0, so the newest tab comes first.
            this.docPanel.Children.Insert(0, userDocPane);
            userDocPane.IsActive = true;
        }
        /// <summary>
        /// Setting the static event to null drops the closed page's handlers, so the next page
        /// instance is the only subscriber.
        /// </summary>
        private void userDocument_Closed(object sender, EventArgs e)
        {
            if (CloseUserQuickSetPageEvent != null)
            {
                CloseUserQuickSetPageEvent();
                CloseUserQuickSetPageEvent = null;
            }
        }
        /// <summary>
        /// The serial port settings window opens as soon as the main window has rendered.
        /// </summary>
        private void mainWindow_ContentRendered(object sender, EventArgs e)
        {
            this.CommSetBtn_Click(null, null);
        }
        /// <summary>
        /// Closing the window first tells the scope and, at Super level, the parameter page. While
        /// ParameterSetPage.CloseWindows is false, the close is cancelled once and the flag set, so
        /// only a later close attempt goes through.
        /// </summary>
        private void mainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (CloseScopePageEvent != null)
            {
                CloseScopePageEvent(true);
            }
            if ((CloseParameterPageEvent != null) && (currentMainPermission == ParameterPermission.SuperPermission))
            {
                CloseParameterPageEvent(false);
            }
            if (!ParameterSetPage.CloseWindows)
            {
                ParameterSetPage.CloseWindows = true;
                e.Cancel = true;
            }
            else
            {
                // Stops both communication threads. In single-axis mode, if a status arrived since
                // connecting and the drive is still online, the enable state from that first
                // status is passed to CloseWindowEnabled.
                isMainWindowOpen = false;
                this.control.IsCloseThread = true;
                this.control.isCloseThread2 = true;
                if (((AxisCount == 0) && !this.firstFlag) && OnConnectionToAll)
                {
                    this.control.CloseWindowEnabled(this.closedEnabled);
                }
            }
        }
        /// <summary>
        /// A restart launches the application's own executable after this window has closed;
        /// isRestart is cleared first.
        /// </summary>
        private void mainWindow_Closed(object sender, EventArgs e)
        {
            if (isRestart)
            {
                isRestart = false;
                Process.Start(Application.ResourceAssembly.Location);
            }
        }
        /// <summary>
        /// Loads the settings in Init\Config\BasicInit.ini and restores the axis count and model
        /// from the user settings. Any exception, such as a value that fails to convert, is
        /// swallowed and skips every later step, including the authority setup.
        /// </summary>
        private void MainWindowSowInInit()
        {
            try
            {
                this.sendRecvSp.DataContext = this;
                this.mutiStatusGrid.DataContext = this;
                this.StausBar.DataContext = this;
                // Both status strings start as "Collapsed", which also keeps OffLineHandler idle
                // until the first connect.
                this.ConnectionStatus = false;
                this.OnlineStatusStr = "Collapsed";
                this.OfflineStatusStr = "Collapsed";
                this.ServoInitStatus = false;
                this.ServoFalutStatus = false;
                this.ServoWarnStatus = false;
                this.AlarmBtn.Foreground = new SolidColorBrush(Color.FromArgb(0xff, 0x44, 0x42, 0x42));
                IniFileOperatoin basicIni = new IniFileOperatoin(Environment.CurrentDirectory + @"\Init\Config\BasicInit.ini");
                this.control.DefaultWriteSleep = Convert.ToInt32(basicIni.ReadValueIniFile("ParameterConfig", "DefaultWriteSleep"));
                this.control.CheckedWriteSleep = Convert.ToInt32(basicIni.ReadValueIniFile("ParameterConfig", "CheckedWriteSleep"));
                this.control.ParamWriteLog = Convert.ToBoolean(basicIni.ReadValueIniFile("DebugMode", "ParamWriteLog"));
                this.control.PortTimeOut = Convert.ToInt32(basicIni.ReadValueIniFile("ConnectSystemConfig", "PortReadTimeout"));
                this.control.MaxFailedCount = Convert.ToInt32(basicIni.ReadValueIniFile("ConnectSystemConfig", "MaxFailedCount"));
                this.control.OnlineTestTimeout = Convert.ToInt32(basicIni.ReadValueIniFile("ConnectSystemConfig", "OnlineTestTimeout"));
                this.control.multiplyServoType = basicIni.GetUnKnowStringValueList("MutiplyServoType", "Machine");
                isMutiPlyAxisFuntion = Convert.ToBoolean(basicIni.ReadValueIniFile("DebugMode", "MutiPlyAxisFuntion"));
                AxisCount = Properties.Settings.Default.AxisCountRes;
                if (Properties.Settings.Default.hisMachineNum != null)
                {
                    this.MachineModelNum = Properties.Settings.Default.hisMachineNum;
                }
                // A saved multi-axis count is kept only if the saved model is listed under
                // MutiplyServoType; otherwise the single-axis layout is used.
                if (!this.control.multiplyServoType.Contains(this.MachineModelNum) && (AxisCount > 0))
                {
                    AxisCount = 0;
                    this.authorityCombox.Visibility = Visibility.Visible;
                    this.mutiAuthorityCombox.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.mutiAuthorityCombox.Visibility = Visibility.Visible;
                    this.authorityCombox.Visibility = Visibility.Hidden;
                }
                // Start-up level from the INI, with one key per layout; the value is cast to
                // ParameterPermission as it is.
                int _authorityLevel = Convert.ToInt32(basicIni.ReadValueIniFile("AuthorityInit", "AuthorityLevel"));
                int _multiAxisAuthorityLevel = Convert.ToInt32(basicIni.ReadValueIniFile("AuthorityInit", "MutiAxisAuthorityLevel"));
                if (AxisCount != 0)
                {
                    this.mutiAuthorityCombox.Visibility = Visibility.Visible;
                    this.authorityCombox.Visibility = Visibility.Hidden;
                    currentMainPermission = (ParameterPermission) _multiAxisAuthorityLevel;
                    this.AuthorityHandler(_multiAxisAuthorityLevel);
                }
                else
                {
                    this.authorityCombox.Visibility = Visibility.Visible;
                    this.mutiAuthorityCombox.Visibility = Visibility.Hidden;
                    currentMainPermission = (ParameterPermission) _authorityLevel;
                    this.AuthorityHandler(_authorityLevel);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Toggles the drive: an enabled drive is asked to disable, and a disabled one to enable.
        /// Nothing happens offline or without a subscriber.
        /// </summary>
        private void servoInitStopBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnConnectionToAll && (ServoEnableEvent != null))
            {
                if (this.ServoInitStatus)
                {
                    ServoEnableEvent(false);
                }
                else
                {
                    ServoEnableEvent(true);
                }
            }
        }
        private void assistBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.docPanel.Children.Count; i++)
            {
                string tagStr = (((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString();
                if (tagStr == "misFunctionLang")
                {
                    this.docPanel.Children[i].IsActive = true;
                    return;
                }
            }
            AssistFunctionPage assitFunctionPage = new AssistFunctionPage();
            Frame assistFunctionFrame = new Frame {
                Content = assitFunctionPage,
                Tag = "misFunctionLang"
            };
            LayoutDocument docPane = new LayoutDocument();
            docPane.Title = (string) base.FindResource("misFunctionLang");
            docPane.Content = assistFunctionFrame;
            docPane.CanMove = false;
            docPane.CanFloat = false;
            this.docPanel.Children.Insert(0, docPane);
            docPane.IsActive = true;
        }
        /// <summary>
        /// Only one settings window exists at a time: an open one is restored and brought forward.
        /// ss_Closed clears the reference so the next click creates a new one.
        /// </summary>
        private void CommSetBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.seriSetWin != null)
            {
                if (this.seriSetWin.WindowState == WindowState.Minimized)
                {
                    this.seriSetWin.WindowState = WindowState.Normal;
                }
                this.seriSetWin.Activate();
            }
            else
            {
                this.seriSetWin = new SeriportSetWindow(stationAddressMain.ToString(), this.MachineModelNum, false);
                this.seriSetWin.Closed += new EventHandler(this.ss_Closed);
                this.seriSetWin.Owner = this;
                this.seriSetWin.Show();
            }
        }
        private void ss_Closed(object sender, EventArgs e)
        {
            this.mainWindow.Activate();
            SeriportSetWindow.SeriportSetWinOpen = false;
            this.seriSetWin = null;
        }
        private void ScopeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.ScopeBtn_Click(null, null);
        }
        private void ScopeBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.docPanel.Children.Count; i++)
            {
                string tagStr = (((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString();
                if (tagStr == "ScopeTitleLang")
                {
                    this.docPanel.Children[i].IsActive = true;
                    return;
                }
            }
            OscilloscopePage oscScope = new OscilloscopePage(this.MachineModelNum) {
                IsMaxView = true
            };
            Frame scopeFrame = new Frame {
                Tag = "ScopeTitleLang",
                Content = oscScope
            };
            scopeFrame.ContentRendered += new EventHandler(this.scopeFrame_ContentRendered);
            LayoutDocument scopeDoc = new LayoutDocument();
            scopeDoc.Title = (string) base.FindResource("ScopeTitleLang");
            scopeDoc.Content = scopeFrame;
            scopeDoc.Closing += new EventHandler<CancelEventArgs>(this.scopeDocument_Closing);
            scopeDoc.Closed += new EventHandler(this.scopeDocument_Closed);
            scopeDoc.CanMove = false;
            scopeDoc.CanFloat = false;
            this.docPanel.Children.Insert(0, scopeDoc);
            scopeDoc.IsActive = true;
        }
        private void scopeFrame_ContentRendered(object sender, EventArgs e)
        {
            if (ScopeRederRenderedEvent != null)
            {
                ScopeRederRenderedEvent();
            }
        }
        /// <summary>
        /// If the parameter page sits in the split pane when the scope closes, it is moved back
        /// into docPanel as an ordinary tab and the split pane is replaced.
        /// </summary>
        private void scopeDocument_Closing(object sender, CancelEventArgs e)
        {
            if (CloseScopePageEvent != null)
            {
                CloseScopePageEvent(true);
            }
            ParameterSetPage.OpenParamPage = false;
            if (this.paramPanel.Children.Count != 0)
            {
                this.docPanel.Children.Add(this.paramPanel.Children[0]);
                ParameterSetPage.OpenParamPage = true;
                this.paramPanel.Children.Clear();
                this.paramPanel = new LayoutDocumentPane();
            }
        }
        /// <summary>
        /// Clears the scope handlers, as for the other pages, and shows the menu grids again in
        /// case the scope was closed while maximised.
        /// </summary>
        private void scopeDocument_Closed(object sender, EventArgs e)
        {
            CloseScopePageEvent = null;
            this.menuGrid1.Visibility = Visibility.Visible;
            this.menuGrid2.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Returns the caption for the scope's size toggle: "min" after maximising, "max" after
        /// restoring. The layout change is queued with BeginInvoke, so the caption is returned
        /// before it is applied. Maximising hides both menu grids.
        /// </summary>
        private string OscilloscopePage_MaxPageHandleEvent(bool isMaxPage)
        {
            if (isMaxPage)
            {
                base.Dispatcher.BeginInvoke(new Action(delegate {
                    this.mainWindow.WindowState = WindowState.Maximized;
                    this.menuGrid1.Visibility = Visibility.Hidden;
                    this.menuGrid2.Visibility = Visibility.Hidden;
                }), new object[0]);
                return "min";
            }
            base.Dispatcher.BeginInvoke(new Action(delegate {
                this.menuGrid1.Visibility = Visibility.Visible;
                this.menuGrid2.Visibility = Visibility.Visible;
            }), new object[0]);
            return "max";
        }
        private void maxScopeWindow_Closing(object sender, CancelEventArgs e)
        {
            if (CloseScopePageEvent != null)
            {
                CloseScopePageEvent(true);
            }
        }
        private void maxScopeWindow_Closed(object sender, EventArgs e)
        {
            CloseScopePageEvent = null;
        }
        /// <summary>
        /// Puts the parameter page in its own pane at the front of the document group so it shows
        /// next to the scope. If it is already split, nothing happens. An open tab is moved out of
        /// docPanel; otherwise a new page for the current layout is created. Errors are ignored.
        /// </summary>
        private void OscilloscopePage_OpenParameterPageEvent()
        {
            try
            {
                int i;
                if (this.paramPanel.Children.Count != 0)
                {
                    return;
                }
                for (i = 0; i < this.docPanel.Children.Count; i++)
                {
                    if ((((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString() == "ParameterSettingLang")
                    {
                        LayoutDocument paramDoc = (LayoutDocument) this.docPanel.Children[i];
                        // Removed from docPanel before being added to the split pane, so only one
                        // pane holds it.
                        this.docPanel.RemoveChildAt(i);
                        this.paramPanel.Children.Clear();
                        this.paramPanel.Children.Add(paramDoc);
                        paramDoc.IsActive = true;
                        this.documentGroup.Children.Insert(0, this.paramPanel);
                        return;
                    }
                }
                Frame paramFrame = new Frame();
                paramFrame.ContentRendered += new EventHandler(this.paramFrame_ContentRendered);
                paramFrame.Tag = "ParameterSettingLang";
                if (AxisCount == 0)
                {
                    ParameterSetPage paramPage = new ParameterSetPage(this.MachineModelNum);
                    paramFrame.Content = paramPage;
                }
                else
                {
                    MutiplyAxisParameterSetPage mutiParamPage = new MutiplyAxisParameterSetPage(this.MachineModelNum);
                    paramFrame.Content = mutiParamPage;
                }
                LayoutDocument paramDocPane = new LayoutDocument();
                paramDocPane.Title = (string) base.FindResource("ParameterSettingLang");
                paramDocPane.Content = paramFrame;
                paramDocPane.CanMove = false;
                paramDocPane.CanFloat = false;
                paramDocPane.Closing += new EventHandler<CancelEventArgs>(this.parameterDocument_Closing);
                paramDocPane.Closed += new EventHandler(this.parameterDocument_Closed);
                this.paramPanel.Children.Clear();
                this.paramPanel.Children.Add(paramDocPane);
                paramDocPane.IsActive = true;
                this.documentGroup.Children.Insert(0, this.paramPanel);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// An open parameter tab is deactivated and activated again, so activation fires even if it
        /// was already active. While the page is in the split pane beside the scope, no second one
        /// is opened.
        /// </summary>
        private void ParamSetBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.docPanel.Children.Count; i++)
            {
                string tagStr = (((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString();
                if (tagStr == "ParameterSettingLang")
                {
                    this.docPanel.Children[i].IsActive = false;
                    this.docPanel.Children[i].IsActive = true;
                    return;
                }
            }
            if (this.paramPanel.Children.Count != 0)
            {
                return;
            }
            Frame paramFrame = new Frame();
            paramFrame.ContentRendered += new EventHandler(this.paramFrame_ContentRendered);
            paramFrame.Tag = "ParameterSettingLang";
            // The single-axis and multi-axis layouts use different page types; AxisCount picks one
            // when the page is created.
            if (AxisCount == 0)
            {
                ParameterSetPage paramPage = new ParameterSetPage(this.MachineModelNum);
                paramFrame.Content = paramPage;
            }
            else
            {
                MutiplyAxisParameterSetPage mutiParamPage = new MutiplyAxisParameterSetPage(this.MachineModelNum);
                paramFrame.Content = mutiParamPage;
            }
            LayoutDocument paramDocPane = new LayoutDocument();
            paramDocPane.Title = (string) base.FindResource("ParameterSettingLang");
            paramDocPane.Content = paramFrame;
            paramDocPane.CanMove = false;
            paramDocPane.CanFloat = false;
            paramDocPane.Closing += new EventHandler<CancelEventArgs>(this.parameterDocument_Closing);
            paramDocPane.Closed += new EventHandler(this.parameterDocument_Closed);
            this.docPanel.Children.Insert(0, paramDocPane);
            paramDocPane.IsActive = true;
        }
        private void paramFrame_ContentRendered(object sender, EventArgs e)
        {
            if (ParamRederRenderedEvent != null)
            {
                ParamRederRenderedEvent();
            }
        }
        /// <summary>
        /// Only at Super level: the page is told it is closing, and while
        /// ParameterSetPage.CloseWindows is false the first close is cancelled and the flag set.
        /// </summary>
        private void parameterDocument_Closing(object sender, CancelEventArgs e)
        {
            if ((CloseParameterPageEvent != null) && (currentMainPermission == ParameterPermission.SuperPermission))
            {
                CloseParameterPageEvent(false);
                if (!ParameterSetPage.CloseWindows)
                {
                    ParameterSetPage.CloseWindows = true;
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// Notifies the page, drops its handlers and clears both open flags. paramPanel is replaced
        /// so a later split starts with a pane that has no parent.
        /// </summary>
        private void parameterDocument_Closed(object sender, EventArgs e)
        {
            if (CloseParameterPageEvent != null)
            {
                CloseParameterPageEvent(true);
                CloseParameterPageEvent = null;
            }
            ParameterSetPage.OpenParamPage = false;
            MutiplyAxisParameterSetPage.OpenMutiParamPage = false;
            this.paramPanel = new LayoutDocumentPane();
        }
        private void GeneralMonMenuItem_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.docPanel.Children.Count; i++)
            {
                string tagStr = (((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString();
                if (tagStr == "GeneralMonitorLang")
                {
                    this.docPanel.Children[i].IsActive = true;
                    return;
                }
            }
            Frame genearlMonitorFrame = new Frame();
            if (AxisCount == 0)
            {
                SystemMonitorPage systemMonPage = new SystemMonitorPage(this.MachineModelNum);
                genearlMonitorFrame.Content = systemMonPage;
            }
            else
            {
                MultiplyAxisSystemMonitorPage multiSystemMonPage = new MultiplyAxisSystemMonitorPage(this.MachineModelNum);
                genearlMonitorFrame.Content = multiSystemMonPage;
            }
            genearlMonitorFrame.Tag = "GeneralMonitorLang";
            genearlMonitorFrame.Loaded += new RoutedEventHandler(this.monitorFram_Loaded);
            LayoutDocument genearlMonitorDoc = new LayoutDocument();
            genearlMonitorDoc.Title = (string) base.FindResource("GeneralMonitorLang");
            genearlMonitorDoc.Content = genearlMonitorFrame;
            genearlMonitorDoc.CanMove = false;
            genearlMonitorDoc.CanFloat = false;
            genearlMonitorDoc.Closing += new EventHandler<CancelEventArgs>(this.generalMonDocument_Closing);
            genearlMonitorDoc.Closed += new EventHandler(this.generalMonDocument_Closed);
            this.docPanel.Children.Insert(0, genearlMonitorDoc);
            genearlMonitorDoc.IsActive = true;
        }
        private void monitorFram_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void generalMonDocument_Closing(object sender, CancelEventArgs e)
        {
            if (CloseSystemMonitorPageEvent != null)
            {
                CloseSystemMonitorPageEvent();
            }
        }
        /// <summary>
        /// Drops the closed monitor page's handlers so only the next instance subscribes.
        /// </summary>
        private void generalMonDocument_Closed(object sender, EventArgs e)
        {
            CloseSystemMonitorPageEvent = null;
        }
        /// <summary>
        /// Drops rows whose address is already on the quick monitor, then adds the rest to the open
        /// window or opens one with them. The address is column 4 read as hex; for example, "1A" is
        /// 26. The loop runs backwards so RemoveAt doesn't skip the row that moves into the freed
        /// index. The caller's list is changed in place, and duplicates within the list itself are
        /// kept. A value that isn't hex or exceeds 0xFFFF throws.
        /// </summary>
        private void SystemMonitorPage_AddQuickItemToMainEvent(List<DataRow> drItemList)
        {
            for (int i = drItemList.Count - 1; i >= 0; i--)
            {
                ushort cutIndex = Convert.ToUInt16(drItemList[i][4].ToString(), 0x10);
                if (QuickMonitorWindow.QuickAddressList.Contains(cutIndex))
                {
                    drItemList.RemoveAt(i);
                }
            }
            if (QuickMonitorWindow.isQuickMonitorOpen)
            {
                addQuickMonitorItemEvent(drItemList);
            }
            else
            {
                this.OpenQuickMonitorPage(drItemList);
            }
        }
        private void QuickMonMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing while the quick monitor window is already open.
            if (!QuickMonitorWindow.isQuickMonitorOpen)
            {
                this.OpenQuickMonitorPage(new List<DataRow>());
            }
        }
        private void OpenQuickMonitorPage(List<DataRow> rowRes)
        {
            if ((this.MachineModelNum == "") || (this.MachineModelNum == null))
            {
                this.MachineModelNum = "513";
            }
            string MachineInfoPath = base.TryFindResource("ParamInfoPathLang") as string;
            // Example: model 512 with ParamInfoPathLang resolving to en gives
            // RootPath\File\_512\en\MonitorConfig_512_en.xml, so the file follows the current
            // language.
            string monitorIniPath = this.RootPath + string.Format(@"\File\_{0}\{1}\MonitorConfig_{2}_{3}.xml", new object[] { this.MachineModelNum, MachineInfoPath, this.MachineModelNum, MachineInfoPath });
            new QuickMonitorWindow(monitorIniPath, rowRes) { Owner = Application.Current.MainWindow }.Show();
        }
        private void SerialportWindow_Closed(object sender, EventArgs e)
        {
            Application.Current.MainWindow.Activate();
        }
        private void AlarmMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.AlarmBtn_Click(null, null);
        }
        private void AlarmBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.docPanel.Children.Count; i++)
            {
                string tagStr = (((LayoutDocument) this.docPanel.Children[i]).Content as Frame).Tag.ToString();
                if (tagStr == "WarnOrFaultLang")
                {
                    this.docPanel.Children[i].IsActive = true;
                    return;
                }
            }
            Frame warnFaultFrame = new Frame {
                Tag = "WarnOrFaultLang"
            };
            if (AxisCount > 0)
            {
                MultiplyAxisAlarmPage multiAlarmPage = new MultiplyAxisAlarmPage(this.MachineModelNum);
                warnFaultFrame.Content = multiAlarmPage;
            }
            else
            {
                AlarmPage alarmPage = new AlarmPage(this.MachineModelNum);
                warnFaultFrame.Content = alarmPage;
            }
            LayoutDocument warnFaultDoc = new LayoutDocument();
            warnFaultDoc.Title = (string) base.FindResource("WarnOrFaultLang");
            warnFaultDoc.Content = warnFaultFrame;
            warnFaultDoc.CanMove = false;
            warnFaultDoc.CanFloat = false;
            warnFaultDoc.Closed += new EventHandler(this.alarmDocument_Closed);
            this.docPanel.Children.Insert(0, warnFaultDoc);
            warnFaultDoc.IsActive = true;
        }
        /// <summary>
        /// Notifies and then drops the alarm page's handlers so only the next instance subscribes.
        /// </summary>
        private void alarmDocument_Closed(object sender, EventArgs e)
        {
            if (CloseAlarmPageEvent != null)
            {
                CloseAlarmPageEvent();
                CloseAlarmPageEvent = null;
            }
        }
        /// <summary>
        /// Opens the first file in Help\&lt;ParamInfoPathLang&gt; whose name contains .chm, .pdf or
        /// .doc (which also matches .docx), in the order GetFiles returns them, with its associated
        /// program. PathDir ends with a separator, which FullName keeps, so the name is appended
        /// directly. A missing folder or a launch failure is ignored.
        /// </summary>
        private void helpFileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string MachineInfoPath = base.TryFindResource("ParamInfoPathLang") as string;
                string PathDir = this.RootPath + string.Format(@"\Help\{0}\", MachineInfoPath);
                DirectoryInfo dirInfo = new DirectoryInfo(PathDir);
                foreach (FileInfo fsinfo in dirInfo.GetFiles())
                {
                    if (fsinfo.Name.Contains(".chm") || fsinfo.Name.Contains(".pdf"))
                    {
                        new Process { StartInfo = new ProcessStartInfo(dirInfo.FullName + fsinfo.Name) }.Start();
                        break;
                    }
                    if (fsinfo.Name.Contains(".doc"))
                    {
                        new Process { StartInfo = new ProcessStartInfo(dirInfo.FullName + fsinfo.Name) }.Start();
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void aboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            new AboutWindow { Owner = this }.ShowDialog();
        }
        /// <summary>
        /// Lists the resources compiled into the calling assembly's &lt;name&gt;.g.resources under
        /// a folder, relative to it. Keys there are lower case, hence ToLower: folder "Images" and
        /// key "images/a.png" give "a.png". Names in subfolders keep their subpath.
        /// </summary>
        public static string[] GetResourceUnder(string folder)
        {
            var theme = folder.ToLower() + "/";
            // GetCallingAssembly gives the assembly of the method calling this one, which need not
            // be this assembly.
            var assembly = Assembly.GetCallingAssembly();
            var resName = assembly.GetName().Name + ".g.resources";
            var stream = assembly.GetManifestResourceStream(resName);
            var resReader = new ResourceReader(stream);
            return (from p in resReader.OfType<DictionaryEntry>()
                    select new { p, key = (string) p.Key } into t
                    where t.key.StartsWith(theme)
                    select t.key.Substring(theme.Length)).ToArray<string>();
        }
        private void systemSetMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckMachineConnect())
            {
                new SystemConfigWindow { 
                    SystemConfigCallBack = new SystemConfigWindow.SystemConfigDelegate(this.SystemConfigCallBack), 
                    Owner = this
                }.ShowDialog();
            }
        }
        /// <summary>
        /// configInfo[0] is the default write sleep and [1] the scope point count; both must parse
        /// as Int32.
        /// </summary>
        public void SystemConfigCallBack(string[] configInfo)
        {
            this.control.DefaultWriteSleep = Convert.ToInt32(configInfo[0]);
            OscilloscopePage.pointNum = Convert.ToInt32(configInfo[1]);
        }
        private void paramFileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckMachineConnect())
            {
                new SystemFileWindow { Owner = this }.ShowDialog();
            }
        }
        private void addProductMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckMachineConnect())
            {
                new SystemAddProductWindow { Owner = this }.ShowDialog();
            }
        }
        private void deleteProductMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckMachineConnect())
            {
                new SystemDeleteProductWindow { Owner = this }.ShowDialog();
            }
        }
        /// <summary>
        /// System, file, language and product tools are allowed only offline. While online, the
        /// user is warned and false is returned.
        /// </summary>
        private bool CheckMachineConnect()
        {
            if (OnConnectionToAll)
            {
                new ViewHandler().WarningWindowOpen("SystemSetWarnLang");
                return false;
            }
            return true;
        }
        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public delegate void AddQuickMonitorItem(List<DataRow> addDataRowS);

        public delegate void ChangeLaguage(string rootPath, string machineModelNum);

        public delegate void ChangeParameterTable();

        public delegate void CloseAlarmPage();

        public delegate void CloseParameterPage(bool isClosed);

        public delegate void CloseScopePage(bool isStopMonitor);

        public delegate void CloseSliderPage();

        public delegate void CloseSystemMonitorPage();

        public delegate void CloseUserQuickSetPage();

        public delegate void MessageBoxMinState(bool isMin);

        public delegate void MutiAxisAuthMainChange(ushort authorityLevel, ushort res);

        public delegate void ParamPageChange(bool isMultiplyPage);

        public delegate void ParamRederRendered();

        public delegate void ScopeRederRendered();

        public delegate void ServoEnableHandler(bool servoInit);
    }
}
