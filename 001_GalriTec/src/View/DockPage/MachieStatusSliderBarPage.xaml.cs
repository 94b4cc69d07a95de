using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GalriTec.Communication;
using GalriTec.InitConfiguration.FileHandle;
using System.Data;
using System.IO;

namespace GalriTec.View.DockPage
{
    public partial class MachieStatusSliderBarPage : Page
    {
        public static event MutiAxisSliderMon MutiAxisSliderMonEvent;
        private Dictionary<string, int> mutiAxisValueColumnDic = new Dictionary<string, int>();
        private DataView MachineStatusDv;
        private Dictionary<ushort, List<int>> rowIndexDic = new Dictionary<ushort, List<int>>();
        private List<MonitorMsg> monitorMsgList = new List<MonitorMsg>();
        public static bool SliderBarPageOpen = false;
        private string machineNum;
        public MachieStatusSliderBarPage(string machineNum)
        {
            this.InitializeComponent();
            this.machineNum = machineNum;
            MachieStatusSliderBarPage.SliderBarPageOpen = true;
            CommunicationControl.MultiAxisSliderStatusToMainViewEvent += new CommunicationControl.MultiAxisSliderStatusToMainView(this.CommunicationControl_MultiAxisSliderStatusToMainViewEvent);
            MainWindow.CloseSliderPageEvent += new MainWindow.CloseSliderPage(this.MainWindow_CloseSliderPageEvent);
            CommunicationControl.ConnectSuccessToPageEvent += new CommunicationControl.ConnectSuccessToPage(this.CommunicationControl_ConnectSuccessToPageEvent);
            CommunicationControl.ConnectFailedToViewEvent += new CommunicationControl.ConnectFailedToView(this.CommunicationControl_ConnectFailedToSliderEvent);
            this.MachieStatusSliderBarShowInit();
            this.MonitorQueueHandler();
        }

