/*
 * Connects a parameter UI, through Parameter2Control's static events, to a serial Modbus device
 * and an XML parameter file. Read and write requests build a frame, record the expected reply
 * length and send it. serial_DataReceived gathers bytes until that length arrives and raises
 * CommResponseEvent, while a 100 ms timer resends the last frame after about a second without a
 * reply and reports a timeout after ten resends. Table requests build a grade-filtered DataSet
 * from ParameterConfig.xml in the startup folder, which initialisation or import must put there
 * first.
 */
using System;
using System.Collections.Generic;
using PcConntrolSpaceParameter2;
using System.IO;
using ParameterControl;
using System.Data;
using System.Threading;
using System.Xml;
using System.IO.Ports;
using System.Timers;
using System.Windows.Forms;
using ModbusTreatySpace;
using XmlSpace;
using Config;

namespace ParameterModule
{
    public class Parameter2Module
    {
        /// <summary>
        /// Raised by the grade change handler with a table rebuilt for the new grade.
        /// </summary>
        public delegate void UpdateDataTable(DataSet NewTable);
        public static event UpdateDataTable UpdateDataTableEvent;

        /// <summary>
        /// Raised with a freshly built table after a machine configuration is loaded or a parameter
        /// file is imported.
        /// </summary>
        public delegate void DataInitTable(DataSet Data);
        public static event DataInitTable TableInitEvent;
     
        /// <summary>
        /// Raised on the serial receive thread with the index from
        /// modbus.ReturnFunctionCoderAddress and the register values parsed from the reply.
        /// </summary>
        public delegate void CommResponse(int Index, List<UInt32> buff);
        public static event CommResponse CommResponseEvent;

        /// <summary>
        /// Raised on its own thread once the timer has given up resending the last frame.
        /// </summary>
        public delegate void ResponseTimeOver();
        public static event ResponseTimeOver ResponseTimeOverEvent;
      
        private SerialPort serial = new SerialPort();

        private System.Timers.Timer timeTick = new System.Timers.Timer();
        /// <summary>
        /// Collects reply bytes across DataReceived calls until responseNum is reached, then is
        /// cleared.
        /// </summary>
        private List<byte> buffList = new List<byte>();
        /// <summary>
        /// Timer ticks since the last send or resend while a reply is awaited. It is reset to 0
        /// whenever nothing is awaited.
        /// </summary>
        private int timeCount = 0;
        private bool wartingResponse = false;//正在等响应

        /// <summary>
        /// Resends made for the current frame. It is reset on a complete reply or after giving up.
        /// </summary>
        private int reSendCount = 0;
        /// <summary>
        /// Last frame written, kept so the timer can resend it unchanged.
        /// </summary>
        private byte[] oldBuff;
        /// <summary>
        /// Reply length in bytes expected for the last request, taken from modbus.ResponseNumber. A
        /// reply counts as complete once buffList holds at least this many bytes.
        /// </summary>
        private int responseNum;

