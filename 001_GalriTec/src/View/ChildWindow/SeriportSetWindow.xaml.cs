using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalriTec.BasicCommunication;
using GalriTec.Communication;
using GalriTec.InitConfiguration.FileHandle;
using ZENRETIXWindow.Controls;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// 串口连接界面：选择机型、站号，自动检测或自定义串口参数后连接，或断开连接。
    /// CommunicationControl 订阅本窗口的三个静态事件，并通过 PbBarCallBackEvent 和
    /// ConnectionResaultViewEvent 返回进度和连接结果。
    /// </summary>
    public partial class SeriportSetWindow : BlueWindow
    {
        /// <summary>
        /// 自动检测：每个设置依次为 串口、波特率、数据位、停止位、校验位
        /// </summary>
        public delegate void AutoSerialportCheck(string machineNum, List<string[]> commSetList, ushort slaveAddr);
        public static event AutoSerialportCheck AutoSerialportCheckEvent;

        /// <summary>
        /// 自定义连接：串口、波特率、数据位、停止位、校验位
        /// </summary>
        public delegate void CustomSerialportCheck(string machineNum, List<string> customCommList, ushort slaveAddr);
        public static event CustomSerialportCheck CustomSerialportCheckEvent;

        /// <summary>
        /// 断开连接：isBtn 为 true 时立即关闭串口（断开按钮），false 时由发送线程关闭（连接中关闭窗口）
        /// </summary>
        public delegate void StopContToSerWindow(bool isBtn);
        public static event StopContToSerWindow StopContToSerWindowEvent;

        public static bool SeriportSetWinOpen = false;

        /// <summary>
        /// True from a connect click until its result, so closing the window meanwhile stops the
        /// attempt.
        /// </summary>
        private bool isConnecting = false;

        /// <param name="stationAddress">从站地址</param>
        /// <param name="machineModelNum">当前机型</param>
        /// <param name="flag">MainWindow passes false from both of its calls; nothing reads it.</param>
        public SeriportSetWindow(string stationAddress, string machineModelNum, bool flag)
        {
            InitializeComponent();
            SeriportSetWinOpen = true;
            stationTBox.Text = stationAddress;
            MachineModelInit(machineModelNum);
            SerialPortInit();
            CommunicationControl.PbBarCallBackEvent += CommunicationControl_PbBarCallBackEvent;
            CommunicationControl.ConnectionResaultViewEvent += CommunicationControl_ConnectionResaultViewEvent;
        }

        /// <summary>
        /// Lists the models of [AllMachineModel] in BasicInit.ini by their language name
        /// ("Machine" + code), the code kept in Tag, and selects the current one.
        /// </summary>
        private void MachineModelInit(string machineModelNum)
        {
            IniFileOperatoin basicIni = new IniFileOperatoin(Environment.CurrentDirectory + @"\Init\Config\BasicInit.ini");
            foreach (string code in basicIni.GetUnKnowStringValueList("AllMachineModel", "MachineModel"))
            {
                string name = TryFindResource("Machine" + code) as string;
                ComboBoxItem item = new ComboBoxItem { Content = name ?? code, Tag = code };
                machineCombo.Items.Add(item);
                if (code == machineModelNum)
                {
                    machineCombo.SelectedItem = item;
                }
            }
            if (machineCombo.SelectedIndex < 0 && machineCombo.Items.Count > 0)
            {
                machineCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The ports are shown by their device names where WMI knows them, e.g. "USB Serial Port
        /// (COM3)", and opened by their port names, kept in Tag.
        /// </summary>
        private void SerialPortInit()
        {
            List<string> fullNames = SerialPortCommumication.GetFullSerialportName();
            foreach (string port in SerialPortCommumication.GetSerialPortName())
            {
                string shown = fullNames.Find(name => name.Contains("(" + port + ")"));
                portCombo.Items.Add(new ComboBoxItem { Content = shown ?? port, Tag = port });
            }
            if (portCombo.Items.Count > 0)
            {
                portCombo.SelectedIndex = 0;
            }
        }

        private static string ItemText(ComboBox combo)
        {
            return ((ComboBoxItem)combo.SelectedItem).Content.ToString();
        }

        private void connectBtn_Click(object sender, RoutedEventArgs e)
        {
            ushort slaveAddr;
            if (machineCombo.SelectedItem == null || !ushort.TryParse(stationTBox.Text, out slaveAddr))
            {
                new ViewHandler().WarningWindowOpen("InputParaFailedLang");
                return;
            }
            string machineNum = ((ComboBoxItem)machineCombo.SelectedItem).Tag.ToString();
            connectPbBar.Value = 0;
            resultTBlock.Text = TryFindResource("ConnectingLang") as string;
            if (autoRadioBtn.IsChecked == true)
            {
                // Every port is tried with every baud rate and parity offered for the own setting,
                // 8 data bits and 1 stop bit.
                List<string[]> commSetList = new List<string[]>();
                foreach (ComboBoxItem port in portCombo.Items)
                {
                    foreach (ComboBoxItem baud in baudCombo.Items)
                    {
                        foreach (ComboBoxItem parity in parityCombo.Items)
                        {
                            commSetList.Add(new string[] { port.Tag.ToString(), baud.Content.ToString(), "8", "1", parity.Content.ToString() });
                        }
                    }
                }
                connectPbBar.Maximum = Math.Max(commSetList.Count, 1);
                isConnecting = true;
                if (AutoSerialportCheckEvent != null)
                {
                    AutoSerialportCheckEvent(machineNum, commSetList, slaveAddr);
                }
            }
            else
            {
                if (portCombo.SelectedItem == null)
                {
                    new ViewHandler().WarningWindowOpen("InputParaFailedLang");
                    return;
                }
                List<string> customCommList = new List<string>
                {
                    ((ComboBoxItem)portCombo.SelectedItem).Tag.ToString(),
                    ItemText(baudCombo),
                    ItemText(dataBitsCombo),
                    ItemText(stopBitsCombo),
                    ItemText(parityCombo)
                };
                connectPbBar.Maximum = 1;
                isConnecting = true;
                if (CustomSerialportCheckEvent != null)
                {
                    CustomSerialportCheckEvent(machineNum, customCommList, slaveAddr);
                }
            }
        }

        private void disconnectBtn_Click(object sender, RoutedEventArgs e)
        {
            isConnecting = false;
            if (StopContToSerWindowEvent != null)
            {
                StopContToSerWindowEvent(true);
            }
            connectPbBar.Value = 0;
            resultTBlock.Text = TryFindResource("DisconnectLang") as string;
        }

        /// <summary>
        /// Progress of auto-detect: None marks one more setting tried (commInfo is the port setting
        /// last opened); the other values end the attempt. It arrives on the UI thread during the
        /// first pass and on the send thread afterwards.
        /// </summary>
        private void CommunicationControl_PbBarCallBackEvent(string commInfo, ConnectionFailedEnum connectInfo)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (connectInfo)
                {
                    case ConnectionFailedEnum.None:
                        connectPbBar.Value = Math.Min(connectPbBar.Value + 1, connectPbBar.Maximum);
                        resultTBlock.Text = (TryFindResource("ConnectingLang") as string) + " " + commInfo;
                        break;
                    case ConnectionFailedEnum.SerialPortOccupy:
                        ConnectFailed("SerialPortOccupyLang");
                        break;
                    case ConnectionFailedEnum.AllConnectTestFailed:
                        ConnectFailed("ConnectFailedLang");
                        break;
                }
            }));
        }

        /// <summary>
        /// The drive's answer to the identification read. With result false and openWarn false the
        /// model did not fit the drive, which the main window reports itself.
        /// </summary>
        private void CommunicationControl_ConnectionResaultViewEvent(string machinInfo, string commInfo, bool result, bool openWarn)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                isConnecting = false;
                connectPbBar.Value = connectPbBar.Maximum;
                if (result)
                {
                    resultTBlock.Text = (TryFindResource("ConnectSuccessLang") as string) + " " + (TryFindResource("Machine" + machinInfo) as string) + " " + commInfo;
                }
                else if (openWarn)
                {
                    ConnectFailed("ConnectFailedLang");
                }
                else
                {
                    resultTBlock.Text = TryFindResource("ConnectFailedLang") as string;
                }
            }));
        }

        private void ConnectFailed(string key)
        {
            isConnecting = false;
            connectPbBar.Value = 0;
            resultTBlock.Text = TryFindResource(key) as string;
            new ViewHandler().WarningWindowOpen(key);
        }

        private void SerialWindow_Closing(object sender, CancelEventArgs e)
        {
            // A connection still being sought when the window closes is given up; an established
            // one stays.
            if (isConnecting && StopContToSerWindowEvent != null)
            {
                StopContToSerWindowEvent(false);
            }
        }

        private void SerialWindow_Closed(object sender, EventArgs e)
        {
            CommunicationControl.PbBarCallBackEvent -= CommunicationControl_PbBarCallBackEvent;
            CommunicationControl.ConnectionResaultViewEvent -= CommunicationControl_ConnectionResaultViewEvent;
            SeriportSetWinOpen = false;
        }
    }
}