        private void CommunicationControl_ConnectSuccessToPageEvent(string machineNum)
        {
            // Communication events are marshalled to the UI thread before the grid is touched.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.MachineStatusDataGrid.IsEnabled = true;
            }));

        }

        private void CommunicationControl_ConnectFailedToSliderEvent(bool isCloseBtn, bool isMainFailed)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.MachineStatusDataGrid.IsEnabled = false;
                // The grid is never built if the file was missing, so there is nothing to grey
                // out.
                if (MachineStatusDv == null)
                {
                    return;
                }
                foreach (var item in this.mutiAxisValueColumnDic)
                {
                    for (int i = 0; i < MachineStatusDv.Table.Rows.Count; i++)
                    {
                        // On disconnect every axis lamp in every row goes back to grey.
                        MachineStatusDv.Table.Rows[i][item.Value] = Brushes.Gainsboro;
                    }
                }
            }));
        }

        private void MonitorQueueHandler()
        {
            // Nothing is polled when the configuration file was missing or empty.
            if (MachineStatusDv == null)
            {
                return;
            }
            // Builds one poll request per distinct address. Rows that share an address are
            // grouped, so one reply updates all of them. For example, rows 0 and 1 at "1A0" and
            // row 2 at "1B0" give two requests, with rowIndexDic[0x1A0] = [0,1].
            for (int i = 0; i < MachineStatusDv.Table.Rows.Count; i++)
            {
                ushort addr = Convert.ToUInt16(MachineStatusDv.Table.Rows[i]["Address"].ToString(), 16);
                if (!rowIndexDic.ContainsKey(addr))
                {
                    List<int> iList = new List<int>();
                    iList.Add(i);
                    rowIndexDic.Add(addr, iList);
                    MonitorMsg monitorMsg = new MonitorMsg()
                    {
                        RegisterAddr = addr,
                        LastRegisterAddr = addr,
                        RowIndex = (ushort)i,
                        RegisterNumber = 1,
                    };
                    monitorMsgList.Add(monitorMsg);

                }
                else
                {
                    rowIndexDic[addr].Add(i);
                }
            }
            // The request list is only sent when at least one row exists and a handler is
            // attached.
            if (monitorMsgList.Count != 0 && MutiAxisSliderMonEvent != null)
            {
                MutiAxisSliderMonEvent(monitorMsgList);
            }


        }

        private void MainWindow_CloseSliderPageEvent()
        {
            // Removes this page from the static communication events so they no longer update it.
            CommunicationControl.MultiAxisSliderStatusToMainViewEvent -= CommunicationControl_MultiAxisSliderStatusToMainViewEvent;
            CommunicationControl.ConnectSuccessToPageEvent -= CommunicationControl_ConnectSuccessToPageEvent;
            CommunicationControl.ConnectFailedToViewEvent -= CommunicationControl_ConnectFailedToSliderEvent;
        }


        private void MachieStatusDataGrid_AutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                if (e.PropertyName == "StatutsNameColumn")
                {
                    e.Column = (DataGridTextColumn)(this.MachineStatusDataGrid.Resources["StatutsNameTemp"]);
                }
                else if (this.mutiAxisValueColumnDic.ContainsKey(e.PropertyName))
                {
                    var temaplateColumn = new DataGridTemplateColumn()
                    {
                        CellStyle = (Style)this.FindResource("ellispeDataCellStyle")
                    };
                    e.Column = temaplateColumn;

                    var index = mutiAxisValueColumnDic[e.PropertyName].ToString();
                    e.Column.Header = (string)this.TryFindResource("AxisLang") + index;
                    e.Column.MaxWidth = 50;
                }
                else
                {
                    // Address, bit mask and colour columns stay in the table for lookups but are
                    // hidden.
                    e.Column.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception)
            {

            }
        }

        private List<int> ellColumnList = new List<int>();
        private List<int> ellColumnList2 = new List<int>();
        private string GetFilePath()
        {
            // Falls back to "516" when no machine number was given. The path becomes
            // File\_516\<dir>\MachineStautsSlider_516_<dir>.xml.
            if (machineNum == "" || machineNum == null)
            {
                machineNum = "516";
            }

            var dir = this.TryFindResource("ParamInfoPathLang") as string;
            var strPath = Environment.CurrentDirectory + string.Format(@"\File\_{0}\{1}\MachineStautsSlider_{2}_{3}.xml", machineNum, dir, machineNum, dir);
            return strPath;
        }

        private void MachieStatusSliderBarShowInit()
        {
            XmlOperation xmlOP = new XmlOperation();
            string strPath = GetFilePath();
            if (File.Exists(strPath))
            {
                var ds = xmlOP.XmlReadToDataSet(strPath);
                if (ds.Tables.Count != 0)
                {
                    DataTable dt = ds.Tables[0];
                    // Column 0 of the file becomes the row name shown in the text column.
                    dt.Columns[0].ColumnName = "StatutsNameColumn";
                    // Axis columns go in at ordinals 1..AxisCount, which pushes the file's own
                    // columns to the right. The dictionary stores each name with its ordinal.
                    int val = MainWindow.AxisCount;
                    for (int i = 0; i < val; i++)
                    {
                        string name = "MachineStatusColumn" + (i + 1).ToString();
                        // These columns hold Brush objects that are bound straight to the ellipse
                        // fill.
                        dt.Columns.Add(name, typeof(Brush)).SetOrdinal(1 + i);
                        mutiAxisValueColumnDic.Add(name, 1 + i);
                    }
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        foreach (var item in this.mutiAxisValueColumnDic)
                        {
                            this.ellColumnList.Add(item.Value);
                            this.ellColumnList2.Add(item.Value);
                            EllipseColor Ellinst = new EllipseColor();
                            Ellinst.FillColor = Brushes.Gainsboro;
                            dt.Rows[i][item.Key] = Brushes.Gainsboro;
                        }
                    }
                    MachineStatusDv = dt.DefaultView;
                    this.MachineStatusDataGrid.ItemsSource = MachineStatusDv;
                }
            }
        }
        
        private void CommunicationControl_MultiAxisSliderStatusToMainViewEvent(ushort[] machineStatus, ushort RegisterAddr, ushort salveAddr)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // salveAddr is used as the axis number and must lie in 1..AxisCount, or the lookup
                // throws.
                int colIndex = mutiAxisValueColumnDic[ "MachineStatusColumn" + salveAddr];
                if (rowIndexDic.ContainsKey(RegisterAddr))
                {
                    List<int> rowIndexList = rowIndexDic[RegisterAddr];
                    for (int j = 0; j < rowIndexList.Count; j++)
                    {
                        int rowIndex = rowIndexList[j];
                        // RigisterBits is parsed as hex. Only machineStatus[0] is tested, since
                        // each request asks for one register.
                        ushort a = Convert.ToUInt16(MachineStatusDv.Table.Rows[rowIndex]["RigisterBits"].ToString(), 16);
                        Brush brush = null;
                        BrushConverter bc = new BrushConverter();
                        // The lamp is lit only when every bit of the mask is set in the status
                        // word. For example, mask 0x0005 with status 0x0007 is lit, while status
                        // 0x0004 is not.
                        if ((machineStatus[0] & a) == a)
                        {
                            brush = (Brush)bc.ConvertFromString(MachineStatusDv.Table.Rows[rowIndex]["Value1Color"].ToString());// 亮色
                        }
                        else
                        {
                            brush = (Brush)bc.ConvertFromString(MachineStatusDv.Table.Rows[rowIndex]["Value0Color"].ToString());// 灭色颜色
                        }
                        MachineStatusDv.Table.Rows[rowIndex][colIndex] = brush;
                    }
                }
            }));
        }
        private void ellipe1_Loaded(object sender, RoutedEventArgs e)
        {
            // Each loaded ellipse takes the next axis column number from the queue. The queue
            // holds one entry per row and axis, in row order (2 axes and 3 rows give 1,2,1,2,1,2).
            // Once it is used up, it is refilled from the copy so the same order repeats.
            if (this.ellColumnList.Count == 0)
            {
                this.ellColumnList.AddRange(this.ellColumnList2);
            }
            string colIndex = this.ellColumnList[0].ToString();
            this.ellColumnList.RemoveAt(0);
            var temp = e.OriginalSource;
            var indexTemp = this.MachineStatusDataGrid.CurrentColumn;
            Binding bingdingInst = new Binding();
            // The column number matches the axis number because axis N sits at ordinal N. The
            // binding therefore names the same column the dictionary does.
            bingdingInst.Path = new PropertyPath("MachineStatusColumn" + colIndex);
            bingdingInst.Mode = BindingMode.TwoWay;
            bingdingInst.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            ((Ellipse)sender).SetBinding(Ellipse.FillProperty, bingdingInst);
        }

        public delegate void MutiAxisSliderMon(List<MonitorMsg> monitorMsgList);
    }
}
