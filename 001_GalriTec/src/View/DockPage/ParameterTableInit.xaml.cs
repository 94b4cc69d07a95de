/*
 * Shows one axis's device parameter tables, read from XML files, in a WPF DataGrid, lets the user
 * edit them, and turns rows into register read and write messages. BasicDataSetHandle adds
 * current, edit, selection and table-name columns, and PermissionFilter sets row filters and
 * hidden columns by permission level. Each DataView goes into DvList, with loaded built-in groups
 * before custom groups, and paramTableIndex maps table names to DvList positions. Handlers build
 * ParameterMsg lists and pass them on through the static AllParameterMsgList or the queue event.
 * Communication events write decoded values back into rows whose slave address matches. Progress
 * counters and the message list are static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GalriTec.BasicCommunication;
using GalriTec.Communication;
using GalriTec.InitConfiguration.FileHandle;
using GalriTec.InitConfiguration;
using GalriTec.View.ChildWindow;
using System.Windows.Threading;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// ParameterTableInit.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterTableInit : Page
    {
        /// <summary>
        /// 发送参数队列委托事件
        /// </summary>
        /// <param name="ParamSendList">参数</param>
        /// <param name="isSelect">是否是多选</param>
        /// <param name="isHideRead">是否不显示添加到队列的视图</param>
        public delegate void ParameterTableHandlerQueue(List<ParameterMsg> ParamSendList, bool isSelect, bool isHideRead);

        /// <summary>
        /// 获取其他组件消息
        /// </summary>
        public delegate void StopParamSend();

        /// <summary>
        /// 进度条结果委托
        /// </summary>
        /// <param name="mode">结果模式</param>
        /// <param name="value">附加值</param>
        public delegate void ParameterPbBarReasult(int mode, object value);

        /// <summary>
        /// 发送参数队列事件
        /// </summary>
        public static event ParameterTableHandlerQueue ParameterTableHandlerQueueEvent;

        /// <summary>
        /// 停止参数发送事件
        /// </summary>
        public static event StopParamSend StopParamSendEvent;

        /// <summary>
        /// 进度条结果回调事件
        /// </summary>
        public static event ParameterPbBarReasult ParameterPbBarCallBack;

        /// <summary>
        /// 所有待发送的参数报文
        /// </summary>
        public static List<ParameterMsg> AllParameterMsgList = new List<ParameterMsg>();

        /// <summary>
        /// 下载选中参数的描述
        /// </summary>
        public static string CheckDownParamDecipt = "";

        /// <summary>
        /// 当前进度
        /// </summary>
        public static double currentPbBar = 0d;

        /// <summary>
        /// 总进度
        /// </summary>
        public static double allPbBar = 0d;

        /// <summary>
        /// 读取刷新数量
        /// </summary>
        public static int RefreshReadNum = 0;

        /// <summary>
        /// 写入刷新数量
        /// </summary>
        public static int RefreshWriteNum = 0;

        /// <summary>
        /// 文件处理数量
        /// </summary>
        public static int FileHandlerCount = 0;

        /// <summary>
        /// 选中标志位
        /// </summary>
        public static bool SelectFlag = true;

        /// <summary>
        /// 权限列索引
        /// </summary>
        private int authorityPoRe;

        /// <summary>
        /// 保留列索引
        /// </summary>
        private int keepPoRe;

        /// <summary>
        /// 复选框列索引
        /// </summary>
        private int isCheckColumnIndex;

        /// <summary>
        /// 另存为标志位
        /// </summary>
        private bool saveAsFlag;

        /// <summary>
        /// 伺服是否处于停机（初始化）状态
        /// </summary>
        public bool ServoInitStatus;

        /// <summary>
        /// 轴从站地址
        /// </summary>
        private ushort axisSlaveAddress;

        /// <summary>
        /// 参数是否有修改
        /// </summary>
        private bool isRefreshValue;

        /// <summary>
        /// 当前编辑的文本框
        /// </summary>
        private TextBox editTBox;

        /// <summary>
        /// 机型
        /// </summary>
        private string machineNum = "516";

        /// <summary>
        /// 导入的机型
        /// </summary>
        private string importMachineNum = "";

        /// <summary>
        /// 是否首次加载
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// 选中写入数量
        /// </summary>
        private int checkedWriteNum = 1;

        /// <summary>
        /// 轴从站地址
        /// </summary>
        public ushort AxisSlaveAddress
        {
            get
            {
                return axisSlaveAddress;
            }
            set
            {
                axisSlaveAddress = value;
            }
        }

        /// <summary>
        /// 参数是否有修改（另存为后不记录修改）
        /// </summary>
        public bool RefreshValue
        {
            get
            {
                return isRefreshValue;
            }
            set
            {
                // A save-as sets saveAsFlag, so the first assignment after it is swallowed: the
                // flag is cleared and isRefreshValue forced false, whatever value was assigned.
                // Later assignments behave normally. ParamItemEditCallBack writes isRefreshValue
                // directly and so never consumes the flag.
                if (saveAsFlag)
                {
                    saveAsFlag = false;
                    isRefreshValue = false;
                    return;
                }
                isRefreshValue = value;
            }
        }

        /// <summary>
        /// 参数设置全选标志位
        /// </summary>
        private ElementBoolBinding allSelectBind = new ElementBoolBinding
        {
            BoolFlag = true,
        };

        /// <summary>
        /// 一键设置可视
        /// </summary>
        private ElementVisibleBinding superAuthVisible = new ElementVisibleBinding
        {
            VisibleValue = Visibility.Collapsed,
        };

        /// <summary>
        /// 参数对比可视
        /// </summary>
        private ElementVisibleBinding constrastVisible = new ElementVisibleBinding
        {
            VisibleValue = Visibility.Collapsed
        };

        /// <summary>
        /// 隐藏的列名列表
        /// </summary>
        private List<string> HiddenCollumnList = new List<string>();

        /// <summary>
        /// 存储datatable中选中的行
        /// </summary>
        private List<int> isCheckedRowInIndex = new List<int>();

        #region ListView数据

        /// <summary>
        /// 参数名称树状View数据源ObservableCollection
        /// </summary>
        private ObservableCollection<ParameterTableNames> ParamTreeItemNames = new ObservableCollection<ParameterTableNames>();

        /// <summary>
        /// 表格名的展示列表
        /// </summary>
        private ObservableCollection<string> DisplayGoupNames = new ObservableCollection<string>();

        /// <summary>
        /// 自定义组数据组
        /// </summary>
        private ObservableCollection<string> CustomGroupNames = new ObservableCollection<string>();

        /// <summary>
        /// 参数实际组名列表
        /// </summary>
        private List<string> ActualGroupNames = new List<string>();

        /// <summary>
        /// 参数实际自定义组名列表
        /// </summary>
        private List<string> ActualCustomGroupNames = new List<string>();

        /// <summary>
        /// 存储Datatable的DataView
        /// </summary>
        private ObservableCollection<DataView> DvList = new ObservableCollection<DataView>();

        /// <summary>
        /// 参数对比项，数据内容
        /// </summary>
        private ObservableCollection<ParameterContrastInfo> ContrastParamItemSource = new ObservableCollection<ParameterContrastInfo>();

        /// <summary>
        /// 参数对比项，显示数据
        /// </summary>
        private DataView ContrastDv = new DataView();

        #endregion ListView数据

        #region 哈希表

        /// <summary>
        /// 使用表格名的方式存储其他参数，用于下载所有参数，和判断是否存放这个表格名（key:TableName,val:index）
        /// </summary>
        private Dictionary<string, int> paramTableIndex = new Dictionary<string, int>();

        /// <summary>
        /// 特殊寄存器寻址的PN码，通过表格名哈希快速读取,（key：tableName ,val 寄存器地址）
        /// </summary>
        private Dictionary<string, ushort> specialRegister = new Dictionary<string, ushort>();

        #endregion 哈希表

        #region 寄存器列的索引路径（初始化后定义，不可修改）

        /// <summary>
        /// ADDR列索引
        /// </summary>
        private int addrPoRe = 9;

        /// <summary>
        /// Curren列列索引
        /// </summary>
        private int currentPoRe = 2;

        /// <summary>
        /// Edit列索引
        /// </summary>
        private int editPoRe = 3;

        /// <summary>
        /// 说明列索引
        /// </summary>
        private int descriptionPoRe = 12;

        /// <summary>
        /// 下拉框的索引列
        /// </summary>
        private int desItemPoRe = 18;

        /// <summary>
        /// 数据框的索引列
        /// </summary>
        private int valueItemPoRe = 19;

        /// <summary>
        /// 初始化时，是否可以变换下拉框和文字框
        /// </summary>
        private bool editComBoBoxShow = true;

        #endregion 寄存器列的索引路径（初始化后定义）

        #region 文件路径

        /// <summary>
        /// 当前页读取参数的表格名
        /// </summary>
        private string selectTableName = "";

        /// <summary>
        /// 当前参数表索引
        /// </summary>
        private int selectTableIndex = 0;

        /// <summary>
        /// 构造数据集表格路径
        /// </summary>
        private string CurrentParamPath = "";//当前参数设置文件路径）

        /// <summary>
        /// 源文件地址
        /// </summary>
        private string SourceParamPath = "";

        /// <summary>
        /// 读写状态
        /// </summary>
        private bool isReadStauts = true;//默认读参数

        #endregion 文件路径

        /// <summary>
        /// 是否隐藏列展示
        /// </summary>
        private bool isCheckShow = true;

        /// <summary>
        /// 参数启动窗口初始化（加载数据源）
        /// </summary>
        /// 设备型号
        public ParameterTableInit(string machineName, ushort slaveAddr)
        {
            // InitializeComponent must run before anything touches named controls, because
            // GetParaConfigPath below already sets ParameterDataGird.CanUserResizeColumns and
            // ParameterInit binds the grid and tree.
            this.InitializeComponent();
            // machineName is only the starting model. BasicDataSetHandle rejects any file whose
            // DataSetName differs from machineNum, and ParameterInit then copies the loaded
            // DataSetName back into machineNum.
            machineNum = machineName;
            // The slave address must be set before loading, because BasicDataSetHandle compares it
            // with the file's AxisNum root attribute and keeps no tables when the two differ.
            this.AxisSlaveAddress = slaveAddr;
            //获取语言匹配对应的参数配置表             
            string ParaPath = GetParaConfigPath(machineNum);
            //在参数表格中显示
            if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
            {
                // Only super permission starts with the one-click setting area visible, through
                // the superAuthVisible binding object; PermissionFilter changes the same value
                // again on every load.
                this.superAuthVisible.VisibleValue = Visibility.Visible;
            }
            // The comparison grid's visibility follows constrastVisible, which the
            // ContrastParameterOpen command sets to Visible and ContrastCloseBtn_Click sets to
            // Hidden.
            this.ContrastGrid.DataContext = this.constrastVisible;
            //参数源文件存在
            if (File.Exists(ParaPath))
            {
                // Both paths start equal. An import later repoints CurrentParamPath to the
                // imported file, while SourceParamPath keeps the configuration file. If the file
                // is missing, no tables are loaded and no warning is shown here, because
                // ParameterInit is never called.
                this.CurrentParamPath = this.SourceParamPath = ParaPath;
                //滚动栏数据绑定,;

                this.ContrastDatagrid.ItemsSource = this.ContrastParamItemSource;
                //参数表初始化
                ParameterInit(this.CurrentParamPath);
            }
            //参数设置事件订阅
            ParamSetEventHandler();

            #region 初始化检查配置文件

            // CheckedWriteNum is read from the ParameterConfig section of
            // Init\Config\BasicInit.ini under the working directory. Convert.ToInt32 throws on
            // non-numeric text, so a bad entry makes the constructor fail after loading has
            // already finished.
            IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(System.Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            this.checkedWriteNum = Convert.ToInt32(iniFileOperatoin.ReadValueIniFile("ParameterConfig", "CheckedWriteNum"));

            #endregion 初始化检查配置文件
        }

        #region 不同界面模式

        /// <summary>
        /// 获取参数配置表名地址(若存在连续空格进入读取方法会报错)
        /// </summary>
        /// <returns></returns>
        private string GetParaConfigPath(string newMachineNum)
        {
            // The ParamInfoPathLang resource gives both the language folder and the file-name
            // suffix, so the active resource dictionary decides which configuration file is
            // loaded.
            String language = TryFindResource("ParamInfoPathLang") as string;
            // With the Chinese resource, users cannot resize columns. Any other language value,
            // including a missing resource, allows resizing.
            if (language == "Chinese")
            {
                ParameterDataGird.CanUserResizeColumns = false;
            }
            else
            {
                ParameterDataGird.CanUserResizeColumns = true;
            }

            // Example: machine 516 with language Chinese gives <working
            // directory>\File\_516\Chinese\ParameterConfig_516_Chinese.xml. The language is
            // concatenated into the format string, and the machine number fills {0} and {1}.
            string ReturnPath = System.Environment.CurrentDirectory + string.Format("\\File\\_{0}\\"+language+"\\ParameterConfig_{1}_{2}.xml", newMachineNum, newMachineNum, language);
            return ReturnPath;
        }

        /// <summary>
        /// 获取可编辑配置表名地址(若存在连续空格进入读取方法会报错)
        /// </summary>
        /// <returns></returns>
        private string GetEditValueConfigPath(string newMachineNum)
        {
            String language = TryFindResource("ParamInfoPathLang") as string;
            // Same folder and naming scheme as GetParaConfigPath, with EditValueConfig_ in place
            // of ParameterConfig_. It has no grid side effect.
            string ReturnPath = System.Environment.CurrentDirectory + "\\File\\_" + newMachineNum + "\\"+language+"\\EditValueConfig_" + newMachineNum + "_"+language+".xml";
            return ReturnPath;
        }

        /// <summary>
        /// 参数设置页的关闭华事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParamSetPage_Unloaded(object sender, RoutedEventArgs e)
        {

            // Leaving the page raises StopParamSendEvent for every subscriber; the null check
            // skips the call when no one has subscribed.
            if (StopParamSendEvent != null)
            {
                StopParamSendEvent();
            }
        }

        /// <summary>
        /// 销毁多轴参数设置
        /// </summary>
        private void MutiplyParameterSetPage_ParameterTableInitCloseEvent(bool isClosed)
        {
            // True means the page is being torn down. The static-event subscriptions made in
            // ParamSetEventHandler are removed below, so those events stop calling into this
            // instance.
            if (isClosed)
            {
                MainWindow.ChangeLanguageEvent -= new MainWindow.ChangeLaguage(this.MainWindow_ChangeParaLangEvent);
                MainWindow.MainViewAuthorityEvent -= new MainWindow.ChangeParameterTable(this.MainWindow_MainViewAuthorityToParamEvent);
                CommunicationControl.MultiAxisMachineStatusToMainViewEvent -= new CommunicationControl.MultiAxisMachineStatusToMainView(CommunicationControl_MachineStatusToParamEvent);
                CommunicationControl.MutiplyBitsParamSetResaultViewEvent -= new CommunicationControl.MutiplyBitsParamSetResaultView(this.CommunicationControl_MutiplyBitsParamSetResaultViewEvent);
                MutiplyAxisParameterSetPage.AlllParameterHandlerEvent -= MutiplyParameterSetPage_ReadAlllParameterEvent;
                MutiplyAxisParameterSetPage.ParameterTableViewHandlerEvent -= new MutiplyAxisParameterSetPage.ParameterTableViewHandler(this.MutiplyParameterSetPage_ParameterTableViewHandlerEvent);
                MutiplyAxisParameterSetPage.ParameterFileHandlerEvent -= new MutiplyAxisParameterSetPage.ParameterFileHandler(this.MutiplyParameterSetPage_ParameterFileHandlerEvent);
            }
            else
            {
                //如果是超级权限模式，则储存到配置文件里
                if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                {
                    // False is a close request without teardown. In super permission,
                    // SaveSuperAuthorityChange opens the save dialog, but only when RefreshValue
                    // reports pending edits.
                    SaveSuperAuthorityChange();
                }
            }
        }

        /// <summary>
        /// 保存自定义参数组到本地文件
        /// </summary>
        private void SaveAllCustomParameter()
        {
            // Built-in names come first, so index i in saveList lines up with DvList[i]. The loop
            // starts at ActualGroupNames.Count and therefore writes only custom groups, one XML
            // file per group, named after the group.
            List<string> saveList = new List<string>();
            saveList.AddRange(this.ActualGroupNames);
            saveList.AddRange(this.ActualCustomGroupNames);
            for (int i = ActualGroupNames.Count; i < saveList.Count; i++)
            {
                //保存自定义参数组
                string LanguagePath = TryFindResource("ParamInfoPathLang") as string;
                // Files go to File\CustomParamGroup\_<machine>\<language>\ under the working
                // directory, the same folder GetCustomParamGroupDataSet scans when tables load.
                // The folder is created on first use.
                string dirPath = System.Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\" + LanguagePath + "\\", machineNum);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                string filePath = dirPath + saveList[i] + ".xml";
                XmlOperation xml = new XmlOperation();
                DataSet ds = new DataSet();
                // A copy of the table is saved, so the column stripping in DataSetToSaveXmlHandler
                // leaves the live table and its bindings untouched.
                ds.Tables.Add(DvList[i].Table.Copy());
                ds = DataSetToSaveXmlHandler(ds);
                Dictionary<string, string> root = new Dictionary<string, string>();
                // Machine and AxisNum become root attributes. BasicDataSetHandle checks both on
                // reload, so a file saved from another axis is not loaded for this page.
                root.Add("Machine", machineNum.ToString());
                root.Add("AxisNum", this.AxisSlaveAddress.ToString());
                xml.XmlWriteForDataSet3(ds, root, filePath);
            }
        }

        /// <summary>
        /// 对DataSet进行处理保存.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private DataSet DataSetToSaveXmlHandler(DataSet dataSet)
        {
            DataSet newSet = new DataSet();
            if (dataSet != null)
            {
                // Each table is copied, stripped of the three columns that exist only for the UI,
                // and has its CurrentValueColumn of objects replaced by a plain string column
                // holding the current value text.
                for (int i = 0; i < dataSet.Tables.Count; i++)
                {
                    DataTable dt = dataSet.Tables[i].Copy();
                    if (dt.Columns.Contains("EditValueColumn"))
                    {
                        dt.Columns.Remove("EditValueColumn");
                    }
                    if (dt.Columns.Contains("TableNameColumn"))
                    {
                        dt.Columns.Remove("TableNameColumn");
                    }
                    if (dt.Columns.Contains("IsSelectedColumn"))
                    {
                        dt.Columns.Remove("IsSelectedColumn");
                    }

                    // PermissionFilter may have marked this column read-only. The flag is reset on
                    // the copy before its neighbours are rearranged.
                    dt.Columns["CurrentValueColumn"].ReadOnly = false;
                    string col = this.TryFindResource("CurrentValueLang") as string;
                    // Trace with currentPoRe 2 and editPoRe 3. EditValueColumn is already gone, so
                    // CurrentValueColumn sits at 2; inserting the string column at 2 moves it to
                    // 3. dr[editPoRe] therefore reads the CurrentParameterValue object, and its
                    // text is copied into the new column.
                    dt.Columns.Add("CurrentValueColum2", typeof(string)).SetOrdinal(currentPoRe);
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr[editPoRe].GetType() == typeof(CurrentParameterValue))
                        {
                            dr[currentPoRe] = ((CurrentParameterValue)dr[editPoRe]).CurrentValue;
                        }
                        else
                        {
                            // Rows whose column 3 holds anything else, such as DBNull, get an
                            // empty string.
                            dr[currentPoRe] = "";
                        }
                    }
                    // Once the object column is gone, the string column sits at currentPoRe and is
                    // renamed to the localized CurrentValueLang header, so saved files carry the
                    // display name.
                    dt.Columns.Remove("CurrentValueColumn");
                    dt.Columns[currentPoRe].ColumnName = col;
                    newSet.Tables.Add(dt);
                }
            }
            // An input of null gives an empty DataSet rather than null.
            return newSet;
        }

        /// <summary>
        /// 参数设置事件订阅
        /// </summary>
        private void ParamSetEventHandler()
        {
            // Every subscription is to a static event, so the page stays referenced by those
            // events until MutiplyParameterSetPage_ParameterTableInitCloseEvent receives true.
            MainWindow.ChangeLanguageEvent += new MainWindow.ChangeLaguage(this.MainWindow_ChangeParaLangEvent);
            MainWindow.MainViewAuthorityEvent += new MainWindow.ChangeParameterTable(this.MainWindow_MainViewAuthorityToParamEvent); //权限改变
            CommunicationControl.MultiAxisMachineStatusToMainViewEvent += new CommunicationControl.MultiAxisMachineStatusToMainView(CommunicationControl_MachineStatusToParamEvent);
            CommunicationControl.MutiplyBitsParamSetResaultViewEvent += new CommunicationControl.MutiplyBitsParamSetResaultView(this.CommunicationControl_MutiplyBitsParamSetResaultViewEvent);
            MutiplyAxisParameterSetPage.AlllParameterHandlerEvent += MutiplyParameterSetPage_ReadAlllParameterEvent;
            MutiplyAxisParameterSetPage.ParameterTableViewHandlerEvent  += new MutiplyAxisParameterSetPage.ParameterTableViewHandler(this.MutiplyParameterSetPage_ParameterTableViewHandlerEvent);
            MutiplyAxisParameterSetPage.ParameterFileHandlerEvent += new MutiplyAxisParameterSetPage.ParameterFileHandler(this.MutiplyParameterSetPage_ParameterFileHandlerEvent);
            // This subscription drives both teardown (true) and the super-permission save prompt
            // (false).
            MutiplyAxisParameterSetPage.ParameterTableInitCloseEvent += new MutiplyAxisParameterSetPage.ParameterTableInitClose(this.MutiplyParameterSetPage_ParameterTableInitCloseEvent);
        }

        /// <summary>
        /// 检查多轴心跳
        /// </summary>
        /// <returns></returns>
        private bool CheckMachineConnect()
        {
            // Warns and returns false while OnConnectionToAll is true. Row, table and option
            // editing handlers call this first, so structural changes are only accepted while no
            // connection is reported.
            if (MainWindow.OnConnectionToAll == true)
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("SystemSetWarnLang");
                return false;
            }
            return true;
        }
        #endregion

        #region 初始化

        /// <summary>
        /// 超级权限设置时，添加参数组节点
        /// </summary>
        private void SuperAuthorityTreeItemHandler()
        {
            // Rebuilds the editable tree items from DisplayGoupNames. HisText keeps the name as it
            // was before editing, and tableNameTBox_IsVisibleChanged compares it with the new text
            // to detect a rename.
            this.ParamTreeItemNames.Clear();
            Visibility textBlockShow = Visibility.Visible;
            if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
            {
                textBlockShow = Visibility.Visible;
            }
            else
            {
                textBlockShow = Visibility.Visible;
            }
            for (int i = 0; i < this.DisplayGoupNames.Count; i++)
            {
                ParameterTableNames paraTable = new ParameterTableNames
                {
                    HisText = this.DisplayGoupNames[i],
                    TextStr = this.DisplayGoupNames[i],
                    TextBlockShow = textBlockShow,
                };
                this.ParamTreeItemNames.Add(paraTable);
            }

            // The TableNameTreeItem template is what makes group names editable. The non-super
            // path in ParameterInit clears ItemTemplate and binds the plain strings of
            // DisplayGoupNames instead.
            this.ParamGroupNameTView.ItemTemplate = this.TryFindResource("TableNameTreeItem") as DataTemplate;
            this.ParamGroupNameTView.ItemsSource = this.ParamTreeItemNames;
        }

        /// <summary>
        /// 参数界面初始化哈希表 并且  更新esui界面的寄存器
        /// </summary>
        private void ParamTableIndexHandler()
        {
            // Rebuilt from scratch after every change to DvList order, because positions shift on
            // insert and delete. Dictionary.Add throws on a duplicate key, so every table name in
            // DvList must be distinct; import appends (1), and rename rejects names already in
            // use.
            this.paramTableIndex.Clear();
            for (int i = 0; i < this.DvList.Count; i++)
            {
                this.paramTableIndex.Add(DvList[i].Table.TableName, i);
            }
        }

        /// <summary>
        /// 删除操作后，更新行索引
        /// </summary>
        private void UpdateRowIndex()
        {
            // RowIndex in each EditParameterValue must equal the row's position in Table.Rows, not
            // in the filtered view, because handlers use it as a direct row index. After an insert
            // or delete, every row of the shown table is renumbered.
            for (int i = 0; i < DvList[this.selectTableIndex].Table.Rows.Count; i++)
            {
                ((EditParameterValue)DvList[selectTableIndex].Table.Rows[i][editPoRe]).RowIndex = i;
            }
        }

        /// <summary>
        /// 配置新参数行的参数格式
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <param name="tableName">表格名</param>
        /// <param name="rowIndex">行索引</param>
        /// <returns></returns>
        private DataRow NewParamDataRowConfig(DataRow dr, String tableName, int rowIndex)
        {
            // Builds a placeholder row for a new parameter: unchecked, with an empty transparent
            // current value and an editable edit value of 0. It is given a full 16-bit range: 0
            // and 65535 in columns 10 and 11 (the bounds textbox_LostFocus checks), the text
            // 0-65535 in column 4, and address 0xFFFF in column 9.
            dr[isCheckColumnIndex] = "false";
            CurrentParameterValue current = new CurrentParameterValue
            {
                CurrentValue = "",
                CurrentBackground = new SolidColorBrush(Colors.Transparent)  //设置参数格子颜色
            };
            dr[currentPoRe] = current;
            EditParameterValue edit = new EditParameterValue
            {
                ReadOnlyAuthority = false,
                EditValue = "0",
                RowIndex = rowIndex,
                TextShow = Visibility.Visible,
                SelectedItems = new List<string>(),
                ValueItems = new List<string>(),
                IsStopMachineSet = false
            };
            dr[editPoRe] = edit;
            dr[4] = "0-65535";
            dr[9] = "0xFFFF";
            dr[10] = "0";
            dr[11] = "65535";
            dr[13] = "false";
            dr[14] = "0";
            dr[15] = "0";
            dr[16] = "false";
            dr[17] = "false";
            // The table name must match the owning table so consumers of TableNameColumn find the
            // right group.
            dr["TableNameColumn"] = tableName;
            return dr;
        }

        /// <summary>
        /// 切换语言时重新加载参数表(不是切换权限或douout方向)
        /// </summary>
        /// <param name="rootPath"></param>
        private void MainWindow_ChangeParaLangEvent(string rootPath, string machineModelNum)
        {
            // The reload is posted to the page's dispatcher, so it runs on the UI thread whatever
            // thread raises the language event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                machineNum = machineModelNum;
                // Only the model number passed in decides the file. If no configuration exists for
                // the new language, the current tables stay as they are and DetailTextBlock is not
                // cleared.
                string filePaht = GetParaConfigPath(machineNum);
                if (File.Exists(filePaht))
                {
                    //路径初始化
                    this.editComBoBoxShow = true;
                    // Resetting both paths drops any imported file. editComBoBoxShow is set just
                    // before this, so the drop-down layout is assumed again until
                    // BasicDataSetHandle inspects the file's column count.
                    this.CurrentParamPath = this.SourceParamPath = filePaht;
                    //参数表初始化.
                    ParameterInit(this.SourceParamPath);
                    //清除文字内容
                    this.DetailTextBlock.Text = "";
                }
            }));
        }

        /// <summary>
        /// 参数设置命令传入
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="value"></param>
        private void MutiplyParameterSetPage_ReadAlllParameterEvent(MutiAxisOpMode mode, object value)
        {
            // Commands from the multi-axis page. The read and write cases call the button handlers
            // with null arguments, so the single-row connection checks and their warnings are not
            // involved.
            switch (mode)
            {
                case MutiAxisOpMode.None:
                    break;
                case MutiAxisOpMode.ReadAllParameter:
                    this.UpdataAllBtn_Click(null, null);
                    break;
                case MutiAxisOpMode.WriteAllParameter:
                    this.DowndataAllBtn_Click(null, null);
                    break;
                case MutiAxisOpMode.WriteCheckedParameter:
                    this.DownCheckBtn_Click(null, null);
                    break;
                case MutiAxisOpMode.ContrastParameterOpen:
                    this.constrastVisible.VisibleValue = Visibility.Visible;
                    break;
                case MutiAxisOpMode.HideTreeView:
                    // value must be the CheckBox that controls the tree: checked hides the
                    // parameter tree, unchecked shows it.
                    CheckBox checkBox = (CheckBox)value;
                    if (checkBox.IsChecked == true)
                    {
                        this.ParaTreeView.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.ParaTreeView.Visibility = Visibility.Visible;
                    }
                    break;
                case MutiAxisOpMode.ConnectionSuccess:
                    // A new connection empties the shared message list and zeroes the static
                    // progress counters before any new transfer, so IsParameterWork sees an idle
                    // page.
                    AllParameterMsgList.Clear();
                    ParameterTableInit.allPbBar = 0d;
                    ParameterTableInit.currentPbBar = 0d;
                    ParameterTableInit.RefreshReadNum = 0;
                    ParameterTableInit.RefreshWriteNum = 0;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // value carries the connected device's model number. The tables reload
                        // when it differs from the loaded model, or when an earlier import left a
                        // model mismatch in importMachineNum. The import path display is also
                        // cleared and hidden.
                        string no2 = (string)value;
                        if (machineNum != no2 || importMachineNum != "")
                        {
                            this.machineNameTBlock.Text = "";
                            this.pathTBlock.Text = "";
                            machineNum = no2;
                            this.pathGrid.Visibility = Visibility.Hidden;
                            MainWindow_ChangeParaLangEvent(System.Environment.CurrentDirectory, machineNum);
                        }
                    }));
                    break;
                case MutiAxisOpMode.ImportParameterFile:
                    break;
                case MutiAxisOpMode.SaveAsParameterFile:
                    break;
                case MutiAxisOpMode.SaveParameterFile:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 表格对比，值刷新方法
        /// </summary>
        /// <param name="CurrentValue"></param>
        /// <param name="TableName"></param>
        /// <param name="RowIndex"></param>
        /// <param name="axisPos"></param>
        private void CommunicationControl_MutiplyBitsParamSetResaultViewEvent(ushort[] CurrentValue, string TableName, ushort RowIndex, ushort axisPos)
        {
            // Only results for this page's axis are handled. Every axis page receives the same
            // static event and filters on its own address.
            if (this.AxisSlaveAddress == axisPos)
            {
                int paramTableIndex = -1;
                // Results naming a table this page does not have are ignored.
                if (this.paramTableIndex.ContainsKey(TableName))
                {
                    paramTableIndex = this.paramTableIndex[TableName];
                }
                else
                {
                    return;
                }
                // RowIndex is the first row covered by the result. Each value advances one row, or
                // two when a two-register row consumes both words.
                int currentRow = RowIndex;
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    int currentStep = 1;
                    uint curValue = CurrentValue[i];
                    DataRow drs = this.DvList[paramTableIndex].Table.Rows[currentRow];
                    string getAddr = drs[addrPoRe].ToString();
                    String registerNum = drs["RegisterNum"].ToString();
                    // The two words are combined low word first, but only when exactly two values
                    // arrived and the row's RegisterNum is 2. Example: {0x1234, 0x0001} gives
                    // 0x00011234, stored as the text 11234, because X4 pads to at least four
                    // digits and does not cut longer values.
                    if (CurrentValue.Length == 2 && registerNum == "2")
                    {
                        curValue = (((uint)CurrentValue[1]) << 16) + CurrentValue[0];
                        i += 1;//两个寄存器存储，则地址+2；
                        currentStep = 2;
                    }

                    this.DvList[paramTableIndex].Table.Rows[currentRow]["FullRegisterValue"] = curValue.ToString("X4");
                    currentRow = currentRow + currentStep;
                }
            }
        }

        /// <summary>
        /// 参数写操作界面显示和范围判断
        /// </summary>
        /// <param name="CurrentValue">当前数值</param>
        /// <param name="RowIndex">操作行索引</param>
        private void MutiplyParameterSetPage_ParameterTableViewHandlerEvent(ushort[] CurrentValue, String EditTableName, ushort RowIndex, ushort axisPos, CommModel Cmd)
        {
            // Decodes read or write results for this axis into the edit and current columns of the
            // target rows, applying bit masks, signedness and the decimal power, then colours the
            // current cell.
            if (this.AxisSlaveAddress == axisPos)
            {
                int paramTableIndex = -1;
                if (this.paramTableIndex.ContainsKey(EditTableName))
                {
                    paramTableIndex = this.paramTableIndex[EditTableName];
                }
                else
                {
                    return;
                }
                // Rows are walked from RowIndex as in the bit-result handler: one row per word, or
                // two rows for a combined two-register value.
                int currentRow = RowIndex;
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    bool isShort = true;
                    int currentStep = 1;
                    string unit = "";
                    //转换为有符号，为负数时为-1
                    Int64 originalValue = 0;
                    uint curValue = CurrentValue[i];
                    DataRow drs = this.DvList[paramTableIndex].Table.Rows[currentRow];
                    string matchPn = drs[addrPoRe].ToString();
                    int register = Convert.ToInt32(drs["RegisterNum"]); //寄存器个数
                    // Hex width follows the register count: one register formats as X4, two as X8,
                    // so the full register text has one digit per nibble.
                    string bitString = "X" + (register * 4).ToString();
                    // Example: words {0xFFFF, 0x0001} for a two-register row give 0x0001FFFF.
                    // isShort is cleared, so a signed reading uses 32 bits, and the loop skips the
                    // second word.
                    if (CurrentValue.Length == 2 && register == 2)
                    {
                        isShort = false;
                        curValue = (((uint)CurrentValue[1]) << 16) + CurrentValue[0];

                        i += 1;//两个寄存器存储，则地址+2；
                        currentStep = 2;
                    }
                    // Bit-field rows share one register. The full register text goes to every row
                    // in MultiRowIndexList, then only the hex digits under F or f in
                    // RegisterBitsPlace are kept. Example: value 0x12AB with mask 0F00 keeps 2, so
                    // this row shows 2. Mask and value text must have equal length for any digit
                    // to be kept.
                    Boolean curPlace = Convert.ToBoolean(drs["IsRegisterBitsPlace"]);
                    if (curPlace == true)
                    {
                        List<int> curMultiRowIndexs = ((EditParameterValue)DvList[paramTableIndex].Table.Rows[currentRow][editPoRe]).MultiRowIndexList.ToList<int>();
                        foreach (int multiInedx in curMultiRowIndexs)
                        {
                            DvList[paramTableIndex].Table.Rows[multiInedx]["FullRegisterValue"] = curValue.ToString(bitString);
                        }
                        string BitMask = drs["RegisterBitsPlace"].ToString();
                        string HexValueString = curValue.ToString(bitString);
                        string setValueStrTem = "";
                        string HexValueMaskString = "";
                        if (HexValueString.Length == BitMask.Length)
                        {
                            for (int js = 0; js < BitMask.Length; js++)
                            {
                                if (BitMask[js] == 'F' || BitMask[js] == 'f')
                                {
                                    setValueStrTem = setValueStrTem + HexValueString[js];
                                    HexValueMaskString = HexValueMaskString + HexValueString[js];
                                }
                                else
                                {
                                    HexValueMaskString += "0";
                                }
                            }
                        }
                        curValue = Convert.ToUInt32(setValueStrTem, 16);
                    }
                    else
                    {
                        DvList[paramTableIndex].Table.Rows[currentRow]["FullRegisterValue"] = curValue.ToString(bitString);
                    }
                    // Column 13 chooses signed reading. True, or blank or unrecognised text,
                    // reinterprets the raw bits as signed, so one register of 0xFFFF becomes -1;
                    // false keeps it unsigned as 65535.
                    bool? isUnsigned = StringToBoolJudge(drs[13].ToString());
                    if (isUnsigned == null)
                    {
                        isUnsigned = true;//默认读取为有符号数
                    }

                    if (isUnsigned == true)
                    {
                        if (isShort == true)
                        {
                            // Casting to Int16 reinterprets the low 16 bits, so 0x8000 becomes
                            // -32768; two-register values use Int32 in the same way.
                            originalValue = (Int16)curValue;
                        }
                        else
                        {
                            originalValue = (Int32)curValue;
                        }
                    }
                    else
                    {
                        originalValue = curValue;
                    }
                    // Column 14 is a decimal power. 0 shows the integer unchanged; otherwise the
                    // value is divided by 10^power and printed with that many decimals. Example:
                    // raw 1234 with power 2 shows 12.34, and raw 0 shows 0.00.
                    switch (drs[14].ToString())
                    {
                        case null:
                            {
                                break;
                            }
                        default:
                            {
                                if (drs[14].ToString() == "0")
                                {
                                    unit = originalValue.ToString();
                                }
                                else
                                {
                                    double unitPow = Convert.ToDouble(drs[14].ToString());
                                    decimal tempValue = originalValue;
                                    if (originalValue != 0)
                                    {
                                        tempValue = originalValue / (decimal)Math.Pow(10, unitPow);
                                    }

                                    unit = tempValue.ToString("F" + Convert.ToInt16(unitPow).ToString());
                                }
                                break;
                            }
                    }
                    // A decoded value updates both the current and edit text and paints the
                    // current cell green (155, 224, 206). #FFC405CD is the purple that typing and
                    // drop-down selection set (196, 5, 205); on such a row, the purple moves to
                    // the current cell and the edit text goes back to black.
                    if (unit != "")
                    {
                        CurrentParameterValue value = (CurrentParameterValue)DvList[paramTableIndex].Table.Rows[currentRow][currentPoRe];
                        value.CurrentValue = unit;
                        ((EditParameterValue)DvList[paramTableIndex].Table.Rows[currentRow][editPoRe]).EditValue = unit;
                        value.CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 155, 224, 206));
                        if (((EditParameterValue)DvList[paramTableIndex].Table.Rows[currentRow][editPoRe]).EditForeground.ToString() == "#FFC405CD")
                        {
                            value.CurrentForeground = new SolidColorBrush(Color.FromArgb(255, 196, 5, 205));
                            ((EditParameterValue)DvList[paramTableIndex].Table.Rows[currentRow][editPoRe]).EditForeground = Brushes.Black;
                        }
                    }
                    else
                    {
                        ((CurrentParameterValue)DvList[paramTableIndex].Table.Rows[currentRow][currentPoRe]).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 249, 145, 145));
                    }
                    currentRow = currentRow + currentStep;
                }
            }
        }
        #endregion

        #region ParameterView界面
        /// <summary>
        /// View结构表刷新触发()
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParaTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The selected tree value is either a plain string (the non-super tree and custom
            // group names) or a ParameterTableNames item (the super template); anything else is
            // ignored.
            String tableName = "";
            if (this.ParaTreeView.SelectedValue == null)
            {
                return;
            }
            if (this.ParaTreeView.SelectedValue.GetType() == typeof(String))
            {
                if (this.ParaTreeView.SelectedValue != null)
                {
                    tableName = this.ParaTreeView.SelectedValue.ToString();
                }
            }
            else if (this.ParaTreeView.SelectedValue.GetType() == typeof(ParameterTableNames))
            {
                ParameterTableNames itemNames = (ParameterTableNames)this.ParaTreeView.SelectedValue;
                tableName = itemNames.TextStr;
            }
            else
            {
                return;
            }
            // Re-selecting the shown table does nothing. Otherwise the grid is rebound to that
            // DataView and scrolled to its first item, and selectTableName and selectTableIndex
            // follow, because many handlers use them to find the shown table.
            if (this.selectTableName != tableName)
            {
                if (this.paramTableIndex.ContainsKey(tableName))
                {
                    int tableIndex = this.paramTableIndex[tableName];
                    this.selectTableName = this.DvList[tableIndex].Table.TableName;
                    this.selectTableIndex = tableIndex;
                    this.ParameterDataGird.ItemsSource = this.DvList[tableIndex];
                    // Items[0] must exist, so a table whose view shows no rows makes this scroll
                    // throw; such tables are kept out of the tree.
                    ParameterDataGird.ScrollIntoView(ParameterDataGird.Items[0]);
                }
            }
        }

        /// <summary>
        /// 输入的参数表进行初始化
        /// </summary>
        /// <param name="paramterPath">参数表路径</param>
        private void ParameterInit(string paramterPath)
        {
            // Full reload from a configuration file. It clears every name list, DvList and the
            // index, loads built-in groups, appends custom groups, rebuilds paramTableIndex, binds
            // the first table and the tree, and links bit-field rows. Exceptions are swallowed and
            // leave whatever state had been reached.
            try
            {
                DataTable DefaultTable = new DataTable();
                bool isSucceed = true;
                if (File.Exists(paramterPath))
                {
                    // BasicDataSetHandle returns null for an unexpected column count and an empty
                    // set for a model mismatch, wrong axis or read error; each of these counts as
                    // a failed load here.
                    DataSet ds = BasicDataSetHandle(paramterPath);
                    if (ds != null && ds.Tables.Count != 0)
                    {
                        // machineNum follows the loaded file's DataSetName, which
                        // BasicDataSetHandle has already required to match machineNum.
                        machineNum = ds.DataSetName;
                        this.ParamGroupNameTView.ItemContainerStyle = null; //切换组名可视
                        this.ActualGroupNames.Clear();  //清空组名
                        this.DisplayGoupNames.Clear();  //清空自定义可视化组名
                        this.ParamTreeItemNames.Clear();   //清空可视化配置项
                        this.DvList.Clear();   //清空参数表
                        this.CustomGroupNames.Clear();  //清空自定义参数组
                        this.ActualCustomGroupNames.Clear(); //清空真实参数自定义配置项
                        this.paramTableIndex.Clear();//清空参数的索引表
                        //组名读取
                        for (int i = 0; i < ds.Tables.Count; i++)
                        {
                            // PermissionFilter returns the table's DefaultView with its row filter
                            // set, so a table can hold rows that the view hides. RowIndex values
                            // still refer to Table.Rows.
                            DataView dv = this.PermissionFilter(ds.Tables[i]);  //权限过滤和配置
                            this.DvList.Add(dv);   //参数表存储
                            this.ActualGroupNames.Add(ds.Tables[i].TableName);  //参数组名
                            // A group with no visible rows under the current permission stays in
                            // DvList and ActualGroupNames, which keeps indexes aligned, but is
                            // left out of the tree.
                            if (dv.ToTable().Rows.Count != 0)  //存在空行时，不予展示
                            {
                                this.DisplayGoupNames.Add(dv.Table.TableName);  //参数组名,//在树的上层展示
                            }
                        }
                        //自定义参数表读取
                        List<DataSet> customSet = GetCustomParamGroupDataSet(); //自定义参数组获取
                        // A missing custom folder makes GetCustomParamGroupDataSet return null,
                        // and custom groups are skipped without a warning.
                        if (customSet != null)
                        {
                            for (int i = 0; i < customSet.Count; i++)
                            {
                                for (int js = 0; js < customSet[i].Tables.Count; js++)
                                {
                                    // Each custom group goes through the same filter as built-in
                                    // groups. When two files yield the same table name, the first
                                    // file read wins.
                                    DataView dv = this.PermissionFilter(customSet[i].Tables[js]);  //权限过滤和配置
                                    //自定义参数组添加,若表格名重复，则不添加
                                    if (!this.ActualCustomGroupNames.Contains(dv.Table.TableName))
                                    {

                                        this.DvList.Add(dv);   //参数表存储

                                        this.ActualCustomGroupNames.Add(dv.Table.TableName);  //参数组名
                                        if (dv.ToTable().Rows.Count != 0)  //存在空行时，不予展示
                                        {
                                            this.CustomGroupNames.Add(dv.Table.TableName);  //参数组名展示
                                        }
                                    }

                                }
                            }
                        }
                        // The index is built only after every DataView is in place, because it
                        // records positions.
                        this.ParamTableIndexHandler();   //参数索引的哈希表
                    }
                    else
                    {
                        isSucceed = false;
                    }
                    // On a failed read DvList was not cleared, so the tables already loaded are
                    // rebound to the grid and the warning below still appears.
                    if (this.DvList.Count != 0)
                    {
                        this.ParameterDataGird.ItemsSource = this.DvList[0];
                        this.selectTableName = this.DvList[0].Table.TableName;
                        this.selectTableIndex = 0;
                        this.CustomGroupItem.ItemsSource = this.CustomGroupNames;
                        // Super permission gets editable ParameterTableNames items; other levels
                        // bind the plain group-name strings without a template.
                        if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                        {
                            this.SuperAuthorityTreeItemHandler();
                        }
                        else
                        {
                            this.ParamTreeItemNames.Clear();
                            this.ParamGroupNameTView.ItemTemplate = null;
                            this.ParamGroupNameTView.ItemsSource = this.DisplayGoupNames;
                        }
                        //界面刷新
                        for (int i = 0; i < DvList.Count; i++)
                        {
                            // Bit-field rows sharing a register are linked in every table,
                            // built-in and custom, so writes can rebuild whole registers.
                            SpecialRegisterHandler(i);
                        }
                    }
                }
                else
                {
                    isSucceed = false;
                }
                if (!isSucceed)
                {
                    //找不到配置文件，不能启动
                    ViewHandler viewHandler = new ViewHandler();
                    // Shown for a missing file, an empty or rejected data set, or an unexpected
                    // column count.
                    viewHandler.WarningWindowOpen("InputParaFailedLang");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 专用寄存器处理
        /// </summary>
        /// <param name="DvListIndex"></param>
        private void SpecialRegisterHandler(int DvListIndex)
        {
            // Groups rows flagged IsRegisterBitsPlace that share one address, in row order, and
            // gives every row in a group the same MultiRowIndexList of Table.Rows indexes.
            // Example: flagged rows r0, r1, r2 at addresses A, A, B get [r0, r1], [r0, r1] and
            // [r2]. ToTable works on the permission-filtered view, so hidden rows never join a
            // group.
            DataTable boolDataTable = DvList[DvListIndex].ToTable(); //筛选有点格式的表格
            // Only rows whose IsRegisterBitsPlace text equals TRUE survive this filter. The
            // filtered copy is used only for reading; results reach the live rows through
            // RowIndex.
            boolDataTable.DefaultView.RowFilter = string.Format("{0} IN ('TRUE')", "IsRegisterBitsPlace");  //创建新的筛活表,逻辑筛选，筛选出符合逻辑的行，由图方便
            boolDataTable = boolDataTable.DefaultView.ToTable();
            List<int> rowIndexArray = new List<int>();
            string addrTemp = "0";
            if (boolDataTable.Rows.Count != 0)
            {
                addrTemp = boolDataTable.Rows[0][addrPoRe].ToString();
            }
            else
            {
                // A table without bit-field rows has nothing to link.
                return;
            }
            for (int i = 0; i < boolDataTable.Rows.Count; i++)
            {
                string addr = boolDataTable.Rows[i][addrPoRe].ToString();
                EditParameterValue value = (EditParameterValue)boolDataTable.Rows[i][editPoRe];
                ushort intValue = System.Convert.ToUInt16(value.EditValue);
                ushort shifCount = System.Convert.ToUInt16(boolDataTable.Rows[i]["ShifCount"].ToString());
                intValue <<= shifCount;

                // The last flagged row closes the open group. If its address differs, the previous
                // group is written and the row forms a one-row group of its own; otherwise it
                // joins the group, which is then written whole.
                if (i == boolDataTable.Rows.Count - 1)   //最后一行是单寄存器的形式，DvList
                {
                    if (addr != addrTemp)
                    {
                        foreach (int rowIndex in rowIndexArray)
                        {
                            ((EditParameterValue)DvList[DvListIndex].Table.Rows[rowIndex][editPoRe]).MultiRowIndexList = rowIndexArray.ToList<int>();
                        }
                        rowIndexArray.Clear();
                        rowIndexArray.Add(value.RowIndex);
                        foreach (int rowIndex in rowIndexArray)
                        {
                            ((EditParameterValue)DvList[DvListIndex].Table.Rows[rowIndex][editPoRe]).MultiRowIndexList = rowIndexArray.ToList<int>();
                        }
                    }
                    else
                    {
                        rowIndexArray.Add(value.RowIndex);
                        foreach (int rowIndex in rowIndexArray)
                        {
                            ((EditParameterValue)DvList[DvListIndex].Table.Rows[rowIndex][editPoRe]).MultiRowIndexList = rowIndexArray.ToList<int>();
                        }
                    }
                }
                else
                {
                    // An address change ends the running group: its members receive the list and a
                    // new group starts. Only consecutive rows with equal address text form a
                    // group, so the same address appearing later starts a new one.
                    if (addr != addrTemp)
                    {
                        foreach (int rowIndex in rowIndexArray)
                        {
                            ((EditParameterValue)DvList[DvListIndex].Table.Rows[rowIndex][editPoRe]).MultiRowIndexList = rowIndexArray.ToList<int>();
                        }

                        rowIndexArray.Clear();
                    }
                }
                rowIndexArray.Add(value.RowIndex);
                // addrTemp always holds the previous row's address for the next comparison.
                addrTemp = addr;
            }
        }

        /// <summary>
        /// 刷新DataTable，权限过滤显示(深拷贝,datatable没有null对象)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataView PermissionFilter(DataTable dt)
        {
            // The returned view is the table's own DefaultView, so the row filter and column
            // ReadOnly flags change the live table, not a copy.
            DataView dv = dt.DefaultView;
            int columnsNum = dv.Table.Columns.Count;
            switch (MainWindow.currentMainPermission)
            {
                case ParameterPermission.ZeroPermission:
                    {
                        // Non-super levels hide the one-click setting area, drop the editable tree
                        // style and forbid adding rows from the grid.
                        this.superAuthVisible.VisibleValue = Visibility.Collapsed;
                        this.ParamGroupNameTView.ItemContainerStyle = null; //切换组名可视
                        this.ParameterDataGird.RowStyle = this.TryFindResource("DataGridRowStyle") as Style;
                        this.ParameterDataGird.CanUserAddRows = false;
                        int RowCount = columnsNum;
                        // Non-super levels show only rows whose authority column (authorityPoRe)
                        // holds 0, 1 or 2 and whose keep column (keepPoRe) holds false, giving a
                        // filter such as <authority name> IN ('0','1','2') and <keep name> IN
                        // ('false').
                        string sortString = String.Format("{0} IN ('0', '1', '2')", dv.Table.Columns[authorityPoRe].ColumnName);
                        string authString = String.Format("{0} IN ('false')", dv.Table.Columns[keepPoRe].ColumnName);
                        dv.RowFilter = sortString + " and " + authString;
                        // HiddenCollumnList is shared page state rebuilt on every call, so after a
                        // load it reflects the last table filtered.
                        // ParameterDataGird_AutoGeneratingColumn and CustomWindoOpen read it.
                        HiddenCollumnList.Clear();
                        for (int i = 0; i < RowCount; i++) //配置列的,8位后隐藏
                        {
                            // Everything except the current and edit columns becomes read-only.
                            // Every column past index 9 is hidden, which keeps code, name,
                            // current, edit, range and the next columns up to the address column.
                            if (i != editPoRe && i != currentPoRe)
                            {
                                dv.Table.Columns[i].ReadOnly = true;           //该次列变为只读
                            }
                            else
                            {
                                dv.Table.Columns[i].ReadOnly = false;
                            }
                            if (i > 6 && i != 7 && i != 8 && i != 9)
                            {
                                this.HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                            }
                        }
                        // FullRegisterValue and IsSelectedColumn stay writable because result
                        // handlers and check boxes write to them. IsSelectedColumn is also taken
                        // back out of the hidden list so the check column shows.
                        dv.Table.Columns["FullRegisterValue"].ReadOnly = false; //更新
                        dv.Table.Columns["IsSelectedColumn"].ReadOnly = false;
                        if (this.HiddenCollumnList.Contains("IsSelectedColumn"))//若包含这个列
                        {
                            this.HiddenCollumnList.Remove("IsSelectedColumn");
                        }
                        break;
                    }
                // Level one uses the same filter, read-only columns and hidden columns as level
                // zero.
                case ParameterPermission.FirstPermission:
                    {
                        this.superAuthVisible.VisibleValue = Visibility.Collapsed;
                        this.ParamGroupNameTView.ItemContainerStyle = null; //切换组名可视
                        this.ParameterDataGird.RowStyle = this.TryFindResource("DataGridRowStyle") as Style;
                        this.ParameterDataGird.CanUserAddRows = false;
                        int RowCount = columnsNum;
                        string sortString = String.Format("{0} IN ('0', '1','2')", dv.Table.Columns[authorityPoRe].ColumnName);
                        string authString = String.Format("{0} IN ('false')", dv.Table.Columns[keepPoRe].ColumnName);
                        dv.RowFilter = sortString + " and " + authString;
                        HiddenCollumnList.Clear();
                        for (int i = 0; i < RowCount; i++) //配置列的,8位后隐藏
                        {
                            if (i != editPoRe && i != currentPoRe)
                            {
                                dv.Table.Columns[i].ReadOnly = true;           //该次列变为只读
                            }
                            else
                            {
                                dv.Table.Columns[i].ReadOnly = false;
                            }
                            if (i > 6 && i != 7 && i != 8 && i != 9)
                            {
                                this.HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                            }

                        }
                        dv.Table.Columns["FullRegisterValue"].ReadOnly = false; //更新
                        dv.Table.Columns["IsSelectedColumn"].ReadOnly = false;
                        if (this.HiddenCollumnList.Contains("IsSelectedColumn"))//若包含这个列
                        {
                            this.HiddenCollumnList.Remove("IsSelectedColumn");
                        }
                        break;
                    }
                // Level two uses the same row filter and hidden columns; the per-row write rights
                // differ, and are set earlier in BasicDataSetHandle.
                case ParameterPermission.SecondPermission:
                    {
                        this.superAuthVisible.VisibleValue = Visibility.Collapsed;
                        this.ParamGroupNameTView.ItemContainerStyle = null; //切换组名可视
                        this.ParameterDataGird.RowStyle = this.TryFindResource("DataGridRowStyle") as Style;
                        this.ParameterDataGird.CanUserAddRows = false;
                        int RowCount = columnsNum;
                        string sortString = String.Format("{0} IN ('0', '1', '2')", dv.Table.Columns[authorityPoRe].ColumnName);
                        string authString = String.Format("{0} IN ('false')", dv.Table.Columns[keepPoRe].ColumnName);
                        dv.RowFilter = sortString + " and " + authString;
                        HiddenCollumnList.Clear();
                        for (int i = 0; i < RowCount; i++) //配置列的,8位后隐藏
                        {
                            if (i != editPoRe && i != currentPoRe)
                            {
                                dv.Table.Columns[i].ReadOnly = true;           //该次列变为只读
                            }
                            if (i > 6 && i != 7 && i != 8 && i != 9)
                            {
                                this.HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                            }

                        }
                        dv.Table.Columns["IsSelectedColumn"].ReadOnly = false;
                        dv.Table.Columns["FullRegisterValue"].ReadOnly = false; //更新
                        if (this.HiddenCollumnList.Contains("IsSelectedColumn"))//若包含这个列
                        {
                            this.HiddenCollumnList.Remove("IsSelectedColumn");
                        }
                        break;
                    }
                // Super level applies no row filter and makes every column writable. The grid uses
                // the super row style, and the tree gets the editable item style.
                case ParameterPermission.SuperPermission:
                    {
                        this.superAuthVisible.VisibleValue = Visibility.Visible;
                        this.ParamGroupNameTView.ItemContainerStyle = this.TryFindResource("paraTableItemStyle") as Style; //切换组名可视

                        this.ParameterDataGird.RowStyle = this.TryFindResource("SuperDataRowStyle") as Style;
                        int RowCount = columnsNum;
                        HiddenCollumnList.Clear();
                        for (int i = 0; i < RowCount; i++) //配置列2的,隐藏,所有列均为可读写
                        {
                            dv.Table.Columns[i].ReadOnly = false;
                            // With 19 file columns the working table has 22, and the last is
                            // TableNameColumn. The description column and that last column are
                            // hidden.
                            if (i == descriptionPoRe || i == (RowCount - 1))//自定义组列
                            {
                                this.HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                            }
                            if (this.editComBoBoxShow == true)
                            {
                                // While drop-downs exist, RowCount-4 and RowCount-3 are also
                                // hidden; with 22 columns these are 18 and 19, the option columns
                                // at desItemPoRe and valueItemPoRe.
                                if (i == RowCount - 3 || i == RowCount - 4)
                                {
                                    this.HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                                }
                            }
                        }
                        dv.Table.Columns["FullRegisterValue"].ReadOnly = false; //更新
                        break;
                    }
            }
            return dv;

        }

        /// <summary>
        /// 获取文件夹内所有自定义参数组，并存入List<DataSet>中
        /// </summary>
        /// <returns></returns>
        private List<DataSet> GetCustomParamGroupDataSet()
        {
            // Reads every *.xml in the custom folder for this machine and language through
            // BasicDataSetHandle, which applies the same model and axis checks. A file from
            // another model shows the model warning and adds nothing. Any exception, including
            // DirectoryNotFoundException from GetFiles, makes the whole result null.
            List<DataSet> customSet = new List<DataSet>();
            try
            {

                string customPath = System.Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\"+ (string)TryFindResource("ParamInfoPathLang")+"\\", machineNum);
                DirectoryInfo pathDir = new DirectoryInfo(customPath);
                FileInfo[] Fileinfo = pathDir.GetFiles("*.xml");
                for (int i = 0; i < Fileinfo.Length; i++)
                {
                    DataTable table1 = new DataTable();
                    // Fileinfo[i].ToString() yields the name found by GetFiles, so joining it to
                    // the folder path rebuilds the full path.
                    string path = customPath + Fileinfo[i].ToString();
                    if (File.Exists(path))
                    {
                        DataSet ds = BasicDataSetHandle(path);
                        if (ds != null && ds.Tables.Count != 0)
                        {
                            customSet.Add(ds);
                        }
                    }
                };
            }
            catch (Exception)
            {
                customSet = null;
            }
            return customSet;
        }

        /// <summary>
        /// 根据参数表进行一些基本的数据初始化（不同初始化方式后，后续操作将不再变更）
        /// </summary>
        /// <param name="ParaPath">参数表路径</param>
        /// <returns>返回是一个完整的参数表</returns>
        private DataSet BasicDataSetHandle(string ParaPath)
        {
            // Turns a raw parameter XML into the page's working layout. It checks the model
            // (DataSetName) and axis (AxisNum), detects drop-down columns by column count, adds
            // and fills the object columns, drops the raw value column, and sets the column index
            // fields. It returns an empty set on a missing file, mismatch or exception, and null
            // on an unexpected column count.
            XmlOperation XmlOp = new XmlOperation();
            DataSet DefaultTable = new DataSet();
            try
            {
                if (File.Exists(ParaPath))
                {
                    
                    DataSet ds = XmlOp.XmlReadToDataSet(ParaPath);
                    string machine = ds.DataSetName;
                    // rootNodeAttributeDic holds the root attributes of the document just read,
                    // which is where SaveAllCustomParameter and CustomParaGroupCallBack put
                    // Machine and AxisNum.
                    Dictionary<string, string> rootDic =XmlOp.rootNodeAttributeDic;
                    string getNum = "0";
                    if (rootDic.ContainsKey("AxisNum"))
                    {
                        getNum = rootDic["AxisNum"];
                    }
                    else
                    {
                        // A file without AxisNum is treated as belonging to this axis.
                        getNum = axisSlaveAddress.ToString();
                    }
                    
                    // A model mismatch clears importMachineNum, warns, and returns an empty set
                    // that callers treat as a failed load.
                    if (machine != machineNum)
                    {
                        this.importMachineNum = "";
                        ViewHandler viewHandler = new ViewHandler();
                        viewHandler.WarningWindowOpen("ImportMachineNumLang");
                        return new DataSet();
                    }
                    if (ds != null && ds.Tables.Count != 0)
                    {
                        // An axis mismatch adds no tables but still returns a set named after the
                        // model, so callers see zero tables and report failure.
                        if (getNum == this.AxisSlaveAddress.ToString())
                        {
                            for (int k = 0; k < ds.Tables.Count; k++)
                            {
                                DataTable dt = ds.Tables[k];
                                // 17 file columns means there are no drop-down columns; 19 or 24
                                // means they exist; any other count aborts the whole file with
                                // null. editComBoBoxShow is page-wide, so the last table processed
                                // decides it for PermissionFilter,
                                // ParameterDataGird_AutoGeneratingColumn and the index settings
                                // below.
                                if (dt.Columns.Count == 17)
                                {
                                    this.editComBoBoxShow = false;
                                }

                                else if (dt.Columns.Count == 19 || dt.Columns.Count == 24)
                                {
                                    this.desItemPoRe = 18;
                                    this.valueItemPoRe = 19;
                                    this.editComBoBoxShow = true;
                                }
                                else
                                {
                                    return null;
                                }
                                string name = ds.Tables[k].TableName;
                                if (this.isCheckShow)//复选框
                                {
                                    // Worked layout with 19 file columns: IsSelectedColumn is
                                    // appended at 19, so isCheckColumnIndex is 20. The two
                                    // insertions below push it to 21, and removing the raw value
                                    // column brings it back to 20, which is why 1 is added.
                                    dt.Columns.Add("IsSelectedColumn", typeof(string));
                                    this.isCheckColumnIndex = dt.Columns.IndexOf("IsSelectedColumn") + 1;
                                }
                                // File column 2 holds the stored value. It seeds both value
                                // objects and is removed once every row is filled.
                                int shortValueId = 2;
                                int currentTemp = currentPoRe + 1;
                                int editTemp = editPoRe + 1;
                                // CurrentValueColumn goes to 3 and EditValueColumn to 4, just
                                // after the raw value column. Removing column 2 afterwards leaves
                                // them at 2 and 3, matching currentPoRe and editPoRe.
                                dt.Columns.Add("CurrentValueColumn", typeof(CurrentParameterValue)).SetOrdinal(currentTemp);  //newly added the list
                                dt.Columns.Add("EditValueColumn", typeof(EditParameterValue)).SetOrdinal(editTemp);  //newly added the list
                                dt.Columns.Add("TableNameColumn", typeof(string));  //表格名列隐藏，用于存储，多轴下载
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    DataRow dr = dt.Rows[i];
                                    // Until column 2 is removed, file columns from 3 on sit two
                                    // places to the right. Indexes used in this loop address that
                                    // shifted layout: 16 is the authority column, 18 the keep
                                    // column, and desItemPoRe + 1 the first option column.
                                    dr["TableNameColumn"] = name;
                                    CurrentParameterValue currentPara = new CurrentParameterValue
                                    {
                                        CurrentValue = dr[shortValueId].ToString(),
                                        CurrentBackground = new SolidColorBrush(Colors.White)    //参数表格初始化为白色，权限后修改
                                    };
                                    dr["CurrentValueColumn"] = currentPara;
                                    bool parametersTemp = true;  //特别注意隐藏列的顺序问题（若互换，有问题）ParameterTableEdit
                                    // parametersTemp becomes ReadOnlyAuthority. Level zero makes
                                    // every row read-only, level one every row whose authority
                                    // text is not 1, and levels two and super make no row
                                    // read-only.
                                    switch (MainWindow.currentMainPermission)
                                    {
                                        case ParameterPermission.ZeroPermission:
                                            {
                                                parametersTemp = true;

                                                break;
                                            }
                                        case ParameterPermission.FirstPermission:
                                            {
                                                if (dr[16].ToString() == "1") //权限1
                                                {
                                                    parametersTemp = false;
                                                }
                                                else
                                                {
                                                    parametersTemp = true;
                                                }
                                                break;
                                            }
                                        case ParameterPermission.SecondPermission:
                                            {
                                                parametersTemp = false;
                                                break;
                                            }
                                        case ParameterPermission.SuperPermission:
                                            {
                                                parametersTemp = false;
                                                break;
                                            }
                                        default:
                                            {
                                                parametersTemp = false;

                                                break;
                                            }
                                    }
                                    //初始化展开表（可供赋值和计算）
                                    List<string> selectValueList = new List<string>();
                                    List<string> valueList = new List<string>();
                                    // Drop-down options come from two '#'-separated strings. The
                                    // first fills SelectedItems and the second fills ValueItems,
                                    // whose entry becomes the edit value on selection. Example:
                                    // 'Off#On' with '0#1' gives two options writing 0 and 1. False
                                    // in any letter case means the row has no options.
                                    if (this.editComBoBoxShow != false)
                                    {
                                        string desStr = dr[desItemPoRe + 1].ToString();
                                        string valStr = dr[valueItemPoRe + 1].ToString();
                                        if (desStr != "false" && desStr != "FALSE" && desStr != "False")
                                        {
                                            List<string> desArray = desStr.Split('#').ToList<string>();
                                            List<string> descArray = valStr.Split('#').ToList<string>();
                                            if (desArray.Count == descArray.Count)
                                            {
                                                selectValueList.AddRange(desArray);
                                                valueList.AddRange(descArray);
                                            }
                                            else
                                            {
                                                // Lists of unequal length switch drop-downs off for
                                                // the whole page, not just for this row.
                                                this.editComBoBoxShow = false;
                                            }
                                        }
                                    }
                                    //特殊寄存器是否停车写
                                    bool? isStopMachineSet = StringToBoolJudge(dr[17].ToString());
                                    if (isStopMachineSet == null)
                                    {
                                        isStopMachineSet = false;
                                    }
                                    //是否是主动通讯（控制）
                                    bool? unitCtlActive = StringToBoolJudge(dr[18].ToString());
                                    if (unitCtlActive == null)
                                    {
                                        unitCtlActive = false;
                                    }
                                    //编辑框展示
                                    Brush editBackground;
                                    if (unitCtlActive.Value == false)
                                    {
                                        if (parametersTemp == false)
                                        {
                                            editBackground = new SolidColorBrush(Color.FromArgb(255, 170, 224, 240));
                                        }
                                        else
                                        {
                                            editBackground = new SolidColorBrush(Color.FromArgb(255, 211, 211, 211));
                                        }
                                    }
                                    else
                                    {
                                        editBackground = Brushes.Transparent;
                                    }
                                    // RowIndex is the row's position in Table.Rows, which every
                                    // handler uses as a direct row index.
                                    EditParameterValue editTemp1 = new EditParameterValue
                                    {
                                        ReadOnlyAuthority = parametersTemp,
                                        EditValue = currentPara.CurrentValue,
                                        RowIndex = i,
                                        SelectedItems = selectValueList,
                                        ValueItems = valueList,
                                        TextShow = Visibility.Visible,
                                        IsStopMachineSet = isStopMachineSet.Value,
                                        EditBackground = editBackground,
                                    };
                                    dr["EditValueColumn"] = editTemp1;
                                    if (this.isCheckShow)
                                    {
                                        // The check column starts as the text false;
                                        // PermissionFilter and the grid templates then make it
                                        // usable as a check box.
                                        dr["IsSelectedColumn"] = "false";
                                    }
                                }
                                // Removing the raw value column completes the final layout, where
                                // currentPoRe is 2 and editPoRe is 3.
                                dt.Columns.RemoveAt(shortValueId);    //移除CurrentValue 列
                                DefaultTable.Tables.Add(dt.Copy());
                            }
                        }
                    }
                    // The index fields are reassigned after every file. Both branches set the same
                    // values, except addrPoRe, which only the drop-down branch resets to 9.
                    if (this.editComBoBoxShow != false)
                    {
                        this.addrPoRe = 9;
                        this.currentPoRe = 2;
                        this.editPoRe = 3;
                        this.descriptionPoRe = 12;
                        this.authorityPoRe = 15;
                        this.keepPoRe = 17;
                    }
                    else
                    {
                        this.currentPoRe = 2;
                        this.editPoRe = 3;
                        this.descriptionPoRe = 12;
                        this.authorityPoRe = 15;
                        this.keepPoRe = 17;
                    }
                    DefaultTable.DataSetName = machine;
                    // The result keeps the model name, so ParameterInit and
                    // ImportParamGroupHandler can compare it with machineNum.
                    return DefaultTable;
                }
                else
                {
                    return new DataSet();
                }
            }
            catch (Exception)
            {
                return new DataSet();
            }
        }

        /// <summary>
        /// 将字符串格式转换成Bool格式
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool? StringToBoolJudge(string str)
        {
            // Case-insensitive substring test. Text containing true gives true; otherwise text
            // containing false gives false; anything else gives null. Examples: 'TRUE' gives true,
            // 'False' gives false, and '1' or an empty string gives null. Callers choose their own
            // default for null.
            if (str != "")
            {
                str = str.ToLower();
                if (str.Contains("true") || str.Contains("false"))
                {
                    if (str.Contains("true"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 自动生成列筛选不含指定名称的列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParameterDataGird_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Runs once per generated column. Columns.Count at that moment is the number already
            // generated, so the Count 2 and Count 3 branches size the third and fourth columns.
            // Hidden names come from HiddenCollumnList. The check, current and edit columns are
            // swapped for templates from the grid's resources, and the edit template depends on
            // editComBoBoxShow.
            if (this.HiddenCollumnList.Contains(e.PropertyName))
            {
                e.Column.Visibility = Visibility.Hidden;
            }
            else if (this.ParameterDataGird.Columns.Count == 2)
            {
                e.Column.Width = 60;
                e.Column.MinWidth = 60;
            }
            else if (this.ParameterDataGird.Columns.Count == 3)
            {
                e.Column.MinWidth = 200;
            }
            else if (e.PropertyName == "IsSelectedColumn")
            {
                e.Column = (DataGridTemplateColumn)this.ParameterDataGird.Resources["checkColumnTemp"];
                e.Column.DisplayIndex = 0;  //将列显示在第一列（有些莫名的bug，xaml不会起作用）
                e.Column.Width = 30;
                e.Column.MinWidth = 30;
            }
            else if (e.PropertyName == "CurrentValueColumn")
            {
                e.Column = (DataGridTemplateColumn)this.ParameterDataGird.Resources["CurrentValueTemp"];
                e.Column.MinWidth = 70;
            }
            else if (e.PropertyName == "EditValueColumn")
            {
                if (this.editComBoBoxShow == true)
                {
                    e.Column = (DataGridTemplateColumn)this.ParameterDataGird.Resources["EditValueTemp2"];
                }
                else
                {
                    e.Column = (DataGridTemplateColumn)this.ParameterDataGird.Resources["EditValueTemp"];
                }
                e.Column.MinWidth = 70;
            }
            // FullRegisterValue is forced visible and editable, even if an earlier branch in this
            // method hid it.
            if (e.PropertyName == "FullRegisterValue")
            {
                e.Column.Width = 30;
                e.Column.Visibility = Visibility.Visible;
                e.Column.IsReadOnly = false;
            }
        }

        /// <summary>
        /// 显示参数表中所选中的参数说明
        /// </summary>
        private void ParameterDetailHandle()
        {
            if (this.ParameterDataGird.SelectedValue is DataRowView)
            {
                DataRowView dataRowView = (DataRowView)this.ParameterDataGird.SelectedValue;
                // Shows the code and name joined by a full-width colon, with the description on
                // the next line. A trailing newline left by an empty description is dropped.
                // Example: 'A1', 'Speed' and an empty description give 'A1：Speed'.
                if (dataRowView[0].ToString() != "" || dataRowView[1].ToString() != "" || dataRowView[this.descriptionPoRe].ToString() != "")
                {
                    string detail = dataRowView[0].ToString() + "：" + dataRowView[1].ToString() + "\n" + dataRowView[this.descriptionPoRe].ToString();
                    this.detailSc.Visibility = Visibility.Visible;
                    if (detail[detail.Length - 1] == '\n')
                    {
                        detail = detail.Substring(0, detail.Length - 1);
                    }
                    this.DetailTextBlock.Text = detail;
                }
                else
                {
                    // When code, name and description are all empty, the detail text is cleared
                    // but its scroll area keeps its visibility.
                    this.DetailTextBlock.Text = "";
                }
            }
        }

        /// <summary>
        /// 选项改变时绑定说明块到对应的说明
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParameterDataGird_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ParameterDetailHandle();
            DataRowView dv = this.ParameterDataGird.SelectedItem as DataRowView;
            //在光标上刷新(有不存在行)
            if (dv != null)
            {
                int rowIndex = (ushort)this.DvList[this.selectTableIndex].Table.Rows.IndexOf(dv.Row);
                DataRow dataRow = this.DvList[this.selectTableIndex].Table.Rows[rowIndex];
            }
        }

        #endregion

        /// <summary>
        /// 参数表按钮切换
        /// </summary>
        #region 上传

        /// <summary>
        /// 参数更新（选中单行）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataBtn_Click(object sender, RoutedEventArgs e)
        {
            // Single-row read. It needs a connection, where a non-null sender makes the
            // missing-connection warning visible, and no transfer in progress.
            if (CheckedCommnunication(sender) != true)
            {
                return;
            }
            if (IsParameterWork() == true)
            {
                isReadStauts = true;  //读参数状态
                //获取选中行进行更新
                GetOnlyParamHandler(false);
            }
        }

        #endregion

        #region 下载

        /// <summary>
        /// 参数下载（选中单行）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            // Column 3 is the EditValueColumn in the working layout. Rows marked read-only only
            // produce the authority warning and send nothing.
            DataRowView dr = (DataRowView)this.ParameterDataGird.SelectedItem;
            if (dr != null)
            {
                EditParameterValue editPara = (EditParameterValue)dr.Row[3];
                if (editPara.ReadOnlyAuthority == false)  //用户权限不够进入只展示（room[3]）
                {
                    if (CheckedCommnunication(sender) != true)
                    {
                        return;
                    }
                    if (IsParameterWork() == true)
                    {
                        isReadStauts = false;
                        GetOnlyParamHandler(true);
                    }
                }
                else
                {
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.WarningWindowOpen("AuthorityWarnLang");
                }
            }
        }

        /// <summary>
        /// 工作中判断
        /// </summary>
        /// <returns></returns>
        private bool IsParameterWork()
        {
            // No transfer is running when the counters match or nothing was started. Example:
            // allPbBar 10 and currentPbBar 4 counts as busy, so the warning appears and the caller
            // stops.
            if (currentPbBar == allPbBar || allPbBar == 0)
            {
                return true;
            }
            ViewHandler viewHandler = new ViewHandler();
            viewHandler.WarningWindowOpen("ParamRunWarnLang");
            return false;
        }

        /// <summary>
        /// 获取单行参数查询命令列表
        /// </summary>
        /// <param name="isWriteParam"></param>
        /// <returns></returns>
        private void GetOnlyParamHandler(bool isWriteParam)
        {
            try
            {
                // Uses the first selected grid row. The keep column (keepPoRe, 17) must read false
                // in some letter case; any other row only resets progress and, in super
                // permission, reports callback mode 4.
                DataRowView dr = (DataRowView)this.ParameterDataGird.SelectedItems[0];  //获取事件关联的选择行
                ParameterMsg paramTemp = new ParameterMsg();
                bool IsCheckSucceed = false;
                int currentRowIndex = 0;
                if (dr.Row.ItemArray[17].ToString() == "False" || dr.Row.ItemArray[17].ToString() == "false" || dr.Row.ItemArray[17].ToString() == "FALSE")
                {
                    // RowIndex, not the grid position, locates the live row, because the grid
                    // shows a filtered view.
                    currentRowIndex = ((EditParameterValue)dr.Row[this.editPoRe]).RowIndex;
                    paramTemp.EditTableName = dr.DataView.Table.TableName;
                    paramTemp.RowIndex = (UInt16)currentRowIndex;
                    paramTemp.MultiAxisSlaveAddress = this.AxisSlaveAddress;
                    //清除单元格背景色，否则读写失败还会留着背景
                    ((CurrentParameterValue)DvList[this.selectTableIndex].Table.Rows[currentRowIndex][currentPoRe]).CurrentBackground = Brushes.White;
                    List<ParameterMsg> setList = new List<ParameterMsg>();
                    UInt16 registerNum = Convert.ToUInt16(dr.Row["RegisterNum"]);
                    try
                    {
                        //读操作
                        if (isWriteParam == false)
                        {
                            // A read sends the hex address in column 9 with function 03 and the
                            // row's register count. Convert.ToUInt16 with base 16 accepts a 0x
                            // prefix.
                            paramTemp.RegisterAddr = Convert.ToUInt16(dr.Row.ItemArray[9].ToString(), 16);
                            paramTemp.ModBusModel = CommModel.Read_03;
                            paramTemp.RegisterNumber = registerNum;
                            IsCheckSucceed = true;
                        }
                        //写操作
                        else
                        {
                            paramTemp.ModBusModel = CommModel.Write_06;
                            EditParameterValue editValue = (EditParameterValue)dr.Row.ItemArray[this.editPoRe];
                            // A write converts the edit text through GetRegisterValue2. A null
                            // result, from any parse error, leaves IsCheckSucceed false and takes
                            // the failure path below.
                            UInt16[] regiterValue = GetRegisterValue2(editValue, dr.Row, paramTemp.EditTableName); //寄存器值
                            if (regiterValue != null)
                            {
                                if (regiterValue.Length == 1)
                                {
                                    paramTemp.ModBusModel = CommModel.Write_06;  //只有一个寄存器用06写操作
                                }
                                else
                                {
                                    paramTemp.ModBusModel = CommModel.WriteMultiple_10;
                                }

                                paramTemp.RegisterNumber = (UInt16)regiterValue.Length;
                                paramTemp.RegisterValueArray = regiterValue;
                                // Write addresses carry bit 0x8000. Example: 0x0010 becomes
                                // 0x8010. GetRegisterAddress applies the same rule for batch
                                // writes.
                                paramTemp.RegisterAddr = (UInt16)(Convert.ToInt32(dr.Row.ItemArray[9].ToString(), 16) | 0x8000);
                                IsCheckSucceed = true;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    // Progress restarts at zero; a successful build sets the total to 1 for this
                    // single message.
                    currentPbBar = allPbBar = 0;
                    if (IsCheckSucceed)
                    {
                        allPbBar = 1;
                        if (isWriteParam)
                        {
                            if (ParameterPbBarCallBack != null)
                            {
                                ParameterPbBarCallBack(6, null);//下载数量
                            }
                        }
                        else
                        {
                            if (ParameterPbBarCallBack != null)
                            {
                                ParameterPbBarCallBack(7, null);//上传数量
                            }
                        }
                        // The row's check box is cleared, so a later checked-row download does not
                        // include it again.
                        DvList[this.selectTableIndex].Table.Rows[currentRowIndex][this.isCheckColumnIndex] = false;  //取消选中
                        setList.Add(paramTemp);
                        // isSelect and isHideRead are both false. With no subscriber this call
                        // throws, and the outer catch reports callback mode 5.
                        ParameterTableHandlerQueueEvent(setList, false, false);
                    }
                    else
                    {
                        if (ParameterPbBarCallBack != null)
                        {
                            ParameterPbBarCallBack(2, null);//异常中断
                        }
                        ((CurrentParameterValue)DvList[this.selectTableIndex].Table.Rows[currentRowIndex][currentPoRe]).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 249, 145, 145));
                        ViewHandler viewHandler = new ViewHandler();
                        if (isWriteParam)
                        {
                            //未找到参数错误（红）
                            viewHandler.WarningWindowOpen("OnlyParamWriteFailedLang");
                        }
                        else
                        {
                            //未找到参数错误（红）
                            viewHandler.WarningWindowOpen("OnlyParamReadFailedLang");
                        }
                    }
                }
                else
                {
                    currentPbBar = allPbBar = 0;
                    if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                    {
                        if (ParameterPbBarCallBack != null)
                        {
                            ParameterPbBarCallBack(4, null);//停机中断
                        }
                    }
                }


            }
            catch (Exception)
            {
                // Any exception, including one from an empty selection, resets progress and
                // reports callback mode 5.
                currentPbBar = allPbBar = 0;
                if (ParameterPbBarCallBack != null)
                {
                    ParameterPbBarCallBack(5, null);//异常报错
                }
            }
        }

        #endregion

        #region 按钮常用

        /// <summary>
        /// 参数更新（所有行）(也可以用于查询单节点的参数，查询成功后就关闭)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataAllBtn_Click(object sender, RoutedEventArgs e)
        {
            isReadStauts = true;  //读全部参数状态,可以用于初始化参数表
            // Colours are cleared first, so cells from an earlier run do not keep their result
            // colours. The read does not check the connection or IsParameterWork.
            clearColorBtn_Click(null, null);
            GetAllParamHandler(false, false);
        }

        /// <summary>
        /// 参数批量下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DowndataAllBtn_Click(object sender, RoutedEventArgs e)
        {
            isReadStauts = false;  //写参数状态
            // Like the read-all handler, this writes without checking the connection or a running
            // transfer; the checks belong to the callers.
            clearColorBtn_Click(null, null);
            //获取参数格式
            GetAllParamHandler(true, false);
        }

        /// <summary>
        /// 查询数据表格中的所有报文
        /// </summary>
        /// <param name="isWriteAllParam"></param>
        private void GetAllParamHandler(bool isWriteAllParam, bool isDefault)
        {
            try
            {
                // Collects messages for every table into one list. Writes use only the built-in
                // groups shown in DisplayGoupNames, so custom and empty groups are never written;
                // reads use every DvList entry. ToTable copies each permission-filtered view, so
                // hidden rows are never sent.
                currentPbBar = allPbBar = 0;//进度条清零
                //一次最多读取16个寄存器
                List<ParameterMsg> setList = new List<ParameterMsg>();
                List<int[]> errorIndex = new List<int[]>();//没有成功读取到的寄存器索引存储
                List<DataTable> dtTemp = new List<DataTable>();
                //查询时，只下载当前表格中的内容（该表格的修改权限必须为true）
                if (isWriteAllParam)  //如果是写入全部参数,自定义组里的不写入
                {
                    for (int i = 0; i < DisplayGoupNames.Count; i++)
                    {
                        int tableIndex = paramTableIndex[DisplayGoupNames[i]];  //表格名O(1)直接找到当前索引
                        dtTemp.Add(DvList[tableIndex].ToTable());
                    }
                }
                else
                {
                    for (int i = 0; i < DvList.Count; i++)
                    {
                        dtTemp.Add(DvList[i].ToTable());
                    }
                }
                ParameterMsg specialRegMsg = null;
                for (int i = 0; i < dtTemp.Count; i++)
                {
                    // errorIndex collects {DvList index, row index} pairs from all tables for a
                    // single report.
                    List<ParameterMsg> getList = GetMultipleListHandler(dtTemp[i], errorIndex, isWriteAllParam, isDefault);//单表的报文处理
                    if (getList.Count != 0)
                    {
                        //如果是特殊寄存器，则将报文最后放，以提供结果回显
                        if (getList[getList.Count - 1].RegisterAddr == 32791)
                        {
                            // A table whose message list ends with the special register (32791)
                            // has that message held back and appended after all tables, so it is
                            // sent last.
                            specialRegMsg = getList[getList.Count - 1];
                            getList.RemoveAt(getList.Count - 1);
                        }
                        setList.AddRange(getList);
                    }
                }
                if (specialRegMsg != null)
                {
                    setList.Add(specialRegMsg);
                }
                // With nothing to send and nothing to report, the total stays zero and no window
                // opens.
                if (setList.Count == 0 && errorIndex.Count == 0)
                {
                    allPbBar = 0;
                    return;
                }
                // SendParamData reports error rows and appends the messages to the shared
                // AllParameterMsgList.
                SendParamData(setList, errorIndex, false);
            }
            catch (Exception)
            {
                // Reports callback mode 2 for any exception, such as a DisplayGoupNames entry
                // missing from paramTableIndex.
                currentPbBar = allPbBar = 0;
                if (ParameterPbBarCallBack != null)
                {
                    ParameterPbBarCallBack(2, null);//异常中断
                }
            }
        }

        #endregion

        #region 发送下载

        /// <summary>
        /// 批量下载已选中参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            // Builds write messages for every checked row across the built-in and custom groups
            // shown in the tree, then sends them in one batch.
            isReadStauts = false;  //上传参数状态
            List<int[]> errorIndex = new List<int[]>();
            List<ParameterMsg> setList = new List<ParameterMsg>();
            List<int[]> iserErrorIndex = new List<int[]>();
            int specialRegMsgIndex = -1;
            List<string> combineGroupList = new List<string>();
            combineGroupList.AddRange(DisplayGoupNames);
            combineGroupList.AddRange(CustomGroupNames);
            for (int i = 0; i < combineGroupList.Count; i++)
            {
                int tableIndex = paramTableIndex[combineGroupList[i]];  //表格名O(1)直接找到当前索引
                // Each table is copied and filtered to rows whose IsSelectedColumn reads true, so
                // only checked rows among the permission-visible ones are converted.
                DataView dv = DvList[tableIndex].ToTable().Copy().DefaultView;
                dv.RowFilter = string.Format("{0} IN ('true')", dv.Table.Columns["IsSelectedColumn"].ColumnName);
                DataTable dt = dv.ToTable();
                if (dt.Rows.Count != 0)
                {
                    SelectFlag = true;
                    List<ParameterMsg> getList = GetMultipleListHandler(dt, errorIndex, true, false);
                    // A checked table that yields neither messages nor errors abandons the whole
                    // download, including messages already gathered.
                    if (getList.Count == 0 && errorIndex.Count == 0)
                    {
                        setList.Clear();
                        return;
                    }
                    if (getList.Count != 0 && getList[getList.Count - 1].RegisterAddr == 32791)
                    {
                        // Its place in setList, which this table's messages join below.
                        specialRegMsgIndex = setList.Count + getList.Count - 1;
                    }
                    setList.AddRange(getList);
                    iserErrorIndex.AddRange(errorIndex);
                }
            }
            if (setList.Count != 0)
            {
                // Builds CheckDownParamDecipt, a static text summary: an axis header, then for
                // each table a name line followed by one 'code name：value' line per message. The
                // text is appended to here and never cleared.
                string checkString = setList[0].EditTableName;
                CheckDownParamDecipt += (string)this.TryFindResource("AxisLang") + setList[0].MultiAxisSlaveAddress + "--------\n";
                CheckDownParamDecipt += checkString + ">>>\n";
                for (int i = 0; i < setList.Count; i++)
                {
                    int tableIndex = paramTableIndex[setList[i].EditTableName];  //表格名O(1)直接找到当前索引
                    string addrTemp = DvList[tableIndex].Table.Rows[(ushort)setList[i].RowIndex][0].ToString();
                    string titleTemp = DvList[tableIndex].Table.Rows[(ushort)setList[i].RowIndex][1].ToString();
                    string valueTemp = ((EditParameterValue)DvList[tableIndex].Table.Rows[(ushort)setList[i].RowIndex][this.editPoRe]).EditValue;
                    if (checkString != setList[i].EditTableName)
                    {
                        checkString = setList[i].EditTableName;
                        CheckDownParamDecipt += "\n" + checkString + ">>>\n";
                    }
                    CheckDownParamDecipt += (addrTemp + " " + titleTemp + "：" + valueTemp + "\n");
                }
                CheckDownParamDecipt += "\n";
                if (specialRegMsgIndex != -1)   //这个最后写，因为这个寄存器容易停机，只有停机时修改时才会进入这点
                {
                    // Example: with five messages and the special one at index 2, it is removed
                    // and added back at index 4.
                    ParameterMsg msg = setList[specialRegMsgIndex];
                    setList.RemoveAt(specialRegMsgIndex);
                    setList.Add(msg);
                }
                // The total is the message count; IsParameterWork compares the static current
                // counter against it.
                allPbBar = setList.Count;
                SendParamData(setList, iserErrorIndex, true);
                // The header check box is cleared, then every row in every table is unchecked,
                // including rows whose messages failed.
                this.allSelectBind.BoolFlag = false;
                //全部取消勾选，为了防止选中框的错误
                for (int i = 0; i < DvList.Count; i++)
                {
                    for (int j = 0; j < DvList[i].Table.Rows.Count; j++)
                    {
                        this.DvList[i].Table.Rows[j][this.isCheckColumnIndex] = false;
                    }
                }
            }
        }

        /// <summary>
        /// 所有参数矫正到默认值（s）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownDefaultBtn_Click(object sender, RoutedEventArgs e)
        {
            // Factory-default download. It needs a connection, no running transfer and the user's
            // confirmation; GetAllParamHandler then writes each row's default value.
            if (CheckedCommnunication(sender) != true)
            {
                return;
            }
            if (IsParameterWork() == true)
            {
                ViewHandler viewHandler = new ViewHandler();
                if (viewHandler.QuestionWindowOpen("DownDefaultWarnLang") == true)
                {
                    isReadStauts = false;  //写参数状态
                    //获取参数格式
                    GetAllParamHandler(true, true);
                }
            }
        }

        /// <summary>
        /// 获取COI报文列表
        /// </summary>
        /// <returns></returns>
        private List<ParameterMsg> GetMultipleListHandler(DataTable dt, List<int[]> errorIndex, bool isWrite, bool isDefault)
        {
            try
            {
                // Turns the rows of one table into messages. A row needs an EditParameterValue and
                // a keep flag that reads false. Writes also skip rows with authority 10, except in
                // super permission. Reads merge runs of single-register rows; writes make one
                // message per row with the special register last. Unconvertible rows go to
                // errorIndex as {table index, row index}.
                bool isReadRegisterBits = false;
                //将分开的存储到一起（高地址-低地址顺序）
                List<ParameterMsg> parametersBits = new List<ParameterMsg>();
                List<ParameterMsg> FilesByteList = new List<ParameterMsg>();
                string tableName = dt.TableName;
                // The table name must be a key of paramTableIndex, otherwise the catch returns an
                // empty list.
                int dTableIndex = paramTableIndex[dt.TableName];
                for (int q = 0; q < dt.Rows.Count; q++)
                {
                    DataRow dr = dt.Rows[q];
                    UInt16 registerCount = Convert.ToUInt16(dr["RegisterNum"]); //寄存器个数
                    if (dr[this.editPoRe].GetType() == typeof(EditParameterValue))
                    {
                        EditParameterValue editValue = (EditParameterValue)dr[this.editPoRe];
                        // null (blank or unrecognised text) skips the row, just as true does.
                        bool? conformEmpty = StringToBoolJudge(dr[17].ToString());  //是否进行写空操作

                        if (conformEmpty == false)
                        {
                            if (isWrite == false ||
                             (dr[15].ToString() != "10" && MainWindow.currentMainPermission != ParameterPermission.SuperPermission)
                             || (MainWindow.currentMainPermission == ParameterPermission.SuperPermission))
                            {
                                // Writes get the 0x8000 address bit. -1 means the address text
                                // failed GetRegisterAddress, and the row is reported as an error.
                                int addrRegister = GetRegisterAddress(dr[9].ToString(), isWrite);  //起始寄存器地址
                                UInt16[] registerValue = null;
                                if (isWrite == true) //写参数时计算寄存器地址
                                {
                                    if (isDefault) //恢复出厂值下载
                                    {
                                        // For a default download, the value in column 5 replaces
                                        // the edit text before conversion.
                                        editValue.EditValue = dr[5].ToString();
                                        registerValue = GetRegisterValue2(editValue, dr, tableName);
                                    }
                                    else
                                    {
                                        //如果是键入的数值为空，则为获得寄存器的值为0，为异常值
                                        registerValue = GetRegisterValue2(editValue, dr, tableName);
                                    }

                                }
                                //基本数值判断
                                if ((addrRegister != -1 && registerValue != null && isWrite != false) || (isWrite == false && addrRegister != -1))
                                {
                                    if (isWrite == true)//写参数，为了保证特殊寄存器，必须先写
                                    {
                                        if (addrRegister == 32791)   //特殊寄存器的地址
                                        {
                                            isReadRegisterBits = true;
                                            ParameterMsg paramTemp = new ParameterMsg
                                            {
                                                ModBusModel = registerValue.Length == 1 ? CommModel.Write_06 : CommModel.WriteMultiple_10,
                                                RegisterAddr = (UInt16)addrRegister,
                                                LastRegisterAddr = (UInt16)addrRegister,
                                                RowIndex = (UInt16)editValue.RowIndex,
                                                EditTableName = tableName,
                                                MultiAxisSlaveAddress = this.AxisSlaveAddress,
                                                RegisterNumber = (UInt16)registerValue.Length,
                                                RegisterValueArray = registerValue,
                                            };
                                            parametersBits.Add(paramTemp);
                                        }
                                        else
                                        {
                                            ParameterMsg paramTemp = new ParameterMsg
                                            {
                                                ModBusModel = registerValue.Length == 1 ? CommModel.Write_06 : CommModel.WriteMultiple_10,
                                                RegisterAddr = (UInt16)addrRegister,
                                                LastRegisterAddr = (UInt16)addrRegister,
                                                RowIndex = (UInt16)editValue.RowIndex,
                                                EditTableName = tableName,
                                                MultiAxisSlaveAddress = this.AxisSlaveAddress,
                                                RegisterNumber = (UInt16)registerValue.Length,
                                                RegisterValueArray = registerValue,
                                            };
                                            FilesByteList.Add(paramTemp);
                                        }
                                    }
                                    else  //读参数时
                                    {
                                        // A multi-register row is always read as its own message,
                                        // with its register count.
                                        if (registerCount != 1)
                                        {
                                            ParameterMsg link = new ParameterMsg
                                            {
                                                ModBusModel = CommModel.Read_03,
                                                RegisterAddr = (UInt16)addrRegister,
                                                LastRegisterAddr = (UInt16)addrRegister,
                                                RowIndex = (UInt16)editValue.RowIndex,
                                                EditTableName = tableName,
                                                RegisterNumber = registerCount,
                                                MultiAxisSlaveAddress = this.AxisSlaveAddress,
                                            };
                                            FilesByteList.Add(link);
                                        }
                                        else
                                        {
                                            // A single-register row extends the previous read when
                                            // that message does not end at the special register
                                            // and its last address is one below. Example: rows at
                                            // 0x10, 0x11 and 0x12 become one read from 0x10 with
                                            // three registers and LastRegisterAddr 0x12.
                                            if (FilesByteList.Count != 0 && (FilesByteList[FilesByteList.Count - 1].LastRegisterAddr != 32791) && (addrRegister - FilesByteList[FilesByteList.Count - 1].LastRegisterAddr == 1))
                                            {
                                                FilesByteList[FilesByteList.Count - 1].LastRegisterAddr = (UInt16)addrRegister;
                                                FilesByteList[FilesByteList.Count - 1].RegisterNumber = (UInt16)(FilesByteList[FilesByteList.Count - 1].RegisterNumber + 1);//寄存器数组自动加一
                                            }
                                            else
                                            {
                                                ParameterMsg link = new ParameterMsg
                                                {
                                                    ModBusModel = CommModel.Read_03,
                                                    RegisterAddr = (UInt16)addrRegister,
                                                    LastRegisterAddr = (UInt16)addrRegister,
                                                    RowIndex = (UInt16)editValue.RowIndex,
                                                    EditTableName = tableName,
                                                    RegisterNumber = registerCount,
                                                    MultiAxisSlaveAddress = this.AxisSlaveAddress,
                                                };
                                                FilesByteList.Add(link);
                                            }
                                        }
                                    }
                                }
                                else //基本的查寻判断，地址不存在，数值为空等
                                {
                                    // Rows that fail here are later painted red and listed by
                                    // SendParamData.
                                    errorIndex.Add(new int[] { dTableIndex, editValue.RowIndex });
                                }
                            }
                        }
                    }
                }
                if (isReadRegisterBits)
                {
                    // Special-register writes follow every other write of the table, which lets
                    // GetAllParamHandler and DownCheckBtn_Click find them at the end.
                    FilesByteList.AddRange(parametersBits);
                }
                return FilesByteList;
            }
            catch (Exception)
            {
                // Any exception drops all messages for this table without adding errors.
                return new List<ParameterMsg>();
            }
        }
        #region 准备发送数据

        /// <summary>
        /// 准备发送的数据
        /// </summary>
        /// <param name="allParamList"></param>
        /// <param name="errorIndex"></param>
        private void SendParamData(List<ParameterMsg> allParamList, List<int[]> errorIndex, bool isSelect)
        {
            try
            {

                // Error rows are painted red and listed by code and name, one per line, in a
                // reminder window. The final newline is removed before display.
                if (errorIndex.Count != 0)
                {
                    //表格极速刷新引发的卡死问题,数据源改变，表格控件才会刷新
                    string message = "";
                    for (int i = 0; i < errorIndex.Count; i++)
                    {
                        int[] index = errorIndex[i];
                        message += DvList[index[0]].Table.Rows[index[1]][0] + DvList[index[0]].Table.Rows[index[1]][1].ToString() + "\n";
                        ((CurrentParameterValue)DvList[index[0]].Table.Rows[index[1]][this.currentPoRe]).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 249, 145, 145));
                    }
                    message = message.Remove(message.Length - 1, 1);
                    string mmassString2 = Application.Current.TryFindResource("WriteAllParamFailedLang") as string;
                    ViewHandler viewHander = new ViewHandler();
                    viewHander.FullReminderWindow(mmassString2+ "\n" + message);
                }
                if (allParamList.Count != 0)
                {
                    // Messages are appended, not replaced. AllParameterMsgList is static and
                    // collects messages from every axis page until a ConnectionSuccess command
                    // clears it.
                    AllParameterMsgList.AddRange(allParamList.ToList<ParameterMsg>());
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #endregion

        #region 常用动态数据处理，需要计算速度快

        /// <summary>
        /// 判断是否为十六进制
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsHexadecimal(string str)
        {
            // True when the text holds at least one character outside 0-9, A-F and a-f. Example:
            // '0x1A' matches because of the x, while '1A' and '10' do not, so GetRegisterAddress
            // returns -1 for them.
            return Regex.IsMatch(str, "[^A-Fa-f0-9]|[x]|[X]+$");
        }

        /// <summary>
        /// 将寄存器地址进行一次变换（最好使用一个double型进行处理，寄存器范围在0-8位之间）
        /// </summary>
        /// <param name="addr">0X**</param>
        /// <param name="isWrite">是否是写操作</param>
        /// <returns></returns>
        private int GetRegisterAddress(string addr, bool isWrite)
        {
            try
            {
                if (IsHexadecimal(addr))
                {
                    if (isWrite)
                    {
                        // Convert.ToInt32 with base 16 accepts a 0x prefix. Example: '0x0010'
                        // reads as 16, and as 0x8010 (32784) for a write.
                        return (int)(Convert.ToInt32(addr, 16)) | 0x8000;//写寄存器地址
                    }
                    else
                    {
                        return Convert.ToInt32(addr, 16);//读寄存器地址
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                // Text that passes the pattern but is not valid hex, such as '12.5', makes the
                // conversion throw and returns -1.
                return -1;
            }
        }

        /// <summary>
        /// 将输入值进行一次操作变换为寄存器可识别的值，没有考虑大小问题（（value - min） / 10^(-pow) ）//运算量较大
        /// </summary>
        /// <param name="editValue"></param>
        /// <param name="datarow"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ushort[] GetRegisterValue2(EditParameterValue editValue, DataRow datarow, string tableName)
        {
            // Converts the edit text to register words. Decimal or 0x hex text is parsed, with hex
            // width and sign taken from column 13 and RegisterNum. The value is multiplied by
            // 10^power from column 14 when the power is positive, then truncated to int. Returns
            // null on any exception. An empty edit value or empty max text returns RegisterNum
            // zero words.
            ushort[] registerArray = null;
            try
            {
                String minValue = datarow.ItemArray[14].ToString(); //系数幂次
                String maxValue = datarow.ItemArray[11].ToString(); //最大值
                int regisNum = Convert.ToInt32(datarow["RegisterNum"]); //寄存器个数
                registerArray = new ushort[regisNum];
                if (editValue.EditValue != "" && minValue != null && maxValue != "")
                {
                    string str = editValue.EditValue.Trim();
                    // A trailing decimal point, as in '12.', is removed before parsing.
                    if (str[str.Length - 1] == '.')
                    {
                        str = str.Remove(editValue.EditValue.Length - 1);
                    }
                    double value = 0;

                    if (str.Length > 2 && str[0] == '0')
                    {
                        if (str[1] == 'X' || str[1] == 'x')
                        {
                            // Hex text is read with the row's signedness, the same rule the result
                            // handlers use. Example: '0xFFFF' on a one-register signed row gives
                            // -1, which becomes 65535 again in the word below.
                            bool? isUnsigned = StringToBoolJudge(this.DvList[this.paramTableIndex[tableName]].Table.Rows[editValue.RowIndex][13].ToString());
                            if (isUnsigned == null)
                            {
                                isUnsigned = true;//默认读取为有符号数
                            }
                            UInt16 regiterCount = System.Convert.ToUInt16(this.DvList[this.paramTableIndex[tableName]].Table.Rows[editValue.RowIndex]["RegisterNum"].ToString()); //寄存器个数
                            if (regiterCount == 1)
                            {
                                if (isUnsigned == true)
                                {
                                    value = System.Convert.ToInt16(editValue.EditValue, 16);
                                }
                                else
                                {
                                    value = System.Convert.ToUInt16(editValue.EditValue, 16);
                                }
                            }
                            else
                            {
                                if (isUnsigned == true)
                                {
                                    value = System.Convert.ToInt32(editValue.EditValue, 16);
                                }
                                else
                                {
                                    value = System.Convert.ToUInt32(editValue.EditValue, 16);
                                }
                            }
                        }
                        else
                        {
                            value = Convert.ToDouble(str);
                        }
                    }
                    else
                    {
                        value = Convert.ToDouble(str);
                    }

                    decimal unit = (decimal)value;//拆箱

                    // Example: edit 12.34 with power 2 gives 1234. A power of 0 or below leaves
                    // the value unscaled, so 12.34 becomes 12 after truncation.
                    int pow = System.Convert.ToInt16(minValue);
                    if (pow > 0)
                    {
                        unit = ((decimal)value * (decimal)Math.Pow(10, pow));//注意小数的处理
                    }
                    int ret = (int)unit;
                    bool isDual = System.Convert.ToBoolean(datarow["IsRegisterBitsPlace"]);
                    //Bit的确定
                    if (isDual == true)
                    {
                        // A bit-field row rebuilds the whole register from every row in its group,
                        // not just itself. Example: members with values 1 at shift 0 and 3 at
                        // shift 4 give 1 | 0x30 = 0x31 (49). A member whose text does not parse
                        // adds nothing.
                        List<int> curMultiRowIndexs = ((EditParameterValue)datarow[editPoRe]).MultiRowIndexList.ToList<int>(); //将一个寄存器的值赋值到多个编辑框上
                        int curTemp = 0;
                        foreach (int rowIndex in curMultiRowIndexs)
                        {
                            EditParameterValue editValue2 = (EditParameterValue)DvList[this.paramTableIndex[tableName]].Table.Rows[rowIndex][editPoRe];
                            UInt16 step = System.Convert.ToUInt16(DvList[this.paramTableIndex[tableName]].Table.Rows[rowIndex]["ShifCount"].ToString());
                            bool? unit2 = StringToBoolJudge(DvList[this.paramTableIndex[tableName]].Table.Rows[rowIndex][13].ToString());
                            if (unit2 == null)
                            {
                                unit2 = true;//默认读取为有符号数
                            }
                            //16位寄存器大小有关（有符号数）
                            UInt16 regiterCount = System.Convert.ToUInt16(this.DvList[this.paramTableIndex[tableName]].Table.Rows[rowIndex]["RegisterNum"].ToString()); //寄存器个数
                            string editValue1 = editValue2.EditValue;
                            double? result = HexDecUintStringToDouble(editValue1, (bool)unit2, regiterCount);
                            if (result != null)
                            {
                                curTemp = ((ushort)result.Value << step) | curTemp;
                            }
                        }
                        ret = curTemp;
                    }
                    // Example: 70000 over two registers is 0x00011170, which gives low word 0x1170
                    // (4464) first and high word 1 second, the order the result handlers use when
                    // they recombine words.
                    if (regisNum == 2)
                    {
                        UInt16 formarValue = (UInt16)(ret >> 16); //高16位
                        UInt16 lowValue = (UInt16)(ret & 0x0000ffff); //低16位
                        registerArray[0] = lowValue;
                        registerArray[1] = formarValue;
                    }
                    else
                    {
                        registerArray[0] = (UInt16)ret;
                    }
                }
                return registerArray;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 将16进制数和普通数字字符串以数字的形式存储（开根号之后最大限度赋值有可能存在误差，存在问题）
        /// </summary>
        /// <param name="valueStr"></param>
        /// <param name="unit"></param>
        /// <param name="rgisterCount"></param>
        /// <returns></returns>
        private double? HexDecUintStringToDouble(string valueStr, bool unit, int rgisterCount)
        {
            // Parses as GetRegisterValue2 does, without scaling: 0x text is read at 16 or 32 bits,
            // signed when unit is true, and other text as a double. Returns null when parsing
            // fails. Example: '0xFFFF' with one register and unit true gives -1.
            double? result = null;
            try
            {
                if (valueStr.Length > 2 && valueStr[0] == '0')
                {
                    if (valueStr[1] == 'X' || valueStr[1] == 'x')
                    {
                        if (rgisterCount == 1)
                        {
                            if (unit == true)
                            {
                                result = System.Convert.ToInt16(valueStr, 16);
                            }
                            else
                            {
                                result = (double)System.Convert.ToUInt16(valueStr, 16);
                            }
                        }
                        else
                        {
                            if (unit == true)
                            {
                                result = (double)System.Convert.ToInt32(valueStr, 16);
                            }
                            else
                            {
                                result = (double)System.Convert.ToUInt32(valueStr, 16);
                            }
                        }
                    }
                    else
                    {
                        result = (double)System.Convert.ToDouble(valueStr);
                    }
                }
                else
                {
                    result = (double)System.Convert.ToDouble(valueStr);
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 将输入值进行一次处理，将处理范围在[min, max],并且得到寄存器能够识别的值（((vaule - min)/ 10^(-pow) ）  //运算量较大
        /// </summary>
        /// <param name="editValue"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="pow"></param>
        /// <returns></returns>
        private int? GetRegisterValue(EditParameterValue editValue, string min, string max, string pow)
        {
            try
            {
                // Parses the edit text, scales by 10^pow when pow is positive, and truncates. min
                // and max only have to be numeric; a non-numeric bound or value reaches the catch
                // and returns null. Example: '2.5' with pow 1 gives 25.
                if (editValue.EditValue != "" && min != null && max != null && pow != null)
                {
                    string str = editValue.EditValue.Trim();
                    if (str[str.Length - 1] == '.')
                    {
                        str = str.Remove(editValue.EditValue.Length - 1);
                    }
                    double value = Convert.ToDouble(str);

                    //注意数据结构的转换
                    double min2 = Convert.ToDouble(min);
                    double max2 = Convert.ToDouble(max);
                    decimal unit = (decimal)value;//拆箱

                    int pow1 = System.Convert.ToInt16(pow);
                    if (pow1 > 0)
                    {
                        unit = ((decimal)value * (decimal)Math.Pow(10, pow1));//注意小数的处理
                    }
                    return (int)unit;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// 权限切换重新读取参数表
        /// </summary>
        private void MainWindow_MainViewAuthorityToParamEvent()
        {
            // A permission change reloads from CurrentParamPath, so an imported file stays loaded
            // under the new filters and read-only flags.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ParameterInit(this.CurrentParamPath);
                switch (MainWindow.currentMainPermission)
                {
                    case ParameterPermission.ZeroPermission:
                        {
                            //只读
                            this.superAuthVisible.VisibleValue = Visibility.Collapsed;
                            //列不能改变（只读）
                            break;
                        }
                    case ParameterPermission.FirstPermission:
                        {
                            //保存
                            this.SaveSuperAuthorityChange();
                            this.superAuthVisible.VisibleValue = Visibility.Collapsed;
                            break;
                        }
                    case ParameterPermission.SecondPermission: //二级权限不给单次参数下载权限
                        {
                            //保存
                            this.SaveSuperAuthorityChange();
                            this.superAuthVisible.VisibleValue = Visibility.Collapsed;
                            break;
                        }
                    case ParameterPermission.SuperPermission:
                        {
                            this.superAuthVisible.VisibleValue = Visibility.Visible;
                            this.ParamGroupNameTView.ItemContainerStyle = this.TryFindResource("paraTableItemStyle") as Style; //切换组名可视
                            break;
                        }
                }
                //按钮下载配置不要变
                this.ParameterDataGird.ItemsSource = this.DvList[this.selectTableIndex];
                this.UpdataAllBtn_Click(null, null);
            }));
        }

        /// <summary>
        /// 检查机台是否连接
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool CheckedCommnunication(object sender)
        {
            // Returns true while connected. A null sender, as in programmatic calls, suppresses
            // the warning; on failure the grid selection is cleared either way.
            if (MainWindow.OnConnectionToAll == true)
            {
                return true;
            }
            else
            {
                if (sender != null)
                {
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.WarningWindowOpen("NoConnectLang");
                }
                this.ParameterDataGird.SelectedItem = null;
                return false;
            }
        }

        #region 自定义数据组字段

        /// <summary>
        /// 添加自定义配置项列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCustomItem_Click(object sender, RoutedEventArgs e)
        {
            // An empty copy of the first table's schema becomes the new group's table, and the
            // empty name tells the dialog it is a new group.
            DataTable newdt = this.DvList[0].Table.Copy();
            newdt.Clear();
            CustomWindoOpen(newdt, "");
        }

        /// <summary>
        /// 窗口解析及方法名
        /// </summary>
        /// <param name="customDt"></param>
        /// <param name="TableName"></param>
        private void CustomWindoOpen(DataTable customDt, String TableName)
        {
            // The dialog gets every shown built-in row merged into one table, all existing group
            // names for uniqueness checks, the custom group count, and the table being edited.
            // Nothing opens when the merge has no columns, which happens when no built-in group is
            // shown.
            DataTable mergeTable = AllParaMergeHandle();//合并结果为空时，不进行展示
            if (mergeTable.Columns.Count != 0)//列存在
            {
                List<string> totalName = new List<string>(); //不能简单的放入this中
                totalName.AddRange(this.ActualGroupNames);
                totalName.AddRange(this.ActualCustomGroupNames);

                // The name prefix is the AxisLang resource plus the page's Tag, so Tag must be set
                // before a group is added or edited.
                string projectName2 = (string)TryFindResource("AxisLang") + this.Tag.ToString() + "_";
                CustomParaGroup window = new CustomParaGroup(mergeTable, totalName, this.ActualCustomGroupNames.Count, customDt, TableName, projectName2);
                window.customParaGroupCallBack2 = new CustomParaGroup.CustomParaGroupCallBack(this.CustomParaGroupCallBack);
                window.Owner = Application.Current.MainWindow;
                // The dialog hides the page's hidden columns plus the four UI-only columns.
                window.hiddenColumn.AddRange(this.HiddenCollumnList);
                window.hiddenColumn.Add("EditValueColumn");
                window.hiddenColumn.Add("CurrentValueColumn");
                window.hiddenColumn.Add("IsSelectedColumn");
                window.hiddenColumn.Add("TableNameColumn");
                window.ShowDialog();
                this.CustomGroupItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// 自定义参数组的回显,
        /// </summary>
        /// <param name="customDt"></param>
        /// <param name="currentTableName"></param>
        /// <param name="originalTableName"></param>
        private bool CustomParaGroupCallBack(DataTable customDt, string currentTableName, string originalTableName)
        {
            try
            {
                // Applies the dialog result to a copy. A new name is appended to DvList and both
                // custom lists; an existing originalTableName is replaced in place and its old
                // file deleted. The index is then rebuilt, the group shown, its bit-field rows
                // linked and it is saved. Returns false with a warning on any exception.
                DataTable currentTable = customDt.Copy(); //复制新的表格，对其他表格不产生影响
                currentTable.TableName = currentTableName;
                //若表格名不存在，将会出现重复的问题
                if (!currentTable.Columns.Contains("TableNameColumn"))
                {
                    currentTable.Columns.Add("TableNameColumn");
                    currentTable.Columns["TableNameColumn"].ReadOnly = false;
                }
                else
                {
                    currentTable.Columns["TableNameColumn"].ReadOnly = false;
                }
                for (int i = 0; i < currentTable.Rows.Count; i++)
                {
                    // Every row is stamped with the new name and renumbered from 0, so RowIndex
                    // matches the copied table.
                    currentTable.Rows[i]["TableNameColumn"] = currentTableName;
                    ((EditParameterValue)currentTable.Rows[i][this.editPoRe]).RowIndex = i;
                }
                if (!this.ActualCustomGroupNames.Contains(originalTableName))
                {
                    //添加新的权限过滤为只读表格
                    this.DvList.Add(this.PermissionFilter(currentTable));//权限过滤

                    this.CustomGroupNames.Add(currentTableName);
                    this.ActualCustomGroupNames.Add(currentTableName);
                }
                else
                {
                    //修改，进行替换和权限过滤,原来的文件修改
                    int dvIndex = this.paramTableIndex[originalTableName];
                    // Replacement keeps the group's DvList position, so only names, not positions,
                    // change in the index.
                    this.DvList[dvIndex] = this.PermissionFilter(currentTable.Copy());//表格替换并且权限过滤
                    string deletePath = System.Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\"+ (string)TryFindResource("ParamInfoPathLang")+"\\{1}", this.machineNum, originalTableName + ".xml");
                    // The old file is deleted because files are named after the table, and the
                    // name may have changed.
                    File.Delete(deletePath);//修改文件
                    this.CustomGroupNames[this.CustomGroupNames.IndexOf(originalTableName)] = currentTableName;
                    this.ActualCustomGroupNames[this.ActualCustomGroupNames.IndexOf(originalTableName)] = currentTableName;
                }
                //表格索引更新
                //刷新表格名树状View
                this.ParamTableIndexHandler();
                //参数更新
                this.ParameterDataGird.ItemsSource = this.DvList[this.paramTableIndex[currentTableName]];
                this.selectTableName = currentTableName;
                this.selectTableIndex = this.paramTableIndex[currentTableName];
                //保存在本地(保存自定义参数组)
                this.SpecialRegisterHandler(selectTableIndex);
                String lang = TryFindResource("ParamInfoPathLang") as string;
                string dirPath = System.Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\"+lang+"\\", this.machineNum);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                string filePath = dirPath + currentTableName + ".xml";
                XmlOperation xml = new XmlOperation();
                DataSet ds = new DataSet();
                ds.Tables.Add(currentTable.Copy());
                // Only the saved copy loses its UI columns. The DataView kept in DvList still
                // wraps currentTable, so later edits do not reach the file until the group is
                // saved again.
                ds = DataSetToSaveXmlHandler(ds);
                Dictionary<string, string> root = new Dictionary<string, string>();
                root.Add("Machine", this.machineNum.ToString());
                root.Add("AxisNum", this.AxisSlaveAddress.ToString());
                xml.XmlWriteForDataSet3(ds, root, filePath);
                return true;
            }
            catch (Exception)
            {
                ViewHandler viewHander = new ViewHandler();
                viewHander.WarningWindowOpen("CustomFailedLang");
                return false;
            }
        }

        /// <summary>
        /// 合并所有表格数据
        /// </summary>
        /// <returns></returns>
        private DataTable AllParaMergeHandle()
        {
            // Merges every shown built-in group into one table. Each row gets fresh
            // CurrentParameterValue and EditParameterValue objects with the same text, so changes
            // made to the merged table do not reach the live rows' objects; the option lists are
            // passed as the same list instances.
            DataTable generalTable = new DataTable();
            for (int i = 0; i < DisplayGoupNames.Count; i++)
            {
                int paraTableIndex = this.paramTableIndex[DisplayGoupNames[i]];
                DataTable resultTable = DvList[paraTableIndex].ToTable();  //原表格数据不会发生改变
                for (int j = 0; j < resultTable.Rows.Count; j++)
                {
                    CurrentParameterValue curValue = (CurrentParameterValue)resultTable.Rows[j][currentPoRe];
                    EditParameterValue editValue = (EditParameterValue)resultTable.Rows[j][editPoRe];
                    CurrentParameterValue curValue2 = new CurrentParameterValue
                    {
                        CurrentValue = curValue.CurrentValue,
                    };

                    EditParameterValue editValue2 = new EditParameterValue
                    {
                        ReadOnlyAuthority = editValue.ReadOnlyAuthority,
                        EditValue = editValue.EditValue,
                        RowIndex = editValue.RowIndex,
                        TextShow = editValue.TextShow,
                        SelectedItems = editValue.SelectedItems,
                        ValueItems = editValue.ValueItems,
                        IsStopMachineSet = editValue.IsStopMachineSet,
                        EditBackground = editValue.EditBackground,
                    };
                    resultTable.Rows[j][currentPoRe] = curValue2;
                    resultTable.Rows[j][editPoRe] = editValue2;
                }
                // Tables are merged one after another, so generalTable takes the schema of the
                // first group.
                generalTable.Merge(resultTable.Copy());

            }
            return generalTable;
        }

        /// <summary>
        /// 自定义组编辑事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCustomItem_Click(object sender, RoutedEventArgs e)
        {
            // The group name comes from the header of the tree item the context menu opened on.
            // The copy gets fresh value objects, so dialog edits leave the live rows alone until
            // the callback replaces the group.
            MenuItem mu = (MenuItem)sender;
            MenuItem menuItem = (MenuItem)e.Source;
            ContextMenu contextMenu = (ContextMenu)menuItem.Parent;
            TreeViewItem treeView = (TreeViewItem)contextMenu.PlacementTarget;
            string tableName = treeView.Header.ToString();
            int tableIndex = this.paramTableIndex[tableName];
            DataTable currentTable = this.DvList[tableIndex].Table.Copy();
            for (int i = 0; i < currentTable.Rows.Count; i++) //显示只读参数
            {
                CurrentParameterValue curValue = (CurrentParameterValue)currentTable.Rows[i][currentPoRe];
                EditParameterValue editValue = (EditParameterValue)currentTable.Rows[i][editPoRe];
                CurrentParameterValue curValue2 = new CurrentParameterValue
                {
                    CurrentValue = curValue.CurrentValue,
                };

                EditParameterValue editValue2 = new EditParameterValue
                {
                    ReadOnlyAuthority = editValue.ReadOnlyAuthority,
                    EditValue = editValue.EditValue,
                    RowIndex = editValue.RowIndex,
                    TextShow = editValue.TextShow,
                    SelectedItems = editValue.SelectedItems,
                    ValueItems = editValue.ValueItems,
                    IsStopMachineSet = editValue.IsStopMachineSet,
                    EditBackground = editValue.EditBackground,
                };
                currentTable.Rows[i][currentPoRe] = curValue2;
                currentTable.Rows[i][editPoRe] = editValue2;
            }
            CustomWindoOpen(currentTable, tableName);
        }

        /// <summary>
        /// 自定义组保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveCustomItem_Click(object sender, RoutedEventArgs e)
        {
            // Exports one group, picked from the tree context menu, to an XML file the user
            // chooses.
            MenuItem mu = (MenuItem)sender;
            MenuItem menuItem = (MenuItem)e.Source;
            ContextMenu contextMenu = (ContextMenu)menuItem.Parent;
            TreeViewItem treeView = (TreeViewItem)contextMenu.PlacementTarget;
            string tableName = treeView.Header.ToString();
            DataSet saveSet = new DataSet();
            int tableIndex = this.paramTableIndex[tableName];
            DataTable saveTable = this.DvList[tableIndex].Table.Copy();
            saveTable.Columns.Remove("IsSelectedColumn");
            saveTable.Columns.Remove("EditValueColumn");
            if (saveTable.Columns.Contains("TableNameColumn"))
            {
                saveTable.Columns.Remove("TableNameColumn");
            }
            // Same column swap as DataSetToSaveXmlHandler. With EditValueColumn removed, inserting
            // the string column at currentPoRe moves CurrentValueColumn to editPoRe; its text is
            // copied across, and RemoveAt(editPoRe) drops the object column.
            saveTable.Columns[currentPoRe].ReadOnly = false;
            String tempStr = saveTable.Columns[currentPoRe].ColumnName;
            saveTable.Columns.Add("CurrentValueColum", typeof(string)).SetOrdinal(currentPoRe);
            foreach (DataRow dr in saveTable.Rows)
            {
                if (dr[editPoRe].GetType() == typeof(CurrentParameterValue))
                {
                    dr[currentPoRe] = ((CurrentParameterValue)dr[editPoRe]).CurrentValue;
                }
                else
                {
                    dr[currentPoRe] = "";
                }
            }
            saveTable.Columns.RemoveAt(editPoRe);
            String col = TryFindResource("CurrentValueLang") as string;
            saveTable.Columns[currentPoRe].ColumnName = col;
            tableName = saveTable.TableName;
            saveSet.Tables.Add(saveTable);
            if (saveSet.Tables.Count != 0)
            {
                System.Windows.Forms.SaveFileDialog openfile = new System.Windows.Forms.SaveFileDialog();
                bool isSelect = false;
                string path = "";
                openfile.CheckFileExists = false;
                openfile.Title = TryFindResource("SaveCustomGroupLang") as string;
                openfile.Filter = "(*.xml)|*.xml|所有文件(*.*)|*.*";
                openfile.FileName = tableName;//当前文件名
                if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    XmlOperation xmlOperation = new XmlOperation
                    {
                        XmlPath = (path = openfile.FileName)
                    };
                    // XmlWriteForDataSet gets the model number along with the data; on success the
                    // saved path is shown.
                    isSelect = xmlOperation.XmlWriteForDataSet(saveSet, machineNum);
                }
                if (isSelect)
                {
                    String str = TryFindResource("SaveSuccessLang") as string;
                    ViewHandler vhandle = new ViewHandler();
                    String title = str + "\n" + path;
                    vhandle.FullReminderWindow(title);
                }

            }
            else
            {
                ViewHandler vhandle = new ViewHandler();
                vhandle.WarningWindowOpen("SaveParaWarnLang");
            }
        }

        /// <summary>
        /// 自定义组删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteCustomItem_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, deletes the group's file if it exists, removes its DataView,
            // shows the first table and rebuilds the index, so every later table moves down one
            // position.
            MenuItem mu = (MenuItem)sender;
            MenuItem menuItem = (MenuItem)e.Source;
            ContextMenu contextMenu = (ContextMenu)menuItem.Parent;
            TreeViewItem treeView = (TreeViewItem)contextMenu.PlacementTarget;
            string tableName = treeView.Header.ToString();
            ViewHandler viewHandle = new ViewHandler();
            string message = TryFindResource("DeleteCustomParaWarnLang") + "\n<" + tableName + ">";
            bool result = viewHandle.FullQuestionWindowOpen(message, false);
            if (result)
            {
                string dirPath = System.Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\"+ (string)TryFindResource("ParamInfoPathLang")+ "\\{1}", this.machineNum, tableName + ".xml");
                if (File.Exists(dirPath)) //删除本地文件
                {
                    File.Delete(dirPath);
                }
                int tableIndex = this.paramTableIndex[tableName];
                //删除自定义列表
                this.DvList.RemoveAt(tableIndex);
                this.selectTableName = "";
                this.selectTableIndex = 0;
                // The first DvList entry is always a built-in group while any are loaded, so the
                // grid falls back to it.
                this.ParameterDataGird.ItemsSource = this.DvList[0];
                this.CustomGroupNames.Remove(tableName);
                this.ActualCustomGroupNames.Remove(tableName);
                //表格索引更新
                //刷新表格名树状View
                this.ParamTableIndexHandler();
            }
        }

        #endregion

        #region 自定义参数对比

        /// <summary>
        /// 参数对比内容获取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SrcFileBtn_Click(object sender, RoutedEventArgs e)
        {
            // Picking a file fills the path box, moves the caret to its end, and starts the
            // comparison at once.
            this.ReminderTb.Text = "";//清除错误信息
            string title = Application.Current.TryFindResource("OpenFileLang") as string;
            System.Windows.Forms.OpenFileDialog openFile = new System.Windows.Forms.OpenFileDialog();
            openFile.Title = title;
            openFile.Filter = "(*.xml)|*.xml";
            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = openFile.FileName;
                // The extension test is a plain substring match on .xml or .XML.
                if (path.Contains(".xml") || path.Contains(".XML"))
                {
                    this.SrcFileTb1.Text = path;
                    this.SrcFileTb1.Focus();
                    this.SrcFileTb1.Select(SrcFileTb1.Text.Length, 0);
                    this.SrcFileTb1.ScrollToEnd();
                    this.StartBtn_Click(null, null);
                }
                else
                {
                    ViewHandler viewHandle = new ViewHandler();
                    viewHandle.WarningWindowOpen("InputParaFailedLang");
                    return;
                }
            }
        }

        /// <summary>
        /// 参数对比处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty path box does nothing; otherwise old messages are cleared and the file is
            // compared.
            if (this.SrcFileTb1.Text != "")
            {
                this.ReminderTb.Text = "";
                ConstrastDtHandle(this.SrcFileTb1.Text);
            }
        }

        /// <summary>
        /// 参数码对比处理
        /// </summary>
        /// <param name="path"></param>
        private void ConstrastDtHandle(string path)
        {
            // Compares a saved parameter file with the page's current values. The file must name
            // this model, and its first table must have three columns fewer than the live layout,
            // which matches a file written by SaveParameterHandle. Differences fill
            // ContrastParamItemSource for the comparison grid.
            try
            {
                XmlOperation xmlOperation = new XmlOperation();
                DataSet ds = xmlOperation.XmlReadToDataSet(path);

                if (ds != null && ds.Tables.Count != 0)
                {
                    if (ds.DataSetName == machineNum)
                    {
                        this.ContrastParamItemSource.Clear();
                        Dictionary<string, int[]> keyInfo = new Dictionary<string, int[]>();
                        // Keys are parameter codes (column 0) from built-in groups only, and the
                        // first table and row holding a code win.
                        for (int i = 0; i < ActualGroupNames.Count; i++)
                        {
                            for (int j = 0; j < DvList[i].Table.Rows.Count; j++)
                            {
                                string key = DvList[i].Table.Rows[j][0].ToString();
                                int[] val = new int[] { i, j };
                                if (!keyInfo.ContainsKey(key))
                                {
                                    keyInfo.Add(key, val);
                                }
                            }
                        }
                        // Example: a working table of 22 columns needs a file table of 19, the
                        // column count before the UI columns were added.
                        if (ds.Tables[0].Columns.Count == DvList[0].Table.Columns.Count - 3)
                        {
                            for (int i = 0; i < ds.Tables.Count; i++)
                            {
                                DataTable dt = ds.Tables[i];
                                foreach (DataRow dr in dt.Rows)
                                {
                                    bool flag = false;
                                    string key = dr[0].ToString();
                                    string setValue = "null";
                                    // The file's value sits at currentPoRe, where saving placed
                                    // the current value text.
                                    string mailValue = dr[currentPoRe].ToString();
                                    if (keyInfo.ContainsKey(key))
                                    {
                                        int[] val = keyInfo[key];
                                        DataRow curDr = DvList[val[0]].Table.Rows[val[1]];
                                        setValue = ((CurrentParameterValue)curDr[currentPoRe]).CurrentValue;
                                        // When both values are non-empty they are compared as
                                        // doubles, so '1.0' equals '1'. When exactly one is empty
                                        // the row differs. A code missing from the page differs
                                        // when the file has a value, and is shown with current
                                        // value 'null'.
                                        if (setValue != "" && mailValue != "")
                                        {
                                            double setNum = Convert.ToDouble(setValue);
                                            double mailNum = Convert.ToDouble(mailValue);
                                            if (mailNum != setNum)
                                            {
                                                flag = true;
                                            }
                                        }
                                        else if (!(setValue == "" && mailValue == ""))
                                        {
                                            flag = true;
                                        }
                                    }
                                    else
                                    {
                                        if (mailValue != "")
                                        {
                                            flag = true;
                                        }
                                    }
                                    if (flag)//输入和输出不等
                                    {
                                        ParameterContrastInfo para = new ParameterContrastInfo
                                        {
                                            ConstrastNum = dr[0].ToString(),
                                            ConstrastName = dr[1].ToString(),
                                            CurrentSetValue = setValue,
                                            SrcSetValue = mailValue,
                                            UintValue = dr[5].ToString()
                                        };
                                        this.ContrastParamItemSource.Add(para);

                                    }
                                }
                            }
                        }
                        else
                        {
                            ViewHandler viewHander1 = new ViewHandler();
                            viewHander1.WarningWindowOpen("ContrastFailedWarnLang");
                            return;
                        }
                        // An empty and a non-empty result both show green text; only the message
                        // resource differs.
                        if (this.ContrastParamItemSource.Count == 0)
                        {
                            this.ReminderTb.Text = Application.Current.TryFindResource("ReminderNullLang") as string;
                            this.ReminderTb.Foreground = new SolidColorBrush(Colors.Green);
                        }
                        else
                        {
                            this.ReminderTb.Text = Application.Current.TryFindResource("ContrastParamOKLang") as string; ;
                            this.ReminderTb.Foreground = new SolidColorBrush(Colors.Green);
                        }
                    }
                    else
                    {
                        ViewHandler viewHander = new ViewHandler();
                        viewHander.WarningWindowOpen("ContrastWarnLang");
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as non-numeric value text, shows the comparison failure
                // warning and leaves the rows gathered so far.
                ViewHandler viewHander = new ViewHandler();
                viewHander.WarningWindowOpen("ContrastFailedWarnLang");
            }

        }

        /// <summary>
        /// 对比按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContrastParaBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ContrastGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 关闭对比按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContrastCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closing sets the binding to Hidden, while ContrastParameterOpen later sets it
            // Visible again.
            this.constrastVisible.VisibleValue = Visibility.Hidden;
        }

        #endregion

        #region 右键菜单按钮（一、右上，二、配置项、三、组项）

        /// <summary>
        /// 同键删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only allowed while no connection is reported. After the delete, the shown table is
            // renumbered so RowIndex stays positional, and the tables are marked modified.
            if (CheckMachineConnect() == false)
            {
                return;
            }
            MenuItem menuItem = (MenuItem)sender;
            if (menuItem.DataContext.GetType() == typeof(DataRowView))
            {
                DataRowView drv = (DataRowView)menuItem.DataContext;
                drv.Row.Delete();
                //刷新列的索引位置
                this.UpdateRowIndex();
                RefreshValue = true;
            }

        }

        /// <summary>
        /// 在上一行增加一行行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpMenu_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect() == false)
            {
                return;
            }
            MenuItem mu = (MenuItem)sender;
            if (mu.DataContext.GetType() == typeof(DataRowView))
            {
                DataRowView drv = (DataRowView)mu.DataContext;
                // The new row is inserted at the clicked row's position, pushing that row down;
                // DownMenu_Click uses position + 1. A negative index is clamped to 0.
                int rowIndex = ((EditParameterValue)drv[editPoRe]).RowIndex;
                if (rowIndex < 0)
                {
                    rowIndex = 0;
                }
                string curTableName = this.DvList[this.selectTableIndex].Table.TableName;
                // The new row is built for the shown table, which is the one whose row was
                // right-clicked.
                DataRow dr = NewParamDataRowConfig(DvList[this.selectTableIndex].Table.NewRow(), curTableName, rowIndex);
                DvList[this.selectTableIndex].Table.Rows.InsertAt(dr, rowIndex);

                //刷新列的索引位置
                this.UpdateRowIndex();
                RefreshValue = true;
            }

        }

        /// <summary>
        /// 在一行增加一行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownMenu_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect() == false)
            {
                return;
            }
            MenuItem mu = (MenuItem)sender;
            if (mu.DataContext.GetType() == typeof(DataRowView))
            {
                DataRowView drv = (DataRowView)mu.DataContext;
                // Inserting after the last row uses an index equal to the row count, which
                // InsertAt places at the end.
                int rowIndex = ((EditParameterValue)drv[editPoRe]).RowIndex + 1;
                string curTableName = this.DvList[this.selectTableIndex].Table.TableName;
                DataRow dr = NewParamDataRowConfig(DvList[this.selectTableIndex].Table.NewRow(), curTableName, rowIndex);
                DvList[this.selectTableIndex].Table.Rows.InsertAt(dr, rowIndex);
                //刷新列的索引位置
                this.UpdateRowIndex();
                RefreshValue = true;
            }
        }

        #endregion

        #region 多选框

        /// <summary>
        /// 全选框单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxHeader_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The header box binds to allSelectBind. It starts checked only when the shown
                // table has visible rows and every one of them is checked; any conversion error
                // leaves the binding unchanged.
                CheckBox ck = (CheckBox)sender;
                DataTable dt = this.DvList[this.selectTableIndex].ToTable();
                bool temp = true;
                ck.DataContext = this.allSelectBind;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (Convert.ToBoolean(dt.Rows[i][this.isCheckColumnIndex]) == false)
                    {
                        temp = false;
                        break;
                    }
                }
                if (dt.Rows.Count == 0)
                {
                    //不能进行全选
                    temp = false;
                }
                this.allSelectBind.BoolFlag = temp;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 全选本身取消选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkColum_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking any row unchecks the header; checking a row never re-checks it.
            if (sender.GetType() == typeof(CheckBox))
            {
                CheckBox ck = (CheckBox)sender;
                if (ck.IsChecked == false)
                {
                    this.allSelectBind.BoolFlag = false;
                }
            }
        }

        /// <summary>
        /// 单击全选，选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxHeader_Click(object sender, RoutedEventArgs e)
        {
            // Writes the header state, as text, into the check column of every visible row of the
            // shown table. The loop runs over a filtered copy, so RowIndex is used to reach the
            // live row.
            CheckBox ck = (CheckBox)sender;
            DataTable dt = this.DvList[this.selectTableIndex].ToTable();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int row = ((EditParameterValue)dt.Rows[i][this.editPoRe]).RowIndex;
                //dt[i].ItemArray[3] 和 dt[i]["SetValueColumn"]  必须使用datarow的方式
                this.DvList[this.selectTableIndex].Table.Rows[row][this.isCheckColumnIndex] = ck.IsChecked.Value.ToString();
            }
        }

        #endregion

        #region 数据源绑定

        /// <summary>
        /// 一级界面刷新事件
        /// </summary>
        /// <param name="machineStatus"></param>
        /// <param name="registerAddr"></param>
        /// <param name="slaveAddr"></param>
        private void CommunicationControl_MachineStatusToParamEvent(ushort[] machineStatus, ushort registerAddr, ushort slaveAddr)
        {
            Action action = null;
            // Ignored for other axes. It runs on the UI thread while the page is loaded. When bit
            // value 8 of the second status word is set, ServoInitStatus becomes true and a focused
            // stop-only edit box becomes read-only; when the bit clears, the flag goes false and
            // the box becomes writable. Each change is acted on once.
            if (slaveAddr == this.AxisSlaveAddress)
            {
                this.Dispatcher.BeginInvoke(action ?? (action = delegate
                {
                    try
                    {
                        if (machineStatus != null && this.IsLoaded == true)
                        {
                            if ((machineStatus[1] & 8) == 8)
                            {
                                if (ServoInitStatus)  //如果为初始化状态
                                {
                                    return;
                                }
                                ServoInitStatus = true;
                                if (this.editTBox != null && this.editTBox.DataContext.GetType() == typeof(EditParameterValue))
                                {
                                    EditParameterValue value = (EditParameterValue)this.editTBox.DataContext;
                                    if (value.ReadOnlyAuthority == false && value.IsStopMachineSet && ServoInitStatus)
                                    {
                                        this.editTBox.IsReadOnly = true;
                                        value.TextShow = Visibility.Visible;   //restore original display template
                                    }
                                }
                            }
                            else
                            {
                                if (!ServoInitStatus)  //如果为运行状态
                                {
                                    return;
                                }
                                ServoInitStatus = false;
                                if (this.editTBox != null)
                                {
                                    this.editTBox.IsReadOnly = false;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        #endregion

        #region 编辑框及下拉框

        /// <summary>
        /// 文本框丢失事件，显示筛选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Range check on leaving an edit box. EditValue, parsed as decimal or 0x hex like
            // GetRegisterValue2, must lie within columns 10 and 11. Out-of-range text warns and
            // restores the current value, and a parse error restores it silently. Example: min 0
            // and max 100 accept '0x64' (100) but reject '101'.
            TextBox textbox = (TextBox)sender;
            EditParameterValue editValue = (EditParameterValue)(textbox.DataContext);
            try
            {
                if (textbox.IsReadOnly == false && (editValue.TextShow) == Visibility.Visible)
                {
                    string E = DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][10].ToString();
                    string F = DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][11].ToString();
                    if (textbox.Text != "" && E != "" && F != "")
                    {
                        double eInt = Convert.ToDouble(DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][10].ToString());
                        double fInt = Convert.ToDouble(DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][11].ToString());
                        string diao = editValue.EditValue;
                        double diaoClone = 0;
                        if (editValue.EditValue.Length > 2 && editValue.EditValue[0] == '0')
                        {
                            if (editValue.EditValue[1] == 'X' || editValue.EditValue[1] == 'x')
                            {
                                bool? isUnsigned = StringToBoolJudge(DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][13].ToString());
                                if (isUnsigned == null)
                                {
                                    isUnsigned = true;//默认读取为有符号数
                                }
                                UInt16 regiterCount = System.Convert.ToUInt16(this.DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex]["RegisterNum"].ToString()); //寄存器个数
                                if (regiterCount == 1)
                                {
                                    if (isUnsigned == true)
                                    {
                                        diaoClone = System.Convert.ToInt16(editValue.EditValue, 16);
                                    }
                                    else
                                    {
                                        diaoClone = System.Convert.ToUInt16(editValue.EditValue, 16);
                                    }
                                }
                                else
                                {
                                    if (isUnsigned == true)
                                    {
                                        diaoClone = System.Convert.ToInt32(editValue.EditValue, 16);
                                    }
                                    else
                                    {
                                        diaoClone = System.Convert.ToUInt32(editValue.EditValue, 16);
                                    }
                                }
                            }
                            else
                            {
                                diaoClone = System.Convert.ToDouble(diao);
                            }
                        }
                        else
                        {
                            diaoClone = System.Convert.ToDouble(diao);
                        }
                        //超出范围
                        if (diaoClone < eInt || diaoClone > fInt)
                        {
                            ViewHandler viewHandle = new ViewHandler();
                            viewHandle.WarningWindowOpen("OutOfRangeLang");
                            editValue.EditForeground = Brushes.Black;
                            CurrentParameterValue curValue = (CurrentParameterValue)(DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][currentPoRe]);
                            textbox.Text = curValue.CurrentValue;
                        }
                    }
                }
            }
            catch (Exception)   //超出了范围
            {
                editValue.EditForeground = Brushes.Black;
                CurrentParameterValue curValue = (CurrentParameterValue)(DvList[this.selectTableIndex].Table.Rows[editValue.RowIndex][currentPoRe]);
                textbox.Text = curValue.CurrentValue;
            }
            // Writable rows always end editable, undoing a stop-only lock set on focus.
            if (editValue.ReadOnlyAuthority == false)
            {
                textbox.IsReadOnly = false;
            }
        }

        /// <summary>
        /// 文本框获取事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // SelectAll is deferred through the dispatcher so it runs after the click that gave
            // focus; editTBox is recorded at the same time, and the machine-status handler reads
            // it later.
            TextBox textbox = (TextBox)sender;
            //不然会鼠标单击两次
            textbox.Dispatcher.BeginInvoke(new Action(() =>
            {
                (textbox).SelectAll();
                this.editTBox = textbox;
            }));
            //在停机中，修改了特殊的数值寄存器，进行写防止
            if (textbox.DataContext != null)  //备份EditIndex 和 tempBox
            {
                // A stop-only writable row is locked while ServoInitStatus is set.
                EditParameterValue editValue = (EditParameterValue)textbox.DataContext;
                //Visibility = Visibility.Collapsed ,获得这个Textbox焦点时，下拉框弹出
                if (editValue.ReadOnlyAuthority == false && editValue.IsStopMachineSet && ServoInitStatus)
                {
                    if (this.editTBox != null)
                    {
                        this.editTBox.IsReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// 文本框点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // Deferred checks on click. Read-only rows warn. Stop-only rows warn and lock while
            // stopped and connected. Otherwise the current cell's colours are reset, and rows with
            // drop-down options get TextShow collapsed; editCombobox_DropDownClosed sets it back
            // to Visible.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TextBox textbox = (TextBox)sender;
                if (textbox != null)
                {
                    if (textbox.DataContext != null)  //备份EditIndex 和 tempBox
                    {
                        EditParameterValue editValue = (EditParameterValue)textbox.DataContext;
                        //不可读写的时候文本框不获得焦点
                        if (editValue.ReadOnlyAuthority == true)
                        {
                            ViewHandler viewHandle = new ViewHandler();
                            textbox.SelectAll();
                            viewHandle.WarningWindowOpen("AuthorityWarnLang");
                        }
                        //停机中，停机写精度的控制
                        else if (editValue.IsStopMachineSet == true && ServoInitStatus == true && MainWindow.OnConnectionToAll == true)
                        {
                            this.editTBox.IsReadOnly = true;
                            ViewHandler viewHandle = new ViewHandler();
                            viewHandle.WarningWindowOpen("StopSetWarnLang");
                        }
                        else
                        {
                            if (DvList[this.selectTableIndex].Table.Rows.Count >= editValue.RowIndex)
                            {
                                DataTable curTable = DvList[this.selectTableIndex].Table;
                                ((CurrentParameterValue)(curTable.Rows[editValue.RowIndex][currentPoRe])).CurrentBackground = Brushes.White;//修改背景色
                                ((CurrentParameterValue)(curTable.Rows[editValue.RowIndex][currentPoRe])).CurrentForeground = Brushes.Black;
                                if (editValue.SelectedItems.Count != 0)
                                {
                                    editValue.TextShow = Visibility.Collapsed;  //collapsed 释放焦点
                                }
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// 文本框文本改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing into the focused box turns the edit text purple and checks the row for a
            // checked-row download; clearing the box unchecks it. Text changes on boxes without
            // focus are ignored.
            if (this.ParameterDataGird.SelectedItem == null)
            {
                return;
            }
            if (this.ParameterDataGird.SelectedItem.GetType() == typeof(DataRowView))
            {
                DataRowView dataRowView = (DataRowView)(this.ParameterDataGird.SelectedItem);
                TextBox textbox = (TextBox)sender;
                if (textbox.IsFocused)
                {
                    ((EditParameterValue)dataRowView.Row[editPoRe]).EditForeground = new SolidColorBrush(Color.FromArgb(255, 196, 5, 205));
                    //编辑区空白不进行下载
                    if (textbox.Text == "")
                    {
                        dataRowView.Row[isCheckColumnIndex] = false;
                    }
                    else
                    {
                        dataRowView.Row[isCheckColumnIndex] = true;
                    }
                }
            }
        }

        /// <summary>
        /// 下拉框按键事件（写入数值，数值超出范围实验）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return ends editing: TextShow becomes visible, the key is consumed, and a synthetic
            // Tab key-down is pushed through InputManager so focus moves to the next element.
            if (e.Key == Key.Return)
            {
                //要么这句话没效果，要么Lostfocus没效果，一个等同执行即可
                TextBox textbox = (TextBox)sender;
                EditParameterValue editValue = (EditParameterValue)textbox.DataContext;
                if (editValue != null)
                {
                    editValue.TextShow = Visibility.Visible;//释放焦点  //没有效果
                    UIElement elementTemp = e.OriginalSource as UIElement;

                    elementTemp.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));  //没有效果
                    e.Handled = true;   //直接将按下的值吃掉啊
                    KeyEventArgs eDown = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Tab) { RoutedEvent = Keyboard.KeyDownEvent };
                    InputManager.Current.ProcessInput(eDown);
                }
            }
            else
            {
                // For other keys, a read-only row or a stopped stop-only row gets a warning, and
                // the key is marked handled; MyKeyDown then resets Handled from its list of
                // allowed keys.
                TextBox textbox = (TextBox)sender;
                if (textbox != null)
                {
                    if (textbox.DataContext != null)  //备份EditIndex 和 tempBox
                    {
                        EditParameterValue editValue = (EditParameterValue)textbox.DataContext;
                        //不可读写的时候文本框不获得焦点
                        if (editValue.ReadOnlyAuthority == true)
                        {
                            textbox.SelectAll();
                            ViewHandler viewHandle = new ViewHandler();
                            viewHandle.WarningWindowOpen("AuthorityWarnLang");
                        }
                        else if (editValue.IsStopMachineSet == true && ServoInitStatus == true)
                        {
                            textbox.SelectAll();
                            ViewHandler viewHandle = new ViewHandler();
                            viewHandle.WarningWindowOpen("StopSetWarnLang");
                        }
                        e.Handled = true;
                    }
                }
                MyKeyDown(sender, e);
            }
        }

        /// <summary>
        /// 按键权限获取，用于切换焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyKeyDown(object sender, KeyEventArgs e)
        {
            // Allowed keys for numeric and hex entry: digits on both keyboards, X, A to F, minus,
            // decimal point, the arrow keys and Tab. Every other key is swallowed by setting
            // Handled.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) //小键盘数值可以使用
            {
                e.Handled = false;
                return;
            }
            if (e.Key >= Key.D0 && e.Key <= Key.D9) //大键盘数值可以使用
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.X)
            {
                e.Handled = false;
                return;
            }
            if (e.Key >= Key.A && e.Key <= Key.F)   //ABCDEF按键可以使用
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.OemMinus)  //-按键可以增加
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.OemPeriod)//小数点
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Decimal) //小数点
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Subtract) //小键盘-号
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Up) //上下左右按键
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Down) //
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Right) //
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Left) //
            {
                e.Handled = false;
                return;
            }
            if (e.Key == Key.Tab) //TABE按下释放焦点
            {
                e.Handled = false;
                return;
            }
            //屏蔽其他按键
            e.Handled = true;
        }

        /// <summary>
        /// 下拉框可显示时，获得焦点（下拉框单击无响应未解决）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editCombobox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Deferred until after the visibility change: a combo box that becomes visible takes
            // focus and opens its list, and one that hides closes its list.
            Action action = null;
            ComboBox combobox = (ComboBox)sender;
            if (combobox != null)
            {
                Dispatcher dispatcher = this.Dispatcher;
                if (action == null)
                {
                    action = delegate
                    {
                        if ((combobox).Visibility == Visibility.Visible)
                        {
                            (combobox).Focus();

                            (combobox).IsDropDownOpen = true; // 如果列表未关闭不能切换
                        }
                        else
                        {
                            (combobox).IsDropDownOpen = false;
                        }
                    };
                }
                //单击两次有响应
                dispatcher.BeginInvoke(action);  //不用接收退出信号
            };
        }

        /// <summary>
        /// 参数展示列表关闭后，选中的下拉框选项放入到参数展示列表中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editCombobox_DropDownClosed(object sender, EventArgs e)
        {
            // A selection writes the matching ValueItems entry as the edit value, turns it purple
            // if it changed, and checks the row. Closing without a selection only restores
            // TextShow. SelectedIndex indexes ValueItems, so both option lists must have the same
            // length.
            ComboBox combobox = (ComboBox)sender;
            if (combobox != null)
            {
                EditParameterValue editPara = (EditParameterValue)combobox.DataContext;
                if (editPara != null)  //防止空数据(未装载)
                {
                    if (combobox.SelectedIndex != -1)
                    {
                        if (editPara.EditValue != editPara.ValueItems[combobox.SelectedIndex])
                        {
                            editPara.EditForeground = new SolidColorBrush(Color.FromArgb(255, 196, 5, 205));//下拉框选中时候变色
                        }
                        editPara.EditValue = editPara.ValueItems[combobox.SelectedIndex];
                        DvList[this.selectTableIndex].Table.Rows[editPara.RowIndex][this.isCheckColumnIndex] = true;//选中
                    }
                    editPara.TextShow = Visibility.Visible;//可展示文字内容
                }
            }
        }
        #endregion

        #region 树状表名

        /// <summary>
        /// 表格名铵光后文本全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //不然会鼠标单击两次
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TextBox textbox = (TextBox)sender;
                // Deferred so the selection survives the click that focused the box.
                textbox.SelectAll();
            }));
        }

        /// <summary>
        /// 文本框失去焦点后隐去，文本替换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            //同时发送信号到其他界面进行数据读取，并且阻止左边树状View节点的消息封包
            ParameterTableNames itemNames = (ParameterTableNames)textbox.DataContext;
            // Losing focus brings the name's text block back.
            if (itemNames.TextBlockShow == Visibility.Collapsed)
            {
                itemNames.TextBlockShow = Visibility.Visible;
                //宽度改变也会引发粗体字变化
            }
        }

        /// <summary>
        /// 文本框更改可视时，选择区更改（在IsVisible上有bug）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The rename is committed when the loaded name box turns collapsed. An empty name, or
            // one already used by a built-in or custom group, is rejected and the old name
            // restored. Otherwise the name is replaced in both name lists, the table and each
            // TableNameColumn cell, HisText is updated, and the index rebuilt.
            TextBox textbox = (TextBox)sender;
            if (textbox.IsLoaded && textbox.Visibility == Visibility.Collapsed)
            {
                //命名，修改互不相同
                ParameterTableNames itemNames = (ParameterTableNames)textbox.DataContext;
                List<string> totalName = new List<string>(); //不能简单的放入this中
                totalName.AddRange(this.ActualGroupNames);
                totalName.AddRange(this.ActualCustomGroupNames);
                if (textbox.Text != itemNames.HisText)
                {
                    if (textbox.Text == "" || totalName.Contains(textbox.Text))
                    {
                        //说明原表格名不可用
                        itemNames.TextStr = itemNames.HisText;
                        ViewHandler viewHandle = new ViewHandler();
                        viewHandle.WarningWindowOpen("CustomParaWarnLang2");
                    }
                    else if (textbox.Text != itemNames.HisText)
                    {
                        //表格名替换，
                        int indexDis = this.DisplayGoupNames.IndexOf(itemNames.HisText);//原因为自定义表格自定义表格一直在前面
                        int indexAcu = this.ActualGroupNames.IndexOf(itemNames.HisText);//自定义表格一直在前面
                        this.DisplayGoupNames[indexDis] = textbox.Text;
                        this.ActualGroupNames[indexAcu] = textbox.Text;
                        //表格替换（datatables）
                        int tableIndex = this.paramTableIndex[itemNames.HisText];
                        this.DvList[tableIndex].Table.TableName = textbox.Text;
                        if (this.DvList[tableIndex].Table.Columns.Contains("TableNameColumn"))
                        {
                            for (int i = 0; i < this.DvList[tableIndex].Table.Rows.Count; i++)
                            {
                                this.DvList[tableIndex].Table.Rows[i]["TableNameColumn"] = textbox.Text;
                            }
                        }
                        itemNames.HisText = textbox.Text;
                        //刷新树状表格名索引
                        this.ParamTableIndexHandler();
                    }
                }
            }
        }

        /// <summary>
        /// 树状，回车键盘焦点切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return collapses the name box, which triggers tableNameTBox_IsVisibleChanged to
            // commit the new name.
            if (e.Key == Key.Return)
            {
                TextBox textbox = (TextBox)sender;
                if (textbox.Visibility != Visibility.Collapsed)
                {
                    textbox.Visibility = Visibility.Collapsed;  //会引发IsVisible监听事件
                }
            }
        }

        /// <summary>
        /// 表格名重命名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReName_Click(object sender, RoutedEventArgs e)
        {
            // Puts the tree item into edit mode by collapsing its text block, and marks the tables
            // modified. Allowed only while no connection is reported.
            try
            {
                if (CheckMachineConnect() == false)
                {
                    return;
                }
                MenuItem mu = (MenuItem)sender;
                MenuItem menuItem = (MenuItem)e.Source;
                ContextMenu contextMenu = (ContextMenu)menuItem.Parent;
                TreeViewItem treeView = (TreeViewItem)contextMenu.PlacementTarget;
                if (treeView.Header.GetType() == typeof(ParameterTableNames))
                {
                    ParameterTableNames itemNames = (ParameterTableNames)treeView.Header;
                    itemNames.TextBlockShow = Visibility.Collapsed;
                    RefreshValue = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 上方插入新的表名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpItem_Click(object sender, RoutedEventArgs e)
        {
            // Inserts a new group above the clicked one, at the same tree position and the same
            // DvList index, so the clicked group moves down.
            if (CheckMachineConnect() == false)
            {
                return;
            }
            MenuItem mu = (MenuItem)sender;
            if (mu != null)
            {
                if (mu.DataContext.GetType() == typeof(ParameterTableNames))
                {
                    ParameterTableNames itemNames = (ParameterTableNames)mu.DataContext;
                    int currentIndex = this.ParamTreeItemNames.IndexOf(itemNames); ;//在第几个索引之后插入一个节点
                                                                                   //index从0开
                    if (currentIndex != -1)
                    {
                        int treeItemIndex = currentIndex;
                        if (treeItemIndex == -1)
                        {
                            treeItemIndex = 0;
                        }
                        int tableIndex = this.paramTableIndex[itemNames.TextStr];
                        if (tableIndex == -1)
                        {
                            tableIndex = 0;
                        }
                        this.AddTableHadler(treeItemIndex, tableIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 下方插入新的表名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownItem_Click(object sender, RoutedEventArgs e)
        {
            // Inserts below the clicked group: tree position + 1 and DvList index + 1.
            if (CheckMachineConnect() == false)
            {
                return;
            }
            MenuItem mu = (MenuItem)sender;
            if (mu != null)
            {
                if (mu.DataContext.GetType() == typeof(ParameterTableNames))
                {
                    ParameterTableNames itemNames = (ParameterTableNames)mu.DataContext;
                    int currentIndex = this.ParamTreeItemNames.IndexOf(itemNames); ;//在第几个索引之后插入一个节点
                    if (currentIndex != -1)
                    {
                        int treeItemIndex = currentIndex + 1;
                        int tableIndex = this.paramTableIndex[itemNames.TextStr] + 1;//插入到这个表格之前
                        this.AddTableHadler(treeItemIndex, tableIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 插入表格
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <param name="tableIndex"></param>
        private void AddTableHadler(int itemIndex, int tableIndex)
        {
            // The default name is the NewTableLang text plus the built-in group count + 1, so with
            // three groups it ends in 4. If that name is taken, NewTableLang plus month and day is
            // used instead.
            string tableName = (this.TryFindResource("NewTableLang") as String) + (this.ActualGroupNames.Count + 1).ToString();
            List<string> totalName = new List<string>();
            totalName.AddRange(this.ActualGroupNames.ToList<string>()); //保证没有引用关系
            totalName.AddRange(this.ActualCustomGroupNames.ToList<string>());
            //检查名称重复
            if (totalName.Contains(tableName))
            {
                tableName = (this.TryFindResource("NewTableLang") as String) + DateTime.Now.ToString("MMdd"); //月日如821[1]新增的参数
            }
            // The new table copies the first table's schema and gets one placeholder row, then
            // goes into both name lists, the tree and DvList before the index is rebuilt.
            DataTable newTable = this.DvList[0].Table.Copy();  //必须要使用深拷贝，带有许多要求.  
            newTable.TableName = tableName;//
            newTable.Clear();
            DataRow dr = NewParamDataRowConfig(newTable.NewRow(), tableName, 0);
            newTable.Rows.Add(dr);   //防止数据源异常
            ParameterTableNames itemNames = new ParameterTableNames
            {
                HisText = newTable.TableName,
                TextStr = newTable.TableName,
                TextBlockShow = Visibility.Visible //文本框展示
            };
            this.ActualGroupNames.Insert(itemIndex, newTable.TableName);
            this.DisplayGoupNames.Insert(itemIndex, newTable.TableName);  //显示表格名
            this.ParamTreeItemNames.Insert(itemIndex - 0, itemNames);
            this.DvList.Insert(tableIndex, newTable.DefaultView);   //新表格添加
            RefreshValue = true;
            //表格索引更新
            //刷新表格名树状View
            this.ParamTableIndexHandler();
        }

        /// <summary>
        /// 删除表名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            // Removes a built-in group from the name lists, DvList and the tree, then rebuilds the
            // index so later tables shift down one position. No connection check is made here.
            MenuItem mu = (MenuItem)sender;
            if (mu.DataContext.GetType() == typeof(ParameterTableNames))
            {
                ParameterTableNames itemNames = (ParameterTableNames)mu.DataContext;
                int currentIndex = this.ParamTreeItemNames.IndexOf(itemNames); ;//在第几个索引之后插入一个节点
                if (currentIndex != -1)
                {
                    int tableIndex = this.paramTableIndex[itemNames.TextStr];
                    this.DisplayGoupNames.Remove(itemNames.TextStr);
                    this.ActualGroupNames.Remove(itemNames.TextStr);
                    this.DvList.RemoveAt(tableIndex);
                    this.ParamTreeItemNames.RemoveAt(currentIndex);
                    RefreshValue = true;
                    //表格索引更新
                    //刷新表格名树状View
                    this.ParamTableIndexHandler();
                }
            }
        }

        #endregion

        #region 插入编辑项

        /// <summary>
        /// 配置下拉框项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens the option editor for the right-clicked row with its description and copies of
            // both option lists, titled 'code>name'. Results come back through
            // ParamItemEditCallBack.
            if (CheckMachineConnect() == false)
            {
                return;
            }
            MenuItem mu = (MenuItem)sender;
            if (mu.DataContext.GetType() == typeof(DataRowView))
            {
                DataRowView drv = (DataRowView)mu.DataContext;
                if (drv.Row[editPoRe].GetType() == typeof(EditParameterValue))
                {
                    string name = drv.Row[descriptionPoRe].ToString();//对应的名称
                    List<string> selectItem = new List<string>();
                    List<string> showItems = new List<string>();
                    EditParameterValue editValue = (EditParameterValue)drv.Row[editPoRe];
                    if (editValue.SelectedItems != null && editValue.ValueItems != null)
                    {
                        selectItem.AddRange(editValue.SelectedItems);
                        showItems.AddRange(editValue.ValueItems);
                    }
                    string tableName = drv.Row[0].ToString() + ">" + drv.Row[1].ToString();
                    ParamItemEditWindow editWindow = new ParamItemEditWindow(tableName, editValue.RowIndex, name, selectItem, showItems);
                    editWindow.Owner = Application.Current.MainWindow;
                    editWindow.paramItemEditCallBack = new ParamItemEditWindow.ParamItemEditCallBack(this.ParamItemEditCallBack);
                    editWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 编辑参数下拉框description回显
        /// </summary>
        /// <param name="isSelect"></param>
        /// <param name="rowIndex"></param>
        /// <param name="descrition"></param>
        /// <param name="selectItem"></param>
        /// <param name="selectData"></param>
        private void ParamItemEditCallBack(bool isSelect, int rowIndex, string descrition, List<string> selectItem, List<string> selectData)
        {
            // Applies the option editor's result to rowIndex in the shown table. A changed
            // description is stored and redisplayed. isSelect false clears both lists and writes
            // false into both option columns. Otherwise changed lists are stored '#'-joined, and
            // the values' minimum and maximum go to columns 10 and 11, with 'min-max' in column 4.
            if (descrition != this.DvList[this.selectTableIndex].Table.Rows[rowIndex][descriptionPoRe].ToString())
            {
                this.DvList[this.selectTableIndex].Table.Rows[rowIndex][descriptionPoRe] = descrition;
                this.ParameterDetailHandle();
                this.isRefreshValue = true;
            }
            if (isSelect == false)
            {
                //下拉框项清除 
                ((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).SelectedItems.Clear();
                ((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).ValueItems.Clear();
                ((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).TextShow = Visibility.Visible;
                this.DvList[this.selectTableIndex].Table.Rows[rowIndex][this.desItemPoRe] = "false"; //更新数据结构控制字符串
                this.DvList[this.selectTableIndex].Table.Rows[rowIndex][this.valueItemPoRe] = "false"; //更新数据结构控制字符串
                this.isRefreshValue = true;
            }
            else
            {
                if (!selectItem.SequenceEqual(((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).SelectedItems))
                {
                    string tempStrItems = "";
                    // Example: items A, B and C are stored as 'A#B#C', the same separator
                    // BasicDataSetHandle splits on.
                    for (int i = 0; i < selectItem.Count; i++) //[5-12,598] 
                    {
                        tempStrItems += selectItem[i].ToString();
                        if (i != selectItem.Count - 1)
                        {
                            tempStrItems += '#';
                        }
                    }
                    this.DvList[this.selectTableIndex].Table.Rows[rowIndex][desItemPoRe] = tempStrItems; //更新数据结构控制字符串
                    ((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).SelectedItems = selectItem;
                    this.isRefreshValue = true;
                }
                if (!selectData.SequenceEqual(((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).ValueItems))
                {
                    string tempStrValues = "";
                    for (int i = 0; i < selectData.Count; i++) //[5-12,598] 
                    {
                        tempStrValues += selectData[i].ToString();
                        if (i != selectData.Count - 1)
                        {
                            tempStrValues += '#';
                        }
                    }
                    this.DvList[this.selectTableIndex].Table.Rows[rowIndex][this.valueItemPoRe] = tempStrValues; //更新数据结构控制字符串
                    ((EditParameterValue)this.DvList[this.selectTableIndex].Table.Rows[rowIndex][editPoRe]).ValueItems = selectData;
                    this.isRefreshValue = true;
                    // Example: values 0, 1 and 5 give '0#1#5', min 0, max 5 and range '0-5'. Every
                    // value must parse as int; otherwise the callback throws after the lists were
                    // stored.
                    List<int> selectDataTemp = new List<int>();
                    foreach (string s in selectData)
                    {
                        selectDataTemp.Add(Convert.ToInt32(s));
                    }
                    string minStr = selectDataTemp.Min().ToString();
                    string maxStr = selectDataTemp.Max().ToString();
                    this.DvList[this.selectTableIndex].Table.Rows[rowIndex][10] = minStr;  //更新final界面
                    this.DvList[this.selectTableIndex].Table.Rows[rowIndex][11] = maxStr;
                    this.DvList[this.selectTableIndex].Table.Rows[rowIndex][4] = minStr + "-" + maxStr;
                }
            }
        }
        #endregion

        #region 文件处理

        /// <summary>
        /// 参数的导入、导出、另存
        /// </summary>
        /// <param name="mode">多射文件处理模式</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="selectAxisList">选择的轴列表</param>
        private void MutiplyParameterSetPage_ParameterFileHandlerEvent(MutiAxisOpMode mode, string filePath, List<int> selectAxisList)
        {
            // Each mode applies only when this axis is in selectAxisList, and the axis is removed
            // from the caller's list once handled.
            switch (mode)
            {
                case MutiAxisOpMode.None:
                    break;
                case MutiAxisOpMode.ImportParameterFile:
                    if (selectAxisList.Contains((int)this.AxisSlaveAddress))
                    {
                        selectAxisList.Remove((int)this.AxisSlaveAddress);
                        this.ImportParameterFileFun(filePath);
                    }
                    break;
                case MutiAxisOpMode.SaveAsParameterFile:
                    if (selectAxisList.Contains((int)this.AxisSlaveAddress))
                    {
                        selectAxisList.Remove((int)this.AxisSlaveAddress);
                        this.saveAsParameterFileFun();
                    }
                    break;
                case MutiAxisOpMode.SaveParameterFile:
                    if (selectAxisList.Contains((int)this.AxisSlaveAddress))
                    {
                        selectAxisList.Remove((int)this.AxisSlaveAddress);
                        this.saveParameterFileFun();
                    }
                    break;
            }
        }

        /// <summary>
        /// 特殊寄存器的地址读取输入
        /// </summary>
        private void ReadSpecialPn()
        {
            //启动时读取事件
            List<ParameterMsg> parametersBits = new List<ParameterMsg>();
            // Queues a read for every bit-field row in every table, with its hex address and
            // register count, through the queue event with isHideRead true. Without a subscriber
            // the call throws, and ImportParamGroupHandler reports the import as failed.
            for (int i = 0; i < this.DvList.Count; i++) //一个寄存器地址
            {
                DataTable boolDataTable = this.DvList[i].ToTable(); //筛选有点格式的表格
                boolDataTable.DefaultView.RowFilter = string.Format("{0} IN ('TRUE')", "IsRegisterBitsPlace");  //创建新的筛选表,逻辑筛选，筛选出符合逻辑的行，由图方便
                boolDataTable = boolDataTable.DefaultView.ToTable();
                for (int k = 0; k < boolDataTable.Rows.Count; k++)  //Switch先赋值，再进行区分每个参数Bit对应值
                {
                    EditParameterValue value = (EditParameterValue)boolDataTable.Rows[k][editPoRe];
                    ParameterMsg paramTemp = new ParameterMsg()
                    {
                        RegisterAddr = System.Convert.ToUInt16(boolDataTable.Rows[k][addrPoRe].ToString(), 16),  //16进制的寄存器地址转换
                        RegisterNumber = System.Convert.ToUInt16(boolDataTable.Rows[k]["RegisterNum"].ToString()),  //16进制的寄存器地址转换
                        EditTableName = this.DvList[i].Table.TableName,
                        RowIndex = (ushort)value.RowIndex,
                        MultiAxisSlaveAddress = this.AxisSlaveAddress,
                        ModBusModel = CommModel.Read_03,
                    };
                    parametersBits.Add(paramTemp);
                }
            }
            if (parametersBits.Count != 0)
            {
                ParameterTableHandlerQueueEvent(parametersBits, false, true);  //默认不删除之前队列，若同时启动时报文会混下，出错
            }
        }

        /// <summary>
        /// 参数的导入
        /// </summary>
        /// <param name="filePath">文件地址</param>
        private void ImportParameterFileFun(string filePath)
        {
            //加载之前之前进行决策
            //如果配置等级为1或0,且允许被保存
            if (this.RefreshValue)
            {
                // Pending edits are offered for saving before the import replaces the built-in
                // tables; RefreshValue is then cleared.
                this.SaveSuperAuthorityChange();
                this.RefreshValue = false;//刷新权限之前保存
            }
            //强制编辑框为可视（导入情况下是将所欲参数进行编辑操作）
            this.editComBoBoxShow = false;
            //!!!!!!!!!!重新生成表格，机型也要重新判断（机型不一致进行提醒）
            this.CurrentParamPath = filePath;
            // editComBoBoxShow was forced false just before this; BasicDataSetHandle sets it again
            // from the file's column count.
            this.ImportParamGroupHandler(this.CurrentParamPath);

            //展示文序栏目
            this.pathGrid.Visibility = Visibility.Visible;
            this.pathGrid.ToolTip = this.CurrentParamPath;
            // The path bar shows the model name from the Machine<number> resource and the imported
            // file path.
            this.machineNameTBlock.Text = this.TryFindResource("Machine" + machineNum) as string;
            this.pathTBlock.Text = this.CurrentParamPath;
        }

        /// <summary>
        /// 文件导入组参数
        /// </summary>
        /// <param name="paramterPath"></param>
        private void ImportParamGroupHandler(string paramterPath)
        {
            // Replaces the built-in groups with those of an imported file and keeps custom groups
            // at the end of DvList.
            bool isSucceed = true;
            try
            {
                if (File.Exists(paramterPath))
                {
                    DataSet ds = BasicDataSetHandle(paramterPath);
                    if (ds != null && ds.Tables.Count != 0)
                    {
                        //文件机型判断
                        if (ds.DataSetName != machineNum)
                        {
                            //导入失败
                            this.importMachineNum = machineNum;
                            // Only the page whose axis equals MainWindow.stationAddressMain shows
                            // the model warning, so an import across several axes shows one
                            // dialog.
                            if (AxisSlaveAddress == MainWindow.stationAddressMain)
                            {
                                //如果不等赋值，先弹框
                                ViewHandler viewHander = new ViewHandler();
                                viewHander.WarningWindowOpen("ImportMachineNumLang");
                            }
                        }
                        else
                        {
                            this.importMachineNum = "";
                        }

                        machineNum = ds.DataSetName;
                        //组名读取
                        this.ParamGroupNameTView.ItemContainerStyle = null; //切换组名可视
                        this.ActualGroupNames.Clear();  //清空组名
                        this.DisplayGoupNames.Clear();  //清空自定义可视化组名
                        this.ParamTreeItemNames.Clear();   //清空可视化配置项

                        // Removes the built-in DataViews, which fill the first DvList.Count -
                        // ActualCustomGroupNames.Count slots. Example: 8 entries with 2 custom
                        // groups removes indexes 5 down to 0.
                        for (int i = DvList.Count - ActualCustomGroupNames.Count - 1; i >= 0; i--)
                        {
                            DvList.RemoveAt(i);
                        }
                        for (int i = 0; i < ds.Tables.Count; i++)
                        {
                            // A name colliding with a custom group gets (1) appended, and every
                            // row's TableNameColumn is rewritten, so paramTableIndex keys stay
                            // distinct.
                            DataView dv = this.PermissionFilter(ds.Tables[i].Copy());  //权限过滤和配置
                            string tableName = dv.Table.TableName;
                            if (ActualCustomGroupNames.Contains(tableName))
                            {
                                tableName = tableName + "(1)";
                                dv.Table.TableName = tableName;
                                if (dv.Table.Columns.Contains("TableNameColumn"))
                                {
                                    dv.Table.Columns["TableNameColumn"].ReadOnly = false;
                                    for (int js = 0; js < dv.Table.Rows.Count; js++)
                                    {
                                        dv.Table.Rows[js]["TableNameColumn"] = tableName;
                                    }
                                    dv.Table.Columns["TableNameColumn"].ReadOnly = true;
                                }
                            }
                            this.ActualGroupNames.Add(tableName);  //参数组名
                            if (dv.ToTable().Rows.Count != 0)  //存在空行时，不予展示
                            {
                                this.DisplayGoupNames.Add(tableName);  //参数组名,//在树的上层展示
                            }
                            // Inserting just before the custom block keeps built-in groups in file
                            // order, ahead of the custom ones.
                            this.DvList.Insert(DvList.Count - ActualCustomGroupNames.Count, dv);   //参数表存储
                        }
                        this.ParamTableIndexHandler();   //参数索引的哈希表
                    }
                    else
                    {
                        isSucceed = false;
                    }
                    // After the first table and tree are bound, the bit-field registers are read
                    // from the device.
                    if (this.DvList.Count != 0)
                    {
                        this.ParameterDataGird.ItemsSource = this.DvList[0];
                        this.selectTableName = this.DvList[0].Table.TableName;
                        this.selectTableIndex = 0;
                        this.CustomGroupItem.ItemsSource = this.CustomGroupNames;
                        this.ParamTreeItemNames.Clear();
                        if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                        {
                            Visibility textBlockShow = Visibility.Visible;
                            if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                            {
                                textBlockShow = Visibility.Visible;
                            }
                            else
                            {
                                textBlockShow = Visibility.Collapsed;
                            }
                            for (int i = 0; i < this.DisplayGoupNames.Count; i++)
                            {
                                ParameterTableNames paraTable = new ParameterTableNames
                                {
                                    HisText = this.DisplayGoupNames[i],
                                    TextStr = this.DisplayGoupNames[i],
                                    TextBlockShow = textBlockShow,
                                };
                                this.ParamTreeItemNames.Add(paraTable);
                            }

                            this.ParamGroupNameTView.ItemTemplate = this.TryFindResource("TableNameTreeItem") as DataTemplate;
                            this.ParamGroupNameTView.ItemsSource = this.ParamTreeItemNames;
                        }
                        else
                        {
                            this.ParamGroupNameTView.ItemTemplate = null;
                            this.ParamGroupNameTView.ItemsSource = this.DisplayGoupNames;
                        }
                        //特殊寄存器阅读取
                        this.ReadSpecialPn();
                    }
                }
                else
                {
                    isSucceed = false;
                }
            }
            catch (Exception)
            {
                isSucceed = false;
            }
            if (!isSucceed)
            {
                //找不到配置文件，不能启动
                ViewHandler viewHandle = new ViewHandler();
                viewHandle.WarningWindowOpen("InputParaFailedLang");
            }
        }

        /// <summary>
        /// 另存为
        /// </summary>
        private void saveAsParameterFileFun()
        {
            // Exports the built-in groups to a file the user picks, named ParamFileLang plus month
            // and day by default. On success, saveAsFlag makes the next RefreshValue assignment
            // leave the page unmodified; CurrentParamPath is not changed.
            bool isSucceed = false;
            String path = "";
            String language = TryFindResource("ParamInfoPathLang") as string;
            DataSet ds = this.SaveParameterHandle();
            if (ds.Tables.Count != 0)
            {
                System.Windows.Forms.SaveFileDialog openfile = new System.Windows.Forms.SaveFileDialog();
                openfile.CheckFileExists = false;
                openfile.Title = this.TryFindResource("SaveAsAllParasLang") as string;
                openfile.Filter = "(*.xml)|*.xml|所有文件(*.*)|*.*";
                openfile.FileName = (this.TryFindResource("ParamFileLang") as String) + DateTime.Now.ToString("MMdd");//当前文件名
                if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    XmlOperation xmlOperation = new XmlOperation
                    {
                        XmlPath = (path = openfile.FileName)
                    };
                    isSucceed = xmlOperation.XmlWriteForDataSet(ds, machineNum);
                    if (isSucceed)
                    {
                        //另存为时不直接修改指向路径
                        this.saveAsFlag = true;

                        String str = Application.Current.TryFindResource("SaveSuccessLang") as String;
                        ViewHandler vhandle = new ViewHandler();
                        String tilte = str + "\n" + path;
                        vhandle.FullReminderWindow(tilte);
                    }
                    else
                    {
                        ViewHandler vhandle = new ViewHandler();
                        vhandle.WarningWindowOpen("SaveParaWarnLang");
                    }
                }
            }
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        private void saveParameterFileFun()
        {
            // Opens the model dialog, and ParamMachineNumCallBack writes the file. RefreshValue is
            // cleared afterwards whatever the outcome.
            ParamSaveModelWindow window = new ParamSaveModelWindow(true, machineNum);
            window.paramModelCallBack = new ParamSaveModelWindow.ParamModelCallBack(this.ParamMachineNumCallBack);
            window.ShowDialog();

            RefreshValue = false;//没有参数修改
        }

        /// <summary>
        /// 机型确定后，保存回调函数（保存时使用）
        /// </summary>
        /// <param name="num"></param>
        private void ParamMachineNumCallBack(String num, Boolean isSaveBtn)
        {
            // Saves the built-in groups to the standard configuration path for the chosen model
            // and current language, and reports the result through the static MachineSaveReasult
            // text and saveParamFilePath. Example: model 516 writes
            // File\_516\<language>\ParameterConfig_516_<language>.xml.
            bool flag = false;
            DataSet ds = this.SaveParameterHandle();
            if (ds.Tables.Count != 0)
            {
                String newpath = GetParaConfigPath(num);  //原路径不正确（转换语言时，机型保存正确但文件已经改变，需修改。应该永久保存的。）

                ParamSaveWindow.saveParamFilePath = newpath;
                XmlOperation xmlOperation = new XmlOperation
                {
                    XmlPath = newpath   //和XmlWriteForDataSet函数重复
                };
                flag = xmlOperation.XmlWriteForDataSet(ds, num);
                if (flag)
                {
                    ParamSaveModelWindow.MachineSaveReasult = "true";
                    //保存成功后按保存键成功提示
                    RefreshValue = false;//不再修改参数
                }
            }
            ViewHandler viewHandle = new ViewHandler();
            if (flag)
            {
                // The success reminder appears only when isSaveBtn is true; failures always warn.
                if (isSaveBtn)
                {
                    viewHandle.ReminderWindow("ParamSaveOkLang");
                }
            }
            if (flag == false)
            {
                ParamSaveModelWindow.MachineSaveReasult = "false";  //保存失败
                viewHandle.WarningWindowOpen("SaveParaWarnLang");
            }
        }

        /// <summary>
        /// 参数文件保存处理（用于保存、另存回调）
        /// </summary>
        /// <returns></returns>
        private DataSet SaveParameterHandle()
        {
            // Builds the save copy of the built-in groups, which must be the first
            // ActualGroupNames.Count entries of DvList. The column swap matches
            // DataSetToSaveXmlHandler. An empty DvList gives an empty set, which callers treat as
            // nothing to save.
            DataSet ds = new DataSet();
            if (this.DvList != null && this.DvList.Count != 0)
            {
                for (int i = 0; i < this.ActualGroupNames.Count; i++)
                {
                    DataTable dt = DvList[i].Table.Copy();//！！！深拷贝
                    if (dt.Columns.Contains("EditValueColumn"))
                    {
                        dt.Columns.Remove("EditValueColumn");
                    }
                    if (dt.Columns.Contains("TableNameColumn"))
                    {
                        dt.Columns.Remove("TableNameColumn");
                    }
                    if (dt.Columns.Contains("IsSelectedColumn"))
                    {
                        dt.Columns.Remove("IsSelectedColumn");
                    }
                    dt.Columns["CurrentValueColumn"].ReadOnly = false;
                    String col = this.TryFindResource("CurrentValueLang") as string;  //将当前参数值转换为string类型
                    dt.Columns.Add("CurrentValueColum2", typeof(string)).SetOrdinal(currentPoRe);
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr[editPoRe].GetType() == typeof(CurrentParameterValue))
                        {
                            dr[currentPoRe] = ((CurrentParameterValue)dr[editPoRe]).CurrentValue;
                        }
                        else
                        {
                            dr[currentPoRe] = "";
                        }
                    }
                    dt.Columns.Remove("CurrentValueColumn");
                    dt.Columns[currentPoRe].ColumnName = col;
                    ds.Tables.Add(dt);
                }
            }
            return ds;
        }

        /// <summary>
        /// 超级权限模式下，关闭时如果有修改，则提示
        /// </summary>
        private void SaveSuperAuthorityChange()
        {
            // Opens ParamSaveWindow only when edits are pending; the choice comes back through
            // ParaSaveFileCallBack.
            if (RefreshValue)
            {
                ParamSaveWindow window = new ParamSaveWindow();
                window.Owner = Application.Current.MainWindow;
                window.parameterSaveFileCallBack = new ParamSaveWindow.ParameterSaveFile(this.ParaSaveFileCallBack);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 参数修改内容保存回调函数
        /// </summary>
        /// <param name="gradle"></param>
        /// <returns></returns>
        private bool ParaSaveFileCallBack(int gradle)
        {
            // Choice 1 saves over the model's configuration through ParamSaveModelWindow and
            // returns false from here. Choice 2 saves to a user file, returns whether the write
            // succeeded, and publishes the path, or an empty string on cancel.
            bool isSucceedSave = false;
            string language = TryFindResource("ParamInfoPathLang") as String;
            switch (gradle)
            {
                case 1: //保存到原机型
                    {
                        ParamSaveModelWindow window = new ParamSaveModelWindow(false, machineNum);
                        window.paramModelCallBack = new ParamSaveModelWindow.ParamModelCallBack(this.ParamMachineNumCallBack);
                        window.ShowDialog();
                        break;
                    }
                case 2: //另存
                    {
                        string path = "";
                        DataSet ds = this.SaveParameterHandle();
                        if (ds.Tables.Count != 0)
                        {
                            System.Windows.Forms.SaveFileDialog openfile = new System.Windows.Forms.SaveFileDialog();
                            openfile.CheckFileExists = false;
                            openfile.FileName = (this.TryFindResource("ParamFileLang") as string) + DateTime.Now.ToString("MMdd");
                            openfile.Title = Application.Current.TryFindResource("SaveAllParasLang") as string;
                            openfile.Filter = "(*.xml)|*.xml|所有文件(*.*)|*.*";
                            openfile.OverwritePrompt = true;  //存在同名文件检测
                            if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                XmlOperation xmlOperation = new XmlOperation
                                {
                                    XmlPath = (path = openfile.FileName)
                                };
                                isSucceedSave = xmlOperation.XmlWriteForDataSet(ds, machineNum);
                                ParamSaveWindow.saveParamFilePath = path;
                            }
                            else
                            {
                                ParamSaveWindow.saveParamFilePath = "";
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
            return isSucceedSave;
        }

        /// <summary>
        /// 保存特殊参数项(已经弃用)
        /// </summary>
        private bool SaveParameterItem(string path)
        {
            // Writes each row's code, name and both '#'-joined option lists per table, with
            // 'false' for a missing list. The file is written inside the table loop, each time
            // with every table gathered so far.
            bool flag = false;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("Name");
            dt.Columns.Add("SelectedValue");
            dt.Columns.Add("isComBobox");
            for (int i = 0; i < DvList.Count; i++)
            {
                DataTable newDt = dt.Copy();
                newDt.TableName = DvList[i].Table.TableName;
                for (int j = 0; j < DvList[i].Table.Rows.Count; j++)
                {
                    DataRow dr = newDt.NewRow();
                    dr[0] = DvList[i].Table.Rows[j][0];
                    dr[1] = DvList[i].Table.Rows[j][1];
                    EditParameterValue editValue = (EditParameterValue)DvList[i].Table.Rows[j][this.editPoRe];
                    if (editValue.SelectedItems != null && editValue.SelectedItems.Count != 0)
                    {
                        string selectedStr = "";
                        for (int k = 0; k < editValue.SelectedItems.Count; k++)
                        {
                            selectedStr += editValue.SelectedItems[k];
                            if (k != editValue.SelectedItems.Count - 1)
                            {
                                selectedStr += "#";
                            }
                        }
                        dr[2] = selectedStr;
                    }
                    else
                    {
                        dr[2] = "false";  //这里不能用DBNULL来代替(进行退出，本地为收到Edit文件)
                    }
                    if (editValue.ValueItems != null && editValue.ValueItems.Count != 0)
                    {
                        string selectedStr = "";
                        for (int k = 0; k < editValue.ValueItems.Count; k++)
                        {
                            selectedStr += editValue.ValueItems[k];
                            if (k != editValue.ValueItems.Count - 1)
                            {
                                selectedStr += "#";
                            }
                        }
                        dr[3] = selectedStr;
                    }
                    else
                    {
                        dr[3] = "false";  //这里不能用DBNULL来代替(进行退出，本地为收到Edit文件)
                    }
                    newDt.Rows.Add(dr);
                }
                ds.Tables.Add(newDt);
                XmlOperation xmlOperation = new XmlOperation
                {
                    XmlPath = path           //测试数据为写，可正常写入
                };
                xmlOperation.XmlWriteForDataSet(ds, machineNum);
                flag = true;
            }
            return flag;
        }

        #endregion

        #region 超级权限写入
        private void ParameterDataGird_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Marks the tables modified when a built-in table's cell is edited in any column other
            // than current or set value, which are recognised by their localized headers. Custom
            // groups are saved through their own files and never set the flag.
            string curValue = this.TryFindResource("CurrentValueLang") as string;
            string setValue = this.TryFindResource("SetValueLang") as string;
            string language = this.TryFindResource("ParamInfoPathLang") as string;
            if (this.selectTableIndex < this.ActualGroupNames.Count)  //在默认文件夹下
            {
                if (e.Column != null && e.Column.Header != null)
                {
                    if (e.Column.Header.ToString() != curValue && e.Column.Header.ToString() != setValue)
                    {
                        //Bool型退出也算点击
                        RefreshValue = true;

                    }
                }
            }
        }

        #endregion

        #region 内容切换置空
        /// <summary>
        /// 清除前景背景
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearColorBtn_Click(object sender, RoutedEventArgs e)
        {
            // Resets every current cell in every table to a white background and black text; cells
            // without a CurrentParameterValue are skipped.
            for (int i = 0; i < DvList.Count; i++)
            {
                for (int k = 0; k < DvList[i].Table.Rows.Count; k++)
                {
                    if (DvList[i].Table.Rows[k][currentPoRe].GetType() == typeof(CurrentParameterValue))
                    {
                        ((CurrentParameterValue)DvList[i].Table.Rows[k][currentPoRe]).CurrentBackground = Brushes.White;
                        ((CurrentParameterValue)DvList[i].Table.Rows[k][currentPoRe]).CurrentForeground = Brushes.Black;
                    }
                }
            }
        }
        #endregion

        #region 回车键关闭事件

        /// <summary>
        /// 上传按钮回车屏蔽关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataBtn_KeyDown(object sender, KeyEventArgs e)
        {
            // Return and Space are marked handled at key-down, before the upload button handles
            // them.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        #endregion

    }
}
