using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Media;
using ZENRETIXWindow.Controls;
using GalriTec.InitConfiguration.FileHandle;
using GalriTec.Communication;
using GalriTec.View.DockPage;
using System.Windows.Controls;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// QuickMonitorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuickMonitorWindow : BlueWindow
    {

        /// <summary>标记快速监控窗口是否打开</summary>
        public static bool isQuickMonitorOpen = false;

        /// <summary>
        /// 读取快捷监控数据事件委托
        /// </summary>
        /// <param name="quickRowList"></param>
        public delegate void ReadAllQuickValue(List<ushort[]> quickRowList);
        /// <summary>
        /// Each array passed to subscribers is {address, read mode}. Mode 1 reads a single value
        /// and mode 2 a combined value. It is raised only by QuickMonitorToQueue.
        /// </summary>
        public static event ReadAllQuickValue readAllQuickValueEvent;

        /// <summary>
        /// 快捷监控同步系统监控委托
        /// </summary>
        public delegate void QuickMonitorToSystemMonitor();
        /// <summary>
        /// Raised when this window closes, after its own handlers have been removed.
        /// </summary>
        public static event QuickMonitorToSystemMonitor quickMonitorToSystemMonitorEvent;
        #region 定义变量
        /// <summary>
        /// Backs the text and colour of MonStatusTb. It is red "not monitoring" until a matching
        /// result arrives, and green while results are being shown.
        /// </summary>
        private ControlShowBinding describleBinding = new ControlShowBinding();

        /// <summary>
        /// Has no table until QuickMonitorToDt succeeds and replaces it with the view of the loaded
        /// table.
        /// </summary>
        private System.Data.DataView QuickMonitorDv = new System.Data.DataView();

        /// <summary>快捷监控地址队列</summary>
        public static List<UInt16> QuickAddressList = new List<UInt16>();
        /// <summary>数据源文件路径</summary>
        private string sourcePath;

        /// <summary>20地址数据行</summary>
        private object[] d20DataRow;

        /// <summary>21地址数据行</summary>
        private object[] d21DataRow;

        /// <summary>控制22地址的读取</summary>
        private UInt16 p29Value;

        #endregion

        /// <summary>
        /// 快捷监控菜单打开界面
        /// </summary>
        /// <param name="path">数据源文件路径</param>
        public QuickMonitorWindow(string path, List<DataRow> dataRow)
        {
            InitializeComponent();
            // QuickAddressList is static and shared by every instance. Entry i is meant to hold
            // the hex address in column 4 of table row i, and deletion, result routing and the
            // send check all index by that. It is cleared first because QuickMonitorToDt toggles
            // addresses in it, so a leftover entry would be removed instead of added.
            QuickAddressList.Clear();
            sourcePath = path;
            MonStatusTb.DataContext = describleBinding;
            // Start in the red "not monitoring" state.
            describleBinding.TextStr = this.TryFindResource("NoMonitorLang") as string;
            describleBinding.BrushValue = Brushes.Red;
            // Loads the file before the window is shown. On failure a warning opens and
            // QuickMonitorDv keeps no table.
            QuickMonitorToDt(dataRow);
        }

        /// <summary>
        /// 界面加载完成后的操作
        /// </summary>
        private void SerialportWindow_ContentRendered(object sender, EventArgs e)
        {
            // Order: queue the reads, attach the handlers, then set the open flag last.
            QuickMonitorToQueue();
            QuickMonitorDelegateEvent();
            isQuickMonitorOpen = true;
        }

        /// <summary>
        /// 快速监控界面相关事件
        /// </summary>
        private void QuickMonitorDelegateEvent()
        {
            // All of these events are static, so they keep this window referenced until the
            // matching removals in SerialportWindow_Closing run. Any handler added here needs a
            // removal there.
            MainWindow.addQuickMonitorItemEvent += new MainWindow.AddQuickMonitorItem(MainWindow_addQuickMonitorItemEvent);

            CommunicationControl.ConnectFailedToViewEvent += new CommunicationControl.ConnectFailedToView(CommunicationControl_ConnectFailedToQuickMonitorEvent);
            CommunicationControl.QuickMonResaultViewEvent += new CommunicationControl.QuickMonResaultView(CommunicationControl_QuickMonResaultViewEvent);
            CommunicationControl.ConnectSuccessToPageEvent += new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToQuickMonitorEvent);
            CommunicationControl.StopQuickMonitorEvent += new CommunicationControl.StopQuickMonitor(CommunicationControl_StopQuickMonitorEvent);
            OscilloscopePage.closeCustomMonitorPageEvent += new OscilloscopePage.CloseCustomMonitorPage(MainWindow_closeCustomMonitorPageEvent);
        }

        /// <summary>
        /// Follows the oscilloscope page: when it closes its custom monitor page, this window
        /// closes too.
        /// </summary>
        private void MainWindow_closeCustomMonitorPageEvent()
        {
            this.Close();
        }

        /// <summary>
        /// 快捷按钮点击事件
        /// </summary>
        private void StartMonitorBtn_Click(object sender, RoutedEventArgs e)
        {
            QuickMonitorToQueue();
        }

        /// <summary>
        /// 快速监控界面连接成功后的操作
        /// </summary>
        private void MainWindow_ConnectSuccessToQuickMonitorEvent(string machineNum)
        {
            QuickMonitorToQueue();
        }

        /// <summary>
        /// 快速监控界面通讯掉线处理
        /// </summary>
        private void CommunicationControl_ConnectFailedToQuickMonitorEvent(bool isCloseBtn, bool isMainFailed)
        {
            // Connection events may arrive off the UI thread, so the status update is queued to
            // the dispatcher without waiting.
            Action act = delegate ()
            {
                describleBinding.TextStr = this.TryFindResource("NoMonitorLang") as string;
                describleBinding.BrushValue = Brushes.Red;
            };
            this.Dispatcher.BeginInvoke(act);
        }

        /// <summary>
        /// A stopped monitor shows the same red "not monitoring" status as a dropped connection.
        /// </summary>
        private void CommunicationControl_StopQuickMonitorEvent()
        {
            Action act = delegate ()
            {
                describleBinding.TextStr = this.TryFindResource("NoMonitorLang") as string;
                describleBinding.BrushValue = Brushes.Red;
            };
            this.Dispatcher.BeginInvoke(act);
        }

        /// <summary>
        /// 界面关闭相关操作
        /// </summary>
        private void SerialportWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Exceptions are swallowed so closing is never blocked. Removing with a new delegate
            // works because delegates with the same target and method compare equal.
            try
            {
                this.Owner = null;
                // Clearing the static list and the flag lets the next window start empty.
                QuickAddressList.Clear();
                isQuickMonitorOpen = false;
                OscilloscopePage.closeCustomMonitorPageEvent -= MainWindow_closeCustomMonitorPageEvent;
                MainWindow.addQuickMonitorItemEvent -= new MainWindow.AddQuickMonitorItem(MainWindow_addQuickMonitorItemEvent);
                CommunicationControl.ConnectFailedToViewEvent -= new CommunicationControl.ConnectFailedToView(CommunicationControl_ConnectFailedToQuickMonitorEvent);
                CommunicationControl.QuickMonResaultViewEvent -= new CommunicationControl.QuickMonResaultView(CommunicationControl_QuickMonResaultViewEvent);
                CommunicationControl.ConnectSuccessToPageEvent -= new CommunicationControl.ConnectSuccessToPage(MainWindow_ConnectSuccessToQuickMonitorEvent);
                CommunicationControl.StopQuickMonitorEvent -= new CommunicationControl.StopQuickMonitor(CommunicationControl_StopQuickMonitorEvent);

                // Raised last, so subscribers see QuickAddressList empty and isQuickMonitorOpen
                // false.
                if (quickMonitorToSystemMonitorEvent != null)
                {
                    quickMonitorToSystemMonitorEvent();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 快速监控地址转换队列
        /// </summary>
        private void QuickMonitorToQueue()
        {
            // Builds the read request from the table rows. Column 4 is parsed as hex, and a column
            // 8 value of exactly "true" (case-sensitive) selects mode 2. A bad address throws, and
            // then nothing is sent.
            try
            {
                List<UInt16[]> writeQuickAddressList = new List<UInt16[]>();
                foreach (System.Data.DataRowView qmdr in QuickMonitorDv)//将快速监控表中的地址添加到快捷读取队列
                {
                    UInt16[] trreAddressP = new UInt16[2];
                    trreAddressP[0] = Convert.ToUInt16(qmdr[4].ToString(), 16);
                    if (qmdr[8].ToString() == "true")
                    {
                        trreAddressP[1] = 2;//重组读取
                    }
                    else
                    {
                        trreAddressP[1] = 1;//单值读取
                    }
                    writeQuickAddressList.Add(trreAddressP);

                    // Results for 0x84D and 0x84E are routed by the 0x1d reply, so 0x1d is read as
                    // well. One entry is added per such row, so watching both adds it twice.
                    if (trreAddressP[0] == 0x84D || trreAddressP[0] == 0x84E)//若监控有20或21地址，增加一个DO29地址给读取队列
                    {
                        UInt16[] tpHigh = new UInt16[2] { 0x1d, 0x0001 };
                        writeQuickAddressList.Add(tpHigh);
                    }
                }

                // While 0x1d reads 0, a reply for one address of this pair is written to the
                // other's row. So when only one is watched, its partner is read too.
                if (QuickAddressList.Contains(0x84D) && !QuickAddressList.Contains(0x84E))//若监控值存在20，则读取队列加入21
                {
                    UInt16[] twoOneP = new UInt16[2] { 0x84E, 0x0001 };
                    writeQuickAddressList.Add(twoOneP);
                }
                else if (!QuickAddressList.Contains(0x84D) && QuickAddressList.Contains(0x84E))
                {
                    UInt16[] twoZeroP = new UInt16[2] { 0x84D, 0x0001 };
                    writeQuickAddressList.Add(twoZeroP);
                }

                // Nothing is sent when the list is empty, or when QuickAddressList and the table
                // have different counts. The count check does not verify the order.
                if (writeQuickAddressList.Count != 0 && QuickAddressList.Count == QuickMonitorDv.Table.Rows.Count)
                {
                    readAllQuickValueEvent(writeQuickAddressList);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 快捷监控接受返回值之监控数据更新
        /// </summary>
        private void CommunicationControl_QuickMonResaultViewEvent(UInt16[] CurrentValue, UInt16 address)
        {
            // Invoke blocks the caller until the UI thread has applied the result.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Any 0x1d value other than 0 is treated as 1.
                    if (address == 0x1d)//读回驱器数值大小端切换判断
                    {
                        if (CurrentValue[0] == 0)//小端--关闭
                        {
                            p29Value = 0;
                        }
                        else if (CurrentValue[0] == 1)//大端--启用
                        {
                            p29Value = 1;
                        }
                        else
                        {
                            p29Value = 1;
                        }
                    }
                    else
                    {
                        // By operator precedence, replies for 0x84D and 0x84E are always handled,
                        // even when unwatched. Any other address must be in QuickAddressList and
                        // match column 4 of the row at the same index.
                        if (QuickAddressList.Contains(address) && (address == Convert.ToUInt16(QuickMonitorDv.Table.Rows[QuickAddressList.IndexOf(address)][4].ToString(), 16)) || (address == 0x84E) || (address == 0x84D))
                        {
                            describleBinding.TextStr = this.TryFindResource("MonitoringLang") as string;
                            describleBinding.BrushValue = Brushes.Green;

                            int index = 0;
                            string unit = "";
                            bool? returnValueTypeJudge = null;
                            // Unit and sign for the pair come from the rows kept from the source
                            // file, since those addresses may not be in the table.
                            if (address == 0x84D) { unit = d20DataRow[7].ToString(); returnValueTypeJudge = StringToBoolJudge(d20DataRow[6].ToString()); }
                            else if (address == 0x84E) { unit = d21DataRow[7].ToString(); returnValueTypeJudge = StringToBoolJudge(d21DataRow[6].ToString()); }
                            else { index = QuickAddressList.IndexOf(address); unit = QuickMonitorDv.Table.Rows[index][7].ToString(); returnValueTypeJudge = StringToBoolJudge(QuickMonitorDv.Table.Rows[index][6].ToString()); }
                            // A column 6 value without "true" or "false" counts as signed.
                            if (returnValueTypeJudge == null) { returnValueTypeJudge = true; }
                            Boolean returnValueType = (Boolean)returnValueTypeJudge;

                            // Example: the single word 0xFFFF gives -1 signed and 65535 unsigned.
                            // Two words are read high word first: {0xFFFF, 0xFFFE} gives -2 signed
                            // and 4294967294 unsigned. Any other length leaves 0.
                            Int64 value = 0;
                            if (CurrentValue.Length == 1)
                            {
                                if (returnValueType)
                                {
                                    value = (Int16)CurrentValue[0];
                                }
                                else
                                {
                                    value = CurrentValue[0];
                                }
                            }
                            else if (CurrentValue.Length == 2)
                            {
                                if (returnValueType)
                                {
                                    value = (CurrentValue[0] << 16) + CurrentValue[1];
                                }
                                else
                                {
                                    value = (UInt32)((CurrentValue[0] << 16) + CurrentValue[1]);
                                }
                            }

                            // With p29Value 1, each value goes to its own row. With 0, a 0x84D
                            // value goes to the 0x84E row and the reverse. A target not in the
                            // list is skipped.
                            if (address == 0x84D)//更改20或21地址值
                            {
                                if (p29Value == 1)
                                {
                                    if (QuickAddressList.Contains(address))
                                    {
                                        index = QuickAddressList.IndexOf(address);
                                        QuickMonitorDv.Table.Rows[index][1] = value.ToString();
                                    }
                                }
                                else
                                {
                                    if (QuickAddressList.Contains(0x84E))
                                    {
                                        QuickMonitorDv.Table.Rows[QuickAddressList.IndexOf(0x84E)][1] = value.ToString();
                                    }
                                }
                            }
                            else if (address == 0x84E)
                            {
                                if (p29Value == 1)
                                {
                                    if (QuickAddressList.Contains(address))
                                    {
                                        index = QuickAddressList.IndexOf(address);
                                        QuickMonitorDv.Table.Rows[index][1] = value.ToString();
                                    }
                                }
                                else
                                {
                                    if (QuickAddressList.Contains(0x84D))
                                    {
                                        QuickMonitorDv.Table.Rows[QuickAddressList.IndexOf(0x84D)][1] = value.ToString();
                                    }
                                }
                            }
                            else if (address == 0x849)
                            {
                                // Bits 0-7 are DI1-DI8, and a set bit shows OFF. Example: 0x01
                                // gives DI1:OFF and DI2-DI8 ON, split into two lines after DI4.
                                string diStr = "";
                                for (int count = 0; count <= 7; count++)
                                {
                                    if ((value & (1 << count)) == (1 << count))
                                    {
                                        diStr += $"DI{count + 1}:{"OFF"}  ";
                                    }
                                    else
                                    {
                                        diStr += $"DI{count + 1}:{"ON"}  ";
                                    }
                                    if (count == 3) { diStr += "\n"; }
                                }
                                QuickMonitorDv.Table.Rows[index][1] = diStr;
                            }
                            else if (address == 0x84A)
                            {
                                // Bits 8-12 are DO1-DO5, and a set bit shows ON. Example: 0x0100
                                // gives DO1:ON and the rest OFF, with a line break after DO3.
                                string doStr = "";
                                for (int count = 8; count <= 12; count++)
                                {
                                    if ((value & (1 << count)) == (1 << count))
                                    {
                                        doStr += $"DO{count - 7}:{"ON"}  ";
                                    }
                                    else
                                    {
                                        doStr += $"DO{count - 7}:{"OFF"}  ";
                                    }
                                    if (count == 10) { doStr += "\n"; }
                                }
                                QuickMonitorDv.Table.Rows[index][1] = doStr;
                            }
                            else if (address == 0x84C)
                            {
                                // Bit 15 is shown under U, bit 14 under V and bit 13 under W.
                                // Example: 0xA000 shows U 1, V 0, W 1.
                                string[] blcokStr = new string[3];
                                for (int count = 15; count >= 13; count--)
                                {
                                    if ((value & (1 << count)) == (1 << count))
                                    {
                                        blcokStr[count - 13] = "1";
                                    }
                                    else
                                    {
                                        blcokStr[count - 13] = "0";
                                    }
                                }
                                string uvw = "U   V   W" + "\n" +
                                        $"{ blcokStr[2]}" + "    " + $"{ blcokStr[1]}" + "    " + $"{blcokStr[0]}";
                                QuickMonitorDv.Table.Rows[index][1] = uvw;
                            }
                            else if (!string.IsNullOrWhiteSpace(unit))
                            {
                                if (unit == "0")
                                { QuickMonitorDv.Table.Rows[index][1] = value.ToString(); }
                                else
                                {
                                    Double doub = Convert.ToDouble(unit);
                                    decimal valueTanslateTemp = value;
                                    if (value != 0) { valueTanslateTemp = valueTanslateTemp / (decimal)Math.Pow(10, doub); }
                                    QuickMonitorDv.Table.Rows[index][1] = valueTanslateTemp.ToString($"F{Convert.ToInt16(doub)}");
                                }
                            }
                        }
                        else
                        {
                            // The reply did not match its row, so the list is rebuilt from the
                            // table to realign the indices. This reply is dropped.
                            QuickAddressList.Clear();
                            for (int i = 0; i < QuickMonitorDv.Table.Rows.Count; i++)
                            {
                                UInt16 tempAdd = Convert.ToUInt16(QuickMonitorDv.Table.Rows[i][4].ToString(), 16);
                                QuickAddressList.Add(tempAdd);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any decoding failure returns to the red status and realigns the list with
                    // the table.
                    describleBinding.TextStr = this.TryFindResource("NoMonitorLang") as string;
                    describleBinding.BrushValue = Brushes.Red;
                    QuickAddressList.Clear();
                    for (int i = 0; i < QuickMonitorDv.Table.Rows.Count; i++)
                    {
                        UInt16 tempAdd = Convert.ToUInt16(QuickMonitorDv.Table.Rows[i][4].ToString(), 16);
                        QuickAddressList.Add(tempAdd);
                    }
                    MonStatusTb.Foreground = Brushes.Firebrick;
                }
            }));
        }

        /// <summary>
        /// 主界面添加数据到快速监控
        /// </summary>
        private void MainWindow_addQuickMonitorItemEvent(List<System.Data.DataRow> addDataRowS)
        {
            // An address already in the list is skipped. Rows are added by ItemArray, so their
            // column order must match the table.
            if (QuickMonitorDv.Table == null) { return; }
            foreach (System.Data.DataRow dr in addDataRowS)
            {
                UInt16 addressAdd = Convert.ToUInt16(dr[4].ToString(), 16);
                if (!QuickAddressList.Contains(addressAdd))
                {
                    QuickMonitorDv.Table.Rows.Add(dr.ItemArray);
                }
            }

            // Rebuild so list entry i again matches row i.
            QuickAddressList.Clear();
            for (int i = 0; i < QuickMonitorDv.Table.Rows.Count; i++)
            {
                UInt16 tempAdd = Convert.ToUInt16(QuickMonitorDv.Table.Rows[i][4].ToString(), 16);
                QuickAddressList.Add(tempAdd);
            }
            QuickMonitorToQueue();
        }

        /// <summary>
        /// 单独快捷监控数据转换为表格，进行快捷监控队列
        /// </summary>
        /// <param name="dataRow">降幅表格数据</param>
        private void QuickMonitorToDt(List<System.Data.DataRow> dataRow)
        {
            // Reads sourcePath and keeps only rows whose addresses appear in dataRow. Any failure,
            // including a missing file, ends in the file-error warning.
            bool isOpenXML = false;
            try
            {
                if (System.IO.File.Exists(sourcePath))
                {
                    XmlOperation xmlOperation = new XmlOperation();
                    string[] headerStrList = { "NumberColumn", "MonValueColumn", "MonNameColumn", "UintColumn", "AddressColumn" };
                    DataSet ds = xmlOperation.XmlReadToDataSet(sourcePath);
                    if (ds != null && ds.Tables.Count != 0 && ds.Tables.Count != 0 && ds.Tables[0].Columns.Count != 0)
                    {

                        // Columns are renamed by position to the DataGrid binding names, so files
                        // saved with localized headers load in any language. The table needs at
                        // least five columns.
                        DataTable tempDV = ds.Tables[0].Copy();
                        for (int i = 0; i < headerStrList.Length; i++)
                        {
                            tempDV.Columns[i].ColumnName = headerStrList[i];
                        }

                        // This is a toggle: an address given an even number of times in dataRow
                        // ends up not watched.
                        for (int i = 0; i < dataRow.Count; i++)
                        {
                            UInt16 address = Convert.ToUInt16(dataRow[i].ItemArray[4].ToString(), 16);
                            if (!QuickAddressList.Contains(address))
                            {
                                QuickAddressList.Add(address);
                            }
                            else
                            {
                                QuickAddressList.Remove(address);
                            }
                        }

                        // Walk backward so RemoveAt does not shift rows not yet visited. The 0x84D
                        // and 0x84E rows are captured before filtering, and when there are
                        // duplicates the topmost in the file wins.
                        for (int i = tempDV.Rows.Count - 1; i > -1; i--)
                        {
                            if (tempDV.Rows[i][4].ToString() != "")
                            {
                                UInt16 address = Convert.ToUInt16(tempDV.Rows[i][4].ToString(), 16);
                                if (address == 0x84D)
                                {
                                    d20DataRow = tempDV.Rows[i].ItemArray;
                                }
                                if (address == 0x84E)
                                {
                                    d21DataRow = tempDV.Rows[i].ItemArray;
                                }

                                if (QuickAddressList.Contains(address))
                                {
                                    // Only one trailing newline is trimmed from the number column.
                                    string str = tempDV.Rows[i][0].ToString();
                                    if (str != "" && str[str.Length - 1] == '\n')
                                    {
                                        tempDV.Rows[i][0] = (object)str.Remove(str.Length - 1, 1);
                                    }
                                }
                                else
                                {
                                    tempDV.Rows.RemoveAt(i);
                                }
                            }
                            else
                            {
                                tempDV.Rows.RemoveAt(i);
                            }
                        }

                        // Rows keep file order while QuickAddressList follows dataRow order. The
                        // result handler rebuilds the list when the two disagree.
                        QuickMonitorDv = tempDV.DefaultView;
                        QuickMonitorDataGrid.ItemsSource = QuickMonitorDv;
                        isOpenXML = true;
                    }

                }
            }
            catch (Exception)
            {
            }
            if (!isOpenXML)
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("FileErrorWarnLang");
            }
        }

        /// <summary>
        /// 快捷监控表格-行选中改变时事件
        /// </summary>
        private void QuickMonitorDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView row = QuickMonitorDataGrid.SelectedValue as DataRowView;
            if (row != null)
            {
                // The detail text uses columns 0, 2, 3, 4 and 5. The final trim only applies when
                // column 5 ends in a newline.
                string inputP = row[0].ToString() + "：" + row[2].ToString() + "\n";
                string unit = (string)this.FindResource("UintLang") + ":" + row[3].ToString() + "\n";
                string address = (string)this.FindResource("MonitorAddressLang") + ":" + row[4].ToString() + "\n";
                string reminderLang = (string)this.FindResource("ReminderTitleLang") + "：" + row[5].ToString();
                string quickDetails = inputP + unit + address + reminderLang;
                if (quickDetails[quickDetails.Length - 1] == '\n') { quickDetails = quickDetails.Substring(0, quickDetails.Length - 1); }
                quickDetailsText.Text = quickDetails;
            }
        }

        /// <summary>
        /// 从队列移除快捷监控数据
        /// </summary>
        private void DeleteQuickMonitoe_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the list index matching the row index. An address not in the list gives
            // -1, and the exception skips the remaining items.
            try
            {
                System.Collections.IList listItems = QuickMonitorDataGrid.SelectedItems;
                for (int j = listItems.Count - 1; j > -1; j--)
                {
                    DataRowView rowItem = (DataRowView)listItems[j];
                    UInt16 address = Convert.ToUInt16(rowItem.Row[4].ToString(), 16);
                    int index = QuickAddressList.IndexOf(address);
                    QuickMonitorDv.Table.Rows.RemoveAt(index);
                    QuickAddressList.RemoveAt(index);
                }
                QuickMonitorToQueue();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 导入xml文件中的数据到快捷监控界面
        /// </summary>
        private void ImportMonBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // No filter is set, so any file can be chosen. A failed read shows the import
                // warning.
                System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();  
                string windowTitle = this.FindResource("OpenLang") as string;
                openDialog.Title = windowTitle;//标题
                string path = "";//初始化路径
                if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = openDialog.FileName;
                    XmlOperation xmlOperation = new XmlOperation();
                    System.Data.DataSet ds = xmlOperation.XmlReadToDataSet(path);
                    if (ds != null && ds.Tables.Count != 0)
                    {
                        // The path panel is shown only after the read returned a table.
                        pathTBlock.Text = path;
                        pathSpanel.ToolTip = path;
                        pathSpanel.Visibility = Visibility.Visible;
                        ImportParaHandler(ds);
                    }
                    else
                    {
                        ViewHandler viewHandler = new ViewHandler();
                        viewHandler.WarningWindowOpen("InputParaFailedLang");
                    }
                }
            }
            catch (Exception)
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("InputParaFailedLang");
            }

        }

        private void ImportParaHandler(DataSet importDs)
        {
            // Each table with columns clears the watch list and reloads it, so the last such table
            // in the set wins. Rows with an empty address are skipped, and each row and its
            // address are added together to keep the indices aligned.
            if (importDs.Tables.Count != 0)
            {
                DataTable dtTemp;                                                                    //当前遍历到的数据表
                System.Collections.IEnumerator IDIt;                                                 //用来遍历导入数据集中的数据表
                IDIt = importDs.Tables.GetEnumerator();
                while (IDIt.MoveNext())                                                              //遍历导入数据集中的数据表
                {
                    dtTemp = (DataTable)IDIt.Current;
                    if (dtTemp.Columns.Count != 0)                                                   //数据表列不为空时
                    {
                        QuickAddressList.Clear();
                        QuickMonitorDv.Table.Clear();                                                //清空当前快捷监控表中的数据行
                        foreach (System.Data.DataRow dr in dtTemp.Rows)                              //遍历数据表中的每一行
                        {
                            string address = dr.ItemArray[4].ToString();
                            if (address != "")
                            {
                                QuickMonitorDv.Table.Rows.Add(dr.ItemArray);
                                QuickAddressList.Add(Convert.ToUInt16(dr.ItemArray[4].ToString(), 16)); //将地址添加到快捷监控地址队列
                            }
                        }
                    }
                }
                // An import with no rows leaves the table empty and sends nothing.
                if (QuickMonitorDv.Table.Rows.Count != 0)
                {
                    QuickMonitorToQueue();
                }
            }
        }

        //保存快捷监控数据至Xml文件
        private void SaveMonBtn_Click(object sender, RoutedEventArgs e)
        {
            // Saves a copy whose first five columns carry the current-language headers.
            // QuickMonitorToDt renames columns by position, so the file loads back in any
            // language.
            string saveResult = Application.Current.TryFindResource("SaveSuccessLang") as string;
            string saveCustomViewTitle = Application.Current.TryFindResource("SaveQuickMonLang") as string;
            if (QuickMonitorDv.Table != null && QuickMonitorDv.Table.Columns.Count != 0)
            {
                bool result = false;
                string savePath = "";
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.FileName = (string)this.TryFindResource("QuickMonitorLang") + DateTime.Now.ToString("MMdd");
                saveFileDialog.Title = saveCustomViewTitle;//标题
                saveFileDialog.Filter = @"(*.xml)|*.xml|所有文件(*.*)|*.*";
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    XmlOperation xmlOperation = new XmlOperation();
                    xmlOperation.XmlPath = savePath = saveFileDialog.FileName;
                    DataSet SaveToFlieDS = new DataSet();
                    SaveToFlieDS.Tables.Add(QuickMonitorDv.Table.Copy());
                    string[] headerStrLangList = { "NumberLang", "MonitorValueLang", "MonitorNameLang", "UintLang", "MonitorAddressLang" };//保存值存储表头使用的语言类型
                    for (int i = 0; i < headerStrLangList.Length; i++)
                    {
                        string headerStrTemp = this.TryFindResource(headerStrLangList[i]) as string;
                        // An empty resource string keeps the internal column name.
                        if (headerStrTemp != "")
                        {
                            SaveToFlieDS.Tables[0].Columns[i].ColumnName = headerStrTemp;
                        }
                    }
                    result = xmlOperation.XmlWriteForDataSet(SaveToFlieDS, "");

                    ViewHandler viewHandler = new ViewHandler();
                    if (result)
                    {
                        viewHandler.FullReminderWindow(saveResult + "\n" + savePath);
                    }
                    else
                    {
                        viewHandler.WarningWindowOpen("SaveParaWarnLang");
                    }
                }
            }
        }

        #region 字符串转布尔值
        /// <summary>
        /// Case-insensitive substring test, and "true" wins when both words appear. Examples:
        /// "False" gives false, "untrue" gives true, and "" or "1" gives null.
        /// </summary>
        private Boolean? StringToBoolJudge(string str)
        {
            Boolean? BoolResult;
            if (str != "")
            {
                str = str.ToLower();
                if (str.Contains("true") || str.Contains("false"))
                {
                    if (str.Contains("true"))
                    {
                        BoolResult = true;
                    }
                    else
                    {
                        BoolResult = false;
                    }
                }
                else
                {
                    BoolResult = null;
                }
            }
            else
            {
                BoolResult = null;
            }
            return BoolResult;
        }
        #endregion
    }
}
