using GalriTec.Communication;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// MultiplyAxisSystemMonitorPage.xaml 的交互逻辑
    /// </summary>
    public partial class MultiplyAxisSystemMonitorPage : Page
    {
        /// <summary>
        /// These events are static, so every page instance shares them.
        /// </summary>
        public static event AddQuickItemToMain AddQuickItemToMainEvent;
        public static event ReadAllMonitorValue readAllMonitorValueEvent;
        public delegate void AddQuickItemToMain(List<DataRow> addDataRowS);
        public delegate void ReadAllMonitorValue(List<MonitorMsg> monitorMsgList);

        private string sourcePath;

        /// <summary>
        /// Maps a register address to its row index in the source table.
        /// </summary>
        Dictionary<UInt16, int> addressRowIndexDic = new Dictionary<ushort, int>();

        /// <summary>
        /// 根据监控配置表里的地址和字长，化简后的监控量读取参数集合
        /// </summary>
        List<MonitorMsg> monitorMsgList = new List<MonitorMsg>();
        DataView GeneralMonDv = new DataView();
        DataView QuickMonDv = new DataView();
        String machineNum = "512"; 
        UInt16 p29Value = 1;     //当前机种的29参数的值，根据不同的值显示不同格式的数值。
        String[] TableColumnNameArray = new String[] { "NumberColumn", "MonValueColumn", "MonNameColumn", "UintColumn", "AddressColumn", "DescriptionColumn", "SymbolColumn", "DecimalColumn", "HighBitColumn" };
        List<String> TableColumnNameList = new List<string>();
        String[] HiddenCollumnArray = new string[] {"DescriptionColumn", "SymbolColumn", "DecimalColumn", "HighBitColumn"};
        Dictionary<string, int> mutiAxisValueColumnDic = new Dictionary<string, int>();
        public MultiplyAxisSystemMonitorPage(String num)
        {
            InitializeComponent();
            machineNum = num;
            sourcePath = GetFilePath(num);
            GeneralMonitorToDt();
            ReadMonitorValueHandler();
            SystemMonitorDelegateEvent();
        }

        private void GeneralMonitorDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                // Hidden columns stay in the table because the value handler and the details text
                // read them.
                if (this.HiddenCollumnArray.Contains(e.PropertyName))
                {
                    e.Column.Visibility = Visibility.Collapsed;
                }
                else if (e.PropertyName == "NumberColumn")
                {
                    // Swaps in the template column so the header follows the current language
                    // through DynamicResource.
                    e.Column = (DataGridTextColumn)GeneralMonitorDataGrid.Resources["NumberColumnTemp"];
                }
                else if (e.PropertyName == "MonNameColumn")
                {
                    e.Column = (DataGridTextColumn)GeneralMonitorDataGrid.Resources["MonNameColumnTemp"];
                }
                else if (e.PropertyName == "UintColumn")
                {
                    e.Column = (DataGridTextColumn)GeneralMonitorDataGrid.Resources["UintColumnTemp"];
                }
                else if (e.PropertyName == "AddressColumn")
                {
                    e.Column = (DataGridTextColumn)GeneralMonitorDataGrid.Resources["AddressColumnTemp"];
                }
                else if(mutiAxisValueColumnDic.ContainsKey(e.PropertyName))
                {
                    int axisNum = this.mutiAxisValueColumnDic[e.PropertyName];
                    string axisNumStr = axisNum.ToString();
                    // Builds the header from the language resources with the axis number, for
                    // example "Monitor value (Axis 2)" in the English resources.
                    e.Column.Header = (string)this.TryFindResource("MonitorValueLang") + "(" + (string)this.TryFindResource("AxisLang") + axisNumStr + ")";
                    e.Column.MaxWidth = 240;
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// 将通用监控路径下的对应配置表中地址和数值类型值读取到集合中 monitorMsgList
        /// monitorMsgList 中存放的是通用监控配置表里相关寄存器地址，数值等可以合并读取的参数
        /// </summary>
        void GeneralMonitorToDt()
        {
            bool fileReadSuccess = false;
            try
            {
                if (File.Exists(this.sourcePath))
                {
                    GalriTec.InitConfiguration.FileHandle.XmlOperation xml = new InitConfiguration.FileHandle.XmlOperation();
                    DataSet generalMonSet = xml.XmlReadToDataSet(this.sourcePath);
                    if (generalMonSet != null && generalMonSet.Tables.Count != 0 &&
                        generalMonSet.Tables.Count != 0 &&
                        generalMonSet.Tables[0].Columns.Count != 0)
                    {
                        DataTable sourceTable = generalMonSet.Tables[0].Copy();
                        monitorMsgList.Clear();
                        this.addressRowIndexDic.Clear();
                        // Columns are renamed by position, so the file needs at least nine
                        // columns. With fewer, the indexer throws and the catch below clears
                        // everything.
                        for (int i = 0; i < this.TableColumnNameArray.Length; i++)
                        {
                            sourceTable.Columns[i].ColumnName = TableColumnNameArray[i];
                        }
                        for (int i = 0; i < sourceTable.Rows.Count; i++)
                        {
                            DataRow row = sourceTable.Rows[i];
                            if (row["MonNameColumn"].ToString() != "" && row["AddressColumn"].ToString() != "" && row["HighBitColumn"].ToString() != "")
                            {
                                // The address is parsed as hex. A value that is not hex throws and
                                // ends the load with the file warning.
                                UInt16 currentRegisterAddr = Convert.ToUInt16(row["AddressColumn"].ToString(),16); //只有数值列与地址列不为空，才会显示该监控量
                                // If two rows share an address, the first row keeps the mapping.
                                if (!this.addressRowIndexDic.ContainsKey(currentRegisterAddr))
                                {
                                    this.addressRowIndexDic.Add(currentRegisterAddr, i);
                                }

                                //去掉序列号列的回车符
                                String tempstr = row["NumberColumn"].ToString();
                                if (tempstr != "")
                                {
                                    if (tempstr[tempstr.Length-1] == '\n')
                                    {
                                        row["NumberColumn"] = tempstr.Remove(tempstr.Length - 1, 1);
                                    }
                                }

                                //根据字长数据，添加要读取的寄存器数目，如果只是读取其一个寄存器，则读取数量值为1，低16位与高16位组合读取时，读取数量值为2.
                                UInt16 readRegisterQty = 1;
                                //监控库中添加了是否是高低位组合判断（针对32位以上数据），每行数据都会给出一个HighBitColumn,G用于添加进监控的数据，不必给出HighBitColumn
                                if(Convert.ToBoolean(row["HighBitColumn"].ToString()))
                                {
                                    readRegisterQty = 2;
                                }

                                //向监控参数集合中添加结构
                                if (monitorMsgList.Count != 0 && currentRegisterAddr - 1 == monitorMsgList[monitorMsgList.Count - 1].LastRegisterAddr)
                                {
                                    monitorMsgList[monitorMsgList.Count - 1].LastRegisterAddr = currentRegisterAddr;
                                    monitorMsgList[monitorMsgList.Count - 1].RegisterNumber += readRegisterQty;
                                }
                                else
                                {
                                    MonitorMsg newMonitorMsg = new MonitorMsg()
                                    {
                                        RegisterAddr = currentRegisterAddr,
                                        LastRegisterAddr = currentRegisterAddr,
                                        RowIndex = (UInt16)i,
                                        RegisterNumber = readRegisterQty,
                                    };
                                    monitorMsgList.Add(newMonitorMsg);
                                }
                            }
                        }
                        // The single value column is replaced by one column per axis at ordinals
                        // 1..N, so each dictionary value equals its column's ordinal. With 3 axes,
                        // MonValueColumn1..3 take ordinals 1..3 and MonNameColumn moves to 4.
                        sourceTable.Columns.Remove(TableColumnNameArray[1]);
                        this.TableColumnNameList.Clear();
                        this.mutiAxisValueColumnDic.Clear();
                        // The axis count is read only when the table is built. A later change
                        // shows up only after the next reload.
                        int axisCount = (int)MainWindow.AxisCount;//获得设定的轴数量实时数值
                        for (int i = 0; i < axisCount; i++)
                        {
                            string columnName = TableColumnNameArray[1] + (i + 1).ToString();
                            sourceTable.Columns.Add(columnName);
                            sourceTable.Columns[columnName].SetOrdinal(i + 1);
                            this.mutiAxisValueColumnDic.Add(columnName, i + 1);
                        }
                        for (int i = 0; i < sourceTable.Columns.Count; i++)
                        {
                            TableColumnNameList.Add(sourceTable.Columns[i].ColumnName);
                        }
                        GeneralMonDv = sourceTable.DefaultView;
                        // Rows with an empty name are only hidden. They stay in the table, so the
                        // stored row indexes still match.
                        GeneralMonDv.RowFilter = "MonNameColumn not in ('')";
                        this.GeneralMonitorDataGrid.ItemsSource = GeneralMonDv;
                        fileReadSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.GeneralMonitorDataGrid.ItemsSource = null;
                this.monitorMsgList.Clear();
                GeneralMonDv = new DataTable().DefaultView;
            }
            // On any failure the read list is left empty, so ReadMonitorValueHandler sends nothing
            // until a load succeeds.
            if(fileReadSuccess == false)
            {
                this.GeneralMonitorDataGrid.ItemsSource = null;
                this.monitorMsgList.Clear();
                GeneralMonDv = new DataTable().DefaultView;
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("FileErrorWarnLang");
            }
        }

        private String GetFilePath(String num)
        {
            if (num == "" || num == null)
            {
                num = "512";
            }
            string paramFilePath = this.TryFindResource("ParamInfoPathLang") as string;//根据所选语言资源种类制定参数说明文件夹
            // With num "512" and a language folder {lang}, this gives
            // "\File\_512\{lang}\MonitorConfig_512_{lang}.xml" under the current directory.
            String tempsourcePath = String.Format("\\File\\_{0}\\{1}\\MonitorConfig_{2}_{3}.xml", num, paramFilePath, num, paramFilePath);
            var str = System.Environment.CurrentDirectory + tempsourcePath;
            return str;
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            CommunicationControl.GeneralMonResaultViewEvent += CommunicationControl_GeneralMonResaultViewEvent;
            GalriTec.View.ChildWindow.QuickMonitorWindow.quickMonitorToSystemMonitorEvent += QuickMonitorWindow_quickMonitorToSystemMonitorEvent;
            // The machine number may have changed while the page was away, so the table is rebuilt
            // before the read is started again.
            if (this.machineNum != MainWindow.MachineNumToAll)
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
            // Detaching first stops responses from being written into the table once the page
            // leaves view.
            CommunicationControl.GeneralMonResaultViewEvent -= CommunicationControl_GeneralMonResaultViewEvent;
            GalriTec.View.ChildWindow.QuickMonitorWindow.quickMonitorToSystemMonitorEvent -= QuickMonitorWindow_quickMonitorToSystemMonitorEvent;
            if (MainWindow.OnConnectionToAll)
            {
                readAllMonitorValueEvent(null); 
            }
        }

        /// <summary>
        /// These handlers are attached to static events and stay attached until
        /// MainWindow_CloseSystemMonitorPageEvent removes two of them.
        /// </summary>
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

        private void MainWindow_ConnectSuccessToMonitorEvent(String num)
        {
            //通讯成功后，刷新监控说明到新页面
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

        /// <summary>
        /// Builds the same file path as GetFilePath, but under the rootPath given by the caller.
        /// </summary>
        private void MainWindow_ChangeGeneralMonLangEvent(String rootPath, String machineModelNum)
        {
            if (machineModelNum == "" || machineModelNum == null)
            {
                machineModelNum = "512";
            }
            string paramFilePath = this.TryFindResource("ParamInfoPathLang") as string;//根据所选语言资源种类制定参数说明文件夹
            String tempPath = String.Format("\\File\\_{0}\\{1}\\MonitorConfig_{2}_{3}.xml", machineModelNum, paramFilePath, machineModelNum, paramFilePath);
            sourcePath = rootPath + tempPath;
            GeneralMonitorToDt();
            if (this.IsLoaded)
            {
                ReadMonitorValueHandler();
            }
        }

        /// <summary>
        /// Each response holds consecutive register words starting at address. The loop takes one
        /// or two words per row, moves to the next address and stops at the first address that has
        /// no row.
        /// </summary>
        private void CommunicationControl_GeneralMonResaultViewEvent(ushort[] CurrentValue, ushort address, ushort stationAddr)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    int currentRowIndex = 0;
                    // Works on a copy so that used words can be removed as the loop goes.
                    List<UInt16> tempValueList = CurrentValue.ToList();
                    do
                    {
                        if (addressRowIndexDic.ContainsKey(address))
                        {
                            // Without a column for this station, the value goes into ordinal 1,
                            // which is the first axis column.
                            int colNumInTable = 1;
                            string tempColumname = "MonValueColumn" + stationAddr.ToString();
                            if (this.mutiAxisValueColumnDic.ContainsKey(tempColumname))
                            {
                                colNumInTable = this.mutiAxisValueColumnDic[tempColumname];
                            }
                            // This index points into the whole table, not into the filtered view.
                            // That is why cells are written through GeneralMonDv.Table.
                            currentRowIndex = addressRowIndexDic[address];
                            Int64 SingleULongValue = 0;
                            Boolean? sign = StringToBoolJudge(GeneralMonDv.Table.Rows[currentRowIndex]["SymbolColumn"].ToString());
                            // A SymbolColumn that is empty or holds neither true nor false is
                            // treated as signed.
                            if (sign == null) sign = true;
                            if (Convert.ToBoolean(GeneralMonDv.Table.Rows[currentRowIndex]["HighBitColumn"]))
                            {
                                if (sign == true)
                                {
                                    // The high word comes first. For words 0xFFFF and 0xFFFF the
                                    // signed path gives -1 and the unsigned path gives 4294967295.
                                    // For 0x0001 and 0x0002 both give 65538. If fewer than two
                                    // words are left, the catch drops the rest of the response.
                                    SingleULongValue = (Int32)(tempValueList[0] << 16) + tempValueList[1];
                                }
                                else
                                {
                                    SingleULongValue = (uint)((tempValueList[0] << 16) + tempValueList[1]);
                                }
                                tempValueList.RemoveAt(0);
                                tempValueList.RemoveAt(0);
                            }
                            else
                            {
                                if (sign == true)
                                {
                                    // For the single word 0xFFFF, a signed row shows -1 and an
                                    // unsigned row shows 65535.
                                    SingleULongValue = (Int16)tempValueList[0];
                                }
                                else
                                {
                                    SingleULongValue = (UInt16)tempValueList[0];
                                }
                                tempValueList.RemoveAt(0);
                            }

                            // Rows at 0x84a show eight DI states, and a set bit reads OFF. A line
                            // break follows DI4. For example, the value 0x01 gives "DI1:OFF
                            // DI2:ON ...".
                            if (address == 0x84a)
                            {
                                string tempStr = "";
                                for (int i = 0; i <= 7; i++)
                                {
                                    if ((SingleULongValue & (1 << i)) == (1 << i))
                                    {
                                        tempStr += String.Format("{0}{1}:{2}", "DI", i + 1, "OFF") + "  ";
                                    }
                                    else
                                    {
                                        tempStr += String.Format("{0}{1}:{2}", "DI", i + 1, "ON") + "  ";
                                    }
                                    if (i == 3)
                                    {
                                        tempStr += "\n";
                                    }
                                }
                                this.GeneralMonDv.Table.Rows[currentRowIndex][colNumInTable] = tempStr;
                            }
                            else if (address == 0x84b)
                            {
                                string tempStr = "";
                                for (int i = 0; i <= 4; i++)
                                {
                                    if ((SingleULongValue & (1 << i)) == (1 << i))
                                    {
                                        tempStr += String.Format("{0}{1}:{2}", "DO", i + 1, "ON") + "  ";
                                    }
                                    else
                                    {
                                        tempStr += String.Format("{0}{1}:{2}", "DO", i + 1, "OFF") + "  ";
                                    }
                                    if (i == 3)
                                    {
                                        tempStr += "\n";
                                    }
                                }
                                this.GeneralMonDv.Table.Rows[currentRowIndex][colNumInTable] = tempStr;
                            }
                            else
                            {
                                // A DecimalColumn of "0" shows the whole number. A blank value
                                // leaves the cell unchanged. Any other value must parse as a
                                // number: raw 1234 with 2 shows "12.34".
                                string decimalValue = this.GeneralMonDv.Table.Rows[currentRowIndex]["DecimalColumn"].ToString();
                                if (!string.IsNullOrWhiteSpace(decimalValue))
                                {
                                    if (decimalValue == "0")
                                    {
                                        this.GeneralMonDv.Table.Rows[currentRowIndex][colNumInTable] = SingleULongValue.ToString();
                                    }
                                    else
                                    {
                                        Double t = Convert.ToDouble(decimalValue);
                                        decimal leakingPoint = (decimal)SingleULongValue;
                                        // A raw zero skips the division but still gets t decimal
                                        // places, for example "0.00".
                                        if (SingleULongValue != 0)
                                        {
                                            leakingPoint = (decimal)SingleULongValue / (decimal)Math.Pow(10, t);
                                        }
                                        this.GeneralMonDv.Table.Rows[currentRowIndex][colNumInTable] = leakingPoint.ToString("F" + Convert.ToInt16(t).ToString());
                                    }
                                }
                            }

                            // Address goes up by one per row, even when the row used two words. A
                            // 32-bit row is therefore followed by the row at the next address,
                            // which matches how GeneralMonitorToDt merges reads.
                            address++;
                        }
                        else
                        {
                            // Words for an unknown address are dropped, which ends the loop.
                            tempValueList.Clear();
                        }
                    }
                    while (tempValueList.Count != 0);
                }
                catch (Exception ex)
                {
                }
            }));
        }

        /// <summary>
        /// 通讯方式变化后，或者监控页面激活后，重新监控数值。
        /// 在节点编号变动后，需要重新激活监控。
        /// 在切换机种时需要清空参数配置。
        /// </summary>
        public void ReadMonitorValueHandler()
        {
            // Nothing is requested when there are no subscribers, when the list is empty, or when
            // the page is not connected and loaded.
            if (readAllMonitorValueEvent != null && monitorMsgList.Count != 0)
            {
                if (MainWindow.OnConnectionToAll && this.IsLoaded)
                {
                    readAllMonitorValueEvent(this.monitorMsgList);
                }
            }
        }

        private void GeneralMonitorDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Data.DataRowView rowValue = this.GeneralMonitorDataGrid.SelectedValue as System.Data.DataRowView;
            if (rowValue != null)
            {
                // After the reorder, column 0 is NumberColumn.
                string contentStr1 = rowValue[0].ToString() + "：" + rowValue["MonNameColumn"].ToString() + "\n";
                string contentStr2 = (String)this.FindResource("ReminderTitleLang") + "：" + rowValue["DescriptionColumn"].ToString();
                string contentStrSum = contentStr1 + contentStr2;
                // Trims one trailing newline that the description may end with.
                if (contentStrSum[contentStrSum.Length - 1] == '\n')
                {
                    contentStrSum = contentStrSum.Substring(0, contentStrSum.Length - 1);
                }
                generalDetailsText.Text = contentStrSum;
            }
        }

        private void AddQuickMonitoe_Click(object sender, RoutedEventArgs e)
        {
            IList currentRowValue = this.GeneralMonitorDataGrid.SelectedItems;
            List<DataRow> drlist = new List<DataRow>();
            // The quick monitor takes rows in the file's column order (the address in column 4),
            // so each selected row is copied by name into that order; the per-axis values stay
            // behind.
            DataTable quickTable = new DataTable();
            foreach (String columnName in this.TableColumnNameArray)
            {
                quickTable.Columns.Add(columnName);
            }
            foreach (DataRowView dr in currentRowValue)
            {
                DataRow quickRow = quickTable.NewRow();
                foreach (String columnName in this.TableColumnNameList.Intersect(this.TableColumnNameArray))
                {
                    quickRow[columnName] = dr.Row[columnName];
                }
                drlist.Add(quickRow);
            }
            if (drlist.Count != 0)
            {
                if (AddQuickItemToMainEvent != null)
                {
                    AddQuickItemToMainEvent(drlist);
                }
            }
        }

        /// <summary>
        /// Matches substrings without regard to case, and "true" wins when both appear. Empty text
        /// or text with neither word gives null.
        /// </summary>
        private Boolean? StringToBoolJudge(string str)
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
            else return null;
        }
    }
}