        private Modbus modbus = new Modbus();
        /// <summary>
        /// Indexed by grade: the password request returns the entry at the requested grade.
        /// </summary>
        private string[] RootPasswrod = new string[]{"","ROOT_PASSWORD_1","ROOT_PASSWORD_2"}; // 密码对应等级
        /// <summary>
        /// One name column plus eight value columns in each DataTable built by ReadConfigTable.
        /// </summary>
        private int ColumnNum = 9;
        /// <summary>
        /// Parameters whose level is 2 or more appear in the table only when this is at least 2.
        /// </summary>
        private int RootGrade = 0;
        private string ConfigFileName = "ParameterConfig.xml";
        private string[] language = new string[] { "chinese", "english" };
        private int languageIndex = 0;
        #region 构造函数
        public Parameter2Module()
        {
            // The events are static, so they keep a reference to this instance until the close
            // handler removes the handlers. A second instance would add a second set of handlers.
            Parameter2Control.CloseEvent += new Parameter2Control.Close(Parameter2Control_CloseEvent);
            Parameter2Control.WriteEvent += new Parameter2Control.Write(Parameter2Control_WriteEvent);
            Parameter2Control.ReadEvent += new Parameter2Control.Read(Parameter2Control_ReadEvent);
            Parameter2Control.TableInitToModuleEvent += new Parameter2Control.TableInitToModule(Parameter2Control_TableInitToModuleEvent);
            Parameter2Control.GetRootPasswordToModuleEvent += new Parameter2Control.GetRootPasswordToModule(Parameter2Control_GetRootPasswordToModuleEvent);
            Parameter2Control.RootChangeToModuleEvent += new Parameter2Control.RootChangeToModule(Parameter2Control_RootChangeToModuleEvent);
            Parameter2Control.EditToModuelEvent += new Parameter2Control.EditToModuel(Parameter2Control_EditToModuelEvent);
            Parameter2Control.GetDataFormModuelEvent += new Parameter2Control.GetDataFormModuel(Parameter2Control_GetDataFormModuelEvent);
            Parameter2Control.GetParameterListToModuelEvent += new Parameter2Control.GetParameterListToModuel(Parameter2Control_GetParameterListToModuelEvent);

            Parameter2Control.CloseSerialToModuelEvent += new Parameter2Control.CloseSerialToModuel(Parameter2Control_CloseSerialToModuelEvent);
            Parameter2Control.OpenSerialToModuelEvent += new Parameter2Control.OpenSerialToModuel(Parameter2Control_OpenSerialToModuelEvent);
            Parameter2Control.GetSerialComToModuelEvent += new Parameter2Control.GetSerialComToModuel(Parameter2Control_GetSerialComToModuelEvent);
            Parameter2Control.GetSerialStatusModuelEvent += new Parameter2Control.GetSerialStatusToModuel(Parameter2Control_GetSerialStatusModuelEvent);

            Parameter2Control.SaveParameterToModuelEvent += new Parameter2Control.SaveParameterToModuel(Parameter2Control_SaveParameterToModuelEvent);
            Parameter2Control.InputParameterToModuelEvent += new Parameter2Control.InputParameterToModuel(Parameter2Control_InputParameterToModuelEvent);
           
            serial.DataReceived += new SerialDataReceivedEventHandler(serial_DataReceived);

            // Ticks every 100 ms from construction on, whether or not the port is open. Only ticks
            // while a reply is awaited count toward a timeout.
            timeTick.Interval = 100;
            timeTick.Elapsed += new ElapsedEventHandler(timeTick_Elapsed);
            timeTick.Enabled = true;

            Parameter2.TestEvent += new Parameter2.Test(Parameter2_TestEvent);

            LanguageTyped();
        }
        #endregion

        #region 参数保存 （exe->dll）
        void Parameter2Control_SaveParameterToModuelEvent(string path)
        {
            string startUpPath = Application.StartupPath;

            FileInfo file = new FileInfo(startUpPath + "\\" + ConfigFileName);

            // Exports the working parameter file to the chosen path, overwriting any file there.
            file.CopyTo(path, true);

        }
        #endregion

        #region 参数输入 （exe->dll）
        bool Parameter2Control_InputParameterToModuelEvent(string path)
        {
            bool temp = false;
            // Import overwrites the working file, then reloads the table. Any failure, including a
            // malformed file while building the table, returns false, though a completed copy
            // stays in place.
            try
            {
                FileInfo file = new FileInfo(path);
                string startUpPath = Application.StartupPath;
                file.CopyTo(startUpPath + "\\" + ConfigFileName, true);
                TableInitEvent(ReadConfigTable());
                temp = true;
            }
            catch
            {
                temp = false;
            }

            return temp;

        }
        #endregion



        #region 串口关闭（exe->dll）
        void Parameter2Control_CloseSerialToModuelEvent()
        {
            serial.Close();
        }
        #endregion

        #region  串口打开（exe->dll）
        bool Parameter2Control_OpenSerialToModuelEvent(string com)
        {
            bool temp = false;

            // Fixed line settings are 57600 baud, 8 data bits, no parity and one stop bit, so the
            // device must match them.
            serial.BaudRate = 57600;//波特率对应
            serial.PortName = com;
            serial.Parity = Parity.None;
            serial.DataBits = 8;
            serial.StopBits = StopBits.One;
            try
            {
                serial.Open();
                // Clears any wait left from before the port was opened, so the timer does not
                // resend into the new connection.
                timeCount = 0;
                wartingResponse = false;
                temp = true;
            }
            catch
            {
                temp = false;
            }
            return temp;
        }
        #endregion

