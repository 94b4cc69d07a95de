/*
 * Shows the current and history alarms of several servo axes in two WPF data grids, driven by
 * register blocks that arrive through static communication events. At construction the page finds
 * two XML files for the machine model and language. From them it builds an alarm table and a
 * per-register map from bit to alarm code, then subscribes to communication and main-window
 * events. Each current-alarm block is compared with the last block stored for its station, and
 * only a changed block is decoded bit by bit into rows. History blocks are counted down, then
 * renumbered by their index. The communication callbacks move their work onto the page's
 * Dispatcher.
 */
using GalriTec.Communication;
using GalriTec.InitConfiguration.FileHandle;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// MultiplyAxisAlarmPage.xaml 的交互逻辑
    /// </summary>
    public partial class MultiplyAxisAlarmPage : Page
    {
        //波形显示的机床型号
        private string machineNum = "";
        //报警信息编码列表
        private List<Dictionary<string, string>> alarmCodeList = new List<Dictionary<string, string>>();
        //源文件数组（WarnConfig为0，WarnInformation为1）
        private string[] sourcePathArray;
        //报警信息code对于datatable行的索引（datatable第2列对应索引，报警信息的唯一代码）
        private Dictionary<string, int> codeInDtIndexDic = new Dictionary<string, int>();
        //保存伺服历史报警信息
        private DataTable alarmDataTable = null;
        //保存轴的报警寄存器表
        private Dictionary<ushort, List<ushort>> mutiAxisOldAlarmDic = new Dictionary<ushort, List<ushort>>();
        //警告寄存器地址
        private List<ushort> AllWarnRegisterAddr;
        //警告寄存器（现在改为用户历史报警灵活添加地址，默认为增益切换的8个历史报警寄存器）
        private ushort[] warningAddr = new ushort[] {864, 880, 896, 912, 928, 944, 960, 974 };
        //警告寄存器(用于清除)
        private ushort[] warningAddr2 = new ushort[] { 200, 206, 212, 218, 224, 230, 236, 242 };
        //多轴全局报警寄存器地址
        private ushort[] AllWarnRegisterAddrArray = new ushort[]{2022, 2023, 2024};

        //当前报警视图数据源DataTable
        private DataView currAlarmDv = new DataView();
        //历史报警数据视图
        private DataView hisAlarmDv = new DataView();

        //当前报警个数显示
        private ElementStrBinding currErrorStr = new ElementStrBinding();
        //最近报警个数显示
        private ElementStrBinding hisErrorStr = new ElementStrBinding();
        //历史报警已读个数（接受完毕为0）
        private int hisRowCount = 0;
        //多轴
        private string allWarnStr = "";
        //当前报警列表数组(用于帅选编号List)
        private List<string> currentAlarmArrayList = new List<string>();

        //读取/清除历史报警事件
        public delegate void ReadHisAlarmHandler(bool isReadHistory, UInt16[] registerValue);
        /// <summary>
        /// Raised by the two history buttons: true with warningAddr asks subscribers to read
        /// history, false with a single 2001 asks them to clear it.
        /// </summary>
        public static event ReadHisAlarmHandler ReadHisAlarmHandlerEvent;

        //读写报警信息，true为读，false为写
        public delegate void MutiAxisAlarmReadSwitch(bool isReadAlarm);
        /// <summary>
        /// Raised with true when the page loads and false when it unloads, so subscribers poll
        /// alarms only while the page is shown.
        /// </summary>
        public static event MutiAxisAlarmReadSwitch MutiAxisAlarmReadSwitchEvent;


        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="machineNum"></param>
        public MultiplyAxisAlarmPage(string machineNum)
        {
            // Must run first, because AlarmInfoInit and HisAlarmViewVisiblity set properties on
            // named XAML elements and grids.
            InitializeComponent();
            // The list form is what the current-alarm decoder checks, to tell registers shared by
            // all axes (no station prefix) from per-station ones.
            AllWarnRegisterAddr = AllWarnRegisterAddrArray.ToList();
            this.machineNum = machineNum;
            // The paths must exist before AlarmInfoInit reads sourcePathArray. GetAlarmFilePath
            // also normalizes machineNum, which HisAlarmViewVisiblity then uses to pick its INI
            // section.
            sourcePathArray = GetAlarmFilePath(machineNum);
            AlarmInfoInit();
            // These are static events, so the handlers keep this page reachable until
            // MainWindow_CloseAlarmPageEvent detaches them.
            AlarmDelegateEvent();
            HisAlarmViewVisiblity();

           
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AlarmDelegateEvent()
        {
            //报警浏览
            CommunicationControl.AlarmResaultViewEvent += new CommunicationControl.AlarmResaultView(CommunicationControl_AlarmResaultViewEvent);
            //通信连接成功
            CommunicationControl.ConnectSuccessToPageEvent += new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToArlamEvent);
            //MainWindow语言改变
            MainWindow.ChangeLanguageEvent += new MainWindow.ChangeLaguage(MainWindow_ChangeGeneralAlamLangEvent);
            //关闭此界面
            MainWindow.CloseAlarmPageEvent += new MainWindow.CloseAlarmPage(MainWindow_CloseAlarmPageEvent);
        }

        /// <summary>
        /// 关闭报警界面的回调（关闭时减去事件）
        /// </summary>
        private void MainWindow_CloseAlarmPageEvent()
        {
            // Removing with a freshly built delegate works because delegates with the same target
            // and method compare equal, so exactly this page's handler is removed.
            CommunicationControl.AlarmResaultViewEvent -= new CommunicationControl.AlarmResaultView(CommunicationControl_AlarmResaultViewEvent);
            CommunicationControl.ConnectSuccessToPageEvent -= new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToArlamEvent);
            MainWindow.ChangeLanguageEvent -= new MainWindow.ChangeLaguage(MainWindow_ChangeGeneralAlamLangEvent);
        }

        #region 页面事件

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // A static event with no subscribers is null, and invoking it would throw, hence the
            // check.
            if (MutiAxisAlarmReadSwitchEvent != null)
            {
                // Starts alarm reading while the page is visible.
                MutiAxisAlarmReadSwitchEvent(true);
            }
        }


        /// <summary>
        /// 页面关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

            if (MutiAxisAlarmReadSwitchEvent != null)
            {
                // Stops alarm reading; this pairs with the true sent from Page_Loaded.
                MutiAxisAlarmReadSwitchEvent(false);
            }
        }
        #endregion

        #region 工程文件
        /// <summary>
        /// 连接成功后回调
        /// </summary>
        /// <param name="number"></param>
        private void MainWindow_ConnectSuccessToArlamEvent(string number)
        {
            //切换机床型号
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Clears rows left from the previous connection. Invoke runs this on the UI
                // thread, which owns the grids bound to these views.
                currAlarmDv.Table.Rows.Clear();
                hisAlarmDv.Table.Rows.Clear();
                this.currentAlarmArrayList.Clear();
                // Stations are numbered consecutively from stationAddressMain, e.g. main 1 with 3
                // axes gives 1, 2, 3. Each gets an empty stored list, so its next block always
                // counts as changed and is decoded.
                for (int i = 0; i < MainWindow.AxisCount; i++)
                {
                    //位置1站号+i
                    UInt16 stationAddr = (UInt16)(MainWindow.stationAddressMain + i);
                    this.mutiAxisOldAlarmDic[stationAddr] = new List<ushort>();
                }
                // The XML files and history settings are reloaded only when a different model
                // number arrives; the same model keeps the loaded tables.
                if (number != machineNum)
                {
                    machineNum = number;
                    sourcePathArray = GetAlarmFilePath(machineNum);
                    AlarmInfoInit();
                    HisAlarmViewVisiblity();
                }


                machineNum = number;
            }));
        }

        /// <summary>
        /// 历史报警框显示可见
        /// </summary>
        private void HisAlarmViewVisiblity()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The path is relative to the process working directory, like the alarm XML paths.
                IniFileOperatoin iniHandle = new IniFileOperatoin(Environment.CurrentDirectory + @"\Init\Config\BasicInit.ini");
                List<string> hisAddressList = iniHandle.GetUnKnowStringValueList("HistoryAlarmAddress" + machineNum, "hisAddress");
                // When the section "HistoryAlarmAddress" + machineNum lists hisAddress values, the
                // history box is shown. Those values replace the default history addresses slot by
                // slot, and ReadWarnBtn_Click sends these addresses.
                if (hisAddressList.Count != 0)
                {
                    historyGpBox.Visibility = Visibility.Visible;
                    xx.Height = new GridLength(1, GridUnitType.Star);
                    for (int i = 0; i < warningAddr.Length; i++)
                    {
                        warningAddr[i] = Convert.ToUInt16(hisAddressList[i]);
                    }
                }
                else
                {
                    // No configured addresses means the history group is hidden.
                    historyGpBox.Visibility = Visibility.Collapsed;
                    xx.Height = new GridLength(0);
                }

            }));
        }

        /// <summary>
        /// 语言或机床型号改变时重新加载报警文件
        /// </summary>
        /// <param name="rootPath"></param>
        private void MainWindow_ChangeGeneralAlamLangEvent(string rootPath, string machineModelNum)
        {
            // rootPath is not used. The new file paths come from the model number and from the
            // "ParamInfoPathLang" resource, which is looked up when GetAlarmFilePath runs.
            machineNum = machineModelNum;
            sourcePathArray = GetAlarmFilePath(machineNum);
            AlarmInfoInit();
        }
        /// <summary>
        /// 获取两个报警xml文件文件路径
        /// </summary>
        /// <returns></returns>
        private string[] GetAlarmFilePath(string num)
        {
            // Writing the field here is a side effect the callers depend on, since later steps
            // read machineNum.
            this.machineNum = num;
            if (machineNum == "" || machineNum == null)
            {
                // A null or empty model falls back to "512".
                machineNum = "512";
            }

            // TryFindResource returns null when the key is missing; string.Format then inserts an
            // empty segment.
            string lang = this.TryFindResource("ParamInfoPathLang") as string;
            // Example: model "512" with lang "en" gives \File\_512\en\WarnConfig_512_en.xml under
            // the working directory.
            string ParaConfigFilepath = Environment.CurrentDirectory + string.Format(@"\File\_{0}\{1}\WarnConfig_{2}_{3}.xml", machineNum, lang, machineNum, lang);
            string ParaInfoFilepath = Environment.CurrentDirectory + string.Format(@"\File\_{0}\{1}\WarnInformation_{2}_{3}.xml", machineNum, lang, machineNum, lang);
            // Both files are required. The array order (config at 0, information at 1) is what
            // AlarmInfoInit indexes.
            if (File.Exists(ParaConfigFilepath) && File.Exists(ParaInfoFilepath))
            {
                string[] vs = new string[2] { ParaConfigFilepath, ParaInfoFilepath };
                return vs;
            }

            // An empty array marks failure. AlarmInfoInit checks Length before indexing it.
            return new string[0];
        }

        #endregion


        #region 当前报警浏览
        /// <summary>
        /// 当前报警浏览
        /// </summary>
        /// <param name="registerValue"></param>
        private void CommunicationControl_AlarmResaultViewEvent(UInt16[] registerValue, UInt16 address, ushort stationAddr, ushort hisIndex)
        {
            // Invoke is synchronous, so the communication caller waits until the UI thread has
            // processed this block.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The address selects how the block is read: current alarms (2022), one
                    // history record (2055), or the reply after a history clear (2001).
                    switch (address)
                    {
                        //多轴当前报警
                        case 2022:
                            //报警来自那个轴的寄存器(修改一个一个轴的浏览而不是所有轴)
                            if (this.alarmCodeList.Count != 0 && this.codeInDtIndexDic.Count != 0 && this.alarmDataTable != null && this.alarmDataTable.Rows.Count != 0)
                            {
                                // The indexer throws for a station that was not registered by
                                // AlarmInfoInit or the connect handler, and the catch below then
                                // resets all state.
                                List<ushort> modbusMutiAxisOldAlarm = mutiAxisOldAlarmDic[stationAddr];
                                List<ushort> modbusMutiAxisNewAlarm = registerValue.ToList();

                                //改变了，开始解析
                                bool isChanged = false;
                                // A length mismatch counts as a change; this includes the empty
                                // list left by a reset.
                                if (modbusMutiAxisOldAlarm.Count != registerValue.Length)
                                {
                                    isChanged = true;
                                }
                                else
                                {
                                    for (int j = 0; j < registerValue.Length; j++)
                                    {
                                        if (registerValue[j] != modbusMutiAxisOldAlarm[j])
                                        {
                                            isChanged = true;
                                            break;
                                        }
                                    }
                                }


                                if (isChanged)
                                {
                                    // The new block is stored before decoding, so an identical
                                    // next block from this station skips all parsing.
                                    mutiAxisOldAlarmDic[stationAddr] = modbusMutiAxisNewAlarm;
                                    //获取寄存器地址
                                    int addr = address;
                                    List<string> readAlarmList = new List<string>();
                                    // Register i uses config row alarmCodeList[i], and addr
                                    // follows it as 2022 + i. A block longer than the config row
                                    // count throws at alarmCodeList[i] and ends in the catch.
                                    for (int i = 0; i < registerValue.Length; i++)
                                    {
                                        for (int j = 0; j < 16; j++)
                                        {
                                            ushort hh = registerValue[i];
                                            // Each set bit j is looked up as "bitj". For example,
                                            // value 0x0005 sets bits 0 and 2, so "bit0" and "bit2"
                                            // are looked up in that register's dictionary.
                                            if ((hh & (1 << j)) != 0)
                                            {
                                                //现在获取当前code在Config.xml寄存器字典集里寻找是否存在匹配的bit位
                                                Dictionary<string, string> tempDic = alarmCodeList[i];
                                                string keyStr = "bit" + j.ToString();

                                                //Config.xml警报编码以及Datatable中存在
                                                if (tempDic.ContainsKey(keyStr) && this.codeInDtIndexDic.ContainsKey(tempDic[keyStr]))
                                                {
                                                    string key = tempDic[keyStr];

                                                    //在DataTable查到与Info.xml匹配的code，得到该datatable行，返回拷贝到Datagride
                                                    int index = this.codeInDtIndexDic[key];
                                                    string alaCodeToNums = "";
                                                    // Registers at the shared addresses (2022–2024) give
                                                    // the bare code. Later registers are prefixed with
                                                    // the station, e.g. station 2 and code C give "2#C",
                                                    // so the same code on two axes yields two rows.
                                                    if (!AllWarnRegisterAddr.Contains((ushort)addr))
                                                    {
                                                        alaCodeToNums = stationAddr.ToString() + "#" + this.alarmDataTable.Rows[index][1].ToString();
                                                    }
                                                    else
                                                    {
                                                        alaCodeToNums = this.alarmDataTable.Rows[index][1].ToString();
                                                    }

                                                    // Collects every key this block reports. The
                                                    // RemoveAll below keeps exactly these for this
                                                    // station.
                                                    readAlarmList.Add(alaCodeToNums);
                                                    //防止重复；列表列Num报警编号
                                                    if (!this.currentAlarmArrayList.Contains(alaCodeToNums.ToString()))
                                                    {
                                                        // A key already listed is not added again, so a
                                                        // persisting alarm keeps one row rather than gaining
                                                        // a new one on every change.
                                                        this.currentAlarmArrayList.Add(alaCodeToNums);

                                                        //修改位置为  轴X对报警                                                     
                                                        if (!AllWarnRegisterAddr.Contains((ushort)addr))
                                                        {
                                                            // The axis number is the station minus
                                                            // stationAddressMain plus 1. With main 1 and station
                                                            // 3 the label is the AxisLang text followed by "3".
                                                            this.alarmDataTable.Rows[index][0] = (string)this.FindResource(("AxisLang")) + (stationAddr - MainWindow.stationAddressMain + 1).ToString();
                                                        }
                                                        else
                                                        {
                                                            this.alarmDataTable.Rows[index][0] = (string)this.FindResource(("AllAlarmLang"));
                                                        }
                                                        //伺服报警编号
                                                        this.alarmDataTable.Rows[index]["MyLastColumn"] = alaCodeToNums;

                                                        // currAlarmDv's table is an emptied copy of
                                                        // alarmDataTable's schema, so the ItemArray fits
                                                        // column for column.
                                                        this.currAlarmDv.Table.Rows.Add(this.alarmDataTable.Rows[index].ItemArray);
                                                    }
                                                }
                                            }
                                        }

                                        //赋值寄存器地址
                                        addr++;
                                    }

                                    // This station's entries, and the ones shared by all axes,
                                    // now hold only what the registers just read report.
                                    this.currentAlarmArrayList.RemoveAll(alarmKey => (!alarmKey.Contains("#") || alarmKey.StartsWith(stationAddr + "#")) && !readAlarmList.Contains(alarmKey));
                                    //尝试清除多余报警
                                    for (int i = this.currAlarmDv.Table.Rows.Count - 1; i >= 0; i--)
                                    {
                                        // The loop walks backwards so RemoveAt does not shift rows
                                        // that have not been checked yet.
                                        string alaNumRowStr = this.currAlarmDv.Table.Rows[i]["MyLastColumn"].ToString();
                                        if (!this.currentAlarmArrayList.Contains(alaNumRowStr))
                                        {
                                            this.currAlarmDv.Table.Rows.RemoveAt(i);
                                        }
                                    }

                                    modbusMutiAxisOldAlarm = modbusMutiAxisNewAlarm.ToList();
                                }

                                // The count is refreshed on every block, changed or not.
                                currErrorStr.TextStr = currAlarmDv.Table.Rows.Count.ToString();
                            }
                        break;

                        //分站历史报警
                        case 2055:
                            // Only 16-word records are decoded; any other length is ignored.
                            if (registerValue.Length == 16)
                            {
                                //清空datatable
                                if (hisIndex == 65535)
                                {
                                    // hisIndex 65535 marks the first record of a read. The grid is
                                    // detached, the table emptied and the countdown set to
                                    // warningAddr.Length, e.g. 8 records.
                                    hisAlarmDataGrid.ItemsSource = null;
                                    hisAlarmDv.Table.Clear();
                                    hisRowCount = warningAddr.Length;
                                }
                                // Each record counts down, and the sort below runs when the count
                                // reaches zero, e.g. after the eighth record.
                                hisRowCount--;
                                DataRow row = hisAlarmDv.Table.NewRow();
                                // Word 0 is the record's index, used only for the ordering step
                                // below.
                                row["dataIndex"] = registerValue[0];
                                //警报Code
                                ulong tempVal = registerValue[1];
                                // The code is padded to three digits: 7 gives "AL.007", 42 gives
                                // "AL.042", 123 gives "AL.123".
                                if (tempVal < 10)
                                {
                                    row[0] = "AL.00" + tempVal.ToString();
                                }
                                else if (tempVal < 100)
                                {
                                    row[0] = "AL.0" + tempVal.ToString();
                                }
                                else
                                {
                                    row[0] = "AL." + tempVal.ToString();
                                }
                                //警报时间发生
                                uint tempVal2 = (uint)((registerValue[4] << 16) + registerValue[3]);
                                // Word 4 is the high half and word 3 the low half of a 32-bit
                                // count, scaled by 0.1: word4 = 1 and word3 = 10 give 65546, shown
                                // as "6554.6".
                                row[1] = (tempVal2 * 0.1).ToString();
                                //速度与实际速度
                                uint tempVal3 = (uint)((registerValue[6] << 16) + registerValue[5]);
                                // Words 6 (high) and 5 (low) are combined the same way but shown
                                // unscaled.
                                row[2] = tempVal3.ToString();
                                //反馈功率
                                row[3] = registerValue[7].ToString();
                                //指令速度
                                row[4] = registerValue[8].ToString();
                                //指令脉冲
                                row[5] = registerValue[9].ToString();
                                //偏移脉冲
                                row[6] = registerValue[10].ToString();

                                //UVW警报
                                string tempVal4 = Convert.ToString((int)(registerValue[13] >> 13), 2);
                                // Bits 13–15 of word 13 are padded to three binary digits. With
                                // word 13 = 0xA305 they give 5, i.e. "101"; a value of 1 would
                                // give "1", padded to "001".
                                if (tempVal4.Length < 2)
                                {
                                    tempVal4 = "00" + tempVal4;
                                }
                                else if (tempVal4.Length < 3)
                                {
                                    tempVal4 = "0" + tempVal4;
                                }
                                row[7] = tempVal4;
                                //DO警报
                                string tempVal5 = Convert.ToString((int)((registerValue[13] >> 8) & 31), 2);
                                // Bits 8–12 are padded to five digits: 0xA305 gives 3, i.e. "11",
                                // padded to "00011".
                                if (tempVal5.Length < 5)
                                {
                                    int tempIndex = 0;
                                    while (tempVal5.Length < 5)
                                    {
                                        tempVal5 = "0" + tempVal5;
                                        tempIndex++;
                                    }
                                }
                                row[8] = tempVal5;
                                //DI警报
                                string tempVal6 = Convert.ToString(registerValue[13] & 255, 2);
                                // Bits 0–7 are padded to eight digits: 0xA305 gives 5, i.e. "101",
                                // padded to "00000101".
                                if (tempVal6.Length < 8)
                                {
                                    int tempIndex = 0;
                                    while (tempVal6.Length < 8)
                                    {
                                        tempVal6 = "0" + tempVal6;
                                        tempIndex++;
                                    }
                                }
                                row[9] = tempVal6;

                                this.hisAlarmDv.Table.Rows.Add(row);
                                // Ordering runs once, after the last record of the read has
                                // arrived.
                                if (hisRowCount == 0)
                                {
                                    //读取完毕排序
                                    int rowCount = this.hisAlarmDv.Table.Rows.Count;
                                    // A copy is needed because the live table is cleared and
                                    // refilled from it.
                                    DataTable tempTable = hisAlarmDv.Table.Copy();
                                    hisAlarmDv.Table.Clear();
                                    int num = 1;
                                    // For each i from 0 upward, the first row whose dataIndex
                                    // equals i is appended and numbered from 1. Indices 2, 0, 1
                                    // come back in order 0, 1, 2, numbered 1, 2, 3. A row whose
                                    // index is not below the row count, or repeats an earlier one,
                                    // is not copied back.
                                    for (int i = 0; i < rowCount; i++)
                                    {
                                        for (int j = 0; j < rowCount; j++)
                                        {
                                            // The unboxing cast to ushort matches the column type
                                            // set in AlarmInfoInit.
                                            if ((ushort)tempTable.Rows[j]["dataIndex"] == i)
                                            {
                                                tempTable.Rows[j]["DataNumColumn"] = num;
                                                hisAlarmDv.Table.Rows.Add(tempTable.Rows[j].ItemArray);
                                                num++;
                                                break;
                                            }
                                        }
                                    }
                                    // The grid is reattached only after ordering; it was detached
                                    // at the first record.
                                    hisAlarmDataGrid.ItemsSource = hisAlarmDv;
                                    hisErrorStr.TextStr = hisAlarmDv.Table.Rows.Count.ToString();
                                }
                            }
                            break;
                        //分站清除历史报警后，刷新历史报警个数
                        case 2001:
                            // Shows the row count of the history table as it stands after the
                            // clear request.
                            hisErrorStr.TextStr = hisAlarmDv.Table.Rows.Count.ToString();
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception empties the current alarm table; the history table is left as
                    // it is. The alarm keys and every station's stored registers go with it, so
                    // the next block from each station is parsed and its alarms are added again.
                    currAlarmDv.Table.Clear();
                    this.currentAlarmArrayList.Clear();
                    foreach (ushort station in mutiAxisOldAlarmDic.Keys.ToList())
                    {
                        this.mutiAxisOldAlarmDic[station] = new List<ushort>();
                    }
                }
            }));

        }

     

        #endregion

        /// <summary>
        /// 当前报警操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void currAlarmDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {

        }

        #region 加载解析报警文件        

        /// <summary>
        /// 报警信息初始化
        /// </summary>
        private void AlarmInfoInit()
        {
            // Set true only at the very end of a full load. Any missing file, wrong column count
            // or exception leaves it false and triggers the warning below.
            bool isSlccessed = false;
            try
            {
                //清空
                currentAlarmArrayList.Clear();
                // Counters are reset and rebound here, so both counts show 0 even when the load
                // fails.
                currErrorStr.TextStr = "0";
                hisErrorStr.TextStr = "0";
                this.curraAlamNumTb.DataContext = currErrorStr;
                this.hisAlamNumTb.DataContext = hisErrorStr;
                //xml操作
                XmlOperation xmloperation = new XmlOperation();
                // Length is checked first, so the empty array from GetAlarmFilePath is never
                // indexed.
                if (sourcePathArray.Length != 0 && File.Exists(sourcePathArray[0]) && File.Exists(sourcePathArray[1]))
                {
                    //先加载配置文件Config.xml，读取寄存器地址对应位置的code
                    List<Dictionary<string, string>> codeList = new List<Dictionary<string, string>>();
                    DataSet dsConfig = xmloperation.XmlReadToDataSet(sourcePathArray[0]);
                    /*
                     *  <Root1>c6_2022</Root1>
                        <Code>ALB011</Code>
                        <bit0>B0.01</bit0>
                        <bit1>B0.02</bit1>
                     */
                    if (dsConfig.Tables.Count != 0 && dsConfig.Tables[0].Columns.Count == 16)
                    {
                        // Only a 16-column config table is used. Otherwise codeList stays empty
                        // and the load fails at the next check.
                        DataTable tab = dsConfig.Tables[0];
                        for (int i = 0; i < tab.Rows.Count; i++)
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            //记录报警寄存器的每个bit对应的报警code
                            for (int j = 0; j < tab.Columns.Count; j++)
                            {
                                // Each config row becomes a map from column name to cell text. The
                                // row's position is the register offset within a current-alarm
                                // block.
                                if (!dic.ContainsKey(tab.Columns[j].ColumnName))
                                {
                                    dic.Add(tab.Columns[j].ColumnName, tab.Rows[i][j].ToString());
                                }
                            }
                            //i就是位置
                            codeList.Add(dic);
                        }
                    }


                    //再加载报警文件Information.xml（解析出编码对应的报警内容）
                    DataSet ds = new DataSet();
                    ds = xmloperation.XmlReadToDataSet(sourcePathArray[1]);
                    
                        // Both parsed tables must have content before any page state is replaced.
                        if (codeList.Count != 0 && ds.Tables.Count != 0 && ds.Tables[0].Columns.Count != 0)
                        {
                            DataTable tempDt = ds.Tables[0].Copy();
                            //重新修改列名
                            tempDt.Columns[0].ColumnName = "NumberColumn";
                            // Original columns 0, 1 and 4 are renamed. After AlarmResNumer is
                            // inserted at position 0 they sit at 1, 2 and 5, which are the indexes
                            // the decoder and DetailsText_Loaded read.
                            tempDt.Columns[1].ColumnName = "WarnNameColumn";
                            tempDt.Columns[4].ColumnName = "MonSolveColumn";
                            //增加列
                            tempDt.Columns.Add("AlarmResNumer", typeof(string)).SetOrdinal(0);

                            // Every column except 0 (axis label) and 1 (code) is made read-only.
                            // MyLastColumn is added after this loop, so it stays writable for the
                            // decoder.
                            for (int i = 0; i < tempDt.Columns.Count; i++)
                            {
                                if (i != 0 && i != 1)
                                {
                                    tempDt.Columns[i].ReadOnly = true;
                                }
                            }
                            //这个是构造的列
                            tempDt.Columns.Add("MyLastColumn", typeof(string));

                            // alarmDataTable keeps all rows as the lookup. Emptying tempDt and
                            // copying it gives currAlarmDv a table with the same columns and no
                            // rows.
                            alarmDataTable = tempDt.Copy();
                            tempDt.Clear();
                            currAlarmDv.Table = tempDt.Copy();


                            currAlarmDataGrid.ItemsSource = currAlarmDv;

                            int axisCount = MainWindow.AxisCount;

                            //清空上次的分站读取记录
                            mutiAxisOldAlarmDic.Clear();
                            allWarnStr = "";
                            // Each axis gets a label appended to allWarnStr and an empty stored
                            // register list keyed by stationAddressMain + i.
                            for (int i = 0; i < axisCount; i++)
                            {

                                //拼接名称
                                allWarnStr += (string)this.FindResource("AxisLang") + (i + 1).ToString();
                                if (i == axisCount - 1)
                                {
                                    allWarnStr += ",";
                                }

                                List<ushort> modbusMutiAxisOldAlarm = new List<ushort>();
                                //多轴报警初始值空
                                ushort stationAddr = MainWindow.stationAddressMain;
                                this.mutiAxisOldAlarmDic.Add((ushort)(stationAddr + i), modbusMutiAxisOldAlarm);
                            }
                            //创建新的表存储警报读取的历史数据                             
                            DataTable newHisTable = new DataTable();
                            newHisTable.Columns.Add("AlarmCodeColumn");
                            newHisTable.Columns.Add("AlarmTimeColumn");
                            newHisTable.Columns.Add("SpeedCodeColumn");
                            newHisTable.Columns.Add("TorqueColumn");
                            newHisTable.Columns.Add("InputPulseColumn");
                            newHisTable.Columns.Add("PosDeviationColumn");
                            newHisTable.Columns.Add("MechanicalAngelColumn");
                            newHisTable.Columns.Add("UVWAlarmColumn");
                            newHisTable.Columns.Add("DOAlarmColumn");
                            newHisTable.Columns.Add("DIAlarmColumn");
                            newHisTable.Columns.Add("dataIndex", typeof(ushort));
                            newHisTable.Columns.Add("DataNumColumn", typeof(ushort));
                            // The history columns are filled by position in the 2055 decoder.
                            // dataIndex and DataNumColumn are typed ushort, which the ordering
                            // step relies on.
                            hisAlarmDv = newHisTable.DefaultView;
                            hisAlarmDataGrid.ItemsSource = hisAlarmDv;

                            //用于查询出的code列表和信息                        
                            alarmCodeList.Clear();
                            // The bit map is replaced only after both files have parsed, so a
                            // failed load before this point leaves the previous map in place.
                            alarmCodeList.AddRange(codeList);

                            //记录配置栏和信息栏的报警code的index
                            codeInDtIndexDic.Clear();
                            // Keys are alarm codes from column 1. Dictionary.Add throws on a
                            // repeated code, the catch swallows the exception, and the load counts
                            // as failed.
                            for (int i = 0; i < alarmDataTable.Rows.Count; i++)
                            {
                                codeInDtIndexDic.Add(alarmDataTable.Rows[i][1].ToString(), i);
                            }
                            isSlccessed = true;
                        }

                }
            }
            catch (Exception e)
            { }
            // On failure both views point at empty tables and a warning window opens with the
            // "FileErrorWarnLang" resource.
            if (!isSlccessed)
            {
                currAlarmDv = new System.Data.DataTable().DefaultView;
                hisAlarmDv = new System.Data.DataTable().DefaultView;
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("FileErrorWarnLang");
            }
        }        
        #endregion

        #region 报警信息显示提示
        /// <summary>
        /// 当前报警帮助按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DetailsText_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads whichever current-alarm row is selected; with no selection the text is left
            // unchanged.
            DataRowView rowView = this.currAlarmDataGrid.SelectedValue as DataRowView;
            if (rowView != null)
            {
                // Labels for columns 3 and 4 come from alarmDataTable's column names, which
                // currAlarmDv's table shares. Column 5 was renamed, so a resource string labels it
                // instead.
                string alarmDetailsStr = this.alarmDataTable.Columns[3].ColumnName + "：" + rowView[3].ToString() + "\n";
                string maybeReqsonStr = this.alarmDataTable.Columns[4].ColumnName + "：" + rowView[4].ToString() + "\n";
                string monitorToSolve = (string)this.FindResource("MonSolveLang") + "：" + rowView[5].ToString();
                ((TextBlock)sender).Text = alarmDetailsStr + maybeReqsonStr + monitorToSolve;
            }
        }
        #endregion

        /// <summary>
        /// 清除历史报警按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearBtn_Click(object sender, RoutedEventArgs e)
        {
            // History commands are sent only while MainWindow reports a connection to all
            // stations.
            if (MainWindow.OnConnectionToAll)
            {
                //清除历史报警地址
                ushort[] setData1 = new UInt16[1] { 2001 };
                // False with {2001} requests the clear. The 2001 case in the alarm callback then
                // refreshes the count.
                ReadHisAlarmHandlerEvent(false, setData1);
            }
        }

        /// <summary>
        /// 读取历史报警按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadWarnBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindow.OnConnectionToAll)
            {
                // True with warningAddr requests a read. These are the default addresses or the
                // ones loaded from the INI section by HisAlarmViewVisiblity.
                ReadHisAlarmHandlerEvent(true, warningAddr);
            }
        }
    }
}
