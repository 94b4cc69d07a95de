using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalriTec.BasicCommunication;
using GalriTec.Communication;
using GalriTec.InitConfiguration.FileHandle;
using GalriTec.View.ChildWindow;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// ParameterSetPage.xaml 的交互逻辑
    /// 上位机参数设置的主页面，负责向当前显示的参数数据表写入事件
    /// 以及刷新下位机的参数到界面上
    /// </summary>
    public partial class ParameterSetPage : Page
    {
        public static bool OpenParamPage = false;
        public static bool CloseWindows = true;   //true表示主视图关闭窗口    false表示可见性的更改
        public bool RefreshValue {
            get { return isRefreshValue; }
            set
            {
                // After a successful Save As, the next assignment is swallowed whatever its value,
                // leaving the flag false, and saveAsFlag is cleared.
                if(saveAsFlag)
                {
                    saveAsFlag = false;
                    isRefreshValue = false;
                }
                else
                {
                    isRefreshValue = value;
                }
            }
        }
        private bool isRefreshValue = false;
        private int RefreshReadNum=0;
        private int RefreshWriteNum=0;
        public static event AddModbusQueue AddModbusQueueEvent;
        public delegate void AddModbusQueue(List<ParameterMsg> ParamSendList,bool isSelect);
        public static event StopParamSend StopParamSendEvent;
        public delegate void StopParamSend();
        #region 界面事件注册
        /// <summary>
        /// allPbBar is the number of replies expected and currentPbBar the number received. Equal
        /// values, or zero expected, mean no operation is running.
        /// </summary>
        private double currentPbBar = 0;
        private double allPbBar = 0;
        //当前显示的表格对应的集合名称
        private int selectTableIndex = 0;
        private bool allParameterDown = false;
        //参数表的权限配置项
        private int authorityPoRe = 15;
        //参数界面从文件的显示隐藏权限
        private int keepPoRe = 17;
        //页面定位，下位机参数刷新的界面控件
        private TextBox editTBox;
        //参数当前值刷新的时候是否设置控制位
        private ElementBoolBinding allSelectBind = new ElementBoolBinding() { BoolFlag = true };
        private ElementVisibleBinding superAuthVisible = new ElementVisibleBinding() { VisibleValue = Visibility.Collapsed };
        private ElementVisibleBinding readParamVisible = new ElementVisibleBinding() { VisibleValue = Visibility.Visible };
        private ElementVisibleBinding writeParamVisible = new ElementVisibleBinding() { VisibleValue = Visibility.Collapsed };
        /// <summary>
        /// Column names hidden by ParameterDataGird_AutoGeneratingColumn. Only ParameterInit clears
        /// the list, so names gather across tables until then.
        /// </summary>
        private List<string> HiddenCollumnList = new List<string>();
        /// <summary>
        /// Final index of IsSelectedColumn, set by BasicDataSetHandle: 18 for 17-column files, 20
        /// for 19-column files.
        /// </summary>
        private int isCheckColumnIndex = 0;
        private List<int> isCheckedRowInIndex = new List<int>();
        #endregion

        #region 参数集合
        private ObservableCollection<ParameterTableNames> ParamTreeItemNames = new ObservableCollection<ParameterTableNames>();
        private ObservableCollection<string> DisplayGoupNames = new ObservableCollection<string>();
        private ObservableCollection<string> CustomGroupNames = new ObservableCollection<string>();
        /// <summary>
        /// ActualGroupNames holds every built-in group, including ones left empty by the permission
        /// filter. DisplayGoupNames holds only the non-empty ones shown in the tree.
        /// </summary>
        private List<string> ActualGroupNames = new List<string>();
        private List<string> ActualCustomGroupNames = new List<string>();
        private string selectTableName = "";
        /// <summary>
        /// Order rule: every built-in group first, then every custom group. ActualGroupNames.Count
        /// marks the boundary, and saving, comparing and importing rely on it.
        /// </summary>
        private ObservableCollection<DataView> DvList = new ObservableCollection<DataView>();
        /// <summary>
        /// Maps each table name to its DvList position. It must be rebuilt by
        /// ParamTableIndexHandler after any insert, removal or rename.
        /// </summary>
        private Dictionary<string, int> paramTableIndex = new Dictionary<string, int>();

        #region 参数比对
        private ObservableCollection<ParameterContrastInfo> ContrastParamItemSource = new ObservableCollection<ParameterContrastInfo>();
        private DataView ContrastDv = new DataView();
        #endregion
        #endregion

        //判断编辑类型为常规还是编辑框的类型
        private bool editComBoBoxShow = true;
        /// <summary>
        /// CurrentValueColumn值为2,EditValueColumn值为3
        /// </summary>
        private string CurrentParamPath = "";       //当前打开的参数文件路径
        private string SourceParamPath = "";        //默认的参数文件路径
        private int currentPoRe = 2;        //当前值的索引
        private int editPoRe = 3;
        private int descriptionPoRe = 12;   //描述的列的索引
        //数据可设置的项和数据默认值项
        private int desItemPoRe = 18;
        private int valueItemPoRe = 19;

        private bool saveAsFlag = false;
        //默认参数表，显示下位机的选中列
        private bool isCheckShow = true;
        private string machineNum = "512";    //机器型号
        /// <summary>
        /// Non-empty while a file of another model is shown; the value is the model that was active
        /// before.
        /// </summary>
        private string importMachineNum = "";     //导入文件的型号

        public bool ServoInitStatus = false;
        private bool isFirstLoad = true;
        /// <summary>
        /// Replaced from BasicInit.ini in the constructor.
        /// </summary>
        private int checkedWriteNum = 1;
        public ParameterSetPage(string machineName)
        {
            InitializeComponent();
            machineNum = machineName;
            string curParamPath = GetParaConfigPath(machineNum);
            //轴参数页面的Bind注册
            readBarName.DataContext = readParamVisible;
            WriteBarName.DataContext = writeParamVisible;
            saveParamBtn.DataContext = superAuthVisible;
            if(MainWindow.currentMainPermission==ParameterPermission.SuperPermission)
            {
                superAuthVisible.VisibleValue = Visibility.Visible;
            }
            // Without a configuration file for this model and language, the page starts with no
            // tables.
            if (System.IO.File.Exists(curParamPath))
            {
                this.CurrentParamPath = this.SourceParamPath = curParamPath;
                ContrastDatagrid.ItemsSource = ContrastParamItemSource;
                this.ParameterInit(CurrentParamPath);          //当前参数表的值
            }
            ParamSetEventHandler();
            // CheckedWriteNum sets how many times a checked download repeats its writes.
            IniFileOperatoin ini = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            checkedWriteNum = Convert.ToInt32(ini.ReadValueIniFile("ParameterConfig", "CheckedWriteNum"));
        }

        /// <summary>
        /// 获取当前使用的参数路径配置文件路径
        /// </summary>
        /// <param name="newMachineNum"></param>
        /// <returns></returns>
        private string GetParaConfigPath(string newMachineNum)
        {
            string curLang = this.TryFindResource("ParamInfoPathLang") as string;
            // Besides building the path, this turns column resizing off for the Chinese resources
            // and on otherwise.
            if(curLang=="Chinese")
            {
                ParameterDataGird.CanUserResizeColumns = false;
            }
            else
            {
                ParameterDataGird.CanUserResizeColumns = true;
            }
            // Model "512" with language "Chinese" gives
            // File\_512\Chinese\ParameterConfig_512_Chinese.xml under the working directory.
            string path = Environment.CurrentDirectory + string.Format("\\File\\_{0}\\{1}\\ParameterConfig_{2}_{3}.xml",
                                        newMachineNum, curLang, newMachineNum, curLang);
            return path;
        }

        /// <summary>
        /// 获取当前的参数数值配置文件路径
        /// </summary>
        /// <param name="newMachineNum"></param>
        /// <returns></returns>
        private string GetEditValueConfigPath(string newMachineNum)
        {
            string curLang = this.TryFindResource("ParamInfoPathLang") as string;
            string path = Environment.CurrentDirectory + string.Format("\\File\\_{0}\\{1}\\EditValueConfig_{2}_{3}.xml",
                                        newMachineNum, curLang, newMachineNum, curLang);
            return path;
        }

        /// <summary>
        /// 页面加载的时候刷新进度条的配置
        /// </summary>
        private void ParamSetPage_Loaded(object sender, RoutedEventArgs e)
        {
            OpenParamPage = true;
            currentPbBar = allPbBar = 0;
        }

        /// <summary>
        /// 页面卸载的时候刷新进度条的配置
        /// </summary>
        private void ParamSetPage_Unloaded(object sender, RoutedEventArgs e)
        {
            currentPbBar = allPbBar = 0;
            if(StopParamSendEvent!=null)
            {
                StopParamSendEvent();
            }
        }

        /// <summary>
        /// 参数更新了窗体显示则自动更新一次参数
        /// </summary>
        private void MainWindow_ParamRederRenderedEvent()
        {
            currentPbBar = allPbBar = 0;
            // The automatic full read runs once, on the first render while connected.
            if (isFirstLoad && MainWindow.OnConnectionToAll)
            {
                isFirstLoad = false;
                UpdataAllBtn_Click(null, null);
            }
        }

        /// <summary>
        /// 参数更新关闭页面的时候重置
        /// </summary>
        private void MainWindow_CloseParameterPageEvent(bool isClosed)
        {
            allPbBar = currentPbBar = 0;
            // The static events hold a reference to the page. Without these removals a closed page
            // would keep receiving and handling them.
            if (isClosed)
            {
                MainWindow.ParamRederRenderedEvent -= MainWindow_ParamRederRenderedEvent;
                MainWindow.ChangeLanguageEvent -= MainWindow_ChangeParaLangEvent;
                MainWindow.MainViewAuthorityEvent -= MainWindow_MainViewAuthorityToParamEvent;
                CommunicationControl.ConnectSuccessToPageEvent -= MainWindow_ConnectSuccessToParaEvent;
                CommunicationControl.ParamSetResaultViewEvent -= CommunicationControl_ParamSetResaultViewEvent;
                CommunicationControl.MachineStatusToMainViewEvent -= CommunicationControl_MachineStatusToParamEvent;
                CommunicationControl.ConnectFailedToViewEvent -= CommunicationControl_ConnectFailedToParamEvent;
                // Custom groups are written back to their files when the page closes.
                SaveAllCustomParameter();
            }
            else
            {
                // On a visibility change, a super user with unsaved structural changes is asked to
                // save.
                if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                {
                    SaveSuperAuthorityChange();
                }
            }
        }

        /// <summary>
        /// 保存当前所有的自定义参数组
        /// </summary>
        private void SaveAllCustomParameter()
        {
            List<string> finalAllGroupNames = new List<string>();
            finalAllGroupNames.AddRange(ActualGroupNames);
            finalAllGroupNames.AddRange(ActualCustomGroupNames);
            // Custom groups start at index ActualGroupNames.Count of DvList, so the loop starts
            // there and reads DvList[i] directly. Each group is written to a file named after it.
            for (int i = ActualGroupNames.Count; i < finalAllGroupNames.Count; i++)
            {
                string curLang = this.TryFindResource("ParamInfoPathLang") as string;
                string selectTableDir = Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\{1}\\", machineNum, curLang);
                if (!System.IO.Directory.Exists(selectTableDir))
                {
                    System.IO.Directory.CreateDirectory(selectTableDir);
                }
                string tableFile = selectTableDir + finalAllGroupNames[i] + ".xml";
                XmlOperation xmlHandler = new XmlOperation();
                var tempSet = new DataSet();
                tempSet.Tables.Add(DvList[i].Table.Copy());
                tempSet = DataSetToSaveXmlHandler(tempSet);
                xmlHandler.XmlWriteForDataSet2(tempSet, machineNum, tableFile);
            }
        }

        /// <summary>
        /// 非自定义参数要保存的时候需要去除一些项
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private DataSet DataSetToSaveXmlHandler(DataSet dataSet)
        {
            DataSet resultSet = new DataSet();
            if(dataSet!=null)
            {
                for(int a=0;a<dataSet.Tables.Count;a++)
                {
                    DataTable curTable = dataSet.Tables[a].Copy();
                    if(curTable.Columns.Contains("EditValueColumn"))
                    {
                        curTable.Columns.Remove("EditValueColumn");
                    }
                    if (curTable.Columns.Contains("TableNameColumn"))
                    {
                        curTable.Columns.Remove("TableNameColumn");
                    }
                    if (curTable.Columns.Contains("IsSelectedColumn"))
                    {
                        curTable.Columns.Remove("IsSelectedColumn");
                    }
                    curTable.Columns["CurrentValueColumn"].ReadOnly = false;
                    string newColumnName = this.TryFindResource("CurrentValueLang") as string;
                    // The string column is inserted at ordinal 2 so the saved file keeps its plain
                    // value in column 2, where BasicDataSetHandle reads it back. A loaded
                    // 19-column table has 22 columns; dropping the three helper columns and
                    // swapping the value column brings it back to 19.
                    curTable.Columns.Add("CurrentValueColum2",typeof(string)).SetOrdinal(currentPoRe);
                    foreach (DataRow dataRow in curTable.Rows)
                    {
                        // After EditValueColumn is removed and the string column is inserted at
                        // currentPoRe, the object column CurrentValueColumn has moved to index 3,
                        // the value of editPoRe. That is why the CurrentParameterValue is read
                        // from dataRow[editPoRe].
                        if(dataRow[editPoRe].GetType()==typeof(CurrentParameterValue))
                        {
                            dataRow[currentPoRe] = ((CurrentParameterValue)dataRow[editPoRe]).CurrentValue;
                        }
                        else
                        {
                            dataRow[currentPoRe] = "";
                        }
                    }
                    curTable.Columns.Remove("CurrentValueColumn") ;
                    // The header takes the localized CurrentValueLang text. Loading goes by
                    // position, not by this name.
                    curTable.Columns[currentPoRe].ColumnName = newColumnName;
                    resultSet.Tables.Add(curTable);
                }
            }
            return resultSet;
        }

        /// <summary>
        /// 页面事件的注册
        /// </summary>
        private void ParamSetEventHandler()
        {
            MainWindow.ParamRederRenderedEvent += MainWindow_ParamRederRenderedEvent;
            MainWindow.ChangeLanguageEvent += MainWindow_ChangeParaLangEvent;
            MainWindow.MainViewAuthorityEvent += MainWindow_MainViewAuthorityToParamEvent;
            MainWindow.CloseParameterPageEvent += MainWindow_CloseParameterPageEvent;
            CommunicationControl.ConnectSuccessToPageEvent += MainWindow_ConnectSuccessToParaEvent;
            CommunicationControl.ParamSetResaultViewEvent += CommunicationControl_ParamSetResaultViewEvent;
            CommunicationControl.MachineStatusToMainViewEvent += CommunicationControl_MachineStatusToParamEvent;
            CommunicationControl.ConnectFailedToViewEvent += CommunicationControl_ConnectFailedToParamEvent;
        }

        /// <summary>
        /// 检查连接状态，提示一些功能不可用
        /// </summary>
        /// <returns></returns>
        private bool CheckMachineConnect()
        {
            // Returns false and warns while connected, so structural edits go ahead only when no
            // device is connected.
            if (MainWindow.OnConnectionToAll)
            {
                ViewHandler handler = new ViewHandler();
                handler.WarningWindowOpen("SystemSetWarnLang");
                return false;
            }
            return true;
        }

        #region 数据链接表项搜索
        /// <summary>
        /// 初始化表项名称
        /// </summary>
        private void SuperAuthorityTreeItemHandler()
        {
            ParamTreeItemNames.Clear();
            Visibility table = System.Windows.Visibility.Visible;
            if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
            {
                table = Visibility.Visible;
            }
            else
            {
                table = Visibility.Visible;
            }
            for (int i = 0; i < DisplayGoupNames.Count; i++)
            {
                ParameterTableNames tableName = new ParameterTableNames()
                {
                    HisText = DisplayGoupNames[i],
                    TextStr = DisplayGoupNames[i],
                    TextBlockShow = table
                };
                ParamTreeItemNames.Add(tableName);
            }
            ParamGroupNameTView.ItemTemplate = this.TryFindResource("TableNameTreeItem") as DataTemplate;
            ParamGroupNameTView.ItemsSource = ParamTreeItemNames;
        }

        /// <summary>
        /// 确定表项名称的唯一性
        /// </summary>
        private void ParamTableIndexHandler()
        {
            // The map holds positions, so it is cleared and rebuilt from the current DvList order.
            paramTableIndex.Clear();
            for (int i = 0; i < DvList.Count; i++)
            {
                // Dictionary.Add throws on a repeated name. Every table name across built-in and
                // custom groups must be unique, and rename, add and import keep to this.
                paramTableIndex.Add(DvList[i].Table.TableName, i);
            }
        }

        /// <summary>
        /// 更新当前所有表项的行索引
        /// </summary>
        private void UpdateRowIndex()
        {
            // RowIndex must equal each row's position, because reply handling, error marks and the
            // editors all index Rows[RowIndex]. Run this after inserting or deleting rows.
            for (int i = 0; i < DvList[selectTableIndex].Table.Rows.Count; i++)
            {
                ((EditParameterValue)DvList[selectTableIndex].Table.Rows[i][editPoRe]).RowIndex = i;
            }
        }
        #endregion

        #region 数据刷新操作
        /// <summary>
        /// 创建新的参数数据行
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private DataRow NewParamDataRowConfig(DataRow dr,string tableName,int rowIndex)
        {
            // New rows start unticked and writable, with the full 0-65535 range, no decimals and
            // column 17 "false", so they stay visible under the row filter.
            dr[isCheckColumnIndex] = "false";
            var curParamValue = new CurrentParameterValue()
            {
                CurrentValue = "",
                CurrentBackground = new SolidColorBrush(Colors.Transparent),
            };
            dr[currentPoRe] = curParamValue;
            EditParameterValue value = new EditParameterValue()
            {
                ReadOnlyAuthority = false,      //表示可写
                EditValue = "0",
                RowIndex = rowIndex,
                TextShow = Visibility.Visible,
                SelectedItems = new List<string>(),
                ValueItems = new List<string>(),
                IsStopMachineSet = false,
            };
            dr[editPoRe] = value;
            dr[4] = "0-65535";      //参数范围
            dr[9] = "0xFFFF";      //Modbus地址
            dr[10] = "0";      //最小值
            dr[11] = "65535";    //最大值
            dr[13] = "false";  //是否上电生效
            dr[14] = "0";  //小数点位数
            dr[15] = "0";  //读写权限
            dr[16] = "false";    //是可选项还是序号值
            dr[17] = "false";    //是否隐藏该项不用显示
            // TableNameColumn must name the owning table, because writes and replies find rows by
            // table name.
            dr["TableNameColumn"] = tableName;    //表名称
            return dr;
        }
        #endregion

        #region 界面数据的相关操作

        /// <summary>
        /// 连接服务器成功触发信号控件刷新
        /// </summary>
        /// <param name="newMachineNum"></param>
        private void MainWindow_ConnectSuccessToParaEvent(string newMachineNum)
        {
            currentPbBar = allPbBar = 0;
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Reloads the configuration file when the connected model differs or a file of
                // another model was imported.
                if (machineNum != newMachineNum||importMachineNum!="")            //当机器型号发生变化的时候修改页面显示并且刷新
                {
                    machineNameTBlock.Text = "";
                    pathTBlock.Text = "";
                    machineNum = newMachineNum;
                    pathGrid.Visibility = Visibility.Collapsed;
                    this.MainWindow_ChangeParaLangEvent(Environment.CurrentDirectory, machineNum);
                }
                // Reads everything only when the page is loaded, and clears isFirstLoad so the
                // first render does not read a second time.
                if (ParamSetPage.IsLoaded)
                {
                    RefreshReadNum = 0;
                    RefreshWriteNum = 0;
                    isFirstLoad = false;
                    this.UpdataAllBtn_Click(null, null);//刷新所有的显示
                }
            }));
        }

        /// <summary>
        /// 连接服务器连接失败
        /// </summary>
        private void CommunicationControl_ConnectFailedToParamEvent(bool isCloseBtn,bool isMainFailed)
        {
            currentPbBar = allPbBar = 0;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(!isCloseBtn&&allPbBar!=currentPbBar)
                {
                    if(!isMainFailed)
                    {
                        ReWrReasultLb.Foreground = Brushes.Red;
                        ReWrReasultLb.Content = this.TryFindResource("ParamRefreshFailedLang") as string;
                    }
                }
            }));
        }


        /// <summary>
        /// 更改参数文件的语言
        /// </summary>
        /// <param name="rootPath"></param>
        /// <param name="machineModelNum"></param>
        private void MainWindow_ChangeParaLangEvent(string rootPath, string machineModelNum)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                machineNum = machineModelNum;
                string path = GetParaConfigPath(machineNum);
                if (System.IO.File.Exists(path))
                {
                    editComBoBoxShow = true;
                    this.CurrentParamPath = this.SourceParamPath = path;
                    ParameterInit(SourceParamPath);
                    this.DetailTextBlock.Text = "";
                }
            }));
        }

        /// <summary>
        /// 数值写入成功或读取成功之后的结果反馈到控件上
        /// </summary>
        /// <param name="CurrentValue"></param>
        /// <param name="EditTableName"></param>
        /// <param name="RowIndex"></param>
        /// <param name="Cmd"></param>
        private void CommunicationControl_ParamSetResaultViewEvent(ushort[] CurrentValue, string EditTableName, ushort RowIndex,CommModel Cmd)
        {
            // Dispatcher.Invoke runs the body on the page's UI thread and blocks the caller until
            // it finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Replies are ignored while no operation is being counted (allPbBar 0). They
                    // are also ignored for table names missing from paramTableIndex.
                    if (CurrentValue == null || allPbBar == 0)
                    {
                        return;
                    }

                    int tableIndex = -1;
                    if (paramTableIndex.ContainsKey(EditTableName))
                    {
                        tableIndex = paramTableIndex[EditTableName];
                    }
                    else
                    {
                        return;
                    }

                    for (int i = 0; i < CurrentValue.Length; i++)
                    {
                        // Value i of a reply is written to row RowIndex + i. Registers merged into
                        // one read must therefore also sit in consecutive rows of the full table.
                        int curRowIndex = RowIndex + i;
                        string currentParamValue = "";
                        long longCurValue = 0;
                        DataRow curDataRow = DvList[tableIndex].Table.Rows[curRowIndex];
                        string addrString = curDataRow[9].ToString();
                        // Column 13 decides the sign. "true" or unreadable text treats the
                        // register as signed 16-bit; "false" treats it as unsigned. 0xFFFF shows
                        // as -1 or as 65535.
                        bool? signedIntJudge = StringToBoolJudge(curDataRow[13].ToString());
                        if (signedIntJudge == null)
                            signedIntJudge = true;
                        if (signedIntJudge == true)
                        {
                            longCurValue = (short)CurrentValue[i];
                        }
                        else
                        {
                            longCurValue = (long)CurrentValue[i];
                        }

                        if (curDataRow[14].ToString() != null)
                        {
                            if (curDataRow[14].ToString() == "0")
                            {
                                currentParamValue = longCurValue.ToString();
                            }
                            else
                            {
                                // Column 14 holds the number of decimal places. With "2", 1234 is
                                // shown as "12.34", -5 as "-0.05" and 0 as "0.00".
                                double pow = Convert.ToDouble(curDataRow[14].ToString());
                                decimal li = longCurValue;
                                if (longCurValue != 0)
                                    li = longCurValue / (decimal)Math.Pow(10, pow);
                                currentParamValue = li.ToString("F" + Convert.ToInt16(pow));
                            }
                        }
                        if (currentParamValue != "")
                        {
                            (DvList[tableIndex].Table.Rows[curRowIndex][currentPoRe] as CurrentParameterValue).CurrentValue = currentParamValue;
                            (DvList[tableIndex].Table.Rows[curRowIndex][editPoRe] as EditParameterValue).EditValue = currentParamValue;
                            (DvList[tableIndex].Table.Rows[curRowIndex][currentPoRe] as CurrentParameterValue).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 155, 224, 206));
                            // "#FFC405CD" is ARGB(255,196,5,205), the foreground that
                            // textbox_TextChanged and editCombobox_DropDownClosed give a changed
                            // set value. Once the device reports the value, that colour moves to
                            // the current value and the set value turns black again.
                            if ((DvList[tableIndex].Table.Rows[curRowIndex][editPoRe] as EditParameterValue).EditForeground.ToString() == "#FFC405CD")
                            {
                                (DvList[tableIndex].Table.Rows[curRowIndex][currentPoRe] as CurrentParameterValue).CurrentForeground = new SolidColorBrush(Color.FromArgb(255, 196, 5, 205));
                                (DvList[tableIndex].Table.Rows[curRowIndex][editPoRe] as EditParameterValue).EditForeground = System.Windows.Media.Brushes.Black;
                            }
                        }
                        else
                        {
                            (DvList[tableIndex].Table.Rows[curRowIndex][currentPoRe] as CurrentParameterValue).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 249, 145, 145));
                        }
                        currentPbBar++;
                        // paraPbBar has Maximum 1, so its value is a fraction: 30 of 120 replies
                        // shows 0.25.
                        paraPbBar.Value = currentPbBar / allPbBar;

                    //参数读取完毕之后的进度条
                    if (currentPbBar == allPbBar)
                        {
                            this.ReWrReasultLb.Foreground = System.Windows.Media.Brushes.Green;
                            if(readParamVisible.VisibleValue==Visibility.Visible)//显示读取完成任务
                            {
                                RefreshReadNum++;
                                this.ReWrReasultLb.Content = System.Windows.Application.Current.TryFindResource("ReadParaSuccLang");
                                this.RefreshLb.Content = (this.TryFindResource("NumLang") as string)+RefreshReadNum.ToString();
                            }
                            else
                            {
                                RefreshWriteNum++;
                                this.ReWrReasultLb.Content = System.Windows.Application.Current.TryFindResource("WriteParaSuccLang");
                                this.RefreshLb.Content =(this.TryFindResource("NumLang") as string) + RefreshWriteNum.ToString();
                            }
                            
                            //需要判断是否是写入操作，并且写入的大于一个任务的时候才会有全部下载或校验下载
                            if (Cmd == CommModel.Write_06&&allPbBar>1)
                            {
                                if(allParameterDown)
                                {
                                    ViewHandler view2 = new ViewHandler();
                                    view2.WarningWindowOpen("AllParamDownOkLang");
                                }
                                else
                                {
                                    ViewHandler view2 = new ViewHandler();
                                    view2.WarningWindowOpen("CheckedParamDownOkLang");
                                }
                            }
                            allParameterDown = false;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// 清除所有的显示条目
        /// </summary>
        private void ClearProgressBar()
        {
            this.RefreshLb.Content = "";
            this.ReWrReasultLb.Content = "";
            this.paraPbBar.Value = currentPbBar = allPbBar = 0;
            allParameterDown = false;
        }
        #endregion

        #region 数据显示界面
        private void ParaTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            string selectStr = "";
            // The tree yields strings for the plain and custom group lists, and
            // ParameterTableNames under the super permission. The header items give other types
            // and are ignored.
            if (ParaTreeView.SelectedValue == null)
            {
                return;
            }
            if (ParaTreeView.SelectedValue.GetType() == typeof(string))
            {
                if (ParaTreeView.SelectedValue != null)
                {
                    selectStr = ParaTreeView.SelectedValue.ToString();
                }
            }
            else if (ParaTreeView.SelectedValue.GetType() == typeof(ParameterTableNames))
            {
                ParameterTableNames tableName = (ParameterTableNames)ParaTreeView.SelectedValue;
                selectStr = tableName.TextStr;
            }
            else
            {
                return;
            }
            // Reselecting the shown table does nothing, and names missing from paramTableIndex are
            // ignored.
            if (selectTableName != selectStr && paramTableIndex.ContainsKey(selectStr))
            {
                int index = paramTableIndex[selectStr];
                ParameterDataGird.ItemsSource = DvList[index];
                selectTableName = DvList[index].Table.TableName;
                selectTableIndex = index;
                ParameterDataGird.ScrollIntoView(ParameterDataGird.Items[0]);
            }
        }
        #endregion

        #region 参数数据集操作
        /// <summary>
        /// 参数初始化,导入后的数据和自定义参数要以下面的方法为基础
        /// </summary>
        /// <param name="paramterPath"></param>
        private void ParameterInit(string paramterPath)
        {
            try
            {
                //将参数保存为XML文件路径,在参数修改之后切换用当前属性
                DataTable dt;
                bool Reminder = true;
                if (System.IO.File.Exists(paramterPath))
                {
                    //初始化参数表格
                    DataSet dataSet = BasicDataSetHandle(paramterPath);
                    if(dataSet!=null && dataSet.Tables.Count != 0)
                    {
                        // A file for a different model shows a warning and remembers the previous
                        // model in importMachineNum. MainWindow_ConnectSuccessToParaEvent reloads
                        // the model's configuration file when it finds this non-empty.
                        if(dataSet.DataSetName!=machineNum)
                        {
                            importMachineNum = machineNum;
                            ViewHandler view = new ViewHandler();
                            view.WarningWindowOpen("ImportMachineNumLang");
                        }
                        else
                        {
                            importMachineNum = "";
                        }
                        // From here on the page uses the file's model as its own.
                        machineNum = dataSet.DataSetName;
                        ParamGroupNameTView.ItemContainerStyle = null;
                        ActualGroupNames.Clear();
                        DisplayGoupNames.Clear();
                        ParamTreeItemNames.Clear();
                        DvList.Clear();
                        CustomGroupNames.Clear();
                        ActualCustomGroupNames.Clear();
                        paramTableIndex.Clear();
                        HiddenCollumnList.Clear();
                        // Every table of the file goes into DvList first; custom groups are
                        // appended after them.
                        for (int i = 0; i < dataSet.Tables.Count; i++)
                        {
                            var tempDv = PermissionFilter(dataSet.Tables[i]);
                            DvList.Add(tempDv);
                            ActualGroupNames.Add(dataSet.Tables[i].TableName);
                            // A group left without rows by the permission filter stays in DvList
                            // and ActualGroupNames but is not listed in the tree.
                            if (tempDv.ToTable().Rows.Count != 0)
                            {
                                DisplayGoupNames.Add(tempDv.Table.TableName);
                            }
                        }
                        // GetCustomParamGroupDataSet returns null when the folder cannot be read.
                        List<DataSet> customDataSets = GetCustomParamGroupDataSet();
                        if (customDataSets != null)
                        {
                            for (int i = 0; i < customDataSets.Count; i++)
                            {
                                for (int j = 0; j < customDataSets[i].Tables.Count; j++)
                                {
                                    var tempDv = PermissionFilter(customDataSets[i].Tables[j]);
                                    // A custom group name that is already loaded is skipped, so
                                    // the first file read with that name wins.
                                    if (!ActualCustomGroupNames.Contains(tempDv.Table.TableName))
                                    {
                                        DvList.Add(tempDv);
                                        ActualCustomGroupNames.Add(tempDv.Table.TableName);
                                        if (tempDv.ToTable().Rows.Count != 0)
                                        {
                                            CustomGroupNames.Add(tempDv.Table.TableName);
                                        }
                                    }
                                }
                            }
                        }
                        this.ParamTableIndexHandler();
                    }
                    else
                    {
                        Reminder = false;
                    }
                    if (DvList.Count != 0)
                    {
                        ParameterDataGird.ItemsSource = DvList[0];
                        selectTableName = DvList[0].Table.TableName;
                        selectTableIndex = 0;
                        this.CustomGroupItem.ItemsSource = CustomGroupNames;
                        //基于视图权限的筛选
                        if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                        {
                            SuperAuthorityTreeItemHandler();
                        }
                        else
                        {
                            ParamTreeItemNames.Clear();
                            ParamGroupNameTView.ItemTemplate = null;
                            ParamGroupNameTView.ItemsSource = DisplayGoupNames;
                        }
                    }
                }
                else
                {
                    Reminder = false;
                }
                if(!Reminder)
                {
                    ViewHandler view = new ViewHandler();
                    view.WarningWindowOpen("InputParaFailedLang");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 剔除不属于该权限的列
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataView PermissionFilter(DataTable dt)
        {
            DataView dv = dt.DefaultView;
            switch (MainWindow.currentMainPermission)
            {
                case ParameterPermission.FirstPermission:
                    superAuthVisible.VisibleValue = System.Windows.Visibility.Collapsed;
                    ParamGroupNameTView.ItemContainerStyle = null;
                    ParameterDataGird.RowStyle = this.TryFindResource("DataGridRowStyle") as Style;
                    ParameterDataGird.CanUserAddRows = false;
                    //权限控制
                    int columsCount1 = dv.Table.Columns.Count;
                    // First and second permissions see only rows whose column 15 is '0' or '1' and
                    // whose column 17 is 'false'. The filter is set on the table's DefaultView, so
                    // ToTable on the returned view keeps only those rows.
                    string DvRowFong1 = string.Format("{0} IN ('0', '1')", dv.Table.Columns[authorityPoRe].ColumnName);
                    string keepFilter = string.Format("{0} IN ('false')", dv.Table.Columns[keepPoRe].ColumnName);
                    dv.RowFilter = DvRowFong1 + " and " + keepFilter;
                    for (int i = 0; i < columsCount1; i++)
                    {
                        if (i != editPoRe && i != currentPoRe)
                        {
                            dv.Table.Columns[i].ReadOnly = true;      //设置一阶权限不允许编辑，有编辑框之后默认该设置
                        }
                        else
                        {
                            dv.Table.Columns[i].ReadOnly = false;      //当前值和编辑值列允许编辑
                        }
                        //隐藏多余的列表项
                        if (i > 6 && i != 7 && i != 8 && i != 9)
                        {
                            // Every column from index 10 on is hidden.
                            if (!HiddenCollumnList.Contains(dv.Table.Columns[i].ColumnName))
                            {
                                HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                            }
                        }
                    }
                    // IsSelectedColumn stays editable and visible so rows can still be ticked.
                    dv.Table.Columns["IsSelectedColumn"].ReadOnly = false;
                    if (HiddenCollumnList.Contains("IsSelectedColumn"))
                    {
                        HiddenCollumnList.Remove("IsSelectedColumn");
                    }
                    break;
                case ParameterPermission.SecondPermission:
                    superAuthVisible.VisibleValue = System.Windows.Visibility.Collapsed;
                    ParamGroupNameTView.ItemContainerStyle = null;
                    ParameterDataGird.RowStyle = this.TryFindResource("DataGridRowStyle") as Style; ;
                    ParameterDataGird.CanUserAddRows = false;
                    //权限控制
                    int columsCount2 = dv.Table.Columns.Count;
                    string DvRowFong2 = string.Format("{0} IN ('0', '1')", dv.Table.Columns[authorityPoRe].ColumnName);
                    string keepFilter1 = string.Format("{0} IN ('false')", dv.Table.Columns[keepPoRe].ColumnName);
                    dv.RowFilter = DvRowFong2 + " and " + keepFilter1;
                    for (int i = 0; i < columsCount2; i++)
                    {
                        if (i != editPoRe && i != currentPoRe)
                        {
                            dv.Table.Columns[i].ReadOnly = true;      //设置二阶权限不允许编辑，有编辑框之后默认该设置
                        }
                        //隐藏多余的列表项
                        if (i > 6 && i != 7 && i != 8 && i != 9)
                        {
                            if (!HiddenCollumnList.Contains(dv.Table.Columns[i].ColumnName))
                            {
                                HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                            }
                        }
                    }
                    dv.Table.Columns["IsSelectedColumn"].ReadOnly = false;
                    if (HiddenCollumnList.Contains("IsSelectedColumn"))
                    {
                        HiddenCollumnList.Remove("IsSelectedColumn");
                    }
                    break;
                case ParameterPermission.SuperPermission:
                    superAuthVisible.VisibleValue = System.Windows.Visibility.Visible;
                    ParamGroupNameTView.ItemContainerStyle = this.TryFindResource("paraTableItemStyle") as Style;
                    ParameterDataGird.RowStyle = this.TryFindResource("rowStyle") as Style;
                    int columsCount3 = dv.Table.Columns.Count;
                    for (int i = 0; i < columsCount3; i++)
                    {
                        dv.Table.Columns[i].ReadOnly = false;
                        if (i == descriptionPoRe)
                        {
                            HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                        }
                        // The last column is TableNameColumn.
                        if (i == columsCount3 - 1)
                        {
                            HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                        }
                        if(editComBoBoxShow)
                        {
                            // With 22 columns these are 19 and 18, the option value and label
                            // columns. They stay hidden while drop-downs are in use.
                            if (i == columsCount3 - 3 || i == columsCount3 - 4)
                            {
                                if (!HiddenCollumnList.Contains(dv.Table.Columns[i].ColumnName))
                                {
                                    HiddenCollumnList.Add(dv.Table.Columns[i].ColumnName);
                                }
                            }
                        }
                    }
                    break;
            }
            return dv;
        }


        /// <summary>
        /// 获取自定义参数集DataSet
        /// </summary>
        /// <returns></returns>
        private List<DataSet> GetCustomParamGroupDataSet()
        {
            List<DataSet> customTableList = new List<DataSet>();
            try
            {
                string curLang = this.TryFindResource("ParamInfoPathLang") as string;
                string selectTableDir = Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\{1}\\", machineNum, curLang);
                // GetFiles throws when the folder does not exist, and the catch turns that into
                // null.
                DirectoryInfo mydir = new DirectoryInfo(selectTableDir);
                FileInfo[] mydirInfo = mydir.GetFiles("*.xml");
                for (int i = 0; i < mydirInfo.Length; i++)
                {
                    //初始化参数表格
                    DataTable dt = new DataTable();
                    string curFilePath = selectTableDir + mydirInfo[i];
                    if (System.IO.File.Exists(curFilePath))
                    {
                        DataSet dataSet = BasicDataSetHandle(curFilePath);
                        if (dataSet != null && dataSet.Tables.Count != 0)
                        {
                            customTableList.Add(dataSet);
                        }
                    }
                }
                return customTableList;
            }
            catch(Exception)
            {
                customTableList = null;
            }
            return customTableList;
        }


        /// <summary>
        /// 基本数据集处理
        /// </summary>
        /// <param name="ParaPath"></param>
        /// <returns></returns>
        private DataSet BasicDataSetHandle(string ParaPath)
        {
            XmlOperation handler = new XmlOperation();
            DataSet newDataSet = new DataSet();
            try
            {
                if (System.IO.File.Exists(ParaPath))
                {
                    DataSet dataSet = handler.XmlReadToDataSet(ParaPath);
                    string dataSetName = dataSet.DataSetName;
                    if (dataSet != null && dataSet.Tables.Count != 0)
                    {
                        for (int i = 0; i < dataSet.Tables.Count; i++)
                        {
                            DataTable dt = dataSet.Tables[i];
                            // Only 17- and 19-column tables are accepted. Any other count in any
                            // table makes the whole file return null, which callers treat as a
                            // failed load. The value of editComBoBoxShow left after the last table
                            // decides which set-value template the grid uses.
                            if(dt.Columns.Count==17)
                            {
                                editComBoBoxShow = false;
                            }
                            else if(dt.Columns.Count==19)
                            {
                                desItemPoRe = 18;
                                valueItemPoRe = 19;
                                editComBoBoxShow = true;
                            }
                            else
                            {
                                return null;
                            }
                            string selectTableName = dataSet.Tables[i].TableName;
                            if (isCheckShow)
                            {
                                dt.Columns.Add("IsSelectedColumn",typeof(string));
                                // IndexOf gives the column's position before two object columns
                                // are inserted ahead of it and the old value column 2 is removed,
                                // a net shift of one. A 19-column file puts IsSelectedColumn at 19
                                // now and at 20 in the final layout, so the +1 stores the final
                                // index. A 17-column file ends with it at 18.
                                isCheckColumnIndex = dt.Columns.IndexOf("IsSelectedColumn") + 1;   //确定IsSelectedColumn列的索引
                            }

                            int ValueColumnIndex = 2;
                            //初始化当前值项和编辑值项
                            int curTempPoRe = this.currentPoRe + 1;
                            int editTempPoRe = this.editPoRe + 1;
                            // Column 2 still holds the file's value column here and is removed
                            // only after the rows are filled. Inserting at 3 and 4 therefore
                            // leaves CurrentValueColumn at 2 and EditValueColumn at 3 in the final
                            // layout, matching currentPoRe and editPoRe.
                            dt.Columns.Add("CurrentValueColumn", typeof(CurrentParameterValue)).SetOrdinal(curTempPoRe);
                            dt.Columns.Add("EditValueColumn", typeof(EditParameterValue)).SetOrdinal(editTempPoRe);
                            dt.Columns.Add("TableNameColumn", typeof(string));
                            for (int a = 0; a < dt.Rows.Count; a++)
                            {
                                var dr = dt.Rows[a];
                                dr["TableNameColumn"] = selectTableName;    //表名称
                                //获取当前值项
                                var paraCurrentValue = new CurrentParameterValue()
                                {
                                    CurrentValue = dr[ValueColumnIndex].ToString(),
                                    CurrentBackground = new SolidColorBrush(Colors.White),
                                };
                                dr["CurrentValueColumn"] = paraCurrentValue;
                                //筛选是否可写
                                bool authority = true;
                                switch (MainWindow.currentMainPermission)
                                {
                                    case ParameterPermission.FirstPermission:
                                        // Indices in this loop are one higher than in the final
                                        // layout, so dr[16] is final column 15 (authorityPoRe).
                                        // First permission: "0" is writable, anything else locked.
                                        // Second permission: "10" is locked, anything else
                                        // writable. Super permission: every row writable. The flag
                                        // goes into ReadOnlyAuthority, so true means locked.
                                        if (dr[16].ToString() == "0")
                                        {
                                            authority = false;
                                        }
                                        else
                                        {
                                            authority = true;
                                        }
                                        break;
                                    case ParameterPermission.SecondPermission:
                                        if (dr[16].ToString() == "10")
                                        {
                                            authority = true;
                                        }
                                        else
                                        {
                                            authority = false;
                                        }
                                        break;
                                    case ParameterPermission.SuperPermission:
                                        authority = false;
                                        break;
                                }
                                //获取可选项
                                List<string> selectedItems = new List<string>();
                                List<string> valueItems = new List<string>();
                                if (editComBoBoxShow)
                                {
                                    // While the file's value column is still present, every file
                                    // column from index 3 on sits one place right of its final
                                    // position. The final option columns 18 and 19 are read here
                                    // as 19 and 20.
                                    string desItems = dr[desItemPoRe + 1].ToString();
                                    string valueitems = dr[valueItemPoRe + 1].ToString();
                                    // "false" in any of these three spellings marks a row without
                                    // options.
                                    if (desItems != "false" && desItems != "FALSE" && desItems != "False")
                                    {
                                        List<string> desItemList = desItems.Split('#').ToList();
                                        List<string> valueItemList = valueitems.Split('#').ToList();
                                        // Option labels and values are split on '#' and kept only
                                        // when both lists have the same length, because the
                                        // drop-down maps the selected label index straight into
                                        // ValueItems. A length mismatch turns editComBoBoxShow
                                        // off.
                                        if (desItemList.Count == valueItemList.Count)
                                        {
                                            selectedItems.AddRange(desItemList);
                                            valueItems.AddRange(valueItemList);
                                        }
                                        else
                                        {
                                            editComBoBoxShow = false;
                                        }
                                    }
                                }

                                //获取停止更改项
                                bool? keepSetHandle = StringToBoolJudge(dr[17].ToString());
                                // dr[17] here is final column 16, and dr[18] below is final column
                                // 17 (keepPoRe), because of the same one-place offset. Text that
                                // does not read as true or false counts as false for both flags.
                                if (keepSetHandle == null)
                                    keepSetHandle = false;
                                //获取是否锁定
                                bool? lockHandle = StringToBoolJudge(dr[18].ToString());
                                if (lockHandle == null)
                                    lockHandle = false;
                                //获取显示背景
                                Brush editBackground;
                                // Unlocked rows get ARGB(255,170,224,240) when writable and
                                // ARGB(255,211,211,211) when locked. Locked rows stay transparent.
                                if (!(bool)lockHandle)
                                {
                                    if (!authority)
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
                                //初始化编辑项
                                var paraEditValue = new EditParameterValue()    //默认表项可以进行修改
                                {
                                    ReadOnlyAuthority = authority,  //表示可写
                                    EditValue = paraCurrentValue.CurrentValue,
                                    RowIndex = a,
                                    SelectedItems = selectedItems,
                                    ValueItems = valueItems,
                                    TextShow = Visibility.Visible,
                                    IsStopMachineSet = (bool)keepSetHandle,
                                    EditBackground = editBackground
                                };
                                dr["EditValueColumn"] = paraEditValue;
                                if (isCheckShow)
                                {
                                    dr["IsSelectedColumn"] = "false";     //设置当前的状态，是否选中
                                }
                            }
                            // Removing column 2 shifts every later column left by one. The fixed
                            // indices used elsewhere (currentPoRe 2, editPoRe 3, authorityPoRe 15,
                            // keepPoRe 17, isCheckColumnIndex) all assume this removal has
                            // happened.
                            dt.Columns.RemoveAt(ValueColumnIndex);  //删除掉原有当前值的列
                            newDataSet.Tables.Add(dt.Copy());
                        }
                    }
                    if (editComBoBoxShow)
                    {
                        currentPoRe = 2;
                        editPoRe = 3;
                        descriptionPoRe = 12;
                        authorityPoRe = 15;
                        this.keepPoRe = 17;
                    }
                    else
                    {
                        currentPoRe = 2;
                        editPoRe = 3;
                        descriptionPoRe = 12;
                        authorityPoRe = 15;
                        this.keepPoRe = 17;
                    }
                    // DataSetName carries the model number. ParameterInit, ImportParamGroupHandler
                    // and ConstrastDtHandle compare it with machineNum.
                    newDataSet.DataSetName = dataSetName;
                    return newDataSet;
                }
                else
                {
                    // A missing file or any exception gives an empty DataSet instead of null, so
                    // callers must test Tables.Count as well as null.
                    return new DataSet();
                }
            }
            catch (Exception)
            {
                return new DataSet();
            }
        }

        /// <summary>
        /// 字符串转换为bool是否能正确进行判断
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool? StringToBoolJudge(string str)
        {
            if (str != "")
            {
                str = str.ToLower();
                if (str.Contains("true") || str.Contains("false"))
                {
                    if (str.Contains("true"))
                    {
                        return true;
                    }
                    return false;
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
        /// 参数表格列项属性初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParameterDataGird_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Hiding goes by column name, so one entry hides that column in every table.
            if (HiddenCollumnList.Contains(e.PropertyName))
            {
                e.Column.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            //对列表的长度做适度的修改
            if (ParameterDataGird.Columns.Count == 2)
            {
                // The grid declares two button columns in XAML and counts columns before the new
                // one is added. A count of 2 means this is table column 0, and 3 means table
                // column 1. Hidden columns are still added and counted.
                e.Column.Width = 60;
                e.Column.MinWidth = 60;
            }
            else if (ParameterDataGird.Columns.Count == 3)
            {
                e.Column.MinWidth = 200;
            }
            else if (e.PropertyName == "IsSelectedColumn")
            {
                e.Column = (DataGridTemplateColumn)ParameterDataGird.Resources["checkColumnTemp"];
                e.Column.DisplayIndex = 0;
                e.Column.Width = 30;
                e.Column.MinWidth = 30;
            }
            else if (e.PropertyName == "CurrentValueColumn")     //创建一个当前值可现实的列项
            {
                e.Column = (DataGridTemplateColumn)ParameterDataGird.Resources["CurrentValueTemp"];
                e.Column.MinWidth = 70;
            }
            else if (e.PropertyName == "EditValueColumn")       //创建一个编辑项
            {
                if (editComBoBoxShow)
                {
                    e.Column = (DataGridTemplateColumn)ParameterDataGird.Resources["EditValueTemp2"];  //带下拉列表的类型
                }
                else
                {
                    e.Column = (DataGridTemplateColumn)ParameterDataGird.Resources["EditValueTemp"];
                }
                e.Column.MinWidth = 70;
            }
        }

        #endregion

        #region 上位机界面与下位机通信的界面集合

        #region DataGrid界面操作市区
        /// <summary>
        /// 说明文本信息的显示
        /// </summary>
        private void ParameterDetailHandle()
        {
            DataRowView selectRow = ParameterDataGird.SelectedValue as DataRowView;
            if (selectRow != null)
            {
                if (selectRow[0].ToString() != "" || selectRow[1].ToString() != "" || selectRow[descriptionPoRe].ToString() != "")
                {
                    string detailStr;
                    detailStr = selectRow[0].ToString() + "：" + selectRow[1].ToString() + "\n" + selectRow[descriptionPoRe].ToString();
                    this.detailSc.Visibility = Visibility.Visible;
                    // When the description is empty the text ends in a line break, which is
                    // dropped.
                    if (detailStr[detailStr.Length - 1] == '\n')
                    {
                        detailStr = detailStr.Substring(0, detailStr.Length - 1);
                    }
                    this.DetailTextBlock.Text = detailStr;
                }
                else
                {
                    this.DetailTextBlock.Text = "";
                }
            }
        }
        #endregion

        #region 参数单个数据集相关操作
        /// <summary>
        /// 参数的行选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParameterDataGird_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ParameterDetailHandle();
                DataRowView selectedItem = ParameterDataGird.SelectedItem as DataRowView;      //获取当前位置的DataRowView
                if (selectedItem != null)
                {
                    int index = DvList[selectTableIndex].Table.Rows.IndexOf(selectedItem.Row);
                    DataRow inDataRow = DvList[selectTableIndex].Table.Rows[index];
                }
            }
            catch (Exception)
            {
            }

        }
        #region 单个数据读取和写入按钮事件
        /// <summary>
        /// 通过连接和位置进行数据读取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
                return;
            if (IsParameterWork())
            {
                this.readParamVisible.VisibleValue = Visibility.Visible;
                this.writeParamVisible.VisibleValue = Visibility.Collapsed;
                GetOnlyParamHandler(false);
            }
        }

        /// <summary>
        ///  通过连接的改变和位置进行数据写入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
                return;
            if (IsParameterWork())
            {
                DataRowView dataRowView = (DataRowView)ParameterDataGird.SelectedItem;
                if(dataRowView!=null)
                {
                    EditParameterValue value = (EditParameterValue)dataRowView.Row[3];
                    // Column 3 is editPoRe. Locked rows get the permission warning instead of a
                    // write.
                    if (!value.ReadOnlyAuthority)
                    {
                        this.writeParamVisible.VisibleValue = Visibility.Visible;
                        this.readParamVisible.VisibleValue = Visibility.Collapsed;
                        GetOnlyParamHandler(true);
                    }
                    else
                    {
                        ViewHandler view1 = new ViewHandler();
                        view1.WarningWindowOpen("AuthorityWarnLang");
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// 位置操作的相关状态确认，无论任何操作之前都要进行该操作
        /// </summary>
        private bool IsParameterWork()
        {
            // A new read or write may start only when every expected reply has arrived or none is
            // expected.
            if(currentPbBar== allPbBar||allPbBar==0)
            {
                return true;
            }
            ViewHandler view = new ViewHandler();
            view.WarningWindowOpen("ParamRunWarnLang");
            return false;
        }

        /// <summary>
        /// 单个参数的读取或写入
        /// </summary>
        /// <param name="isWriteParam"></param>
        private void GetOnlyParamHandler(bool isWriteParam)
        {
            try
            {
                currentPbBar = allPbBar = 0;
                paraPbBar.Value = 0;
                DataRowView selectedRow = (DataRowView)ParameterDataGird.SelectedItems[0];      //获取当前的选中行
                bool addJudge = false;  //添加判断，超出当前寄存器范围直接不添加
                ParameterMsg msg = new ParameterMsg();
                int rowIndex = 0;
                // Column 17 (keepPoRe) must read false in one of these spellings. Otherwise
                // nothing is sent, and only the super permission is shown a message.
                if ((selectedRow.Row.ItemArray[17].ToString() == "False" || selectedRow.Row.ItemArray[17].ToString() == "false" || selectedRow.Row.ItemArray[17].ToString() == "FALSE"))
                {
                    // RowIndex points into the full table, which is where replies and colours are
                    // applied.
                    rowIndex = (selectedRow.Row.ItemArray[editPoRe] as EditParameterValue).RowIndex;
                    msg.EditTableName = selectedRow.DataView.Table.TableName;   //编辑表名
                    msg.RowIndex = (ushort)rowIndex;    //编辑表行索引项

                    (DvList[selectTableIndex].Table.Rows[rowIndex][currentPoRe] as CurrentParameterValue).CurrentBackground = System.Windows.Media.Brushes.White;
                    //添加队列信号操作
                    List<ParameterMsg> sendList = new List<ParameterMsg>();
                    try
                    {
                        if (!isWriteParam)
                        {
                            // The address is parsed straight from hex, so a bare "0102" is
                            // accepted here, unlike in the batch path through GetRegisterAddress.
                            msg.RegisterAddr = Convert.ToUInt16(selectedRow.Row.ItemArray[9].ToString(), 16);   //默认为16进制
                            msg.ModBusModel = CommModel.Read_03;
                            addJudge = true;
                        }
                        else
                        {
                            msg.ModBusModel = CommModel.Write_06;
                            EditParameterValue edit = (EditParameterValue)selectedRow.Row.ItemArray[editPoRe];
                            int? registerValue = null;
                            registerValue = GetRegisterValue(edit, selectedRow.Row.ItemArray[10].ToString(), selectedRow.Row.ItemArray[11].ToString(), selectedRow.Row.ItemArray[14].ToString());
                            if (registerValue != null)
                            {
                                // The ushort cast keeps the low 16 bits, so -1 is sent as 65535.
                                ushort[] registerTemp = new ushort[] {
                                    (ushort)registerValue,
                                };
                                msg.RegisterValueArray = registerTemp;

                                msg.RegisterAddr = (ushort)(Convert.ToInt32(selectedRow.Row.ItemArray[9].ToString(), 16) | 0x8000);   //默认为16进制
                                addJudge = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (addJudge)
                    {
                        // Unticks the row so a later checked download does not send it again.
                        DvList[selectTableIndex].Table.Rows[rowIndex][isCheckColumnIndex] = false;
                        this.ReWrReasultLb.Content = "";
                        this.RefreshLb.Content = "";
                        // A single reply completes the bar for a single read or write.
                        allPbBar = 1;
                        sendList.Add(msg);
                        AddModbusQueueEvent(sendList, false);
                    }
                    else
                    {
                        (DvList[selectTableIndex].Table.Rows[rowIndex][currentPoRe] as CurrentParameterValue).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 249, 145, 145));
                        ReWrReasultLb.Foreground = Brushes.Red;
                        ReWrReasultLb.Content = this.TryFindResource("ParamUpFaileLang") as string;
                        this.RefreshLb.Content = "";
                        currentPbBar = allPbBar = 0;
                        ViewHandler view = new ViewHandler();
                        if(isWriteParam)
                        {
                            view.WarningWindowOpen("OnlyParamWriteFailedLang");
                        }
                        else
                        {
                            view.WarningWindowOpen("OnlyParamReadFailedLang"); ;
                        }
                    }
                }
                else
                {
                    this.ReWrReasultLb.Content = "";
                    this.RefreshLb.Content = "";
                    currentPbBar = allPbBar = 0;
                    this.paraPbBar.Value = 0;
                    if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                    {
                        this.ReWrReasultLb.Foreground = Brushes.Red;
                        ReWrReasultLb.Content = this.TryFindResource("NoHandlerWarnLang") as string;
                        this.RefreshLb.Content = "";
                    }
                }
            }
            catch (Exception)
            {
                ReWrReasultLb.Content = this.TryFindResource("ParamUpFaileLang") as string;
                currentPbBar = allPbBar = 0;
                this.paraPbBar.Value = 0;
            }
        }
        #endregion

        #region 所有数据读取和写入按钮事件
        /// <summary>
        /// 通过连接所有数据读取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
                return;
            if (IsParameterWork())
            {
                this.readParamVisible.VisibleValue = Visibility.Visible;
                this.writeParamVisible.VisibleValue = Visibility.Collapsed;
                paraPbBar.Value = 0;
                // Colours are cleared first, so only the fresh read's marks remain.
                this.clearColorBtn_Click(null, null);       //所有参数读写之前先更改所有背景的颜色
                GetAllParamHandler(false, false);
            }
        }
        /// <summary>
        /// 通过连接写入或读取所有数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DowndataAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
                return;
            if (IsParameterWork())
            {
                ViewHandler view = new ViewHandler();
                // Asks before every writable parameter is overwritten.
                if (view.QuestionWindowOpen("DownloadWarnLang"))
                {
                    WriteBarName.Visibility = Visibility.Visible;
                    this.readParamVisible.VisibleValue = Visibility.Collapsed;
                    GetAllParamHandler(true, false);
                }
            }
        }
        /// <summary>
        /// 写入所有参数或者读取所有参数数据
        /// </summary>
        /// <param name="isWriteAllParam"></param>
        private void GetAllParamHandler(bool isWriteAllParam,bool isDefault)
        {
            try
            {
                var allParamList = new List<ParameterMsg>();        //所有参数的添加队列
                var errorIndexList = new List<int[]>();     //错误记录的索引

                this.RefreshLb.Content = "";
                this.RefreshLb.Content = "";
                this.paraPbBar.Value = currentPbBar = allPbBar = 0;
                //添加进度条的百分比机制

                var groups = new List<DataTable>();
                if (isWriteAllParam)
                {
                    // Writes cover only the displayed built-in groups. Reads cover every DvList
                    // entry, custom groups included. ToTable keeps only the rows visible through
                    // the permission filter, and RowIndex still points into the full table.
                    for (int i = 0; i < DisplayGoupNames.Count; i++)
                    {
                        int index = paramTableIndex[DisplayGoupNames[i]];      //表名称与表序号
                        groups.Add(DvList[index].ToTable());
                    }
                }
                else
                {
                    for (int i = 0; i < DvList.Count; i++)
                    {
                        groups.Add(DvList[i].ToTable());
                    }
                }
                ParameterMsg editValue = null;
                for (int i = 0; i < groups.Count; i++)
                {
                    //获取所有参数的添加队列
                    var paramList = GetMultipleListHandler(groups[i],  errorIndexList, isWriteAllParam,isDefault);
                    if (paramList.Count != 0)
                    {
                        //将写自定义寄存器放在最后面
                        if (paramList[paramList.Count - 1].RegisterAddr == 0x8017)
                        {
                            editValue = paramList[paramList.Count - 1];
                            paramList.RemoveAt(paramList.Count - 1);
                        }
                        allParamList.AddRange(paramList);
                    }
                }
                // A 0x8017 write held back from a table's list is added once after all tables, so
                // it is queued last.
                if (editValue != null)
                {
                    allParamList.Add(editValue);
                }
                // Nothing to send and no errors counts as a failure. With errors only,
                // SendParamData still runs so the error list is shown.
                if (allParamList.Count == 0 && errorIndexList.Count == 0)
                {
                    this.ReWrReasultLb.Foreground = Brushes.Red;
                    ReWrReasultLb.Content = this.TryFindResource("ParamUpFaileLang") as string;
                    allPbBar = 0;
                    return;
                }
                // Makes the completion message report a full download rather than a checked one.
                allParameterDown = true;
                SendParamData(allParamList, errorIndexList, false);
            }
            catch (Exception)
            {
                this.ReWrReasultLb.Foreground = Brushes.Red;
                this.RefreshLb.Content = "";
                ReWrReasultLb.Content = this.TryFindResource("ParamUpFaileLang") as string;
                this.paraPbBar.Value = currentPbBar = allPbBar = 0;
            }
        }

        /// <summary>
        /// 参数校验下载按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckedCommnunication(sender))
                    return;
                List<int[]> errorIndexList = new List<int[]>();
                if (IsParameterWork())
                {
                    this.RefreshLb.Content = "";
                    this.RefreshLb.Content = "";
                    this.paraPbBar.Value = currentPbBar = allPbBar = 0;
                    WriteBarName.Visibility = Visibility.Visible;
                    this.readParamVisible.VisibleValue = Visibility.Collapsed;
                    var allParamList = new List<ParameterMsg>();        //所有参数的添加队列
                    var errorCheckedIndex = new List<int[]>();     //错误记录的索引

                    int pCustomIndex = -1;
                    
                    //添加进度条的百分比机制
                    var allGroupNames = new List<string>();
                    allGroupNames.AddRange(DisplayGoupNames);
                    allGroupNames.AddRange(CustomGroupNames);
                    for (int i = 0; i < allGroupNames.Count; i++)
                    {
                        int index = paramTableIndex[allGroupNames[i]];      //表名称与表序号

                        // Filtering a copy leaves the permission filter on the live view
                        // untouched.
                        DataView tempDv = DvList[index].ToTable().Copy().DefaultView;
                        // IsSelectedColumn holds strings, and booleans stored in it become "True"
                        // or "False". These still match 'true' because DataTable comparisons
                        // ignore case unless CaseSensitive is set.
                        tempDv.RowFilter = string.Format("{0} IN ('true')", tempDv.Table.Columns["IsSelectedColumn"].ColumnName);
                        DataTable dt = tempDv.ToTable();
                        if (dt.Rows.Count != 0)
                        {
                            //获取所有参数的添加队列
                            var paramList = GetMultipleListHandler(dt, errorCheckedIndex, true,false);
                            // One ticked group that yields no messages, while no errors have been
                            // collected, aborts the whole checked download.
                            if (paramList.Count == 0 && errorCheckedIndex.Count == 0)
                            {
                                this.ReWrReasultLb.Foreground = Brushes.Red;
                                ReWrReasultLb.Content = this.TryFindResource("ParamUpFaileLang") as string;
                                this.paraPbBar.Value = currentPbBar = allPbBar = 0;
                                allParamList.Clear();
                                return;
                            }
                            if (paramList.Count != 0 && paramList[paramList.Count - 1].RegisterAddr == 0x8017)
                            {
                                pCustomIndex = allParamList.Count + paramList.Count - 1;
                            }
                            allParamList.AddRange(paramList);
                            errorIndexList.AddRange(errorCheckedIndex);
                        }
                    }

                    if (allParamList.Count != 0)
                    {
                        // The confirmation text lists each queued write as number, name and set
                        // value, with a header line each time the table changes.
                        string str = (string)this.TryFindResource("ParamCheckedLang") + "\n";
                        string tempTableName = allParamList[0].EditTableName;
                        str += tempTableName + ">>>\n";
                        for (int a = 0; a < allParamList.Count; a++)      //查找那个表
                        {
                            // Rows are found by RowIndex in the full table, because positions in
                            // the filtered copy differ.
                            int tempTableIndex = paramTableIndex[allParamList[a].EditTableName];
                            string paramNum = DvList[tempTableIndex].Table.Rows[allParamList[a].RowIndex][0].ToString();
                            string paramName = DvList[tempTableIndex].Table.Rows[allParamList[a].RowIndex][1].ToString();
                            string paramValue = (DvList[tempTableIndex].Table.Rows[allParamList[a].RowIndex][editPoRe] as EditParameterValue).EditValue;
                            if (tempTableName != allParamList[a].EditTableName)
                            {
                                tempTableName = allParamList[a].EditTableName;
                                str += "\n" + tempTableName + ">>>\n";
                            }
                            str += paramNum + " " + paramName + "：" + paramValue + "\n";
                        }
                        //进行参数的校验提示
                        ViewHandler view = new ViewHandler();
                       
                        if (view.ParamCheckedDownWarn(str,true))
                        {
                            if (pCustomIndex != -1)
                            {
                                var editTemp = allParamList[pCustomIndex];
                                allParamList.RemoveAt(pCustomIndex);
                                allParamList.Add(editTemp);
                            }
                            //判断是否需要写入三遍
                            if(checkedWriteNum>1)
                            {
                                // checkedWriteNum repeats the whole list. With 3, four writes
                                // become twelve messages and the progress total becomes 12. Values
                                // of 1 or less send the list once.
                                int difValue = checkedWriteNum - 1;
                                var tempList = allParamList.ToList();
                                for(int i=0;i< difValue;i++)
                                {
                                    allParamList.AddRange(tempList);
                                }
                            }
                            // Checked writes carry one register per message, so the message count
                            // equals the number of replies the progress bar waits for.
                            allPbBar = allParamList.Count;
                            SendParamData(allParamList, errorIndexList, true);

                            // Every row in every table is unticked once the writes are queued, so
                            // the next checked download starts empty.
                            allSelectBind.BoolFlag = false;//清除当前页面的选择项
                            for(int a=0;a<DvList.Count;a++)
                            {
                                for (int b = 0; b < DvList[a].Table.Rows.Count; b++)
                                {
                                     DvList[a].Table.Rows[b][isCheckColumnIndex]= false;
                                }
                            }
                        }
                        else
                        {
                            this.RefreshLb.Content = "";
                            this.RefreshLb.Content = "";
                            this.paraPbBar.Value = currentPbBar = allPbBar = 0;
                        }
                    }
                    else
                    {
                        this.RefreshLb.Content = "";
                        this.RefreshLb.Content = "";
                        this.paraPbBar.Value = currentPbBar = allPbBar = 0;
                        ViewHandler view = new ViewHandler();
                        view.WarningWindowOpen("NoSelectParamLang");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 所有参数恢复出厂设定下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownDefaultBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckedCommnunication(sender))
                return;
            if (IsParameterWork())
            {
                ViewHandler view = new ViewHandler();
                // Same path as the full download, but each row sends its column 5 value
                // (isDefault).
                if (view.QuestionWindowOpen("DownDefaultWarnLang"))
                {
                    WriteBarName.Visibility = Visibility.Visible;
                    this.readParamVisible.VisibleValue = Visibility.Collapsed;
                    GetAllParamHandler(true,true);
                }
            }
        }
        /// <summary>
        /// 获取批量单个表数据或者多个表数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="isWrite"></param>
        /// <returns></returns>
        private List<ParameterMsg> GetMultipleListHandler(DataTable dt, List<int[]> errorIndex, bool isWrite,bool isDefault)
        {
            try
            {
                bool addJudge = false;  //添加判断，超出当前寄存器范围直接不添加
                List<ParameterMsg> tempMsgList = new List<ParameterMsg>();
                List<ParameterMsg> resultMsgList = new List<ParameterMsg>();
                string tableName = dt.TableName;
                int tableIndex = paramTableIndex[dt.TableName];
                this.RefreshLb.Content = "";
                this.ReWrReasultLb.Content = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var paraRow = dt.Rows[i];
                    if (paraRow[editPoRe].GetType() == typeof(EditParameterValue))
                    {
                        EditParameterValue editValue = (EditParameterValue)paraRow[editPoRe];
                        bool? keepSetValue = StringToBoolJudge(paraRow[17].ToString());
                        // Only rows whose column 17 reads as false take part. Rows where it is
                        // true or unreadable are skipped without being listed as errors.
                        if (keepSetValue != null && ((bool)keepSetValue) == false)//是否停止更改权限不具备该条件
                        {
                            // Reads take every row. Writes by the super permission take every row;
                            // writes by any other permission skip rows whose column 15 is "10".
                            if (!isWrite || (paraRow[15].ToString() != "10" && MainWindow.currentMainPermission != ParameterPermission.SuperPermission
                                           || MainWindow.currentMainPermission == ParameterPermission.SuperPermission))   //写入权限时，表格权限不符合
                            {
                                int registerAddress = GetRegisterAddress(paraRow[9].ToString(), isWrite);    //Modbus地址
                                int? registerValue = null;
                                if (isWrite)
                                {
                                    if (isDefault)
                                    {
                                        // curValue is the same object as editValue, so the row's
                                        // EditValue is replaced by the column 5 text before it is
                                        // scaled.
                                        EditParameterValue curValue = editValue;
                                        curValue.EditValue = paraRow[5].ToString();
                                        registerValue = GetRegisterValue(curValue, paraRow[10].ToString(), paraRow[11].ToString(), paraRow[14].ToString());    //编辑值
                                    }
                                    else
                                    {
                                        registerValue = GetRegisterValue(editValue, paraRow[10].ToString(), paraRow[11].ToString(), paraRow[14].ToString());    //编辑值
                                    }
                                }
                                if ((isWrite && registerValue != null && registerAddress != -1) || !isWrite && registerAddress != -1)      //读取操作只需要操作地址，更加简约        
                                {
                                    if (isWrite)
                                    {
                                        // The 0x8017 write is held in tempMsgList and appended
                                        // after this table's other writes. The continue skips the
                                        // per-row progress count, which is added once after the
                                        // loop instead.
                                        if (registerAddress == 0x8017)
                                        {
                                            addJudge = true;
                                            var msgTemp = new ParameterMsg();
                                            msgTemp.ModBusModel = CommModel.Write_06;//广播传输，无应答
                                            msgTemp.RegisterAddr = (ushort)registerAddress;
                                            msgTemp.LastRegisterAddr = (ushort)registerAddress;
                                            msgTemp.RowIndex = (ushort)editValue.RowIndex;    //编辑表行索引项
                                            msgTemp.EditTableName = tableName;   //编辑表名
                                            msgTemp.RegisterNumber = 1;
                                            msgTemp.RegisterValueArray = new ushort[]
                                            {
                                                (ushort)registerValue,
                                            };
                                            tempMsgList.Add(msgTemp);
                                            continue;
                                        }
                                        var msg = new ParameterMsg();
                                        msg.ModBusModel = CommModel.Write_06;//广播传输，无应答
                                        msg.RegisterAddr = (ushort)registerAddress;
                                        msg.LastRegisterAddr = (ushort)registerAddress;
                                        msg.RowIndex = (ushort)editValue.RowIndex;    //编辑表行索引项
                                        msg.EditTableName = tableName;   //编辑表名
                                        msg.RegisterNumber = 1;
                                        msg.RegisterValueArray = new ushort[]
                                        {
                                                (ushort) registerValue,
                                        };
                                        resultMsgList.Add(msg);
                                    }
                                    else
                                    {
                                        // Reads are merged into one multi-register message while
                                        // addresses rise by exactly one. Addresses 0x0010, 0x0011,
                                        // 0x0012 and 0x0020 give two messages: one starting at
                                        // 0x0010 for three registers and one at 0x0020 for one. A
                                        // message ending at 0x8017 is never extended.
                                        if (resultMsgList.Count == 0 || resultMsgList[resultMsgList.Count - 1].LastRegisterAddr == 0x8017
                                            || (registerAddress - (int)resultMsgList[resultMsgList.Count - 1].LastRegisterAddr) != 1)    //如果是第一个寄存器，那么就起一个消息添加
                                        {
                                            var msg = new ParameterMsg();
                                            msg.ModBusModel = CommModel.Read_03;//广播传输，无应答
                                            msg.RegisterAddr = (ushort)registerAddress;
                                            msg.LastRegisterAddr = (ushort)registerAddress;
                                            msg.RowIndex = (ushort)editValue.RowIndex;    //编辑表行索引项
                                            msg.EditTableName = tableName;   //编辑表名
                                            msg.RegisterNumber = 1;
                                            resultMsgList.Add(msg);
                                        }
                                        else if (registerAddress == (int)resultMsgList[resultMsgList.Count - 1].LastRegisterAddr + 1)    //跟上个地址进行对比
                                        {
                                            resultMsgList[resultMsgList.Count - 1].LastRegisterAddr = (ushort)registerAddress;
                                            resultMsgList[resultMsgList.Count - 1].RegisterNumber++;
                                        }
                                    }
                                    // allPbBar counts registers, not messages, because the reply
                                    // handler advances currentPbBar once per returned value.
                                    allPbBar++;
                                }
                                else
                                {
                                    // Rows with no usable address, or with a write value that
                                    // cannot be converted, are recorded as a DvList index and a
                                    // RowIndex. SendParamData lists them and marks them red.
                                    errorIndex.Add(new int[]{ tableIndex ,editValue.RowIndex});
                                }
                            }
                        }
                    }
                }
                if (addJudge)
                {
                    resultMsgList.AddRange(tempMsgList);
                    allPbBar++;     //如果有修改当前采集时间，则需要在总数上进行加一操作
                }
                return resultMsgList;
            }
            catch (Exception)
            {
                var msgList = new List<ParameterMsg>();
                // Any exception makes this table contribute no messages, even if allPbBar was
                // already raised for earlier rows.
                return msgList;        //返回一个空值
            }
        }
        /// <summary>
        /// 批量写入或批量读取
        /// </summary>
        /// <param name="allParamList"></param>
        /// <param name="errorIndex"></param>

        private void SendParamData(List<ParameterMsg> allParamList,List<int[]> errorIndex,bool isSelect)
        {
            try
            {
                if (errorIndex.Count != 0)
                {
                    string errorStr = "";
                    // Each failed row is listed as number and name, and its current value turns
                    // red. The remaining messages are still queued.
                    for (int i = 0; i < errorIndex.Count; i++)
                    {
                        int[] param = errorIndex[i];
                        errorStr += DvList[param[0]].Table.Rows[param[1]][0] + DvList[param[0]].Table.Rows[param[1]][1].ToString() + "\n";
                        (DvList[param[0]].Table.Rows[param[1]][currentPoRe] as CurrentParameterValue).CurrentBackground = new SolidColorBrush(Color.FromArgb(255, 249, 145, 145));
                    }
                    errorStr = errorStr.Remove(errorStr.Length - 1, 1);
                    string head = System.Windows.Application.Current.TryFindResource("WriteAllParamFailedLang") as string;
                    ViewHandler view1 = new ViewHandler();
                    view1.FullReminderWindow(head + "\n" + errorStr);
                }
                if (allParamList.Count != 0)
                {
                    // isSelect is true only for the checked download.
                    AddModbusQueueEvent(allParamList, isSelect);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
        /// <summary>
        /// 判断字符串是不是16进制数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsHexadecimal(string str)
        {
            // Returns true when the text holds any character outside 0-9, A-F and a-f. "0x0102"
            // passes, while a bare "0102" makes GetRegisterAddress return -1. Text such as "12G"
            // passes here but fails in Convert.ToInt32 and also gives -1.
            if (Regex.IsMatch(str, "[^A-Fa-f0-9]|[x]|[X]+$"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取地址寄存器
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        private int GetRegisterAddress(string addr,bool isWrite)
        {
            try
            {
                if(IsHexadecimal(addr))
                {
                    if(isWrite)
                    {
                        // Write addresses get bit 15 set: 0x0102 becomes 0x8102. Convert.ToInt32
                        // with base 16 also accepts a leading "0x".
                        return Convert.ToInt32(addr, 16) | 0X8000;//默认为16进制，且添加后续判断
                    }
                    else
                    {
                        return Convert.ToInt32(addr, 16);//默认为16进制
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch(Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取寄存器写入数值
        /// </summary>
        /// <param name="editValue"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="pow"></param>
        /// <returns></returns>
        private int? GetRegisterValue(EditParameterValue editValue, string min, string max, string pow)
        {
            int? registerValue;
            registerValue = null;
            try
            {
                if (editValue.EditValue != "" && min != null && max != null && pow != null)
                {
                    //确保编辑内容输入符合要求
                    string editTempStr = editValue.EditValue.Trim();
                    // A trailing decimal point is dropped, so "12." converts as 12.
                    if (editTempStr[editTempStr.Length-1]=='.')
                    {
                        editTempStr = editTempStr.Remove(editValue.EditValue.Length - 1);
                    }
                    double editTemp = Convert.ToDouble(editTempStr);
                    double minTemp = Convert.ToDouble(min);
                    double maxTemp = Convert.ToDouble(max);
                    decimal resultValue = (decimal)editTemp;
                    int powTemp = Convert.ToInt16(pow);
                    // The value is scaled by the decimal places: "12.34" with pow 2 becomes 1234.
                    // min and max are parsed too, so non-numeric text in them returns null.
                    if (powTemp > 0)
                    {
                        resultValue = ((decimal)editTemp * (decimal)Math.Pow(10, powTemp));
                    }
                    // The cast truncates toward zero: "1.239" with pow 2 gives 123. An empty
                    // EditValue or any conversion failure returns null, which callers treat as a
                    // row error.
                    registerValue = (int)resultValue;
                }
            }
            catch (Exception)
            {
                registerValue = null;
            }
            return registerValue;
        }
        #endregion

        #region 菜单按钮事件

        private void MainWindow_MainViewAuthorityToParamEvent()
        {
            // BeginInvoke queues the reload and read on the UI thread without blocking the caller.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // PermissionFilter and the row locks depend on the permission, so the current file
                // is reloaded before the read.
                ParameterInit(CurrentParamPath);
                ParameterDataGird.ItemsSource = DvList[selectTableIndex];
                switch (MainWindow.currentMainPermission)
                {
                    case ParameterPermission.FirstPermission:
                        this.SaveSuperAuthorityChange();
                        superAuthVisible.VisibleValue = Visibility.Collapsed;
                        break;
                    case ParameterPermission.SecondPermission:
                        this.SaveSuperAuthorityChange();
                        superAuthVisible.VisibleValue = Visibility.Collapsed;
                        break;
                    case ParameterPermission.SuperPermission:
                        superAuthVisible.VisibleValue = Visibility.Visible;
                        ParamGroupNameTView.ItemContainerStyle = this.TryFindResource("paraTableItemStyle") as Style;
                        break;
                    case ParameterPermission.ZeroPermission:
                        break;
                }
                UpdataAllBtn_Click(null, null);
            }));
        }

        /// <summary>
        /// 对是否选中进行判断
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool CheckedCommnunication(object sender)
        {
            if(MainWindow.OnConnectionToAll)
            {
                return true;
            }
            else
            {
                // Calls made from code pass a null sender and skip the warning.
                if(sender!=null)
                {
                    ViewHandler view = new ViewHandler();
                    view.WarningWindowOpen("NoConnectLang");
                }
            }
            ParameterDataGird.SelectedItem = null;
            return false;
        }

        #region 自定义的菜单项

        /// <summary>
        /// 新建自定义参数菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCustomItem_Click(object sender, RoutedEventArgs e)
        {
            // A new custom group starts from an empty copy of DvList[0], so it has the same
            // columns as the built-in tables.
            var dt = DvList[0].Table.Copy();
            dt.Clear();
            CustomWindoOpen(dt,"");
        }
        /// <summary>
        /// 自定义参数页面弹出参数处理
        /// </summary>
        /// <param name="customDt"></param>
        private void CustomWindoOpen(DataTable customDt,string TableName)
        {
            DataTable dt = AllParaMergeHandle();
            if (dt.Columns.Count != 0)
            {
                List<string> allParamGroupList = new List<string>();
                allParamGroupList.AddRange(ActualGroupNames);
                allParamGroupList.AddRange(ActualCustomGroupNames);
                CustomParaGroup custom = new CustomParaGroup(dt, allParamGroupList, ActualCustomGroupNames.Count, customDt, TableName)
                {
                    Owner = Application.Current.MainWindow,
                };
                custom.customParaGroupCallBack2 = this.CustomParaGroupCallBack;
                custom.hiddenColumn.AddRange(HiddenCollumnList);
                // Helper columns the dialog must not show.
                custom.hiddenColumn.Add("EditValueColumn");
                custom.hiddenColumn.Add("CurrentValueColumn");
                custom.hiddenColumn.Add("IsSelectedColumn");
                custom.hiddenColumn.Add("TableNameColumn");
                custom.ShowDialog();
                this.CustomGroupItem.IsExpanded = true;
            }
        }
        /// <summary>
        /// Stores the table returned by CustomParaGroup under currentTableName. originalTableName
        /// decides between adding a group and replacing one. Returns false after a warning if
        /// anything throws.
        /// </summary>
        private bool CustomParaGroupCallBack(DataTable customDt, string currentTableName, string originalTableName)
        {
            try
            {
                var dt = customDt.Copy();
                dt.TableName = currentTableName;
                //考虑表格已经存在的时候的访问
                if(!dt.Columns.Contains("TableNameColumn"))
                {
                    dt.Columns.Add("TableNameColumn");
                    dt.Columns["TableNameColumn"].ReadOnly = false;
                }
                else
                {
                    dt.Columns["TableNameColumn"].ReadOnly = false;
                }
                // Rows may come from several groups, so TableNameColumn and RowIndex are rewritten
                // to match this table before it is stored.
                for(int i=0;i< dt.Rows.Count;i++)
                {
                    dt.Rows[i]["TableNameColumn"] = currentTableName;
                    (dt.Rows[i][editPoRe]as EditParameterValue).RowIndex = i;
                }
                // An original name not among the custom groups means a new group. Otherwise the
                // group is replaced in place and its old file deleted, because the name may have
                // changed.
                if (!ActualCustomGroupNames.Contains(originalTableName))
                {
                    DvList.Add(PermissionFilter(dt));
                    CustomGroupNames.Add(currentTableName);
                    ActualCustomGroupNames.Add(currentTableName);
                }
                else
                {
                    int originalIndex = paramTableIndex[originalTableName];
                    DvList[originalIndex] = PermissionFilter(dt.Copy());
                    //编辑本地文件将当前的表格进行删除
                    string curLang = this.TryFindResource("ParamInfoPathLang") as string;
                    string filePath = Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\{1}\\{2}", machineNum, curLang, originalTableName + ".xml");
                    System.IO.File.Delete(filePath);
                    CustomGroupNames[CustomGroupNames.IndexOf(originalTableName)] = currentTableName;
                    ActualCustomGroupNames[ActualCustomGroupNames.IndexOf(originalTableName)] = currentTableName;
                }
                ParamTableIndexHandler();
                ParameterDataGird.ItemsSource = DvList[paramTableIndex[currentTableName]];
                selectTableName = currentTableName;
                selectTableIndex = paramTableIndex[currentTableName];
                string curPath = this.TryFindResource("ParamInfoPathLang") as string;
                string selectTableDir= Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\{1}\\", machineNum, curPath);
                if(!System.IO.Directory.Exists(selectTableDir))
                {
                    System.IO.Directory.CreateDirectory(selectTableDir);
                }
                string tableFile = selectTableDir + currentTableName + ".xml";
                XmlOperation xmlHandler = new XmlOperation();
                var tempSet = new DataSet();
                tempSet.Tables.Add(dt.Copy());
                tempSet = DataSetToSaveXmlHandler(tempSet);
                // Written to disk at once, in the same form SaveAllCustomParameter uses.
                xmlHandler.XmlWriteForDataSet2(tempSet, machineNum, tableFile);
                return true;
            }
            catch(Exception)
            {
                ViewHandler view = new ViewHandler();
                view.WarningWindowOpen("CustomFailedLang");
                return false;
            }
        }

        /// <summary>
        /// 将所有参数项进行合并处理
        /// </summary>
        /// <returns></returns>
        private DataTable AllParaMergeHandle()
        {
            DataTable dt = new DataTable();
            // Only displayed built-in groups are offered as a source.
            for (int i = 0; i < DisplayGoupNames.Count; i++)
            {
                int index = paramTableIndex[DisplayGoupNames[i]];
                DataTable curDt = DvList[index].ToTable();
                for (int j = 0; j < curDt.Rows.Count; j++)
                {
                    var curValue = (CurrentParameterValue)curDt.Rows[j][currentPoRe];
                    var editValue = (EditParameterValue)curDt.Rows[j][editPoRe];

                    // The merged rows get fresh value objects, so the dialog does not work on the
                    // objects held by the page's own rows. SelectedItems and ValueItems still
                    // refer to the same lists.
                    var curValueTemp = new CurrentParameterValue()
                    {
                        CurrentValue = curValue.CurrentValue
                    };
                    var editValueTemp = new EditParameterValue()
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
                    curDt.Rows[j][currentPoRe] = curValueTemp;
                    curDt.Rows[j][editPoRe] = editValueTemp;
                }
                // With no primary key Merge appends rows; the first table sets the schema.
                dt.Merge(curDt.Copy());
            }
            return dt;
        }

        /// <summary>
        /// 编辑当前参数项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCustomItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem selectItem = (MenuItem)sender;
            MenuItem clickItem = (MenuItem)e.Source;
            ContextMenu curMenu = (ContextMenu)clickItem.Parent;
            var permForm = curMenu.PlacementTarget;
            TreeViewItem curTreeViewItem = (TreeViewItem)permForm;
            // The tree item header is the group's table name.
            var tableName = curTreeViewItem.Header.ToString();
            int index = paramTableIndex[tableName];
            DataTable dt = DvList[index].Table.Copy();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var curValue = (CurrentParameterValue)dt.Rows[i][currentPoRe];
                var editValue = (EditParameterValue)dt.Rows[i][editPoRe];

                var curValueTemp = new CurrentParameterValue()
                {
                    CurrentValue = curValue.CurrentValue
                };
                var editValueTemp = new EditParameterValue()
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
                dt.Rows[i][currentPoRe] = curValueTemp;
                dt.Rows[i][editPoRe] = editValueTemp;
            }
            CustomWindoOpen(dt,tableName);
        }

        /// <summary>
        /// 保存当前的所有选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveCustomItem_Click(object sender, RoutedEventArgs e)
        {
            //打开文件夹操作
            MenuItem selectItem = (MenuItem)sender;
            MenuItem clickItem = (MenuItem)e.Source;
            ContextMenu curMenu = (ContextMenu)clickItem.Parent;
            var permForm = curMenu.PlacementTarget;
            TreeViewItem curTreeViewItem = (TreeViewItem)permForm;
            var tableName = curTreeViewItem.Header.ToString();
            //保存当前表项到Local中
            DataSet dataSet = new DataSet();
            int index = paramTableIndex[tableName];
            DataTable dt = DvList[index].Table.Copy();
            dt.Columns.Remove("IsSelectedColumn");
            dt.Columns.Remove("EditValueColumn");
            if (dt.Columns.Contains("TableNameColumn"))
            {
                dt.Columns.Remove("TableNameColumn");
            }
            dt.Columns[currentPoRe].ReadOnly = false;
            string newColumnName = dt.Columns[currentPoRe].ColumnName;
            dt.Columns.Add("CurrentValueColum", typeof(string)).SetOrdinal(currentPoRe);
            foreach (DataRow dataRow in dt.Rows)
            {
                // With IsSelectedColumn and EditValueColumn gone, inserting the string column at
                // currentPoRe pushes the CurrentParameterValue column to index editPoRe, so the
                // value is read from there.
                if (dataRow[editPoRe].GetType() == typeof(CurrentParameterValue))
                {
                    dataRow[currentPoRe] = ((CurrentParameterValue)dataRow[editPoRe]).CurrentValue;
                }
                else
                {
                    dataRow[currentPoRe] = "";
                }
            }
            // Removes that shifted object column, leaving the string column at currentPoRe.
            dt.Columns.RemoveAt(editPoRe);
            dt.Columns[currentPoRe].ColumnName = (string)this.TryFindResource("CurrentValueLang");
            tableName = dt.TableName;
            dataSet.Tables.Add(dt);
            if (dataSet.Tables.Count != 0)
            {
                System.Windows.Forms.SaveFileDialog myfile = new System.Windows.Forms.SaveFileDialog();
                bool SaveJudge = false;
                string str = "";
                myfile.CheckFileExists = false;
                myfile.Title = (string)this.TryFindResource("SaveCustomGroupLang");
                myfile.Filter = "(*.xml)|*.xml|所有文件(*.*)|*.*";
                myfile.FileName = tableName;
                if (myfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    XmlOperation xmlHandler = new XmlOperation();
                    str = xmlHandler.XmlPath = myfile.FileName;
                    SaveJudge = xmlHandler.XmlWriteForDataSet(dataSet, machineNum);
                }
                if (SaveJudge)
                {
                    ViewHandler view = new ViewHandler();
                    string str1 = (string)this.TryFindResource("SaveSuccessLang") + "\n" + str;
                    view.FullReminderWindow(str1);
                }
            }
            else
            {
                ViewHandler view = new ViewHandler();
                view.WarningWindowOpen("SaveParaWarnLang");
            }
        }

        /// <summary>
        /// 删除自定义参数页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteCustomItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem selectItem = (MenuItem)sender;
            MenuItem clickItem = (MenuItem)e.Source;
            ContextMenu curMenu = (ContextMenu)clickItem.Parent;
            var permForm = curMenu.PlacementTarget;
            TreeViewItem curTreeViewItem = (TreeViewItem)permForm;
            var tableName = curTreeViewItem.Header.ToString();
            ViewHandler view = new ViewHandler();
            string reminder = (string)this.TryFindResource("DeleteCustomParaWarnLang") + "\n<" + tableName + ">";
            bool isDelete =  view.FullQuestionWindowOpen(reminder,false);
            if(isDelete)
            {
                string curLang = this.TryFindResource("ParamInfoPathLang") as string;
                string filePath = Environment.CurrentDirectory + string.Format("\\File\\CustomParamGroup\\_{0}\\{1}\\{2}", machineNum,curLang,tableName + ".xml");
                if(System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                int index = paramTableIndex[tableName];
                DvList.RemoveAt(index);
                selectTableName = "";
                selectTableIndex = 0;
                ParameterDataGird.ItemsSource = DvList[0];
                CustomGroupNames.Remove(tableName);
                ActualCustomGroupNames.Remove(tableName);
                ParamTableIndexHandler();
            }
        }
        #endregion

        #region 参数比对按钮事件
        private void SrcFileBtn_Click(object sender, RoutedEventArgs e)
        {
            ReminderTb.Text = "";
            string filePrompt = System.Windows.Application.Current.TryFindResource("OpenFileLang") as string;
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = filePrompt;
            openFileDialog.Filter = "(*.xml)|*.xml";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string str2 = openFileDialog.FileName;
                if (str2.Contains(".xml") || str2.Contains(".XML"))
                {
                    SrcFileTb1.Text = str2;
                    SrcFileTb1.Focus();
                    SrcFileTb1.Select(SrcFileTb1.Text.Length, 0);
                    SrcFileTb1.ScrollToEnd();
                    StartBtn_Click(null, null);
                }
                else
                {
                    ViewHandler view = new ViewHandler();
                    view.WarningWindowOpen("InputParaFailedLang");
                }
            }
        }

        /// <summary>
        /// 开始比对两者的文件参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SrcFileTb1.Text != "")
            {
                this.ReminderTb.Text = "";
                ConstrastDtHandle(SrcFileTb1.Text);
            }
        }

        /// <summary>
        /// 进行比较的数据项
        /// </summary>
        /// <param name="path"></param>
        private void ConstrastDtHandle(string path)
        {
            try
            {
                XmlOperation handler = new XmlOperation();
                DataSet dataSet = handler.XmlReadToDataSet(path);
                if (dataSet != null && dataSet.Tables.Count != 0)
                {
                    if (dataSet.DataSetName == machineNum)//必须是同类型的文件才可以进行比较
                    {
                        ContrastParamItemSource.Clear();
                        //获取当前表项的字典
                        Dictionary<string, int[]> dict = new Dictionary<string, int[]>();
                        // The lookup covers only the built-in groups, which are the first
                        // ActualGroupNames.Count entries of DvList. It is keyed by the parameter
                        // number in column 0, and the first row with a given number wins.
                        for (int a = 0; a < ActualGroupNames.Count; a++)
                        {
                            for (int b = 0; b < DvList[a].Table.Rows.Count; b++)
                            {
                                string numTemp = DvList[a].Table.Rows[b][0].ToString();
                                int[] arrayTemp = {
                                    a,b
                                };
                                if (!dict.ContainsKey(numTemp))
                                {
                                    dict.Add(numTemp, arrayTemp);
                                }
                            }
                        }
                        // The file must have 3 or 5 fewer columns than the live table. With 22
                        // live columns that means 19 or 17, the two file layouts
                        // BasicDataSetHandle accepts.
                        if (dataSet.Tables[0].Columns.Count == DvList[0].Table.Columns.Count - 3||dataSet.Tables[0].Columns.Count == DvList[0].Table.Columns.Count - 5)
                        {
                            for (int a = 0; a < dataSet.Tables.Count; a++)    //查找那个表
                            {
                                DataTable curDt = dataSet.Tables[a];
                                foreach (DataRow dr in curDt.Rows)
                                {
                                    bool addJudge = false;
                                    string tempStr1 = dr[0].ToString();
                                    string tempStr2 = "null";
                                    // Column 2 of a saved file holds its plain current value.
                                    string tempStr3 = dr[currentPoRe].ToString();
                                    if (dict.ContainsKey(tempStr1))
                                    {
                                        int[] result = dict[tempStr1];
                                        DataRow curRow = DvList[result[0]].Table.Rows[result[1]];
                                        tempStr2 = (curRow[currentPoRe] as CurrentParameterValue).CurrentValue;
                                        // Both values are compared as numbers, so "1.0" and "1"
                                        // count as equal. Non-numeric text ends the comparison
                                        // with the failure warning.
                                        if (tempStr2 != ""&&tempStr3!="")
                                        {
                                            double Num1 = Convert.ToDouble(tempStr2);
                                            double Num2 = Convert.ToDouble(tempStr3);
                                            if (Num2 != Num1)
                                            {
                                                addJudge = true;
                                            }
                                        }
                                        else if(!(tempStr2==""&& tempStr3==""))
                                        {
                                            // One empty value and one filled value count as a
                                            // difference. Both empty count as equal.
                                            addJudge = true;
                                        }
                                       
                                    }
                                    else if(tempStr3!="")
                                    {
                                        // A number missing from the live tables is listed, with
                                        // "null" as its current value, only when the file gives it
                                        // a value.
                                        addJudge = true;
                                    }
                                    if (addJudge)
                                    {
                                        var item = new ParameterContrastInfo() { ConstrastNum = dr[0].ToString(), ConstrastName = dr[1].ToString(), CurrentSetValue = tempStr2, SrcSetValue = tempStr3, UintValue = dr[5].ToString() };
                                        ContrastParamItemSource.Add(item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ViewHandler view = new ViewHandler();
                            view.WarningWindowOpen("ContrastFailedWarnLang");
                            return;
                        }
                        if (ContrastParamItemSource.Count == 0)
                        {
                            ReminderTb.Text = System.Windows.Application.Current.TryFindResource("ReminderNullLang") as string;
                            ReminderTb.Foreground = new SolidColorBrush(Colors.Green);
                        }
                        else
                        {
                            ReminderTb.Text = System.Windows.Application.Current.TryFindResource("ContrastParamOKLang") as string;
                            ReminderTb.Foreground = new SolidColorBrush(Colors.Green);
                        }
                    }
                    else
                    {
                        ViewHandler view = new ViewHandler();
                        view.WarningWindowOpen("ContrastWarnLang");
                    }
                }
            }
            catch (Exception)
            {
                ViewHandler view = new ViewHandler();
                view.WarningWindowOpen("ContrastFailedWarnLang");
            }
        }

        private void ContrastParaBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ContrastGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 关闭当前页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContrastCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ContrastGrid.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 右键菜单事件市区
        /// <summary>
        /// 参数表的右键菜单操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect())
            {
                MenuItem selectItem = (MenuItem)sender;
                if (selectItem.DataContext.GetType() == typeof(DataRowView))
                {
                    DataRowView dr = (DataRowView)selectItem.DataContext;
                    dr.Row.Delete();
                    // Row positions change, so RowIndex is renumbered at once.
                    UpdateRowIndex();
                    this.RefreshValue = true;
                }
            }
        }

        private void UpMenu_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect())
            {
                MenuItem selectItem = (MenuItem)sender;
                if (selectItem.DataContext.GetType() == typeof(DataRowView))
                {
                    DataRowView dr = (DataRowView)selectItem.DataContext;
                    int curIndex = (dr[editPoRe] as EditParameterValue).RowIndex;
                    // Inserting at the row's own index places the new row above it; DownMenu_Click
                    // uses index + 1.
                    if (curIndex < 0)
                    {
                        curIndex = 0;
                    }
                    string tableName = DvList[selectTableIndex].Table.TableName;
                    DataRow newRow = NewParamDataRowConfig(DvList[selectTableIndex].Table.NewRow(), tableName, curIndex);
                    DvList[selectTableIndex].Table.Rows.InsertAt(newRow, curIndex);
                    UpdateRowIndex();
                    this.RefreshValue = true;
                }
            }
        }

        private void DownMenu_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect())
            {
                MenuItem selectItem = (MenuItem)sender;
                if (selectItem.DataContext.GetType() == typeof(DataRowView))
                {
                    DataRowView dr = (DataRowView)selectItem.DataContext;
                    int curIndex = (dr[editPoRe] as EditParameterValue).RowIndex + 1;
                    string tableName = DvList[selectTableIndex].Table.TableName;
                    DataRow newRow = NewParamDataRowConfig(DvList[selectTableIndex].Table.NewRow(), tableName, curIndex);
                    DvList[selectTableIndex].Table.Rows.InsertAt(newRow, curIndex);
                    UpdateRowIndex();
                    this.RefreshValue = true;
                }
            }
        }
        #endregion

        #region 参数界面的筛选交互界面
        /// <summary>
        /// 检车头部项目确认是否能够全部选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxHeader_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                CheckBox checkBoxHeader = (CheckBox)sender;
                DataTable dt = DvList[selectTableIndex].ToTable();
                bool ifAllChecked = true;
                checkBoxHeader.DataContext = allSelectBind;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The header is ticked only when every row visible in the current view is
                    // ticked. An empty view leaves it unticked.
                    if (!Convert.ToBoolean(dt.Rows[i][isCheckColumnIndex]))
                    {
                        ifAllChecked = false;
                        break;
                    }
                }
                if(dt.Rows.Count==0)
                {
                    ifAllChecked = false;
                }
                allSelectBind.BoolFlag = ifAllChecked;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 检车每一行的选项的情况，看能否出现全部选中的状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkColum_Click(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(CheckBox))
            {
                CheckBox cB = (CheckBox)sender;
                if (!(bool)cB.IsChecked)
                {
                    allSelectBind.BoolFlag = false;
                }
            }
        }

        /// <summary>
        /// 头部点击事件确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxHeader_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cBHeader = (CheckBox)sender;
            DataTable dt = DvList[selectTableIndex].ToTable();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int curIndex = (dt.Rows[i][editPoRe] as EditParameterValue).RowIndex;
                // Writes "True" or "False" through RowIndex into the full table, but only for rows
                // visible in the view.
                DvList[selectTableIndex].Table.Rows[curIndex][isCheckColumnIndex] = cBHeader.IsChecked.Value.ToString();
            }
        }
        #endregion

        /// <summary>
        /// 主机状态触发反馈
        /// </summary>
        /// <param name="machineStatus"></param>
        private void CommunicationControl_MachineStatusToParamEvent(ushort[] machineStatus,ushort slaveAddr)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if(machineStatus!=null&&this.IsLoaded)
                    {
                        // ServoInitStatus follows bit 0x0008 of machineStatus[1], and the early
                        // returns make each change of the bit act once. When the bit sets, the
                        // focused set-value box of a writable row with IsStopMachineSet becomes
                        // read-only.
                        if((machineStatus[1]&0x0008)==0x0008)//正弦消除提示，只有在整个主页面被启动的时候才会进行提示
                        {
                            if(ServoInitStatus)
                            {
                                return;
                            }
                            else
                            {
                                ServoInitStatus = true;
                            }
                            if (editTBox != null&& editTBox.DataContext.GetType()==typeof(EditParameterValue))
                            {
                                var paraValue = (EditParameterValue)this.editTBox.DataContext;
                                if(!paraValue.ReadOnlyAuthority&& paraValue.IsStopMachineSet)
                                {
                                    if (ServoInitStatus)
                                    {
                                        editTBox.IsReadOnly = true;
                                        paraValue.TextShow = Visibility.Visible;
                                    }
                                }
                            }
                        }
                        else                                //判断是否可以编辑的行为
                        {
                            // When the bit clears, the focused box becomes editable again.
                            if(!ServoInitStatus)
                            {
                                return;
                            }
                            else
                            {
                                ServoInitStatus = false;
                            }
                            if (editTBox != null)
                            {
                                editTBox.IsReadOnly = false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// 失去焦点的时候显示原来的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox currentTBox = (TextBox)sender;
            var textValue = (EditParameterValue)currentTBox.DataContext;
            try
            {
                if (!currentTBox.IsReadOnly && textValue.TextShow == Visibility.Visible)
                {
                    string minStr = DvList[selectTableIndex].Table.Rows[textValue.RowIndex][10].ToString();
                    string maxStr = DvList[selectTableIndex].Table.Rows[textValue.RowIndex][11].ToString();
                    if (currentTBox.Text != "" && minStr != "" && maxStr != "")
                    {
                        double min = Convert.ToDouble(DvList[selectTableIndex].Table.Rows[textValue.RowIndex][10].ToString());
                        double max = Convert.ToDouble(DvList[selectTableIndex].Table.Rows[textValue.RowIndex][11].ToString());
                        double edit = Convert.ToDouble(textValue.EditValue);
                        // min and max come from columns 10 and 11. An out-of-range value is
                        // replaced by the row's current value.
                        if (!(edit >= min && edit <= max))
                        {
                            ViewHandler view2 = new ViewHandler();
                            view2.WarningWindowOpen("OutOfRangeLang");
                            textValue.EditForeground = Brushes.Black;
                            CurrentParameterValue curValue = (CurrentParameterValue)DvList[selectTableIndex].Table.Rows[textValue.RowIndex][currentPoRe];
                            currentTBox.Text = curValue.CurrentValue;
                        }
                    }
                }
                if (!textValue.ReadOnlyAuthority)
                {
                    currentTBox.IsReadOnly = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取焦点的时候将所有的值选中并且全部选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            var currentTextBox = (TextBox)sender;
            //使用异步将当前的行进行选中
            currentTextBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                currentTextBox.SelectAll();
                // editTBox is the box the machine-status handler locks and unlocks.
                editTBox = currentTextBox;
            }));
            if (currentTextBox.DataContext!=null)
            {
                var paraValue = (EditParameterValue)currentTextBox.DataContext;
                if (!paraValue.ReadOnlyAuthority && paraValue.IsStopMachineSet)
                {
                    if (ServoInitStatus)
                    {
                        if(editTBox!=null)
                        {
                            editTBox.IsReadOnly = true;;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 当鼠标捕获的时候全部选中当前框中的值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var currentTextBox = (TextBox)sender;
                if (currentTextBox != null && currentTextBox.DataContext != null)
                {
                    var paraValue = (EditParameterValue)currentTextBox.DataContext;
                    //权限筛选之后弹出警告框
                    if (paraValue.ReadOnlyAuthority)
                    {
                        ViewHandler view2 = new ViewHandler();
                        currentTextBox.SelectAll();
                        view2.WarningWindowOpen("AuthorityWarnLang");
                    }
                    //设置不能改变的情况下
                    else if (paraValue.IsStopMachineSet && ServoInitStatus&&MainWindow.OnConnectionToAll)
                    {
                        if (editTBox != null)
                        {
                            editTBox.IsReadOnly = true;
                        }
                        ViewHandler view3 = new ViewHandler();
                        view3.WarningWindowOpen("StopSetWarnLang");
                    }
                    else
                    {
                        //进行参数界面数据状态的条件更改
                        if (DvList[selectTableIndex].Table.Rows.Count >= paraValue.RowIndex)
                        {
                            (DvList[selectTableIndex].Table.Rows[paraValue.RowIndex][currentPoRe] as CurrentParameterValue).CurrentBackground = System.Windows.Media.Brushes.White;
                            (DvList[selectTableIndex].Table.Rows[paraValue.RowIndex][currentPoRe] as CurrentParameterValue).CurrentForeground = System.Windows.Media.Brushes.Black;
                            if (paraValue.SelectedItems.Count != 0)
                            {
                                // Collapsing the text box shows the drop-down through the
                                // DataTrigger in EditValueTemp2, and editCombobox_IsVisibleChanged
                                // then opens it.
                                paraValue.TextShow = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// 数据改变的时候弹出询问框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ParameterDataGird.SelectedItem == null)
            {
                return;
            }
            if (ParameterDataGird.SelectedItem.GetType() == typeof(DataRowView))
            {
                DataRowView sourceTable = (DataRowView)ParameterDataGird.SelectedItem;      //获取当前位置的DataRowView
                var Tbox = (TextBox)sender;
                // Only typing in the focused box counts. Values written by reads also change Text,
                // but they leave the colour and the tick alone.
                if (Tbox.IsFocused)
                {
                    (sourceTable.Row[editPoRe] as EditParameterValue).EditForeground = new SolidColorBrush(Color.FromArgb(255, 196, 5, 205));
                    // Any non-empty edit ticks the row for the checked download; clearing the text
                    // unticks it.
                    if (Tbox.Text == "")
                    {
                        sourceTable.Row[isCheckColumnIndex] = false;
                    }
                    else
                    {
                        sourceTable.Row[isCheckColumnIndex] = true;
                    }
                }

            }
        }

        /// <summary>
        /// 当前按键按下的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var temtextBox = (TextBox)sender;
                var paraeditValue = (EditParameterValue)temtextBox.DataContext;
                if (paraeditValue != null)
                {
                    paraeditValue.TextShow = Visibility.Visible;
                    UIElement uie = e.OriginalSource as UIElement;
                    // Return moves focus down and then sends a synthetic Tab through the input
                    // manager.
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                    e.Handled = true;
                    KeyEventArgs keyArgs = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Tab);
                    keyArgs.RoutedEvent = Keyboard.KeyDownEvent;
                    InputManager.Current.ProcessInput(keyArgs);
                }
            }
            else
            {
                var textBox = (TextBox)sender;
                if (textBox != null && textBox.DataContext != null)
                {
                    var paraValue = (EditParameterValue)textBox.DataContext;
                    //权限筛选之后弹出警告框
                    if (paraValue.ReadOnlyAuthority)
                    {
                        textBox.SelectAll();
                        ViewHandler view2 = new ViewHandler();
                        view2.WarningWindowOpen("AuthorityWarnLang");
                    }
                    //设置不能改变的情况下,下位机连接成功才会弹出停止设置的参数警告框
                    else if (paraValue.IsStopMachineSet && ServoInitStatus)
                    {
                        textBox.SelectAll();
                        ViewHandler view3 = new ViewHandler();
                        view3.WarningWindowOpen("StopSetWarnLang");
                    }
                    e.Handled = true;
                }
                // MyKeyDown sets e.Handled last, so its key list decides which keys reach the box,
                // even after a warning.
                MyKeyDown(sender, e);
            }
        }
        /// <summary>
        /// Lets digits, minus, decimal point, arrows and Tab through; every other key is marked
        /// handled.
        /// </summary>
        private void MyKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
                e.Handled = false;
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9))
                e.Handled = false;
            else if (e.Key == Key.OemMinus)
                e.Handled = false;
            else if (e.Key == Key.OemPeriod)
                e.Handled = false;
            else if (e.Key == Key.Decimal)
                e.Handled = false;
            else if (e.Key == Key.Subtract)
                e.Handled = false;
            else if(e.Key==Key.Up)
                e.Handled = false;
            else if (e.Key == Key.Down)
                e.Handled = false;
            else if (e.Key == Key.Right)
                e.Handled = false;
            else if (e.Key == Key.Left)
                e.Handled = false;
            else if (e.Key == Key.Tab)
                e.Handled = false;
            else
                e.Handled = true;
        }


        /// <summary>
        /// 是否显示做了异步处理,隐藏的时候关闭了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editCombobox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //异步操作，否则出现赋值异常
            var Combobox = (ComboBox)sender;
            if (Combobox != null)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Combobox.Visibility == Visibility.Visible)     //打开当前下拉框
                    {
                        Combobox.Focus();
                        Combobox.IsDropDownOpen = true;
                    }
                    else
                    {
                        Combobox.IsDropDownOpen = false;
                    }
                })
                );
            }
        }

        /// <summary>
        /// 下拉框关闭的时候进行的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editCombobox_DropDownClosed(object sender, EventArgs e)
        {
            var Combobox = (ComboBox)sender;
            if (Combobox != null)
            {
                var paraValue = (EditParameterValue)Combobox.DataContext;
                if (paraValue != null)
                {
                    if (Combobox.SelectedIndex != -1)
                    {
                        // SelectedIndex points into SelectedItems, and the matching entry in
                        // ValueItems is the value stored.
                        if (paraValue.EditValue != paraValue.ValueItems[Combobox.SelectedIndex])       //与原数据相比
                        {
                            paraValue.EditForeground = new SolidColorBrush(Color.FromArgb(255, 196, 5, 205));
                        }
                        paraValue.EditValue = paraValue.ValueItems[Combobox.SelectedIndex];
                        // Ticks the row so a checked download includes the chosen value.
                        DvList[selectTableIndex].Table.Rows[paraValue.RowIndex][isCheckColumnIndex] = true;
                    }
                    paraValue.TextShow = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 表名获取焦点的时候全部选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Queued so SelectAll runs after the focus change has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var curTB = (TextBox)sender;
                curTB.SelectAll();
            }));
        }

        /// <summary>
        /// 表项失去焦点的时候显示原来的名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var curTB = (TextBox)sender;
            var curUser = (ParameterTableNames)curTB.DataContext;
            if (curUser.TextBlockShow == Visibility.Collapsed)
            {
                curUser.TextBlockShow = Visibility.Visible;
            }
        }

        /// <summary>
        /// 表名显示与隐藏的Textbox的时候触发改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var curTB = (TextBox)sender;
            // The rename is applied when the text box hides, whether Return was pressed or focus
            // left it.
            if (curTB.IsLoaded && curTB.Visibility == Visibility.Collapsed)
            {
                var curUser = (ParameterTableNames)curTB.DataContext;
                List<string> tableList = new List<string>();
                tableList.AddRange(ActualGroupNames);
                tableList.AddRange(ActualCustomGroupNames);
                if (curTB.Text != curUser.HisText)
                {
                    // An empty name, or one already used by any group, restores the old text and
                    // changes nothing.
                    if(curTB.Text == ""||tableList.Contains(curTB.Text))
                    {
                        curUser.TextStr = curUser.HisText;
                        ViewHandler view = new ViewHandler();
                        view.WarningWindowOpen("CustomParaWarnLang2");
                        return;     //检测是否有重复的值
                    }
                    if (curTB.Text!=curUser.HisText)
                    {
                        int displayIndex = DisplayGoupNames.IndexOf(curUser.HisText);
                        int trueIndex = ActualGroupNames.IndexOf(curUser.HisText);
                        DisplayGoupNames[displayIndex] = curTB.Text;
                        ActualGroupNames[trueIndex] = curTB.Text;
                        // Looked up by the old name, before ParamTableIndexHandler rebuilds the
                        // map with the new one.
                        int tableIndex = paramTableIndex[curUser.HisText];      //所以是原始表名
                        DvList[tableIndex].Table.TableName = curTB.Text;
                        //将当前的表中所有的名称全部进行更改
                        if (DvList[tableIndex].Table.Columns.Contains("TableNameColumn"))
                        {
                            for (int i = 0; i < DvList[tableIndex].Table.Rows.Count; i++)
                            {
                                DvList[tableIndex].Table.Rows[i]["TableNameColumn"] = curTB.Text;
                            }
                        }
                        curUser.HisText = curTB.Text;
                        ParamTableIndexHandler();//刷新表名称
                    }
                }
            }
        }

        /// <summary>
        /// 更改当前表的名称的时候按下键盘触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableNameTBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var curTB = (TextBox)sender;
                // Hiding the box raises tableNameTBox_IsVisibleChanged, which checks and applies
                // the new name.
                if (curTB.Visibility != Visibility.Collapsed)
                {
                    curTB.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 重命名菜单命令的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(CheckMachineConnect())
                {
                    MenuItem selectItem = (MenuItem)sender;
                    MenuItem clickItem = (MenuItem)e.Source;
                    ContextMenu curMenu = (ContextMenu)clickItem.Parent;
                    var permForm = curMenu.PlacementTarget;
                    TreeViewItem curTreeViewItem = (TreeViewItem)permForm;
                    if (curTreeViewItem.Header.GetType() == typeof(ParameterTableNames))
                    {
                        var curUser = (ParameterTableNames)curTreeViewItem.Header;
                        // Collapsing the label shows the edit box through the DataTrigger in
                        // TableNameTreeItem.
                        curUser.TextBlockShow = Visibility.Collapsed;
                        this.RefreshValue = true;
                    }
                }
            }
            catch(Exception)
            {
            }
        }
        /// <summary>
        /// 在上方新建一个表项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpItem_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect())
            {
                MenuItem selectItem = (MenuItem)sender;
                if (selectItem != null)
                {
                    if (selectItem.DataContext.GetType() == typeof(ParameterTableNames))
                    {
                        ParameterTableNames curUser = (ParameterTableNames)selectItem.DataContext;
                        int index = ParamTreeItemNames.IndexOf(curUser);
                        if (index != -1)
                        {
                            int itemIndex = index;
                            if (itemIndex == -1)
                            {
                                itemIndex = 0;
                            }
                            int tableIndex = paramTableIndex[curUser.TextStr];
                            if (tableIndex == -1)
                            {
                                tableIndex = 0;
                            }
                    AddTableHadler(itemIndex, tableIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 在下方新建一个表项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownItem_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect())
            {
                MenuItem selectItem = (MenuItem)sender;
                if (selectItem != null)
                {
                    if (selectItem.DataContext.GetType() == typeof(ParameterTableNames))
                    {
                        var user = (ParameterTableNames)selectItem.DataContext;
                        int index = ParamTreeItemNames.IndexOf(user);
                        if (index != -1)
                        {
                            int itemIndex = index + 1;
                            int tableIndex = paramTableIndex[user.TextStr] + 1;
                            AddTableHadler(itemIndex, tableIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 新添加一个表项
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <param name="tableIndex"></param>
        private void AddTableHadler(int itemIndex,int tableIndex)
        {
            // The default name is NewTableLang followed by the group count plus one.
            string newTabelName = (string)this.TryFindResource("NewTableLang") + (ActualGroupNames.Count + 1).ToString();
            bool curTabelJudge = false;
            List<string> tableList = new List<string>();
            tableList.AddRange(ActualGroupNames.ToList());
            tableList.AddRange(ActualCustomGroupNames.ToList());
            for (int k = 0; k < tableList.Count; k++)
            {
                if (tableList[k] == newTabelName)
                {
                    curTabelJudge = true;
                    break;
                }
            }
            if (curTabelJudge)
            {
                // If that name is taken, the current month and day replace the number.
                newTabelName = (string)this.TryFindResource("NewTableLang") + System.DateTime.Now.ToString("MMdd");
            }

            // The new group copies the column layout of DvList[0] and starts with one default row.
            DataTable dt = DvList[0].Table.Copy();
            dt.TableName = newTabelName;
            dt.Clear();
            var row = dt.NewRow();
            DataRow newRow = NewParamDataRowConfig(row, newTabelName, 0);
            dt.Rows.Add(newRow);
            ParameterTableNames user = new ParameterTableNames()
            {
                HisText = dt.TableName,
                TextStr = dt.TableName,
                TextBlockShow = Visibility.Visible
            };

            // Tree position and DvList position are passed separately, because the tree lists only
            // displayed groups while DvList also holds hidden ones.
            ActualGroupNames.Insert(itemIndex, dt.TableName);
            DisplayGoupNames.Insert(itemIndex, dt.TableName);
            ParamTreeItemNames.Insert(itemIndex, user);
            // DownItem_Click passes the neighbour's position plus one, so the table goes after it.
            DvList.Insert(tableIndex, dt.DefaultView);
            RefreshValue = true;
            ParamTableIndexHandler();
        }

        /// <summary>
        /// 菜单项删除表目标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem selectItem = (MenuItem)sender;
            if (selectItem.DataContext.GetType() == typeof(ParameterTableNames))
            {
                var user = (ParameterTableNames)selectItem.DataContext;
                int tableNameIndex= ParamTreeItemNames.IndexOf(user);
                if (tableNameIndex != -1)
                {
                    int index = paramTableIndex[user.TextStr];
                    // The group is removed from every list, and the name map is rebuilt because
                    // later positions shift down.
                    DisplayGoupNames.Remove(user.TextStr);
                    ActualGroupNames.Remove(user.TextStr);
                    DvList.RemoveAt(index);
                    ParamTreeItemNames.RemoveAt(tableNameIndex);
                    RefreshValue = true;
                    ParamTableIndexHandler();//刷新表名称
                }
            }
        }

        /// <summary>
        /// 选项选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectItem_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMachineConnect())
            {
                MenuItem selectItem = (MenuItem)sender;
                if (selectItem.DataContext.GetType() == typeof(DataRowView))
                {
                    DataRowView rowData = (DataRowView)selectItem.DataContext;
                    if (rowData.Row[editPoRe].GetType() == typeof(EditParameterValue))
                    {
                        string description = rowData.Row[descriptionPoRe].ToString();
                        List<string> selectItems = new List<string>();
                        List<string> dataItems = new List<string>();
                        EditParameterValue editSource = (EditParameterValue)rowData.Row[editPoRe];
                        if (editSource.SelectedItems != null && editSource.ValueItems != null)
                        {
                            selectItems.AddRange(editSource.SelectedItems);
                            dataItems.AddRange(editSource.ValueItems);
                        }
                        string lastLevelDes = rowData.Row[0] + ">" + rowData.Row[1];
                        ParamItemEditWindow item = new ParamItemEditWindow(lastLevelDes, editSource.RowIndex, description, selectItems, dataItems)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                        };
                        item.paramItemEditCallBack = this.ParamItemEditCallBack;
                        item.ShowDialog();
                    }
                }
            }
        }
        /// <summary>
        /// Applies the option editor's result to row rowIndex of the current table. isSelect false
        /// removes every option from that row.
        /// </summary>
        private void ParamItemEditCallBack(bool isSelect, int rowIndex, string descrition, List<string> selectItem, List<string> selectData)
        {
            if (descrition != DvList[selectTableIndex].Table.Rows[rowIndex][descriptionPoRe].ToString())
            {
                DvList[selectTableIndex].Table.Rows[rowIndex][descriptionPoRe] = descrition;
                ParameterDetailHandle();
                // Sets the field directly, so a pending saveAsFlag is not used up here.
                isRefreshValue = true;
            }
            if (!isSelect)
            {
                (DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).SelectedItems.Clear();
                (DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).ValueItems.Clear();
                (DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).TextShow = Visibility.Visible;
                // "false" is the token BasicDataSetHandle reads as "no options".
                DvList[selectTableIndex].Table.Rows[rowIndex][desItemPoRe] = "false";
                DvList[selectTableIndex].Table.Rows[rowIndex][valueItemPoRe] = "false";
                isRefreshValue = true;
                return;
            }
            if (!(selectItem.SequenceEqual((DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).SelectedItems)))
            {
                // Joined with '#', the separator BasicDataSetHandle splits on.
                string desTempStr = "";
                for (int i = 0; i < selectItem.Count; i++)
                {
                    desTempStr += selectItem[i].ToString();
                    if (i != selectItem.Count - 1)
                    {
                        desTempStr += "#";
                    }
                }
                DvList[selectTableIndex].Table.Rows[rowIndex][desItemPoRe] = desTempStr;
                (DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).SelectedItems = selectItem;
                isRefreshValue = true;
            }
            if (!(selectData.SequenceEqual((DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).ValueItems)))
            {
                string valueTempStr = "";
                for (int i = 0; i < selectData.Count; i++)
                {
                    valueTempStr += selectData[i].ToString();
                    if (i != selectData.Count - 1)
                    {
                        valueTempStr += "#";
                    }
                }
                DvList[selectTableIndex].Table.Rows[rowIndex][valueItemPoRe] = valueTempStr;
                (DvList[selectTableIndex].Table.Rows[rowIndex][editPoRe] as EditParameterValue).ValueItems = selectData;
                isRefreshValue = true;

                //用可选值的最小值和最大值更新参数范围
                List<int> reminderValueList = new List<int>();
                foreach (string item in selectData)
                {
                    reminderValueList.Add(Convert.ToInt32(item));
                }
                // Column 10 receives the smallest option value, column 11 the largest, and column
                // 4 shows both as a range. Options 0, 2, 5 give "0", "5" and "0-5". Every option
                // must be an integer or Convert.ToInt32 throws.
                string maxStr1 = reminderValueList.Min().ToString();
                string minStr1 = reminderValueList.Max().ToString();
                DvList[selectTableIndex].Table.Rows[rowIndex][10] = maxStr1;
                DvList[selectTableIndex].Table.Rows[rowIndex][11] = minStr1;
                DvList[selectTableIndex].Table.Rows[rowIndex][4] = maxStr1 + "-" + minStr1;
            }
        }
        #endregion
        /// <summary>
        /// 导入参数按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportParaBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsParameterWork())
            {
                // Pending structural changes are offered for saving before the import replaces the
                // built-in groups.
                if (RefreshValue)
                {
                    SaveSuperAuthorityChange();
                    RefreshValue = false;
                }
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                var str = System.Windows.Application.Current.TryFindResource("OpenFileLang") as string;
                dialog.Title = str;
                dialog.Filter = "(*.xml)|*.xml";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.editComBoBoxShow = false;    //自定义参数界面参数应该暂时不可修改
                    this.CurrentParamPath = dialog.FileName;
                    ImportParamGroupHandler(CurrentParamPath);
                    pathGrid.Visibility = Visibility.Visible;
                    pathGrid.ToolTip = CurrentParamPath;
                    // The resource key is "Machine" followed by the model number.
                    this.machineNameTBlock.Text = this.TryFindResource("Machine" + machineNum) as string;
                    this.pathTBlock.Text = CurrentParamPath;
                    ClearProgressBar();
                }
            }

        }

        /// <summary>
        /// 导入文件
        /// </summary>
        /// <param name="paramterPath"></param>
        private void ImportParamGroupHandler(string paramterPath)
        {
            bool reminderJudge = true;
            try
            {
                if (System.IO.File.Exists(paramterPath))
                {
                    //初始化参数表格
                    DataSet dataSet = BasicDataSetHandle(paramterPath);
                    if (dataSet != null && dataSet.Tables.Count != 0)
                    {
                        if(dataSet.DataSetName!=machineNum)
                        {
                            importMachineNum = machineNum;
                            ViewHandler view = new ViewHandler();
                            view.WarningWindowOpen("ImportMachineNumLang");
                        }
                        else
                        {
                            importMachineNum = "";
                        }
                        machineNum = dataSet.DataSetName;
                        ParamGroupNameTView.ItemContainerStyle = null;
                        ActualGroupNames.Clear();
                        DisplayGoupNames.Clear();
                        ParamTreeItemNames.Clear();
                        // Removes the built-in views from the end backwards and keeps the custom
                        // block at the tail. With 10 views of which 3 are custom, indices 6 down
                        // to 0 are removed.
                        for (int i = DvList.Count - ActualCustomGroupNames.Count - 1; i >= 0; i--)
                        {
                            DvList.RemoveAt(i);
                        }
                        for (int i = 0; i < dataSet.Tables.Count; i++)
                        {
                            var tempDv = PermissionFilter(dataSet.Tables[i].Copy());
                            string curTableName = tempDv.Table.TableName;
                            // A name shared with a custom group would break the unique keys of
                            // paramTableIndex. The imported table gets "(1)" appended and its
                            // TableNameColumn rewritten.
                            if (ActualCustomGroupNames.Contains(curTableName))
                            {
                                curTableName += "(1)";
                                tempDv.Table.TableName = curTableName;
                                if (tempDv.Table.Columns.Contains("TableNameColumn"))
                                {
                                    tempDv.Table.Columns["TableNameColumn"].ReadOnly = false;
                                    for (int j = 0; j < tempDv.Table.Rows.Count; j++)
                                    {
                                        tempDv.Table.Rows[j]["TableNameColumn"] = curTableName;
                                    }
                                    // The column is locked again after the rename.
                                    tempDv.Table.Columns["TableNameColumn"].ReadOnly = true;
                                }

                            }
                            ActualGroupNames.Add(curTableName);
                            if (tempDv.ToTable().Rows.Count != 0)
                            {
                                DisplayGoupNames.Add(curTableName);
                            }
                            // Inserted just before the custom block, so DvList keeps built-in
                            // groups first and custom groups last.
                            DvList.Insert(DvList.Count - ActualCustomGroupNames.Count, tempDv);
                        }
                        this.ParamTableIndexHandler();
                    }
                    else
                    {
                        reminderJudge = false;
                    }
                    if (DvList.Count != 0)
                    {
                        ParameterDataGird.ItemsSource = DvList[0];
                        selectTableName = DvList[0].Table.TableName;
                        selectTableIndex = 0;
                        this.CustomGroupItem.ItemsSource = CustomGroupNames;
                        ParamTreeItemNames.Clear();
                        //基于视图权限的筛选
                        if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                        {
                            Visibility table = System.Windows.Visibility.Visible;
                            if (MainWindow.currentMainPermission == ParameterPermission.SuperPermission)
                            {
                                table = Visibility.Visible;
                            }
                            else
                            {
                                table = Visibility.Collapsed;
                            }
                            for (int i = 0; i < DisplayGoupNames.Count; i++)
                            {
                                ParameterTableNames tableName = new ParameterTableNames()
                                {
                                    HisText = DisplayGoupNames[i],
                                    TextStr = DisplayGoupNames[i],
                                    TextBlockShow = table
                                };
                                ParamTreeItemNames.Add(tableName);
                            }
                            ParamGroupNameTView.ItemTemplate = this.TryFindResource("TableNameTreeItem") as DataTemplate;
                            ParamGroupNameTView.ItemsSource = ParamTreeItemNames;

                        }
                        else
                        {
                            ParamGroupNameTView.ItemTemplate = null;
                            ParamGroupNameTView.ItemsSource = DisplayGoupNames;
                        }

                    }
                }
                else
                {
                    reminderJudge = false;
                }
            }
            catch (Exception)
            {
                reminderJudge = false;
            }
            if(!reminderJudge)
            {
                ViewHandler reminder = new ViewHandler();
                reminder.WarningWindowOpen("InputParaFailedLang");
            }
        }

        /// <summary>
        /// 参数另存为按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveAsParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsParameterWork())
            {
                bool SaveJudge = false;
                string paramPath1 = "";
                string curLang = this.TryFindResource("ParamInfoPathLang") as string;
                DataSet saveParamSet = SaveParameterHandle();
                if (saveParamSet.Tables.Count != 0)
                {
                    System.Windows.Forms.SaveFileDialog myfile = new System.Windows.Forms.SaveFileDialog();
                    myfile.CheckFileExists = false;
                    myfile.Title = this.TryFindResource("SaveAsAllParasLang") as string;
                    myfile.Filter = "(*.xml)|*.xml|所有文件(*.*)|*.*";
                    myfile.FileName = (string)this.TryFindResource("ParamFileLang") + System.DateTime.Now.ToString("MMdd");
                    if (myfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        XmlOperation xmlHandler = new XmlOperation();
                        paramPath1 = xmlHandler.XmlPath = myfile.FileName;
                        SaveJudge = xmlHandler.XmlWriteForDataSet(saveParamSet, machineNum);
                        if (SaveJudge)
                        {
                            // Makes the next RefreshValue assignment a no-op.
                            saveAsFlag = true;
                            string str = (System.Windows.Application.Current.TryFindResource("SaveSuccessLang") as string) + "\n" + paramPath1;
                            ViewHandler view = new ViewHandler();
                            view.FullReminderWindow(str);
                        }
                        else
                        {
                            ViewHandler view = new ViewHandler();
                            view.WarningWindowOpen("SaveParaWarnLang");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 参数保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsParameterWork())
            {
                ParamSaveModelWindow param = new ParamSaveModelWindow(true,machineNum);
                param.paramModelCallBack = this.ParamMachineNumCallBack;
                param.ShowDialog();
                RefreshValue = false;
            }
        }

        /// <summary>
        /// 型号保存界面
        /// </summary>
        /// <param name="num"></param>
        private void ParamMachineNumCallBack(string num,bool isSaveBtn)
        {
            bool SaveJudge = false;
            DataSet saveParamSet = SaveParameterHandle();
            if (saveParamSet.Tables.Count != 0)
            {
                string path = GetParaConfigPath(num);
                // The chosen path and the result are passed back through static fields of the save
                // windows.
                ParamSaveWindow.saveParamFilePath = path;
                XmlOperation xmlHandler = new XmlOperation();
                xmlHandler.XmlPath = path;
                SaveJudge = xmlHandler.XmlWriteForDataSet(saveParamSet, num);
                if (SaveJudge)
                {
                    ParamSaveModelWindow.MachineSaveReasult = "true";
                    RefreshValue = false;
                }
            }
            ViewHandler handler = new ViewHandler();
            if (SaveJudge)
            {
                if(isSaveBtn)
                {
                    handler.ReminderWindow("ParamSaveOkLang");
                }
            }
            else
            {
                ParamSaveModelWindow.MachineSaveReasult = "false";
                handler.WarningWindowOpen("SaveParaWarnLang");
            }
        }

        /// <summary>
        /// 参数保存的时候数据集的考虑
        /// </summary>
        /// <returns></returns>
        private DataSet SaveParameterHandle()
        {
            DataSet saveParamSet = new DataSet();
            if (DvList != null && DvList.Count != 0)
            {
                // Only built-in groups are saved here; custom groups are kept in their own files.
                for (int i = 0; i < ActualGroupNames.Count; i++)
                {
                    DataTable curDt = DvList[i].Table.Copy();
                    if (curDt.Columns.Contains("EditValueColumn"))
                    {
                        curDt.Columns.Remove("EditValueColumn");
                    }
                    if (curDt.Columns.Contains("TableNameColumn"))
                    {
                        curDt.Columns.Remove("TableNameColumn");
                    }
                    if (curDt.Columns.Contains("IsSelectedColumn"))
                    {
                        curDt.Columns.Remove("IsSelectedColumn");
                    }
                    curDt.Columns["CurrentValueColumn"].ReadOnly = false;
                    string newColumnName = this.TryFindResource("CurrentValueLang") as string;
                    // Same layout swap as DataSetToSaveXmlHandler: the plain value lands in column
                    // 2, where BasicDataSetHandle expects it on reload.
                    curDt.Columns.Add("CurrentValueColum2", typeof(string)).SetOrdinal(currentPoRe);
                    foreach (DataRow dataRow in curDt.Rows)
                    {
                        // The object column has moved to index editPoRe after the insertion, so
                        // the CurrentParameterValue is read from there.
                        if (dataRow[editPoRe].GetType() == typeof(CurrentParameterValue))
                        {
                            dataRow[currentPoRe] = ((CurrentParameterValue)dataRow[editPoRe]).CurrentValue;
                        }
                        else
                        {
                            dataRow[currentPoRe] = "";
                        }
                    }
                    curDt.Columns.Remove("CurrentValueColumn");
                    curDt.Columns[currentPoRe].ColumnName = newColumnName;
                    saveParamSet.Tables.Add(curDt);
                }
            }
            return saveParamSet;
        }

        /// <summary>
        /// 超级权限的相关验证信息更改之后保存
        /// </summary>
        private void SaveSuperAuthorityChange()
        {
            // Prompts only when structural changes are pending.
            if (this.RefreshValue)
            {
                ParamSaveWindow paramSaveWindow = new ParamSaveWindow()
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                };
                paramSaveWindow.parameterSaveFileCallBack = this.ParaSaveFileCallBack;
                paramSaveWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 参数更改之后的问题询问处理
        /// </summary>
        /// <param name="gradle"></param>
        /// <returns></returns>
        private bool ParaSaveFileCallBack(int gradle)
        {
            bool SaveJudge = false;
            string curLang = this.TryFindResource("ParamInfoPathLang") as string;
            switch (gradle)
            {
                // 1 saves to the model configuration through ParamSaveModelWindow, and 2 asks for
                // a file. Any other value saves nothing and returns false.
                case 1:
                    ParamSaveModelWindow param = new ParamSaveModelWindow(false,machineNum);
                    param.paramModelCallBack = this.ParamMachineNumCallBack;
                    param.ShowDialog();
                    break;
                case 2:

                    string paramPath1 = "";
                    DataSet saveParamSet = SaveParameterHandle();
                    if (saveParamSet.Tables.Count != 0)
                    {
                        System.Windows.Forms.SaveFileDialog myfile = new System.Windows.Forms.SaveFileDialog();
                        myfile.CheckFileExists = false;
                        myfile.FileName = (string)this.TryFindResource("ParamFileLang") + System.DateTime.Now.ToString("MMdd");
                        myfile.Title = System.Windows.Application.Current.TryFindResource("SaveAllParasLang") as string;
                        myfile.Filter = "(*.xml)|*.xml|所有文件(*.*)|*.*";
                        myfile.OverwritePrompt = true;
                        if (myfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            XmlOperation xmlHandler = new XmlOperation();
                            paramPath1 = xmlHandler.XmlPath = myfile.FileName;
                            SaveJudge = xmlHandler.XmlWriteForDataSet(saveParamSet, machineNum);
                            ParamSaveWindow.saveParamFilePath = paramPath1;
                        }
                        else
                        {
                            ParamSaveWindow.saveParamFilePath = "";
                        }
                    }
                    break;

            }
            return SaveJudge;
        }

        /// <summary>
        /// 保存项目文件存储逻辑
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool SaveParameterItem(string path)
        {
            bool SaveJudge = false;
            var table = new DataSet();
            var DtItem = new DataTable();
            DtItem.Columns.Add("ID");
            DtItem.Columns.Add("Name");
            DtItem.Columns.Add("SelectedValue");
            DtItem.Columns.Add("isComBobox");
            for (int i = 0; i < DvList.Count; i++)
            {
                DataTable dataTable = DtItem.Copy();
                dataTable.TableName = DvList[i].Table.TableName;
                for (int j = 0; j < DvList[i].Table.Rows.Count; j++)
                {
                    DataRow dr = dataTable.NewRow();
                    dr[0] = DvList[i].Table.Rows[j][0];
                    dr[1] = DvList[i].Table.Rows[j][1];
                    EditParameterValue editValue = DvList[i].Table.Rows[j][editPoRe] as EditParameterValue;
                    if (editValue.SelectedItems != null && editValue.SelectedItems.Count != 0)
                    {
                        string str = "";
                        for (int k = 0; k < editValue.SelectedItems.Count; k++)
                        {
                            str += editValue.SelectedItems[k];
                            if (k != editValue.SelectedItems.Count - 1)
                            {
                                str += "#";
                            }
                        }
                        dr[2] = str;
                    }
                    else
                    {
                        dr[2] = "false";
                    }
                    if (editValue.ValueItems != null && editValue.ValueItems.Count != 0)
                    {
                        string str1 = "";
                        for (int k = 0; k < editValue.ValueItems.Count; k++)
                        {
                            str1 += editValue.ValueItems[k];
                            if (k != editValue.ValueItems.Count - 1)
                            {
                                str1 += "#";
                            }
                        }
                        dr[3] = str1;
                    }
                    else
                    {
                        dr[3] = "false";
                    }
                    dataTable.Rows.Add(dr);
                }
                table.Tables.Add(dataTable);
                XmlOperation xmlHandler = new XmlOperation();
                xmlHandler.XmlPath = path;
                xmlHandler.XmlWriteForDataSet(table,machineNum);
                SaveJudge = true;
            }
            return SaveJudge;
        }
        #region 清除参数状态

        private void ParameterDataGird_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var tempSourceCurrent = this.TryFindResource("CurrentValueLang") as string;
            var tempSourceEdit = this.TryFindResource("SetValueLang") as string;
            var tempSourceEdit1 = this.TryFindResource("SetValueLang") as string;
            // Only edits to built-in groups, in columns other than the current and set values,
            // count as unsaved structural changes.
            if (selectTableIndex < ActualGroupNames.Count && e.Column != null && e.Column.Header != null)
            {
                if (e.Column.Header.ToString() != tempSourceCurrent && e.Column.Header.ToString() != tempSourceEdit)
                {
                    this.RefreshValue = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// 清除状态颜色变化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearColorBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < DvList.Count; i++)
            {
                for (int j = 0; j < DvList[i].Table.Rows.Count; j++)
                {
                    if(DvList[i].Table.Rows[j][currentPoRe].GetType()==typeof(CurrentParameterValue))
                    {
                        (DvList[i].Table.Rows[j][currentPoRe] as CurrentParameterValue).CurrentBackground = Brushes.White;
                        (DvList[i].Table.Rows[j][currentPoRe] as CurrentParameterValue).CurrentForeground = Brushes.Black;
                    }
                }
            }
        }

        /// <summary>
        /// 禁止空格和回车键点击按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataBtn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void hideCheBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox curCB = (CheckBox)sender;
            if(curCB.IsChecked.Value)
            {
                ParaTreeView.Visibility = Visibility.Collapsed;
            }
            else
            {
                ParaTreeView.Visibility = Visibility.Visible;
            }
        }
    }
}