        #region 获取串口号（exe->dll）
        string[] Parameter2Control_GetSerialComToModuelEvent()
        {
            string[] temp = SerialPort.GetPortNames();

            return temp;
        }
        #endregion

        #region 获取串口状态（exe->dll）
        bool Parameter2Control_GetSerialStatusModuelEvent()
        {
            bool temp = serial.IsOpen;
            return temp;
        }
        #endregion

        #region 接收数据（dll<-engine）
        void serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on a serial-port worker thread, while the timer raises Elapsed on a thread-pool
            // thread; both lock buffList while touching it and the retry counters.
            int tempCount = serial.BytesToRead;
            // Only the bytes already available are read. A reply may arrive over several calls, so
            // they are accumulated.
            byte[] tempBuff = new byte[tempCount];
            serial.Read(tempBuff, 0, tempCount);
            lock (buffList)
            {
                foreach (byte b in tempBuff)
                {
                    buffList.Add(b);
                }
                

                // Completion is judged by length alone. With responseNum 8, chunks of 3 and 5
                // bytes complete the reply on the second call, and any extra bytes go to
                // CommResponseDeal along with it.
                if (buffList.Count >= responseNum)
                {
                    // Clearing the wait and the counters before parsing stops the timer from
                    // resending a frame that has been answered.
                    wartingResponse = false;
                    timeCount = 0;
                    reSendCount = 0;

                    CommResponseDeal(buffList);

                    buffList.Clear();



                    
                }
            }
        }
        #endregion

        void Parameter2_TestEvent()
        {
        }

