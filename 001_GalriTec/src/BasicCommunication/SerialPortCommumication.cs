using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.IO.Ports;

namespace GalriTec.BasicCommunication
{
    public class SerialPortCommumication
    {
        private SerialPort serialPort;
        private String commErrorMessage;
        /// <summary>
        /// Static, so it holds the settings of the last successful open across all instances.
        /// </summary>
        public static String GetCommInfo = "";
       
        public String CommErrorMessage
        {
            get { return commErrorMessage; }
            set { commErrorMessage = value; }
        }
        public ConnectionFailedEnum commFailedEnum;
        public SerialPortErrorEnum seriportError;
        public SerialPortCommumication()
        {
            serialPort = new SerialPort();
        }

        /// <summary>
        /// 获取串口带com名称的集合
        /// </summary>
        /// <returns></returns>
        public static List<string> GetFullSerialportName()
        {
            List<string> deviceList = new List<string>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM WIN32_PnPEntity"))
            {
                ManagementObjectCollection coll = searcher.Get();
                foreach (ManagementObject device in coll)
                {
                    // Case-sensitive substring match; the entry is the whole device name, not just
                    // the port.
                    if (device.Properties["Name"].Value != null && device.Properties["Name"].Value.ToString().Contains("COM"))
                    {
                        deviceList.Add(device.Properties["Name"].Value.ToString());
                    }
                }
                searcher.Dispose();
            }
            return deviceList;
        }

        //获取串口测试，无com端口号
        public static List<string> GetSerialPortName()
        {
            List<string> deviceList = new List<string>();
            try
            {
                Microsoft.Win32.RegistryKey keyCom = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Hardware\\DeviceMap\\SerialComm");
                if (keyCom != null)
                {
                    string[] sSubKeys = keyCom.GetValueNames();  //这个GetValueNames()返回值键.GetValue方法返回，返回给定值的数据。  
                    foreach (string name in sSubKeys)
                    {
                        deviceList.Add((string)keyCom.GetValue(name));
                    }
                    return deviceList;
                }
                else
                {
                    deviceList.Clear();
                    return deviceList;
                }
            }
            catch (Exception)
            {
                // Any registry failure yields an empty list instead of an exception.
                deviceList.Clear();
                return deviceList;
            }
        }

        public string GetSerialportInfo()
        {
            // Fields are separated by two spaces, e.g. "COM3  9600  8  One  None".
            string strCommInfo = serialPort.PortName + "  ";
            strCommInfo += serialPort.BaudRate + "  ";
            strCommInfo += serialPort.DataBits + "  ";
            strCommInfo += serialPort.StopBits + "  ";
            strCommInfo += serialPort.Parity;
            return strCommInfo;

        }

        //打开一个串口
        public bool SerialPortOpen(string com, string baudRate, string dataBits, string stopBit, string parity, int timeOut)
        {
            bool ret = false;
            try
            {
                // Closing first means the IsOpen check below normally passes; the else branch
                // returns false only if the port stayed open.
                SerialClose();                   //先关闭串口
                int _baudrate = int.Parse(baudRate);
                int _dataBits = int.Parse(dataBits);
               
                StopBits _stopbits = StopBits.None;
                if (stopBit == "1")
                {
                    _stopbits = StopBits.One;
                }
                else if (stopBit == "1.5")
                {
                    _stopbits = StopBits.OnePointFive;
                }
                else if (stopBit == "2")
                {
                    _stopbits = StopBits.Two;
                }
                else
                {
                    // Any other text gives StopBits.None, which SerialPort rejects, so opening
                    // then fails with SerialPortOpenFailed.
                    _stopbits = StopBits.None;
                }

                Parity _parity = Parity.None;
                if (parity == "偶" || parity.ToLower() == "even")
                {
                    _parity = Parity.Even;
                }
                else if (parity == "奇" || parity.ToLower() == "odd") 
                {
                    _parity = Parity.Odd;
                }
                else
                {
                    _parity = Parity.None;
                }

                if (!serialPort.IsOpen)          //串口没有打开
                {
                    // Reset only here; commErrorMessage keeps its last text after a successful
                    // open.
                    commFailedEnum = ConnectionFailedEnum.None;
                    serialPort.PortName = com;
                    serialPort.BaudRate = _baudrate;
                    serialPort.DataBits = _dataBits;
                    serialPort.StopBits = _stopbits;
                    serialPort.Parity = _parity;
                    serialPort.ReceivedBytesThreshold = 1;
                    serialPort.ReadTimeout = timeOut;                 
                    serialPort.Open();  //打开
                    GetCommInfo = GetSerialportInfo();            //打开时，获取串口参数信息
                    ret = true;
                }
                else                            //串口已经打开了
                {
                    ret = false;
                }
            }
            catch (UnauthorizedAccessException err)
            {
                ret = false;
                commFailedEnum = ConnectionFailedEnum.SerialPortOccupy;
            }
            catch (Exception err)
            {
                ret = false;
                // Also reached for unparsable baud rate or data bits and for a null parity string.
                commErrorMessage = "请检查串口参数是否设置正确";
                commFailedEnum = ConnectionFailedEnum.SerialPortOpenFailed;
            }
            return ret;
        }


        //关闭串口
        public bool SerialClose()
        {
            try
            {
                if (serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();                  //串口已经关闭
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                return false;
            }
        }

       

        //再次打开串口
        public bool lastSerialOpen()
        {
            bool ret = false;
            try
            {
                // Reopens with the settings already applied; failure returns false without setting
                // commFailedEnum.
                serialPort.Close();                  //尝试重新打开串口
                serialPort.Open();
                ret = true;
            }
            catch (Exception err)
            {

            }
            return ret;
        }

        public bool isWorking = false;

        /// <summary>
        /// Returns false when all responseNum bytes arrived and true on any failure; on failure
        /// revBuff is empty and seriportError gives the cause.
        /// </summary>
        public bool SendModbusData(byte[] sendBuff, ref byte[] revBuff, int responseNum)
        {
        
            isWorking = true;
            try
            {
                serialPort.Write(sendBuff, 0, sendBuff.Length);
                revBuff = new byte[responseNum];
                for (int i = 0; i < responseNum; i++)
                {
                    // ReadTimeout applies per byte, so a missing reply can wait up to responseNum
                    // times the timeout, e.g. 8 bytes at 100 ms is 800 ms; the TimeoutException
                    // lands in the general catch.
                    revBuff[i] = (byte)serialPort.ReadByte();
                }
                // Drops bytes beyond the expected length so they are not read as the start of the
                // next reply.
                serialPort.DiscardInBuffer();
                seriportError = SerialPortErrorEnum.None;
                isWorking = false;
                return false;
            }
            catch (InvalidOperationException)
            {
                // Write throws this when the port is not open.
                seriportError = SerialPortErrorEnum.InvalidOperationException;
                isWorking = false;
                revBuff = new byte[0];
                return true;
            }
            catch (Exception)
            {
                seriportError = SerialPortErrorEnum.AllError;
                isWorking = false;
                revBuff = new byte[0];
                return true;
            }
        }
    }
}
