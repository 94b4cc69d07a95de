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
    public partial class SystemMonitorPage : Page
    {
        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="num"></param>
        public SystemMonitorPage(string num)
        {
            // The path must be set before GeneralMonitorToDt reads it, and the list must be filled
            // before reads are requested.
            InitializeComponent();

            machineNum = num;
            sourcePath = GetFilePath(num);

            GeneralMonitorToDt();

            ReadMonitorValueHandler();
            SystemMonitorDelegateEvent();
        }


        #region 获取通用文件路径
        /// <summary>
        /// 系统监控配置文件路径
        /// </summary>
        private string sourcePath;

        /// <summary>
        /// 通过伺服机型号获取监控配置文件路径
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private string GetFilePath(string num)
        {
            // An empty or null model number falls back to "512".
            if (num == "" || num == null)
            {
                num = "512";
            }

            string paramInfoLang = TryFindResource("ParamInfoPathLang") as String;

            // For model "512" the path is \File\_512\<lang>\MonitorConfig_512_<lang>.xml, where
            // <lang> is the ParamInfoPathLang resource.
            string filePath = string.Format("\\File\\_{0}\\{1}\\MonitorConfig_{2}_{3}.xml", num, paramInfoLang, num, paramInfoLang);
            // The path is relative to the process's current directory.
            return Environment.CurrentDirectory + filePath;
        }
        #endregion

        #region 页面加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            GalriTec.Communication.CommunicationControl.GeneralMonResaultViewEvent += CommunicationControl_GeneralMonResaultViewEvent;
            GalriTec.View.ChildWindow.QuickMonitorWindow.quickMonitorToSystemMonitorEvent += QuickMonitorWindow_quickMonitorToSystemMonitorEvent;

            // The drive model may have changed while the page was not shown. In that case the path
            // and table are rebuilt for the new model.
            if (machineNum != MainWindow.MachineNumToAll)
            {
                machineNum = MainWindow.MachineNumToAll;
                sourcePath = GetFilePath(machineNum);

                GeneralMonitorToDt();
            }

            ReadMonitorValueHandler();
        }


        /// <summary>
        /// 快捷界面 删除监控项后，刷新监控界面
        /// </summary>
        private void QuickMonitorWindow_quickMonitorToSystemMonitorEvent()
        {
            ReadMonitorValueHandler();
        }


        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // This passes null instead of a list. ReadMonitorValueHandler never sends null, so
            // listeners can tell the two cases apart.
            if (MainWindow.OnConnectionToAll)
            {
                readAllMonitorValueEvent(null);
            }
        }

        #endregion

        #region 事件委托

        private void SystemMonitorDelegateEvent()
        {
            MainWindow.CloseSystemMonitorPageEvent += MainWindow_CloseSystemMonitorPageEvent;
            MainWindow.ChangeLanguageEvent += new MainWindow.ChangeLaguage(MainWindow_ChangeGeneralMonLangEvent);
            GalriTec.Communication.CommunicationControl.ConnectSuccessToPageEvent += MainWindow_ConnectSuccessToMonitorEvent;
        }

        /// <summary>
        /// SystemMoniotr 界面关闭时 取消订阅
        /// </summary>
        private void MainWindow_CloseSystemMonitorPageEvent()
        {
            MainWindow.ChangeLanguageEvent -= new MainWindow.ChangeLaguage(MainWindow_ChangeGeneralMonLangEvent);
            GalriTec.Communication.CommunicationControl.ConnectSuccessToPageEvent -= MainWindow_ConnectSuccessToMonitorEvent;
            GalriTec.Communication.CommunicationControl.GeneralMonResaultViewEvent -= CommunicationControl_GeneralMonResaultViewEvent;
            GalriTec.View.ChildWindow.QuickMonitorWindow.quickMonitorToSystemMonitorEvent -= QuickMonitorWindow_quickMonitorToSystemMonitorEvent;
        }

        private void MainWindow_ConnectSuccessToMonitorEvent(string num)
        {
            // The handler touches the grid and IsLoaded, so it runs on the page's dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (machineNum != num)
                {
                    machineNum = num;
                    sourcePath = GetFilePath(num);
                    GeneralMonitorToDt();
                }
                // Reads are requested only while the page is shown.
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
            //根据机型号判断 指定通用监控的文件路径
            string paramInfoLang = TryFindResource("ParamInfoPathLang") as String;
            string filePath = string.Format(
                "\\File\\_{0}\\{1}\\MonitorConfig_{2}_{3}.xml",
                machineModelNum,paramInfoLang, machineModelNum, paramInfoLang);
            // The root comes from the caller here, while GetFilePath uses the current directory.
            sourcePath = rootPath + filePath;

            GeneralMonitorToDt();

            if (this.IsLoaded)
            {
                ReadMonitorValueHandler();
            }
        }

        #endregion

        #region 通用监控界面 读取数据 & 动态显示
        /// <summary>
        /// 通用监控界面更新 地址与行数对照表
        /// </summary>
        private Dictionary<UInt16, int> addressRowIndexDic = new Dictionary<UInt16, int>();
        /// <summary>
        /// This starts at 1, so 0x84D/0x84E show in their own rows until register 29 has been read.
        /// </summary>
        private UInt16 p29Value = 1;

        /// <summary>
        /// 通讯返回 系统监控界面结果，在这里动态显示
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="address"></param>
        /// <param name="stationAddr"></param>
        private void CommunicationControl_GeneralMonResaultViewEvent(UInt16[] CurrentValue, UInt16 address, UInt16 stationAddr)
        {
            // Register replies arrive here and update the DataView bound to the grid, so the work
            // is marshalled onto the page's dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Register 29 is the extra read queued ahead of 0x84D/0x84E in
                    // GeneralMonitorToDt. It only sets p29Value, which decides where those two
                    // values are shown. 0 means swapped, and any other value means each in its own
                    // row.
                    if (address == 29)
                    {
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
                        return;
                    }
                    int row = 0;
                    List<UInt16> curValueLs = CurrentValue.ToList();


                    // One reply covers a whole merged block from monitorMsgList. Items are decoded
                    // in order, taking one or two words each, until the words run out. An address
                    // with no row ends the loop.
                    do
                    {
                        if (addressRowIndexDic.ContainsKey(address))
                        {
                            row = addressRowIndexDic[address];

                            Int64 lastValue = 0;


                            #region 添加32位  处理
                            bool isSigned = false;
                            {
                                // Column 6 is the signed flag. An empty or unrecognised value
                                // counts as signed.
                                isSigned = (StringToBoolJudge(GeneralMonDv.Table.Rows[row][6].ToString()) ?? true);
                            }

                            // Column 8 marks a 32-bit item, which takes two words with the high
                            // word first.
                            if (Convert.ToBoolean(GeneralMonDv.Table.Rows[row][8]))
                            {
                                if (isSigned)
                                {
                                    // The high word is promoted to int before the shift, so a high
                                    // word of 0x8000 or more gives a negative result. For example,
                                    // 0xFFFF,0xFFFE gives -65536 + 65534 = -2.
                                    lastValue = (curValueLs[0] << 16) + curValueLs[1];
                                }
                                else
                                {
                                    // The cast to UInt32 keeps the value non-negative. For
                                    // example, 0xFFFF,0xFFFE gives 4294967294, and 0x0001,0x0002
                                    // gives 65538.
                                    lastValue = (UInt32)(curValueLs[0] << 16) + curValueLs[1];
                                }
                                curValueLs.RemoveAt(0);
                                curValueLs.RemoveAt(0);
                            }
                            else
                            {
                                if (isSigned)
                                {
                                    // This reinterprets the word as two's complement, so 0xFFFF
                                    // gives -1.
                                    lastValue = (Int16)curValueLs[0];
                                }
                                else
                                {
                                    lastValue = (UInt16)curValueLs[0];
                                }
                                curValueLs.RemoveAt(0);
                            }
                            #endregion

                            // Column 7 holds the number of decimal places. Blank or a single space
                            // means the row is left unchanged.
                            string decimals = GeneralMonDv.Table.Rows[row][7].ToString();
                            // 0x84D and 0x84E are the same addresses as 2125/2126 in
                            // GeneralMonitorToDt. When p29Value is 0, each value is written into
                            // the other's row.
                            if (address == 0x84D)
                            {
                                if (p29Value == 1)
                                {
                                    GeneralMonDv.Table.Rows[row][1] = lastValue.ToString();
                                }
                                else
                                {
                                    if (addressRowIndexDic.ContainsKey(0x84E))
                                    {
                                        GeneralMonDv.Table.Rows[addressRowIndexDic[0x84E]][1] = lastValue.ToString();
                                    }   
                                }
                            }
                            else if (address == 0x84E)
                            {
                                if (p29Value == 1)
                                {
                                    GeneralMonDv.Table.Rows[row][1] = lastValue.ToString();
                                }
                                else
                                {
                                    if (addressRowIndexDic.ContainsKey(0x84D))
                                    {
                                        GeneralMonDv.Table.Rows[addressRowIndexDic[0x84D]][1] = lastValue.ToString();
                                    }  
                                }
                            }
                            else if (address == 0x849)//DI
                            {
                                string DiState = "";
                                // Bits 0–7 map to DI1–DI8. A set bit is shown as OFF. A line break
                                // follows DI4.
                                for (int i = 0; i <= 7; i++)
                                {
                                    if ((lastValue & (1 << i)) == (1 << i))
                                    {
                                        DiState += string.Format("DI{0}:{1}  ", i + 1, "OFF");
                                    }
                                    else
                                    {
                                        DiState += string.Format("DI{0}:{1}  ", i + 1, "ON");
                                    }
                                    if (i == 3)
                                    {
                                        DiState += "\n";
                                    }
                                }
                                GeneralMonDv.Table.Rows[row][1] = DiState;
                            }
                            else if (address == 0x84A)//DO
                            {
                                string DoState = "";
                                // Bits 8–12 map to DO1–DO5. A set bit is shown as ON. A line break
                                // follows DO3.
                                for (int i = 8; i <= 12; i++)
                                {
                                    if ((lastValue & (1 << i)) == 1 << i)
                                    {
                                        DoState += string.Format("DO{0}:{1}  ", i - 7, "ON");
                                    }
                                    else
                                    {
                                        DoState += string.Format("DO{0}:{1}  ", i - 7, "OFF");
                                    }
                                    if (i == 10)
                                    {
                                        DoState += "\n";
                                    }
                                }
                                GeneralMonDv.Table.Rows[row][1] = DoState;
                            }
                            else if (address == 0x84C)//UVW信号
                            {
                                string[] bits = new string[3];
                                // Bits 13–15 fill bits[0..2]. Bit 15 is printed under U, bit 14
                                // under V and bit 13 under W.
                                for (int i = 15; i >= 13; i--)
                                {
                                    if ((lastValue & (1 << i)) == (1 << i))
                                    {
                                        bits[i - 13] = "1";
                                    }
                                    else
                                    {
                                        bits[i - 13] = "0";
                                    }
                                }
                                string resutlState = string.Format("U   V   W\n{0}    {1}    {2}", bits[2], bits[1], bits[0]);

                                GeneralMonDv.Table.Rows[row][1] = resutlState;
                            }
                            else if (!string.IsNullOrWhiteSpace(decimals))
                            {
                                // A value of "0" shows the raw integer.
                                if (decimals == "0")
                                {
                                    GeneralMonDv.Table.Rows[row][1] = lastValue.ToString();
                                }
                                else
                                {
                                    //反馈位置等监控实际值：直接结果除以小数字节数转换成小数
                                    double decimalsLen = Convert.ToDouble(decimals);
                                    // The value is divided by 10^decimals and formatted to that
                                    // many places. For example, 12345 with "3" shows "12.345". A
                                    // zero skips the division but is still formatted, so it shows
                                    // "0.000".
                                    decimal realResult = lastValue;//0直接赋值 获取原值
                                    if (lastValue != 0)
                                    {
                                        //实际值 除以小数位数
                                        realResult = (decimal)lastValue / (decimal)(Math.Pow(10, decimalsLen));
                                    }
                                    GeneralMonDv.Table.Rows[row][1] = realResult.ToString("F" + Convert.ToInt16(decimalsLen).ToString());
                                }
                            }
                            // The address advances by one per item whatever its width. This
                            // matches how GeneralMonitorToDt merges consecutive row addresses into
                            // one block.
                            address++;
                        }
                        else
                        {
                            // If a word's address has no row, the remaining words cannot be
                            // placed, so the rest of the reply is dropped.
                            curValueLs.Clear();
                        }
                    } while (curValueLs.Count != 0);

                  
                }
                catch (Exception)
                {

                }
            }));
        }

        public delegate void ReadAllMonitorValue(List<MonitorMsg> monitorMsgList);
        public static event ReadAllMonitorValue readAllMonitorValueEvent;

        public void ReadMonitorValueHandler()
        {
            // Nothing is requested without a listener, an address list, a connection, and the page
            // being shown.
            if (readAllMonitorValueEvent != null && monitorMsgList.Count != 0 && MainWindow.OnConnectionToAll && this.IsLoaded)
            {
                readAllMonitorValueEvent(monitorMsgList);
            }
        }
        #endregion

        #region 通用监控 显示
        /// <summary>
        /// 伺服监控信息 的地址列表
        /// </summary>
        private List<MonitorMsg> monitorMsgList = new List<MonitorMsg>();

        DataView GeneralMonDv = new DataView();
        DataView QuickMonDv = new DataView();

        private string machineNum = "512";
        /// <summary>
        /// 通用监控 显示
        /// </summary>
        private void GeneralMonitorToDt()
        {
            bool readXmlIsSuccess = false;

            try
            {
                // A missing file, a bad table or any exception leaves readXmlIsSuccess false. That
                // leads to the warning and an empty view below.
                if (File.Exists(sourcePath))
                {
                    string[] colName = { "NumberColumn", "MonValueColumn", "MonNameColumn", "UintColumn", "AddressColumn" };


                    GalriTec.InitConfiguration.FileHandle.XmlOperation xml = new GalriTec.InitConfiguration.FileHandle.XmlOperation();

                    DataSet muiltySourceDS = xml.XmlReadToDataSet(sourcePath);

                    if (muiltySourceDS != null && muiltySourceDS.Tables.Count > 0 && muiltySourceDS.Tables.Count > 0 && muiltySourceDS.Tables[0].Columns.Count > 0)
                    {
                        // The first table is copied, so the renames and edits below do not touch
                        // the DataSet.
                        System.Data.DataTable dt = muiltySourceDS.Tables[0].Copy();
                        #region 读取xml结果赋值
                        monitorMsgList.Clear();
                        addressRowIndexDic.Clear();

                        // The first five columns are renamed. A table with fewer than five columns
                        // throws and ends in the warning.
                        for (int i = 0; i < 5; i++)
                        {
                            dt.Columns[i].ColumnName = colName[i];
                        }

                        for (int index = 0; index < dt.Rows.Count; index++)
                        {
                            DataRow dr = dt.Rows[index];
                            // Rows need a name (column 2), an address (column 4) and a width flag
                            // (column 8). Other rows get no register read.
                            if (dr[2].ToString() != "" && dr[4].ToString() != "" && dr[8].ToString() != "")
                            {
                                // Column 4 is parsed as hex.
                                UInt16 addr = Convert.ToUInt16(dr[4].ToString(), 16);

                                #region 特殊处理为反馈脉冲
                                // Before 2125/2126 (0x84D/0x84E), register 29 is queued as its own
                                // one-word block so the decoder knows how to place them.
                                if (addr == 2125 || addr == 2126)
                                {
                                    MonitorMsg FeedbackPulseMonitor = new MonitorMsg()
                                    {
                                        RegisterAddr = 29,
                                        LastRegisterAddr = 29,
                                        RegisterNumber = 1
                                    };
                                    monitorMsgList.Add(FeedbackPulseMonitor);
                                }
                                #endregion

                                // If an address appears twice, the first row with it keeps it.
                                if (!addressRowIndexDic.ContainsKey(addr))
                                {
                                    addressRowIndexDic.Add(addr, index);
                                }

                                //表格显示 去除末尾换行符
                                string monnamecolumntxt = dr[0].ToString();
                                if (monnamecolumntxt != "" && monnamecolumntxt[monnamecolumntxt.Length - 1] == '\n')
                                {
                                    dr[0] = monnamecolumntxt.Remove(monnamecolumntxt.Length - 1, 1);
                                }


                                UInt16 regNum = 1;
                                // A true width flag makes the item take two registers.
                                if (Convert.ToBoolean(dr[8].ToString()))
                                {
                                    regNum = 2;
                                }

                                // An address one past the previous block's last address extends
                                // that block, and the word count adds up. For example, 0x849 (1
                                // word), 0x84A (1) and 0x84B (2) make one block from 0x849 with 4
                                // words.
                                if (monitorMsgList.Count != 0 && addr - 1 == monitorMsgList[monitorMsgList.Count - 1].LastRegisterAddr)
                                {
                                    monitorMsgList[monitorMsgList.Count - 1].LastRegisterAddr = addr;
                                    monitorMsgList[monitorMsgList.Count - 1].RegisterNumber += regNum;
                                }
                                else
                                {
                                    MonitorMsg monmsg = new MonitorMsg()
                                    {
                                        RegisterAddr = addr,
                                        LastRegisterAddr = addr,
                                        RowIndex = (ushort)index,
                                        RegisterNumber = regNum
                                    };
                                    monitorMsgList.Add(monmsg);
                                }
                            }
                        }

                        GeneralMonDv = dt.DefaultView;
                        // Rows with an empty name are hidden, and the DataTable row indices used
                        // by the decoder stay unchanged.
                        GeneralMonDv.RowFilter = "MonNameColumn not in ('')";
                        GeneralMonitorDataGrid.ItemsSource = GeneralMonDv;
                        
                        #endregion
                        readXmlIsSuccess = true;
                    }
                     
                }
            }
            catch (Exception)
            {

            }
            if (!readXmlIsSuccess)
            {
                GeneralMonDv = new DataTable().DefaultView;
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("FileErrorWarnLang");
            }
        }

        /// <summary>
        /// 监控信息表格 选中变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GeneralMonitorDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView drv = GeneralMonitorDataGrid.SelectedValue as DataRowView;
            if (drv != null)
            {
                // The details text shows column 0 with column 2, then the reminder title with
                // column 5. A trailing newline is trimmed.
                string txtA = drv[0].ToString() + "：" + drv[2].ToString() + "\n";
                string txtB = (string)this.FindResource("ReminderTitleLang") + "：" + drv[5].ToString();
                string txt = txtA + txtB;
                if (txt[txt.Length - 1] == '\n')
                {
                    txt = txt.Substring(0, txt.Length - 1);
                }

                generalDetailsText.Text = txt;
            }
        }

        #endregion
        #region 右键菜单
        /// <summary>
        /// GeneralMonitorDataGrid 表格右键 添加快捷监控
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddQuickMonitoe_Click(object sender, RoutedEventArgs e)
        {
            IList ils = GeneralMonitorDataGrid.SelectedItems;
            List<DataRow> injectDrLs = new List<DataRow>();
            // Every selected item is cast to DataRowView. The grid is bound to a DataView, so each
            // one is a row of GeneralMonDv.
            foreach (DataRowView drv in ils)
            {
                injectDrLs.Add(drv.Row);
            }
            // The event is raised only when rows are selected and someone listens.
            if (injectDrLs.Count != 0 && AddQuickItemToMainEvent != null)
            {
                AddQuickItemToMainEvent(injectDrLs);
            }
        }


        public delegate void AddQuickItemToMain(List<DataRow> addDataRowS);
        public static event AddQuickItemToMain AddQuickItemToMainEvent;
        #endregion
        /// <summary>
        /// This returns true if the text contains "true" (ignoring case), false if it contains only
        /// "false", and null otherwise. For example, "TRUE" gives true and "1" gives null.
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
                    return false;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// This describes one contiguous read: the first and last item addresses, the total number of
    /// words, and the table row of the first item.
    /// </summary>
    public class MonitorMsg
    {
        public UInt16 RegisterAddr { get; set; }
        public UInt16 RegisterNumber { get; set; }
        public UInt16 LastRegisterAddr { get; set; }
        public UInt16 RowIndex { get; set; }
        public UInt16[] MutiplyAxisMonValue { get; set; }
    }

}