        #region timer dell with timeout
        void timeTick_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (buffList)
            {
                if (wartingResponse)
                {
                    // Eleven ticks (about 1.1 s) without a complete reply count as one timeout.
                    timeCount++;
                    // The count is reset after each resend, so the next resend waits another
                    // full interval.
                    if (timeCount > 10)//starts check
                    {
                        // The first ten timeouts each resend oldBuff and the eleventh gives up. A
                        // frame is therefore sent at most eleven times, and failure is reported
                        // after roughly 12 s.
                        reSendCount++;
                        if (reSendCount > 10)
                        {
                            reSendCount = 0;
                            timeCount = 0;

                            // Raising the event on a new thread lets its subscribers run outside
                            // this lock without holding up the timer.
                            Thread OverTimeThread = new Thread(new ThreadStart(OverTime));
                            OverTimeThread.Start();

                            wartingResponse = false;
                        }
                        //继续发送
                        else
                        {
                            // Drops any partial reply so that bytes from the earlier attempt do
                            // not count toward the resent one.
                            buffList.Clear();
                            timeCount = 0;

                            serial_DataSend(oldBuff);
                        }

                    }

                }
                else 
                {
                    // Keeps the count at zero while idle, so a new wait starts counting from zero.
                    timeCount = 0;    
                }
            }
        }

        #endregion

        #region 通信失败提示
        void OverTime()
        {
            if (ResponseTimeOverEvent != null)
            {
                ResponseTimeOverEvent();
            }
        }
        #endregion

        #region  驱动器返回响应数据
        //驱动器返回响应数据
        void CommResponseDeal(List<byte> buff)
        {
            // The parser takes the whole collected reply, and its Return properties are read
            // below.
            modbus.Receive(buff);//读取modbus指令

            if (modbus.ReturnCmd == CommModel.Write_06) 
            {
                buff = null;
            }

            List<UInt32> Temp = new List<uint>();

            for (int i = 0; i < modbus.ReturnRegistersCount; i++) 
            {
                Temp.Add(modbus.ReturnRegistersValue[i]);
            }

            // Called from the receive handler while it holds the buffList lock, so subscribers run
            // on the serial thread inside that lock.
            CommResponseEvent(modbus.ReturnFunctionCoderAddress, Temp);
        }
        #endregion

        #region 数据下发
        void serial_DataSend(byte[] buff)
        {
            // If the port is closed, Write throws before the wait is marked, so no resend follows.
            // Otherwise the timer starts counting on its next tick.
            serial.Write(buff, 0, buff.Length);
            oldBuff = buff;
            wartingResponse = true;
        }

        #endregion

        #region 构建写数据  dll<-exe
        void Parameter2Control_WriteEvent(UInt16 Index, UInt16[] Value)
        {
            // Only Value[0] is written, as one register at Index. Further elements are ignored,
            // and an empty array throws.
            modbus.WriteSingleRegister_06(1, Index, Value[0]);
            responseNum = modbus.ResponseNumber;
            // responseNum is set before sending so that a fast reply is measured against this
            // request's length.
            serial_DataSend(modbus.DataBuff_06);//写完数据自动执行写入动作
        }
        #endregion

        #region 读取数据输入  dll->exe
        void Parameter2Control_ReadEvent(UInt16 Index, UInt16 Num)
        {
            // Requests Num registers starting at Index. The expected reply length comes from the
            // parser for this request.
            modbus.ReadHoldRegisters_03(1, Index, Num);
            responseNum = modbus.ResponseNumber;
            serial_DataSend(modbus.DataBuff_03);
        }
        #endregion

        #region 参数函数输入下发
        void ParameterSend()
        {
        }
        #endregion

        #region 参数函数输入返回
        void ParameterResponseOverTime()
        {
        }
        #endregion

        #region 取root密码（exe->dll）
        string Parameter2Control_GetRootPasswordToModuleEvent(int root)
        {
            // A grade outside the array throws IndexOutOfRangeException.
            return RootPasswrod[root];
        }
        #endregion

        #region 用户路线切换（exe->dll）
        void Parameter2Control_RootChangeToModuleEvent(int Grade)
        {
            // The grade is stored first because ReadConfigTable filters rows by RootGrade.
            RootGrade = Grade;
            DataSet NewTable = ReadConfigTable();
            UpdateDataTableEvent(NewTable);
        }
        #endregion

        void LanguageTyped() 
        {
        }

        #region 初始化加载参数列表（exe->dll）
        void Parameter2Control_TableInitToModuleEvent()
        {
            //参数配置加载
            string path = Application.StartupPath;//获取可执行文件路径
            // Strips the last folder from the startup path to reach its parent, where Setting.ini
            // and Machine.xml are read. For example, C:\App\bin becomes C:\App.
            int i = path.LastIndexOf("\\");
            string newPath = path.Remove(i);//上层文件目录


            IniConfig  config = new IniConfig(newPath + "\\Setting.ini");
            // IniReadValue yields no text for a missing key and int.Parse then throws, so both
            // numeric keys must be present.
            int typed = int.Parse(config.IniReadValue("Setting", "MachineTyped"));
            int name = int.Parse(config.IniReadValue("Setting", "MachineName"));
            string languageName = config.IniReadValue("Setting", "Language");

            XmlDocument doc = new XmlDocument();

            FileStream fs = new FileStream(newPath + "\\Machine.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fs);
            // Takes the second top-level node of Machine.xml, then its first child, whose children
            // are matched against the language name.
            XmlNodeList nodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;
            
            string fileName = "";
            foreach (XmlNode node in nodeList) 
            {
                if (node.Name == languageName) 
                {
                    // Picks the file name by position: child number typed of the language element,
                    // then its child number name, then that node's first attribute. For example,
                    // typed 1 and name 0 select the first child of the second child.
                    fileName = node.ChildNodes.Item(typed).ChildNodes.Item(name).Attributes.Item(0).InnerText;
                    break;
                }
            }

            fs.Close();

            //复制
            FileInfo file = new FileInfo(path + "\\Init\\" + fileName);

            // The selected file from the Init folder under the startup path replaces the working
            // parameter file before the table is rebuilt from it.
            file.CopyTo(path + "\\" + ConfigFileName, true);

            //表格刷新
            TableInitEvent(ReadConfigTable());

           
        }
        #endregion

        #region 从配置文件中读取参数配置表（dll<-config）
        DataSet ReadConfigTable()
        {
            DataSet dt = new DataSet();

            XmlDocument doc = new XmlDocument();
            XmlOperation configXml = new XmlOperation(Application.StartupPath + "\\" + ConfigFileName);

            // Each child of the ParameterConfig node becomes one DataTable named after the
            // element.
            XmlNode xml = configXml.XmlReadFileValueNode("ParameterConfig", null, null, null);
            string[] tableName = new string[xml.ChildNodes.Count];//根据配置创建的表个数
            XmlNodeList tableNameNodeList = xml.ChildNodes;
            for (int i = 0; i < tableName.Length; i++)
            {
                tableName[i] = tableNameNodeList.Item(i).Name;
            }


            XmlNodeList RowName = tableNameNodeList.Item(0).ChildNodes.Item(0).ChildNodes;//根据配置创建的列
            string[] array = new string[ColumnNum];
            // Captions come from the first table only. Caption 0 is that table element's first
            // attribute, and captions 1 to 8 are the names of the first eight children of its
            // first parameter. Every table gets these captions, and fewer than eight children
            // makes Item return null and throw.
            array[0] = xml.ChildNodes.Item(0).Attributes.Item(0).InnerText;
            for (int i = 1; i < array.Length; i++)
            {
                array[i] = RowName.Item(i - 1).Name;
            }


            for (int i = 0; i < tableName.Length; i++)
            {
                dt.Tables.Add();
                dt.Tables[i].TableName = tableName[i];

                #region 创建列
                for (int j = 0; j < array.Length; j++)
                {
                    // Columns.Add() gives default column names, so only the captions carry the
                    // configured names.
                    dt.Tables[i].Columns.Add();
                    dt.Tables[i].Columns[j].Caption = array[j];
                }
                #endregion

                #region 创建行
                XmlNodeList xmlNode = tableNameNodeList.Item(i).ChildNodes;


                for (int j = 0; j < xmlNode.Count; j++)
                {
                    XmlNode tempNode = xmlNode.Item(j);

                    // The fourteenth child of a parameter holds its level. Rows below level 2 are
                    // always listed and higher ones only at grade 2 and up, so level 3 shows at
                    // grade 2 but not at grade 1.
                    string temp = tempNode.ChildNodes.Item(13).InnerText.ToString();
                    if (int.Parse(temp) < 2 || (int.Parse(temp) >= 2 && RootGrade >= 2))
                    {
                        dt.Tables[i].Rows.Add();
                        dt.Tables[i].Rows[dt.Tables[i].Rows.Count - 1][0] = xmlNode.Item(j).Name;

                        for (int k = 1; k < ColumnNum; k++)
                        {
                            // Values are looked up in the parameter node by caption, so each row
                            // lines up with the captions taken from the first table.
                            string temp1 = configXml.XmlReadFileValueString(tempNode, array[k]);

                            dt.Tables[i].Rows[dt.Tables[i].Rows.Count - 1][k] = temp1;
                        }
                    }
                }

                #endregion
            }

            configXml.XmlClose();

            return dt;
        }
        #endregion

        #region 参数修改保存（exe->dll）
        void Parameter2Control_EditToModuelEvent(string Name, string Value)
        {
            XmlOperation configXml = new XmlOperation(Application.StartupPath + "\\" + ConfigFileName);

            XmlNode xml = configXml.XmlReadFileValueNode("ParameterConfig", null, null, null);
           
            XmlNodeList tableNameNodeList = xml.ChildNodes;
            // Searches the tables in order and edits only the first parameter element whose name
            // matches. If none matches, nothing is written.
            for (int i = 0; i < tableNameNodeList.Count; i++)
            {
                XmlNodeList RowName = tableNameNodeList.Item(i).ChildNodes;//根据配置创建的列
                for (int j = 0; j < RowName.Count; j++)
                {
                    if (RowName.Item(j).Name == Name)
                    {
                        // Writes Value into the child named like the parameter's second child,
                        // addressed through the table and parameter names.
                        configXml.XmlWriteFileValueString("ParameterConfig", xml.ChildNodes.Item(i).Name, Name, xml.ChildNodes.Item(i).ChildNodes.Item(j).ChildNodes.Item(1).Name, Value);
                        // Clearing Value serves as the found flag that ends the outer loop.
                        Value = null;
                        break;
                    }
                }

                if (Value == null) 
                {
                    break;
                }
            }

            configXml.XmlClose();
        }
        #endregion

        #region 单个参数数据获取（exe->dll）
        string[] Parameter2Control_GetDataFormModuelEvent(string Table, string Name)
        {
            XmlOperation configXml = new XmlOperation(Application.StartupPath + "\\" +ConfigFileName);

            // SelectSingleNode treats Name as an XPath relative to the table node. A missing name
            // leaves temp1 null, and the next line throws.
            XmlNode xml = configXml.XmlReadFileValueNode("ParameterConfig", Table, null, null);

            XmlNode temp1 = xml.SelectSingleNode(Name);

            XmlNodeList xw = temp1.ChildNodes;
            string[] tempString = new string[xw.Count];

            for (int z = 0; z < xw.Count; z++)
            {
                tempString[z] = xw.Item(z).InnerText;
            }
            configXml.XmlClose();
            return tempString;
        }
        #endregion

        #region  指定参数列表  （exe->dll）
        string[] Parameter2Control_GetParameterListToModuelEvent(string Name)
        {
            XmlDocument doc = new XmlDocument();
            XmlOperation configXml = new XmlOperation(Application.StartupPath + "\\" + ConfigFileName);

            XmlNode xml = configXml.XmlReadFileValueNode("ParameterConfig", null, null, null);
            XmlNodeList tableNameNodeList = xml.ChildNodes;
            string[] temp = null;
            // Unlike the single-parameter lookup, this searches every table and returns the child
            // texts of the first match, or null when no table holds the name.
            for (int i = 0; i < tableNameNodeList.Count; i++)
            {
                XmlNodeList RowName = tableNameNodeList.Item(i).ChildNodes;//根据配置创建的列
                for (int j = 0; j < RowName.Count; j++)
                {
                    if (RowName.Item(j).Name == Name)
                    {
                        temp = new string[RowName.Item(j).ChildNodes.Count];
                        for (int k = 0; k < temp.Length; k++)
                        {
                            temp[k] = RowName.Item(j).ChildNodes.Item(k).InnerText;
                        }
                        break;
                    }
                }
                if (temp != null)
                {
                    break;
                }
            }

            configXml.XmlClose();
            return temp;
        }
        #endregion

        void Parameter2Control_CloseEvent()
        {
            // Removing a new delegate for the same method and target detaches the handler added in
            // the constructor, because delegates compare by target and method.
            Parameter2Control.CloseEvent -= new Parameter2Control.Close(Parameter2Control_CloseEvent);
            Parameter2Control.WriteEvent -= new Parameter2Control.Write(Parameter2Control_WriteEvent);
            Parameter2Control.ReadEvent -= new Parameter2Control.Read(Parameter2Control_ReadEvent);
            Parameter2Control.TableInitToModuleEvent -= new Parameter2Control.TableInitToModule(Parameter2Control_TableInitToModuleEvent);
            Parameter2Control.GetRootPasswordToModuleEvent -= new Parameter2Control.GetRootPasswordToModule(Parameter2Control_GetRootPasswordToModuleEvent);
            Parameter2Control.EditToModuelEvent -= new Parameter2Control.EditToModuel(Parameter2Control_EditToModuelEvent);
            Parameter2Control.GetDataFormModuelEvent -= new Parameter2Control.GetDataFormModuel(Parameter2Control_GetDataFormModuelEvent);
            Parameter2Control.GetParameterListToModuelEvent -= new Parameter2Control.GetParameterListToModuel(Parameter2Control_GetParameterListToModuelEvent);

            Parameter2Control.CloseSerialToModuelEvent -= new Parameter2Control.CloseSerialToModuel(Parameter2Control_CloseSerialToModuelEvent);
            Parameter2Control.OpenSerialToModuelEvent -= new Parameter2Control.OpenSerialToModuel(Parameter2Control_OpenSerialToModuelEvent);
            Parameter2Control.GetSerialComToModuelEvent -= new Parameter2Control.GetSerialComToModuel(Parameter2Control_GetSerialComToModuelEvent);
            Parameter2Control.GetSerialStatusModuelEvent -= new Parameter2Control.GetSerialStatusToModuel(Parameter2Control_GetSerialStatusModuelEvent);

            
        }
    }
}
