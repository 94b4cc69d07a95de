/*
 * Shows the current and history alarms for one machine number. AlarmInfoInit loads two XML files,
 * chosen by machine number and language, into a bit-to-code map and an alarm-text table.
 * CommunicationControl_AlarmResaultViewEvent then turns incoming register words into rows: current
 * alarms come as bit masks at address 2025 and are rebuilt only when the words change, and history
 * alarms come as 16-word blocks at 2055 that are sorted by their index once the last block is in.
 * The page drives the communication layer through two static events, AlarmReadSwitchEvent on load
 * and unload and ReadHisAlarmHandlerEvent from the read and clear buttons. A new connection clears
 * the tables and reloads only when the machine number differs, while a language change always
 * reloads. The connection and register handlers run their work through Dispatcher.Invoke, so table
 * and grid updates happen on the page's dispatcher thread.
 */
using GalriTec.Communication;
using GalriTec.InitConfiguration.FileHandle;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage
{
    public partial class AlarmPage : Page
    {
        /// <summary>
        /// Full alarm-text table read from the WarnInformation file, with renamed columns; its row
        /// indexes are what codeInDtIndexDic stores, and rows are copied from here into the
        /// current-alarm view.
        /// </summary>
        private DataTable alarmDataTable;
        /// <summary>
        /// One dictionary per row of the WarnConfig file, mapping column name to cell text; entry i
        /// is consulted for register word i of a current-alarm read, using keys bit0 to bit15.
        /// </summary>
        private List<Dictionary<string, string>> alarmCodeList = new List<Dictionary<string, string>>();
        /// <summary>
        /// Maps the text in column 0 of alarmDataTable to its row index; it is refilled on each
        /// successful AlarmInfoInit.
        /// </summary>
        private Dictionary<string, int> codeInDtIndexDic = new Dictionary<string, int>();
        /// <summary>
        /// currAlarmDv has no Table until AlarmInfoInit succeeds or replaces it with an empty view;
        /// its table shares alarmDataTable's columns but holds only the active alarms.
        /// </summary>
        private DataView currAlarmDv = new DataView();
        private DataView hisAlarmDv = new DataView();
        /// <summary>
        /// Holds either both XML paths, config first, or an empty array when either file is
        /// missing.
        /// </summary>
        string[] sourcePathArray;
        string machineNum;
        /// <summary>
        /// Counts the blocks still expected in the current history read: it is set to
        /// warningAddr.Length on the first block and counted down, and the sort-and-display step
        /// runs when it reaches zero.
        /// </summary>
        int hisRowCount;//历史报警行数
        /// <summary>
        /// Text behind the current and history alarm count TextBlocks, set as their DataContext in
        /// AlarmInfoInit.
        /// </summary>
        ElementStrBinding currErrorStr = new ElementStrBinding();
        ElementStrBinding hisErrorStr = new ElementStrBinding();
        /// <summary>
        /// 报警的读写
        /// </summary>
        /// <param name="isReadAlarm">true read; false write</param>
        public delegate void AlarmReadSwitch(bool isReadAlarm);
        /// <summary>
        /// Static, so every AlarmPage instance raises it to the same subscribers; it is raised with
        /// true on Loaded and false on Unloaded.
        /// </summary>
        public static event AlarmReadSwitch AlarmReadSwitchEvent;

        /// <summary>
        /// 读取写入历史报警
        /// </summary>
        /// <param name="isReadHistory">true is read warning;false is write warning</param>
        public delegate void ReadHisAlarmHandler(bool isReadHistory, ushort[] registerValue);
        /// <summary>
        /// Raised by the buttons: true with the warningAddr addresses to read history, false with a
        /// single value for the clear request.
        /// </summary>
        public static event ReadHisAlarmHandler ReadHisAlarmHandlerEvent;

        /// <summary>
        /// Order matters here: GetAlarmFilePath must run before AlarmInfoInit, which reads
        /// sourcePathArray, and HisAlarmViewVisiblity reads the machineNum that GetAlarmFilePath
        /// may have replaced with the default.
        /// </summary>
        public AlarmPage(string machineNum)
        {
            InitializeComponent();
            this.machineNum = machineNum;
            sourcePathArray = GetAlarmFilePath(machineNum);
            AlarmInfoInit();
            AlarmDelegateEvent();
            HisAlarmViewVisiblity();
        }

        private void AlarmDelegateEvent()
        {
            // These subscriptions on static events hold a reference to this page; the close
            // handler removes the first three.
            CommunicationControl.AlarmResaultViewEvent += new CommunicationControl.AlarmResaultView(CommunicationControl_AlarmResaultViewEvent);
            CommunicationControl.ConnectSuccessToPageEvent += new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToArlamEvent);
            MainWindow.ChangeLanguageEvent += MainWindow_ChangeGeneralAlamLangEvent;
            MainWindow.CloseAlarmPageEvent += MainWindow_CloseAlarmPageEvent;
        }
        /// <summary>
        /// 关闭页面时，销毁事件，解决tabcontrl切换的内存泄漏问题
        /// </summary>
        private void MainWindow_CloseAlarmPageEvent()
        {
            // Removal with a new delegate instance works because delegates with the same target
            // and method compare equal.
            CommunicationControl.AlarmResaultViewEvent -= new CommunicationControl.AlarmResaultView(CommunicationControl_AlarmResaultViewEvent);
            CommunicationControl.ConnectSuccessToPageEvent -= new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToArlamEvent);
            MainWindow.ChangeLanguageEvent -= MainWindow_ChangeGeneralAlamLangEvent;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Tells subscribers to start alarm reads while the page is shown; Page_Unloaded sends
            // false to stop them.
            AlarmReadSwitchEvent?.Invoke(true);
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            AlarmReadSwitchEvent?.Invoke(false);
        }

        /// <summary>
        /// 连接成功事件
        /// </summary>
        private void MainWindow_ConnectSuccessToArlamEvent(string number)
        {
            // Rows.Clear keeps the column schema; clearing oldWarnRegister forces the next
            // current-alarm read to rebuild the table even if its words match the last ones.
            this.Dispatcher.Invoke(new Action(() =>
            {
                currAlarmDv.Table.Rows.Clear();
                hisAlarmDv.Table.Rows.Clear();
                oldWarnRegister.Clear();
                //判断当前界面的机种是否与接收的机种一样
                //不一样， 重新调用读取报警信息方法
                if (number != machineNum)
                {
                    // A different machine number needs other XML files and other history
                    // addresses, so the paths, the tables and the history panel visibility are all
                    // reloaded.
                    machineNum = number;
                    sourcePathArray = GetAlarmFilePath(machineNum);
                    AlarmInfoInit();
                    HisAlarmViewVisiblity();
                }
                machineNum = number;
            }));
        }

        /// <summary>
        /// 历史报警view的显示
        /// </summary>
        private void HisAlarmViewVisiblity()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The ini file lists history addresses per machine number under section
                // HistoryAlarmAddress plus the number, key hisAddress.
                var baseIni = new IniFileOperatoin(System.Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");//主界面的初始化文件
                List<string> hisAddress = baseIni.GetUnKnowStringValueList("HistoryAlarmAddress" + machineNum, "hisAddress");
                // With no addresses, the history group box is hidden and its grid row collapsed to
                // zero height.
                if (hisAddress.Count == 0)//为0 没有该机种的历史报警地址
                {
                    historyGpBox.Visibility = Visibility.Collapsed;
                    xx.Height = new GridLength(0);
                }
                else
                {
                    historyGpBox.Visibility = Visibility.Visible;
                    xx.Height = new GridLength(1, GridUnitType.Star);
                    // Copies the first warningAddr.Length entries, parsed as decimal ushort, over
                    // the default addresses that ReadWarnBtn_Click sends; any extra entries are
                    // ignored.
                    for (int i = 0; i < warningAddr.Length; i++)
                    {
                        this.warningAddr[i] = Convert.ToUInt16(hisAddress[i]);
                    }
                }
            }));
        }



        /// <summary>
        /// 更改语言事件monitor界面也需要刷新
        /// </summary>
        private void MainWindow_ChangeGeneralAlamLangEvent(string rootPath, string machineModelNum)
        {
            //更改了语言 需要查找不同的报警参数信息文件
            machineNum = machineModelNum;
            // Unlike a reconnect, this always reloads, since the language part of the path
            // changes; the history panel visibility is not recomputed here.
            sourcePathArray = GetAlarmFilePath(machineNum);
            AlarmInfoInit();//调用报警信息初始化方法
        }

        /// <summary>
        /// 获取报警文件的路径
        /// </summary>
        private string[] GetAlarmFilePath(string num)
        {
            // Side effect: the field machineNum is overwritten here, and an empty or null number
            // falls back to 512.
            machineNum = num;
            if (machineNum == "" || machineNum == null) machineNum = "512";//设置默认值
            string lang = TryFindResource("ParamInfoPathLang") as string;
            // Example: with machineNum 512 and a ParamInfoPathLang resource of en, this is the
            // working directory plus \File\_512\en\WarnConfig_512_en.xml; the info path differs
            // only in its WarnInformation prefix.
            string warnSetPath = Environment.CurrentDirectory + $"\\File\\_{machineNum}\\{lang}\\WarnConfig_{machineNum}_{lang}.xml";
            string warnInfoPath = Environment.CurrentDirectory + $"\\File\\_{machineNum}\\{lang}\\WarnInformation_{machineNum}_{lang}.xml";
            if (File.Exists(warnSetPath) && File.Exists(warnInfoPath))
            {
                string[] sourcePathArray = new string[] { warnSetPath, warnInfoPath };
                return sourcePathArray;
            }
            // An empty array makes AlarmInfoInit skip loading and take its failure path.
            return new string[] { };
        }

        /// <summary>
        /// Snapshot of the last current-alarm words, compared against each new read so the table is
        /// rebuilt only on a change.
        /// </summary>
        List<ushort> oldWarnRegister = new List<ushort>();//上次的寄存器值
        /// <summary>
        /// 报警结果显示
        /// </summary>
        private void CommunicationControl_AlarmResaultViewEvent(ushort[] registerValue, ushort address, ushort stationAddr, ushort hisIndex)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The address tells which request the words answer: 2025 for current alarms,
                    // 2055 for one history block, 2001 for the clear request.
                    switch (address)
                    {
                        case 2025://当前警告
                            // Returning from inside the lambda just ends this update when the
                            // lookup tables were not loaded.
                            if (alarmCodeList.Count == 0 || codeInDtIndexDic.Count == 0) return;
                            if (alarmDataTable == null || alarmDataTable.Rows.Count == 0) return;
                            var curWarnRegister = registerValue.ToList();
                            // isSame is set true when the words differ from the snapshot, by
                            // length or by any word, so it marks a change.
                            bool isSame = false;
                            if (oldWarnRegister.Count != registerValue.Length)
                            {
                                isSame = true;
                            }
                            else
                            {
                                for (int i = 0; i < registerValue.Length; i++)
                                {
                                    if (registerValue[i] != oldWarnRegister[i])
                                    {
                                        isSame = true;
                                        break;
                                    }
                                }
                            }
                            if (isSame)
                            {
                                currAlarmDv.Table.Clear();
                                // Each set bit j of word i is looked up as
                                // alarmCodeList[i]["bit"+j] to get a code, and codeInDtIndexDic
                                // then gives the row of alarmDataTable to copy. Example: word 1
                                // equal to 5 sets bits 0 and 2, so keys bit0 and bit2 of the
                                // second config row are used. A bit with no key or an unknown code
                                // adds nothing.
                                for (int i = 0; i < registerValue.Length; i++)
                                {
                                    for (int j = 0; j < 16; j++)
                                    {
                                        var value = registerValue[i];
                                        if ((value & (1 << j)) != 0)
                                        {
                                            var dicIndex = alarmCodeList[i];
                                            string key = "bit" + j;
                                            if (dicIndex.ContainsKey(key) && codeInDtIndexDic.ContainsKey(dicIndex[key]))
                                            {
                                                var alarmCode = dicIndex[key];
                                                var clmIndex = codeInDtIndexDic[alarmCode];
                                                // Rows.Add with the ItemArray creates a new row from
                                                // the values, leaving the source row in
                                                // alarmDataTable.
                                                currAlarmDv.Table.Rows.Add(alarmDataTable.Rows[clmIndex].ItemArray);
                                            }
                                        }
                                    }
                                }
                                // The snapshot is updated only after a full rebuild; an exception
                                // on the way lands in the catch block, which clears it instead.
                                oldWarnRegister = curWarnRegister;
                            }
                            // The count is refreshed on every read, whether the words changed or
                            // not.
                            currErrorStr.TextStr = currAlarmDv.Table.Rows.Count.ToString();

                            break;
                        case 2055://历史警告  
                            // Blocks of any other length are ignored.
                            if (registerValue.Length == 16)
                            {
                                // hisIndex 65535 marks the first block of a read: the grid is
                                // detached while the table is cleared and refilled, and the
                                // countdown starts at warningAddr.Length, which is eight.
                                if (hisIndex == 65535)
                                {
                                    this.hisAlarmDataGrid.ItemsSource = null;
                                    hisAlarmDv.Table.Clear();
                                    hisRowCount = warningAddr.Length;
                                }
                                hisRowCount--;

                                var newRow = hisAlarmDv.Table.NewRow();
                                // Word 0 is the entry's index, used below to order the rows.
                                newRow["dataIndex"] = registerValue[0];
                                var alarmCode = (ulong)registerValue[1];
                                #region 报警代码转换
                                // Pads the code to three digits: 5 gives AL.005, 42 gives AL.042
                                // and 123 gives AL.123.
                                if (alarmCode < 10)
                                {
                                    newRow[0] = "AL.00" + alarmCode;
                                }
                                else if (alarmCode < 100)
                                {
                                    newRow[0] = "AL.0" + alarmCode;
                                }
                                else
                                {
                                    newRow[0] = "AL." + alarmCode;
                                }
                                #endregion

                                // Words 4 and 3 form a 32-bit value, high word first, scaled by
                                // 0.1 into column 1; example: word 4 = 0 and word 3 = 125 give
                                // 12.5.
                                var speedAlarm = registerValue[4] << 16 | registerValue[3];
                                newRow[1] = ((uint)speedAlarm * 0.1).ToString();
                                // Words 6 and 5 combine the same way, unscaled, into column 2.
                                var torque = (uint)(registerValue[6] << 16 | registerValue[5]);
                                newRow[2] = torque.ToString();
                                // Words 7 to 10 go unchanged into columns 3 to 6.
                                newRow[3] = registerValue[7].ToString();
                                newRow[4] = registerValue[8].ToString();
                                newRow[5] = registerValue[9].ToString();
                                newRow[6] = registerValue[10].ToString();
                                //DO报警
                                var doZero5 = Convert.ToString(registerValue[13] >> 13, 2);
                                // Takes bits 13 to 15 of word 13 as binary, left-padded to three
                                // digits: a value of 1 gives 001 and a value of 3 gives 011.
                                if (doZero5.Length < 2)
                                {
                                    doZero5 = "00" + doZero5;
                                }
                                else if (doZero5.Length < 3)
                                {
                                    doZero5 = "0" + doZero5;
                                }
                                newRow[7] = doZero5;
                                //UVW报警
                                var uvwZero5 = Convert.ToString(registerValue[13] >> 8 & 0x1f, 2);
                                // Takes bits 8 to 12 of word 13, since the shift binds before the
                                // mask, padded to five digits; example: those bits equal to 6 give
                                // 00110.
                                if (uvwZero5.Length < 5)
                                {
                                    for (int i = 0; uvwZero5.Length < 5; i++)
                                    {
                                        uvwZero5 = "0" + uvwZero5;
                                    }
                                }
                                newRow[8] = uvwZero5;
                                //DI报警
                                var diZero = Convert.ToString(registerValue[13] & 0xff, 2);
                                // Bits 0 to 7 of word 13, padded to eight binary digits.
                                if (diZero.Length < 8)
                                {
                                    for (int i = 0; diZero.Length < 8; i++)
                                    {
                                        diZero = "0" + diZero;
                                    }
                                }
                                newRow[9] = diZero;

                                hisAlarmDv.Table.Rows.Add(newRow);

                                // After the last expected block, the rows are rebuilt in dataIndex
                                // order from a copy.
                                if (hisRowCount == 0)//最后一个赋值后，重新筛选datatable，并赋给视图
                                {
                                    var hisAlarmCount = hisAlarmDv.Table.Rows.Count;
                                    var copyTable = hisAlarmDv.Table.Copy();
                                    //重新从DataGrid中设置表格的内容
                                    hisAlarmDv.Table.Clear();
                                    int showNum = 1;//显示在最左边的表格数
                                    //需要根据dataIndex重新赋值
                                    for (int i = 0; i < hisAlarmCount; i++)//小的下标放在datatable的前面
                                    {
                                        // For each i from 0 to the row count minus one, the first
                                        // row whose dataIndex equals i is appended and numbered
                                        // from 1 in DataNumColumn; rows whose index is out of that
                                        // range or repeats are left out. Example: blocks with
                                        // indexes 2, 0, 1 and so on place the index 0 row first,
                                        // numbered 1.
                                        for (int j = 0; j < hisAlarmCount; j++)
                                        {
                                            // The unboxing cast to ushort holds because dataIndex
                                            // was created with type ushort.
                                            if ((ushort)copyTable.Rows[j]["dataIndex"] == i) //原始表格的dataIndex
                                            {
                                                copyTable.Rows[j]["DataNumColumn"] = showNum;//DataGirdTable表格显示的数字编号
                                                hisAlarmDv.Table.Rows.Add(copyTable.Rows[j].ItemArray);
                                                showNum++;
                                                break;
                                            }
                                        }
                                    }
                                    // Reattaching the view shows the sorted rows; the count text
                                    // uses the sorted table, so dropped rows are not counted.
                                    hisAlarmDataGrid.ItemsSource = hisAlarmDv;
                                    hisErrorStr.TextStr = hisAlarmDv.Table.Rows.Count.ToString();
                                }
                            }
                            break;
                        case 2001://清除报警的
                            // The clear answer only refreshes the history count from the table as
                            // it stands.
                            hisErrorStr.TextStr = hisAlarmDv.Table.Rows.Count.ToString();
                            break;
                    }
                }
                catch (Exception)
                {
                    // Any failure empties the current table and the snapshot, so the next 2025
                    // read rebuilds from scratch.
                    currAlarmDv.Table.Clear();
                    oldWarnRegister.Clear();
                }
            }));
        }

        /// <summary>
        /// 报警信息初始化，数据集的设置
        /// </summary>
        private void AlarmInfoInit()
        {
            // isInitOK turns true only after every step below succeeds; an exception, a missing
            // file or a config table without exactly 16 columns leaves it false.
            bool isInitOK = false;
            try
            {
                #region 重新赋值datatable的列名
                currErrorStr.TextStr = "0";
                hisErrorStr.TextStr = "0";
                curraAlamNumTb.DataContext = currErrorStr;
                hisAlamNumTb.DataContext = hisErrorStr;
                // Forces the first current-alarm read after loading to rebuild the table.
                oldWarnRegister.Clear();
                var fileHandle = new XmlOperation();

                if (sourcePathArray.Length != 0 && File.Exists(sourcePathArray[0]) && File.Exists(sourcePathArray[1]))
                {
                    var dicList = new List<Dictionary<string, string>>();
                    var alarmSetDt = fileHandle.XmlReadToDataSet(sourcePathArray[0]);
                    // Exactly 16 columns, matching the 16 bits checked per word; each row becomes
                    // a dictionary from column name to text, and the first of any repeated column
                    // name wins.
                    if (alarmSetDt.Tables.Count != 0 && alarmSetDt.Tables[0].Columns.Count == 16)
                    {
                        var dt = alarmSetDt.Tables[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            Dictionary<string, string> pairs = new Dictionary<string, string>();
                            for (int j = 0; j < dt.Columns.Count; j++)
                            {
                                if (!pairs.ContainsKey(dt.Columns[j].ColumnName))
                                {
                                    pairs.Add(dt.Columns[j].ColumnName, dt.Rows[i][j].ToString());
                                }
                            }
                            dicList.Add(pairs);
                        }
                    }

                    var alarmInfoDs = new DataSet();
                    alarmInfoDs = fileHandle.XmlReadToDataSet(sourcePathArray[1]);
                    // Needs at least one config row and a non-empty info table; otherwise nothing
                    // is replaced and the failure path runs.
                    if (dicList.Count != 0 && alarmInfoDs.Tables.Count != 0 && alarmInfoDs.Tables[0].Columns.Count != 0)
                    {
                        DataTable copyTable = alarmInfoDs.Tables[0].Copy();
                        //除编号列和值列外，其余列设置为只读
                        for (int i = 0; i < copyTable.Columns.Count; i++)
                        {
                            // Columns 0 and 1 stay writable; the renames below need at least five
                            // columns, and fewer throw into the catch block.
                            if (i != 0 && i != 1)
                            {
                                copyTable.Columns[i].ReadOnly = true;
                            }
                        }
                        copyTable.Columns[0].ColumnName = "NumberColumn";
                        copyTable.Columns[1].ColumnName = "MonValueColumn";
                        copyTable.Columns[4].ColumnName = "MonSolveColumn";
                        // alarmDataTable keeps all the rows, while the cleared copy gives
                        // currAlarmDv an empty table with the same columns, so rows copied by
                        // ItemArray line up.
                        alarmDataTable = copyTable.Copy();
                        copyTable.Clear();

                        currAlarmDv.Table = copyTable.Copy();
                        currAlarmDataGrid.ItemsSource = currAlarmDv;

                        DataTable dt = new DataTable();
                        // Twelve columns: ten text columns filled by index 0 to 9 in the history
                        // handler, then dataIndex and DataNumColumn, typed ushort, for sorting and
                        // numbering.
                        dt.Columns.Add("AlarmCodeColumn");//报警警告代码
                        dt.Columns.Add("AlarmTimeColumn");//报警发生时距电源开启时间，0.1s
                        dt.Columns.Add("SpeedCodeColumn");//速度反馈
                        dt.Columns.Add("TorqueColumn");//转矩
                        dt.Columns.Add("InputPulseColumn");//输入脉冲数
                        dt.Columns.Add("PosDeviationColumn");//位置偏差
                        dt.Columns.Add("MechanicalAngelColumn");//机械角度
                        dt.Columns.Add("UVWAlarmColumn");//UVW环境中伴随的报警状态
                        dt.Columns.Add("DOAlarmColumn");//DO环境中伴随的报警状态
                        dt.Columns.Add("DIAlarmColumn");//DI环境中伴随的报警状态
                        dt.Columns.Add("dataIndex", typeof(ushort));
                        dt.Columns.Add("DataNumColumn", typeof(ushort));
                        hisAlarmDv = dt.DefaultView;
                        hisAlarmDataGrid.ItemsSource = hisAlarmDv;
                        alarmCodeList.Clear();
                        alarmCodeList.AddRange(dicList);
                        codeInDtIndexDic.Clear();
                        // A repeated code in column 0 makes Add throw, which ends in the failure
                        // path.
                        for (int i = 0; i < alarmDataTable.Rows.Count; i++)
                        {
                            codeInDtIndexDic.Add(alarmDataTable.Rows[i][0].ToString(), i);
                        }
                        isInitOK = true;
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }
            // Empty views replace the old ones, and a warning window opens with the
            // FileErrorWarnLang resource key.
            if (!isInitOK)
            {
                //赋空
                this.currAlarmDv = new DataTable().DefaultView;
                this.hisAlarmDv = new DataTable().DefaultView;
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("FileErrorWarnLang");
            }
            #endregion
        }

        /// <summary>
        /// 具体errorid的描述绑定
        /// </summary>
        private void DetailsText_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the detail text from columns 2 to 4 of the selected current alarm; the labels
            // for columns 2 and 3 come from alarmDataTable's column names, which the current table
            // shares, and the label for column 4 comes from the MonSolveLang resource.
            DataRowView dataRowView = currAlarmDataGrid.SelectedValue as DataRowView;
            if (dataRowView != null)
            {
                var str = alarmDataTable.Columns[2].ColumnName + "：" + dataRowView[2].ToString() + "\n";
                var str1 = alarmDataTable.Columns[3].ColumnName + "：" + dataRowView[3].ToString() + "\n";
                var str2 = this.FindResource("MonSolveLang") as string + "：" + dataRowView[4].ToString();
                (sender as TextBlock).Text = str + str1 + str2;
            }
        }

        /// <summary>
        /// Eight default history addresses, 0x10 apart; their count sets how many 2055 blocks a
        /// read waits for, and HisAlarmViewVisiblity may overwrite them from the ini file.
        /// </summary>
        private ushort[] warningAddr = new ushort[] { 0x360, 0x370, 0x380, 0x390, 0x3A0, 0x3B0, 0x3C0, 0x3D0 };
        private ushort[] warningAddr2 = new ushort[] { 0x00c8, 0x00ce, 0x00D4, 0x00DA, 0x00E0, 0x00E6, 0x00EC, 0x00F2 };

        private void clearBtn_Click(object sender, RoutedEventArgs e)
        {
            // The request is sent only while MainWindow reports a connection; otherwise the click
            // does nothing.
            if (MainWindow.OnConnectionToAll)
            {
                // 0x07d1 is 2001 in decimal, the value the result handler's clear case switches
                // on.
                ReadHisAlarmHandlerEvent?.Invoke(false, new ushort[] { 0x07d1 });
            }
        }

        private void ReadWarnBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindow.OnConnectionToAll)
            {
                // Sends the current warningAddr, so addresses loaded from the ini file for this
                // machine number are used when present.
                ReadHisAlarmHandlerEvent?.Invoke(true, warningAddr);
            }
        }
    }
}
