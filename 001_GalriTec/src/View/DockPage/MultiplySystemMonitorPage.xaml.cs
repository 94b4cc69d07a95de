using GalriTec.Communication;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalriTec.InitConfiguration.FileHandle;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// MultiplySystemMonitorPage.xaml 的交互逻辑
    /// </summary>
    public partial class MultiplySystemMonitorPage : Page
    {
        public delegate void AddQuickItemToMain(List<DataRow> addDataRowS);
        public static event AddQuickItemToMain AddQuickItemToMainEvent;
        public delegate void ReadAllMonitorValue(List<MonitorMsg> monitorMsgList);
        public static event ReadAllMonitorValue readAllMonitorValueEvent;

        string sourcePath;

        /// <summary>
        /// Maps a register address to its row index in the underlying table, not in the filtered
        /// view. When an address repeats, the first row keeps it.
        /// </summary>
        Dictionary<ushort, int> addressRowIndexDic = new Dictionary<ushort, int>();
        /// <summary>
        /// Read requests built from runs of consecutive addresses. Each entry holds a start
        /// address, the last start address merged into it, and the total word count.
        /// </summary>
        List<MonitorMsg> monitorMsgList = new List<MonitorMsg>();

        DataView GeneralMonDv = new DataView();
        DataView QuickMonDv = new DataView();

        string machineNum = "512";
        /// <summary>
        /// Until a P29 reply arrives, values at 2125 and 2126 show in their own rows.
        /// </summary>
        ushort p29Value = 1;

        /// <summary>
        /// The file's columns are renamed by position, so the file must have at least these nine
        /// columns in this order.
        /// </summary>
        string[] TableColumnNameArray = { "NumberColumn", "MonValueColumn", "MonNameColumn", "UintColumn", "AddressColumn", "DescriptionColumn", "SymbolColumn", "DecimalColumn", "HighBitColumn" };
        List<string> TableColumnNameList = new List<string>();

        string[] HiddenCollumnArray = { "DescriptionColumn", "SymbolColumn", "DecimalColumn", "HighBitColumn" };

        Dictionary<string, int> mutiAxisValueColumnDic = new Dictionary<string, int>();//关于多轴监控值列与轴号的对应关系
        /// <summary>
        /// The configuration must be loaded before reading, because ReadMonitorValueHandler does
        /// nothing while monitorMsgList is empty.
        /// </summary>
        public MultiplySystemMonitorPage(string num)
        {
            InitializeComponent();
            machineNum = num;
            sourcePath = GetFilePath(num);
            GeneralMonitorToDt();
            ReadMonitorValueHandler();
            SystemMonitorDelegateEvent();
        }
        /// <summary>
        /// Hidden columns collapse, and the four fixed columns are swapped for the resource
        /// templates. Because those templates are x:Shared="False", each lookup returns a new
        /// column instance. Per-axis value columns get a localized header with the axis number.
        /// </summary>
        private void GeneralMonitorDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                // 隐藏不需要显示的列
                if (HiddenCollumnArray.Contains(e.PropertyName))
                {
                    e.Column.Visibility = Visibility.Collapsed;
                }
                else if (e.PropertyName == "NumberColumn")
                {
                    e.Column = GeneralMonitorDataGrid.Resources["NumberColumnTemp"] as DataGridTextColumn;
                }
                else if (e.PropertyName == "MonNameColumn")
                {
                    e.Column = GeneralMonitorDataGrid.Resources["MonNameColumnTemp"] as DataGridTextColumn;
                }
                else if (e.PropertyName == "UintColumn")
                {
                    e.Column = GeneralMonitorDataGrid.Resources["UintColumnTemp"] as DataGridTextColumn;
                }
                else if (e.PropertyName == "AddressColumn")
                {
                    e.Column = GeneralMonitorDataGrid.Resources["AddressColumnTemp"] as DataGridTextColumn;
                }
                else if (mutiAxisValueColumnDic.ContainsKey(e.PropertyName))
                {
                    string axisNum = mutiAxisValueColumnDic[e.PropertyName].ToString();
                    e.Column.Header = this.TryFindResource("MonitorValueLang") + "(" + this.TryFindResource("AxisLang") + axisNum + ")";
                    e.Column.MaxWidth = 240;

                }
            }
            catch (Exception)
            {
            }
        }
        #region 加载xml到dt
        private void GeneralMonitorToDt()
        {
            // Stays false on a missing file, an empty data set or an exception, so the finally
            // block clears the grid and shows the file warning.
            bool judgeFlag = false;
            try
            {
                if (File.Exists(sourcePath))
                {
                    // 创建文件处理对象实例
                    XmlOperation xmlOperation = new XmlOperation();
                    // 创建DataSet对象实例
                    DataSet ds = xmlOperation.XmlReadToDataSet(sourcePath);

                    if (ds != null && ds.Tables.Count != 0 && ds.Tables.Count != 0 && ds.Tables[0].Columns.Count != 0)
                    {
                        // Work on a copy so that renaming and removing columns leaves the loaded
                        // data set alone.
                        DataTable systemMonitorDt = ds.Tables[0].Copy();

                        monitorMsgList.Clear();
                        addressRowIndexDic.Clear();
                        // 显示监控全部参数

                        // 指定列名
                        for (int i = 0; i < TableColumnNameArray.Length; i++)
                        {
                            systemMonitorDt.Columns[i].ColumnName = TableColumnNameArray[i];
                        }

                        //得出地址连续的多个监控值的地址，字数，行数
                        for (int rowIndex = 0; rowIndex < systemMonitorDt.Rows.Count; rowIndex++)
                        {
                            DataRow row = systemMonitorDt.Rows[rowIndex];
                            // 过滤无效行，有效地址才存入字典当中
                            if (row["MonNameColumn"].ToString() != "" && row["AddressColumn"].ToString() != "" && row["HighBitColumn"].ToString() != "")
                            {
                                // 将可能出现的十六进制地址参数转为ushort类型的十进制地址   
                                ushort startMonAddr = Convert.ToUInt16(row["AddressColumn"].ToString(), 16);
                                // Rows at 2125 and 2126 depend on P29. A one-word read of register
                                // 29 is queued ahead of each of them. Its LastRegisterAddr of 29
                                // also stops the row from merging into the previous run.
                                if (startMonAddr == 2125 || startMonAddr == 2126)//线编码器及外置额外监控
                                {
                                    MonitorMsg msg29 = new MonitorMsg() { RegisterAddr = 29, LastRegisterAddr = 29, RegisterNumber = 1 };
                                    monitorMsgList.Add(msg29);
                                }
                                // 将地址和行下标对应出来，准备存到字典当中
                                if (!addressRowIndexDic.ContainsKey(startMonAddr))
                                {
                                    addressRowIndexDic.Add(startMonAddr, rowIndex);
                                }
                                string strNumberColumn = row["NumberColumn"].ToString();
                                // Strips one trailing newline from the number text.
                                if (strNumberColumn != "" && strNumberColumn[strNumberColumn.Length - 1] == '\n')
                                {
                                    row["NumberColumn"] = strNumberColumn.Remove(strNumberColumn.Length - 1, 1);
                                }

                                ushort monAddrNum = 1;

                                // A true HighBitColumn marks a two-word (32-bit) value.
                                if (Convert.ToBoolean(row["HighBitColumn"].ToString()))
                                {
                                    monAddrNum = 2;
                                }


                                // A row merges only when its address is one past the last start
                                // address merged. For example, rows at 0x10 (one word) and 0x11
                                // (two words) form one request: RegisterAddr 0x10, RegisterNumber
                                // 3.
                                if (monitorMsgList.Count != 0 && startMonAddr - 1 == monitorMsgList[monitorMsgList.Count - 1].LastRegisterAddr)
                                {
                                    // 如果地址连续，就将这两个数值变更为刚插入的
                                    monitorMsgList[monitorMsgList.Count - 1].LastRegisterAddr = startMonAddr;
                                    monitorMsgList[monitorMsgList.Count - 1].RegisterNumber = (ushort)(monitorMsgList[monitorMsgList.Count - 1].RegisterNumber + monAddrNum);
                                }
                                else
                                {
                                    // 如果不满足连续条件，就将当前的起始地址，终止地址都变成当前地址
                                    MonitorMsg monitorMsg = new MonitorMsg()
                                    {
                                        RegisterAddr = startMonAddr,
                                        LastRegisterAddr = startMonAddr,
                                        RowIndex = (ushort)rowIndex,
                                        RegisterNumber = monAddrNum
                                    };
                                    monitorMsgList.Add(monitorMsg);
                                }

                            }
                        }
                        #region 监控列表处理
                        // The single value column from the file is replaced by one column per
                        // axis. Each sits at ordinal i + 1, right after NumberColumn, so an axis
                        // number also serves as the column index.
                        systemMonitorDt.Columns.Remove("MonValueColumn");
                        TableColumnNameList.Clear();
                        mutiAxisValueColumnDic.Clear();
                        int validAxisCount = MainWindow.AxisCount;
                        for (int i = 0; i < validAxisCount; i++)
                        {
                            string colName = "MonValueColumn" + (i + 1).ToString();
                            systemMonitorDt.Columns.Add(colName);
                            systemMonitorDt.Columns[colName].SetOrdinal(i + 1);
                            mutiAxisValueColumnDic.Add(colName, i + 1);
                        }

                        for (int i = 0; i < systemMonitorDt.Columns.Count; i++)
                        {
                            TableColumnNameList.Add(systemMonitorDt.Columns[i].ColumnName);

                        }
                        GeneralMonDv = systemMonitorDt.DefaultView;
                        // Rows with an empty name are only hidden. Table row indices stay the
                        // same, so addressRowIndexDic remains valid.
                        GeneralMonDv.RowFilter = "MonNameColumn not in ('')";
                        GeneralMonitorDataGrid.ItemsSource = GeneralMonDv;
                        judgeFlag = true;
                        #endregion

                    }
                }
            }
            catch (Exception)
            {
                GeneralMonitorDataGrid.ItemsSource = null;
                monitorMsgList.Clear();

                GeneralMonDv = new DataTable().DefaultView;
            }
            finally
            {
                if (!judgeFlag)
                {
                    GeneralMonitorDataGrid.ItemsSource = null;
                    monitorMsgList.Clear();

                    GeneralMonDv = new DataTable().DefaultView;
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.WarningWindowOpen("FileErrorWarnLang");//文件有误，请恢复出厂或联系技术人员
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取监控的文件路径
        /// </summary>
        private string GetFilePath(string num)
        {
            // An empty or null machine number falls back to "512".
            if (num == "" || num == null)
            {
                num = "512";
            }
            string paraFilePath = this.TryFindResource("ParamInfoPathLang") as string;
            // For num "512", the result is \File\_512\<lang>\MonitorConfig_512_<lang>.xml, taken
            // from the current working directory.
            string xmlPath= string.Format("\\File\\_{0}\\{1}\\MonitorConfig_{2}_{3}.xml", num, paraFilePath, num, paraFilePath);

            return System.Environment.CurrentDirectory + xmlPath;
        }

        #region 事件委托相关
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            CommunicationControl.GeneralMonResaultViewEvent += CommunicationControl_GeneralMonResaultViewEvent;

            // The machine number may have changed while the page was unloaded. In that case the
            // configuration is reloaded before reading.
            if (machineNum != MainWindow.MachineNumToAll)
            {
                machineNum = MainWindow.MachineNumToAll;
                sourcePath = GetFilePath(machineNum);
                GeneralMonitorToDt();
            }

            ReadMonitorValueHandler();
        }
        private void QuickMonitorWindow_quickMonitorToSystemMonitorEvent()
        {
            ReadMonitorValueHandler();
        }
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            CommunicationControl.GeneralMonResaultViewEvent -= CommunicationControl_GeneralMonResaultViewEvent;
            if (MainWindow.OnConnectionToAll)
            {
                // Passes null in place of the monitor list while connected.
                readAllMonitorValueEvent(null);
            }
        }
        private void SystemMonitorDelegateEvent()
        {
            MainWindow.CloseSystemMonitorPageEvent += MainWindow_CloseSystemMonitorPageEvent;
            MainWindow.ChangeLanguageEvent += MainWindow_ChangeGeneralMonLangEvent;
            CommunicationControl.ConnectSuccessToPageEvent += MainWindow_ConnectSuccessToMonitorEvent;
        }
        private void MainWindow_CloseSystemMonitorPageEvent()
        {

            MainWindow.ChangeLanguageEvent -= MainWindow_ChangeGeneralMonLangEvent;
            CommunicationControl.ConnectSuccessToPageEvent -= MainWindow_ConnectSuccessToMonitorEvent;
        }
        private void MainWindow_ConnectSuccessToMonitorEvent(string num)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (machineNum != num)
                {
                    machineNum = num;
                    sourcePath = GetFilePath(num);
                    GeneralMonitorToDt();
                }
                if (this.IsLoaded)
                {
                    ReadMonitorValueHandler();
                }
            }));
        }
        private void MainWindow_ChangeGeneralMonLangEvent(string rootPath, string machineModelNum)
        {
            if (machineModelNum == "" || machineModelNum == null)
            {
                machineModelNum = "512";
            }
            string paraFilePath = this.TryFindResource("ParamInfoPathLang") as string;
            string xmlPath = string.Format("\\File\\_{0}\\{1}\\MonitorConfig_{2}_{3}.xml", machineModelNum, paraFilePath, machineModelNum, paraFilePath);
            sourcePath = rootPath + xmlPath;

            GeneralMonitorToDt();

            if (this.IsLoaded)
            {
                ReadMonitorValueHandler();
            }

        }

        #endregion 事件委托相关

        #region 接收到监控值回复报文总处理逻辑
        /// <summary>
        /// 接收到监控值回复报文总处理逻辑
        /// </summary>
        private void CommunicationControl_GeneralMonResaultViewEvent(ushort[] CurrentValue, ushort address, ushort stationAddr)
        {

            // Rows are bound to the DataGrid, so decoding runs on the page's dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    #region 特殊处理P29与线编码器值
                    // A register-29 reply only sets the P29 state. Any value other than 0 counts
                    // as 1.
                    if (address == 29)
                    {
                        // 正常显示线编码器和外控值
                        if (CurrentValue[0] == 0)
                        {
                            p29Value = 0;
                        }

                        else if (CurrentValue[0] == 1)
                        {
                            p29Value = 1;
                        }

                        else
                        {
                            p29Value = 1;
                        }
                        return;//直接返回
                    }
                    #endregion 特殊处理P29与线编码器值

                    int counter = 0;
                    List<ushort> currentValueList = CurrentValue.ToList();//用一个存储返回值的列表
                    // Walks the reply: each known address takes one or two words, and the address
                    // then steps by one. The loop ends when the words run out or when an address
                    // has no row.
                    do
                    {
                        // 首先判断该返回的参数地址是否存在于字典当中
                        if (addressRowIndexDic.ContainsKey(address))
                        {
                            int tempIndex = 1;
                            // The station address picks the axis column. An unknown station writes
                            // to column 1.
                            string filedName = "MonValueColumn" + stationAddr.ToString();
                            if (mutiAxisValueColumnDic.ContainsKey(filedName))
                            {
                                tempIndex = mutiAxisValueColumnDic[filedName];
                            }
                            // 如果存在就通过字典取到该地址对应的DataGrid的行数
                            counter = addressRowIndexDic[address];
                            // 创建一个long类型的变量存储最终的结果，准备写入DataGrid&
                            #region 存放结果的参数bool值处理
                            long monValueResult = 0;
                            // 根据地址获取该监控值是否带符号位

                            #region 判断该
                            bool? symbolFlag = StringToBoolJudge(GeneralMonDv.Table.Rows[counter]["SymbolColumn"].ToString());

                            // A missing or unreadable symbol flag decodes the value as signed.
                            if (symbolFlag == null)
                            {
                                symbolFlag = true;
                            }
                            #endregion
                            if (Convert.ToBoolean(GeneralMonDv.Table.Rows[counter]["HighBitColumn"]))
                            {
                                if ((bool)symbolFlag)
                                {
                                    // The ushort words widen to int, so a high word of 0x8000 or
                                    // more gives a negative result. For example, 0xFFFF and 0xFFFE
                                    // give -2.
                                    monValueResult = (currentValueList[0] << 16) + currentValueList[1];

                                }
                                else
                                {
                                    // The UInt32 cast reads the same words as unsigned. For
                                    // example, 0xFFFF and 0xFFFE give 4294967294.
                                    monValueResult = (UInt32)((currentValueList[0] << 16) + currentValueList[1]);

                                }
                                currentValueList.RemoveAt(0);
                                currentValueList.RemoveAt(0);

                            }
                            else
                            {
                                // 如果只有一行的值，那么计算过程和结果那就很简单了
                                if ((bool)symbolFlag)
                                {
                                    // Reinterprets one word as signed. For example, 0xFFFF gives
                                    // -1.
                                    monValueResult = unchecked((short)currentValueList[0]);

                                }
                                else
                                {
                                    monValueResult = currentValueList[0];

                                }
                                currentValueList.RemoveAt(0);
                            }
                            #endregion

                            #region 条件判断根据不同的地址写回数据
                            // 通过写入与地址对应的DataGrid行下标的副本得到小数点的具体值

                            // 特殊处理外置编码器终点位置和编码器终点位置的小数点问题
                            string decimalNum = GeneralMonDv.Table.Rows[counter]["DecimalColumn"].ToString();
                            if (address == 2125)
                            {

                                // When P29 is 0, the values of 2125 and 2126 are shown in each
                                // other's rows.
                                if (p29Value == 1)
                                {
                                    GeneralMonDv.Table.Rows[counter][tempIndex] = monValueResult.ToString();
                                }
                                else
                                {
                                    if (addressRowIndexDic.ContainsKey(2126))
                                    {
                                        GeneralMonDv.Table.Rows[addressRowIndexDic[2126]][tempIndex] = monValueResult.ToString();
                                    }
                                }
                            }
                            else if (address == 2126)
                            {
                                if (p29Value == 1)
                                {
                                    GeneralMonDv.Table.Rows[counter][tempIndex] = monValueResult.ToString();
                                }
                                else
                                {
                                    if (addressRowIndexDic.ContainsKey(2125))
                                    {
                                        GeneralMonDv.Table.Rows[addressRowIndexDic[2125]][tempIndex] = monValueResult.ToString();
                                    }
                                }
                            }
                            else if (address == 2122)
                            {
                                // 处理DI状态的显示
                                string diString = "";
                                for (int i = 0; i <= 7; i++)
                                {
                                    // Bits 0 to 7 map to DI1 to DI8. A set bit displays OFF, a
                                    // clear bit ON, and a line break follows DI4.
                                    if ((monValueResult & (1 << i)) == (1 << i))
                                    {
                                        diString += (string.Format("DI{0}:{1}  ", i + 1, "OFF"));
                                    }
                                    else
                                    {
                                        diString += (string.Format("DI{0}:{1}  ", i + 1, "ON"));
                                    }
                                    if (i == 3)
                                    {
                                        diString += "\n";
                                    }
                                }
                                GeneralMonDv.Table.Rows[counter][tempIndex] = diString.ToString();
                            }
                            else if (address == 2139)
                            {
                                //处理DO状态的显示
                                string doString = "";
                                for (int i = 8; i <= 12; i++)
                                {
                                    // Bits 8 to 12 map to DO1 to DO5. A set bit displays ON, and a
                                    // line break follows DO3.
                                    if ((monValueResult & (1 << i)) == (1 << i))
                                    {
                                        doString += (string.Format("DO{0}:{1}  ", i - 7, "ON"));
                                    }
                                    else
                                    {
                                        doString += (string.Format("DO{0}:{1}  ", i - 7, "OFF"));
                                    }
                                    if (i == 10)
                                    {
                                        doString += "\n";
                                    }
                                }
                                GeneralMonDv.Table.Rows[counter][tempIndex] = doString.ToString();
                            }
                            else if (!string.IsNullOrWhiteSpace(decimalNum))
                            {
                                if (decimalNum == "0")
                                {
                                    GeneralMonDv.Table.Rows[counter][tempIndex] = monValueResult.ToString();
                                }
                                else
                                {
                                    double decimalNumber = Convert.ToDouble(decimalNum);
                                    decimal decimalResult = monValueResult;
                                    if (monValueResult != 0)
                                    {
                                        // Scales by 10 to the power of DecimalColumn. For example,
                                        // raw -1234 with "2" shows "-12.34", and raw 0 shows
                                        // "0.00".
                                        decimalResult = monValueResult / (decimal)Math.Pow(10, decimalNumber);
                                    }
                                    GeneralMonDv.Table.Rows[counter][tempIndex] = decimalResult.ToString("F" + Convert.ToInt16(decimalNumber).ToString());


                                }
                            }



                            // 下一个地址
                            address++;
                            #endregion
                        }
                        else
                        {
                            currentValueList.Clear();
                        }
                    } while (currentValueList.Count != 0);

                }
                catch (Exception)
                {
                }
            }));
        }
        #endregion 接收到监控值回复报文总处理逻辑

        #region 读监控值
        /// <summary>
        /// 读监控值
        /// </summary>
        public void ReadMonitorValueHandler()
        {
            // Requests reads only when someone handles the event, the list is non-empty, the
            // device is connected and the page is loaded.
            if (readAllMonitorValueEvent != null && monitorMsgList.Count != 0 && MainWindow.OnConnectionToAll && this.IsLoaded)
            {
                readAllMonitorValueEvent(monitorMsgList);
            }
        }
        #endregion 读监控值

        /// <summary>
        /// 选中行的详细信息显示在右下角的textbox里
        /// </summary>
        private void GeneralMonitorDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GeneralMonitorDataGrid.SelectedValue is DataRowView drv)
            {
                // 将所选的datagrid的内容显示在右下角的textBox当中
                string s1 = drv[0].ToString() + "：" + drv["MonNameColumn"].ToString() + "\n";
                string s2 = (string)this.FindResource("ReminderTitleLang") + "：" + drv["DescriptionColumn"].ToString();
                string s = s1 + s2;
                if (s[s.Length - 1] == '\n')
                {
                    s = s.Substring(0, s1.Length - 1);
                }
                generalDetailsText.Text = s;
            }
        }

        /// <summary>
        /// 右键菜单的添加选中项至快捷监控
        /// </summary>
        private void AddQuickMonitoe_Click(object sender, RoutedEventArgs e)
        {
            var DataRows = GeneralMonitorDataGrid.SelectedItems;
            List<DataRow> trueDataRowS = new List<DataRow>();
            foreach (DataRowView drv in DataRows)
            {
                trueDataRowS.Add(drv.Row);
            }

            // The event is raised only when at least one row is selected and it has subscribers.
            if (trueDataRowS.Count != 0 && AddQuickItemToMainEvent != null)
            {
                AddQuickItemToMainEvent(trueDataRowS);
            }


        }

        /// <summary>
        /// Case-insensitive, and "true" wins if both words appear. For example, "True" gives true,
        /// "FALSE" gives false, and "1" or "" gives null.
        /// </summary>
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

            return null;
        }
    }


}
