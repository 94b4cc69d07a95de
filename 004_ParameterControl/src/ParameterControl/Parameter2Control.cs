/*
 * Relays events between a parameter view (the static events of Parameter2) and a parameter module
 * (Parameter2Module), using its own static events as the link in both directions. Bulk read and
 * write requests only store a list of names and set a flag. A 10 ms timer then sends one parameter
 * at a time, and the module's response callback clears the busy flag, updates the view and the
 * progress bar, and reports when the batch is done. CommFlag and Global hold the transfer state
 * that the timer, the response handler and the view handlers share; each is replaced by a new
 * instance on close, timeout or reset. The constructor raises TableInitToModuleEvent directly, so
 * a handler for it must already be attached or construction throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using ParameterModule;
using MyClassSpace;
using PcConntrolSpaceParameter2;

namespace ParameterControl
{
    public class Parameter2Control
    {
        /// <summary>
        /// Holds the name of the parameter last requested by ReadOne and the count of responses
        /// received in the current batch.
        /// </summary>
        GolbalParameter Global = new GolbalParameter();
        Parameter2Module Parameter_M;
        /// <summary>
        /// No SynchronizingObject is set, so Elapsed runs on thread-pool threads rather than on the
        /// thread that built this object.
        /// </summary>
        System.Timers.Timer SystemTick=new System.Timers.Timer();
        //串口標志
        Flag CommFlag = new Flag();
        /// <summary>
        /// The timer takes names from the front of this list. WriteCountMax keeps the starting
        /// count, so progress can still be computed after items are removed.
        /// </summary>
        List<String> WriteNameList;
        Int32 WriteCountMax;
        /// <summary>
        /// Works the same way as the write list and count, but for reads.
        /// </summary>
        List<String> ReadNameList;
        Int32 ReadCountMax;
        //語言參數
        String[] MessageString = new String[17];
        //伺服使能參數
        bool ServoEnable = false;
        //權限
        int RootGrade = 0;

#region Delegate

        public delegate void UpdataOneDateToView(String name, String Data);
        public static event UpdataOneDateToView UpdateOneDataToViewEvent;

        /// <summary>
        /// Passes the module's dataset to the view unchanged.
        /// </summary>
        private void Parameter2Module_UpdateDataTableEvent(System.Data.DataSet NewData)
        {
            UpdateDataTableToViewEvent(NewData);
        }

        public delegate void UpdataDateTableToView(System.Data.DataSet NewTable);
        public static event UpdataDateTableToView UpdateDataTableToViewEvent;

        /// <summary>
        /// Passes the module's initial table to the view unchanged.
        /// </summary>
        private void Parameter2Module_TableInitEvent(System.Data.DataSet Data)
        {
            TableInitToViewEvent(Data);
        }
        public delegate void TableInitToView(System.Data.DataSet Data);
        public static event TableInitToView TableInitToViewEvent;

        public delegate void MsgBox(String msg, String OkString);
        public static event MsgBox MsgBoxEvent;

        public delegate string GetParameterNameFormView(int Groud, int Rows);
        public static event GetParameterNameFormView GetParameterNameFormViewEvent;

        public delegate String[] SearchDataList(String Value);
        public static event SearchDataList SearchDataListEvent;

        public delegate void DataChanegResult(Boolean Result, String Value);
        public static event DataChanegResult DataChanegResultEvent;

        public delegate void ProgressBarNum(int BarNum);
        public static event ProgressBarNum ProgressBarNumEvent;
  
        public delegate void ReadAll();
        public static event ReadAll ReadAllEvent;

        public delegate String GetRootPasswordToModule(int root);
        public static event GetRootPasswordToModule GetRootPasswordToModuleEvent;

        public delegate void RootChangeToModule(int root);
        public static event RootChangeToModule RootChangeToModuleEvent;

        public delegate void Close();
        public static event Close CloseEvent;

        /// <summary>
        /// Index is the parameter address and Num is the word count; ReadOne always passes 1.
        /// </summary>
        public delegate void Read(UInt16 Index, UInt16 Num);
        public static event Read ReadEvent;

        public delegate void Write(UInt16 Index, UInt16[] Value);
        public static event Write WriteEvent;

        public delegate void TableInitToModule();
        public static event TableInitToModule TableInitToModuleEvent;

        /// <summary>
        /// Returns a field array for one table row; the edit handler reads indexes 1, 8, 9, 13 and
        /// 14.
        /// </summary>
        public delegate String[] GetDataFormModuel(String TableName, String Name);
        public static event GetDataFormModuel GetDataFormModuelEvent;

        public delegate void EditToModuel(String Name, String Value);
        public static event EditToModuel EditToModuelEvent;

        /// <summary>
        /// Returns a field array for one parameter. This class uses index 1 as the value, 7 as the
        /// address, 11 as a signed flag and 12 as the number of decimal places.
        /// </summary>
        public delegate String[] GetParameterListToModuel(String Name);
        public static event GetParameterListToModuel GetParameterListToModuelEvent;

        public delegate String GetPreviousNameToModuel(String Name);
        public static event GetPreviousNameToModuel GetPreviousNameToModuelEvent;

        public delegate Boolean OpenSerialToModuel(String Name);
        public static event OpenSerialToModuel OpenSerialToModuelEvent;

        public delegate void CloseSerialToModuel();
        public static event CloseSerialToModuel CloseSerialToModuelEvent;

        public delegate String[] GetSerialComToModuel();
        public static event GetSerialComToModuel GetSerialComToModuelEvent;
        
        public delegate Boolean GetSerialStatusToModuel();
        public static event GetSerialStatusToModuel GetSerialStatusModuelEvent;

        public delegate void SaveParameterToModuel(String path);
        public static event SaveParameterToModuel SaveParameterToModuelEvent;

        public delegate Boolean InputParameterToModuel(String path);
        public static event InputParameterToModuel InputParameterToModuelEvent;
#endregion
        
        /// <summary>
        /// Order matters: handlers are attached first, then the module is created, the message
        /// strings are loaded, the table is requested, and only then does the timer start polling.
        /// </summary>
        public Parameter2Control()
        {
            Parameter2.OutputTheParameterListEvent += new Parameter2.OutputTheParameterList(SaveTheParameter);
            Parameter2.InputTheParameterListEvent += new Parameter2.InputTheParameterList(InputTheParameter);
            Parameter2.WriteParameterListAllEvent += new Parameter2.WriteParameterListAll(WriteAllParametere);
            Parameter2.ReadParameterListAllEvent += new Parameter2.ReadParameterListAll(ReadAllParameter);

            Parameter2.Parameter2CloseEvent += new Parameter2.Parameter2Close(CloseControl);
            Parameter2.EditTextEvent += new Parameter2.EditText(Parameter2_EditTextEvent);

            Parameter2.CloseTheCommEvent += new Parameter2.CloseTheComm(Parameter2_CloseTheCommEvent);
            Parameter2.OpenTheCommEvent += new Parameter2.OpenTheComm(Parameter2_OpenTheCommEvent);
            Parameter2.GetCommListEvent += new Parameter2.GetCommList(Parameter2_GetCommListEvent);

            Parameter2.ResetEvent += new Parameter2.Reset(Parameter2_ResetEvent);
                     
            Parameter2Module.CommResponseEvent += new Parameter2Module.CommResponse(Parameter2Module_CommResponeleEvent);
            Parameter2Module.TableInitEvent += new Parameter2Module.DataInitTable(Parameter2Module_TableInitEvent);
            Parameter2Module.UpdateDataTableEvent += new Parameter2Module.UpdateDataTable(Parameter2Module_UpdateDataTableEvent);
            
            Parameter2Module.ResponseTimeOverEvent += new Parameter2Module.ResponseTimeOver(Parameter2Module_ResponseTimeOverEvent);
  
            // Created after the subscriptions, so any event it raises from here on reaches these
            // handlers.
            Parameter_M = new Parameter2Module();

            StringInit();
            //表格初始化
            TableInitToModuleEvent();
            
            // Sets the interval to 10 ms, so a queued request goes out within about one tick after
            // the previous one is answered.
            SystemTick.Interval = 10;
            SystemTick.Elapsed += new System.Timers.ElapsedEventHandler(SystemTick_tick);
            SystemTick.Start();
        }

        //文字初始化
        private void StringInit()
        {
            // Setting.ini is read from the folder one level above the startup path. For example,
            // for ...\App\bin it is ...\App\Setting.ini. The language file comes from
            // ...\App\bin\Language\<Language>.ini.
            String path = System.Windows.Forms.Application.StartupPath;
            // If the path has no backslash, LastIndexOf returns -1 and Remove throws
            // ArgumentOutOfRangeException.
            int currentPathIndex = path.LastIndexOf(@"\");
            String newPath = path.Remove(currentPathIndex);

            Config.IniConfig inicoining = new Config.IniConfig(newPath + @"\Setting.ini");

            string sLanguageType = inicoining.IniReadValue("Setting", "Language");

            inicoining = new Config.IniConfig(path + @"\Language\" + sLanguageType + ".ini");

            // Slot n is filled from key "Messagen" for n from 0 to 16. Every message box below
            // passes slot 10 as its second argument.
            MessageString[0] = inicoining.IniReadValue("Message", "Message0");
            MessageString[1] = inicoining.IniReadValue("Message", "Message1");
            MessageString[2] = inicoining.IniReadValue("Message", "Message2");
            MessageString[3] = inicoining.IniReadValue("Message", "Message3");
            MessageString[4] = inicoining.IniReadValue("Message", "Message4");
            MessageString[5] = inicoining.IniReadValue("Message", "Message5");
            MessageString[6] = inicoining.IniReadValue("Message", "Message6");
            MessageString[7] = inicoining.IniReadValue("Message", "Message7");
            MessageString[8] = inicoining.IniReadValue("Message", "Message8");
            MessageString[9] = inicoining.IniReadValue("Message", "Message9");
            MessageString[10] = inicoining.IniReadValue("Message", "Message10");
            MessageString[11] = inicoining.IniReadValue("Message", "Message11");
            MessageString[12] = inicoining.IniReadValue("Message", "Message12");
            MessageString[13] = inicoining.IniReadValue("Message", "Message13");
            MessageString[14] = inicoining.IniReadValue("Message", "Message14");
            MessageString[15] = inicoining.IniReadValue("Message", "Message15");
            MessageString[16] = inicoining.IniReadValue("Message", "Message16");
        }

        private String[] Parameter2_GetCommListEvent()
        {
            return GetSerialComToModuelEvent();
        }

        private Boolean Parameter2_CloseTheCommEvent()
        {
            // Clears the transfer flags before the port closes, so the timer stops issuing
            // requests. This method always reports success.
            ResponseOverTime();
            CloseSerialToModuelEvent();
            return true;
        }

        private void Parameter2_ResetEvent()
        {
            // A reset is sent only when the port is open and no read or write batch is running;
            // otherwise a message is shown.
            if (GetSerialStatusModuelEvent())
            {
                if (CommFlag.ReadFlag)
                {
                    MsgBoxEvent(MessageString[2], MessageString[10]);
                    return;
                }
                else if (CommFlag.WriteFlag)
                {
                    MsgBoxEvent(MessageString[2], MessageString[10]);
                    return;
                }
                else
                {
                    UInt16 Index = 0;
                    UInt16[] Value = new UInt16[1];
                    Value[0] = 0x000B;
                    // Set before WriteEvent, so the response handler sees it even if the reply
                    // comes back during the call.
                    CommFlag.ResetFlag = true;
                    // Writes the single word 0x000B to index 0.
                    WriteEvent(Index, Value);
                }
            }
            else
            {
                MsgBoxEvent(MessageString[7], MessageString[10]);
            }
        }

        private Boolean Parameter2_OpenTheCommEvent(String ComName)
        {
            Boolean i = false;
            // An empty or null port name returns false with no message. Otherwise the module's
            // result is returned, and a message is shown when it fails.
            if ((ComName == "") || (ComName == null))
            {
                i = false;
            }
            else
            {
                i = OpenSerialToModuelEvent(ComName);
                if (!i)
                {
                    MsgBoxEvent(MessageString[9], MessageString[10]);
                }
            }
            return i;
        }
#region Timer
        private void ResponseOverTime()
        {
            //結束讀取寫入的時候清除之前的讀取寫入指令
            CommFlag = new Flag();
            Global = new GolbalParameter();
        }

        private void SystemTick_tick(Object sender, EventArgs e)
        {
            StringDeal StringDealing = new StringDeal();
            // A request goes out only when CommIsbusy is false, that is, after the previous one
            // was answered. With 3 names, three requests go out one after another, and the next
            // free tick finds the list empty and clears ReadFlag.
            if (CommFlag.ReadFlag)
            {
                if (!CommFlag.CommIsbusy)
                {
                    if (ReadNameList.Count > 0)
                    {
                        CommFlag.CommIsbusy = true;
                        ReadOne(ReadNameList[0], 1);
                        // The name is removed only after sending, so the item in flight has
                        // already left the list when its response arrives.
                        ReadNameList.RemoveAt(0);

                    }
                    else
                    {
                        CommFlag.ReadFlag = false;
                    }
                }
            }

            // The entry points refuse to start a batch while either flag is set, so normally only
            // one of these two blocks is active.
            if (CommFlag.WriteFlag)
            {
                if (!CommFlag.CommIsbusy)
                {
                    if (WriteNameList.Count > 0)
                    {
                        CommFlag.CommIsbusy = true;
                        WriteOne(WriteNameList[0]);
                        WriteNameList.RemoveAt(0);

                    }
                    else
                    {
                        CommFlag.WriteFlag = false;
                    }
                }
            }

        }
#endregion
#region 串口返回
        private void Parameter2Module_CommResponeleEvent(int Index, List<UInt32> buff)
        {
            //讀取返回
            if (CommFlag.ReadFlag)
            {
                Global.ResponeCount++;
                for (int i = 0; i < buff.Count; i++)
                {
                    StringDeal StringDealing = new StringDeal();
                    String[] aa = GetParameterListToModuelEvent(Global.Name);
                    double d;
                    // A true aa[11] treats the raw word as signed 16-bit, so 0xFFFE becomes -2.
                    // Otherwise the value is converted to Int32, so 0xFFFE stays 65534.
                    if (bool.Parse(aa[11]))
                    {
                        d = (Int16)buff[i];
                    }
                    else
                    {
                        d = (Int32)buff[i];
                    }                    
                    // Scales by 10 to the power aa[12]. For example, a raw 1234 with 2 decimals
                    // becomes 12.34.
                    d = d / Math.Pow(10, double.Parse(aa[12]));
                    String ElementName = aa[7];
                    // The view is updated under the name in aa[7], and the module stores the value
                    // under Global.Name, which ReadOne set when it sent the request.
                    UpdateOneDataToViewEvent(ElementName, d.ToString());
                    EditToModuelEvent(Global.Name, d.ToString());
                    CommFlag.CommIsbusy = false;
                }
                // Integer percentage of the batch. For example, 2 responses out of 8 gives 25.
                ProgressBarNumEvent((Int32)((Global.ResponeCount * 100) / ReadCountMax));
                // The batch is reported complete here and the counter is reset. ReadFlag itself is
                // cleared later, by the timer, once it finds the list empty.
                if (Global.ResponeCount >= ReadCountMax)
                {
                    MsgBoxEvent(MessageString[0], MessageString[10]);
                    Global.ResponeCount = 0;
                }
            }
            //寫入返回
            else if (CommFlag.WriteFlag)
            {
                // For a write, any reply frees the link for the next queued name and counts toward
                // progress.
                CommFlag.CommIsbusy = false;
                Global.ResponeCount++;
                ProgressBarNumEvent((Int32)((Global.ResponeCount * 100) / WriteCountMax));
                if (Global.ResponeCount >= WriteCountMax)
                {
                    MsgBoxEvent(MessageString[1], MessageString[10]);
                    Global.ResponeCount = 0;
                }

            }
            else if (CommFlag.ResetFlag)
            {
                // Clears ResetFlag first so a later reply is not treated as a reset, then raises
                // ReadAllEvent and shows the message.
                CommFlag.ResetFlag = false;
                ReadAllEvent();
                MsgBoxEvent(MessageString[16], MessageString[10]);
            }
        }
#endregion
        /// <summary>
        /// Discards all transfer state in the same way as ResponseOverTime.
        /// </summary>
        private void Reset()
        {
            CommFlag = new Flag();
            Global = new GolbalParameter();
        }
#region View Delegate 
        /// <summary>
        /// Raises CloseEvent, then detaches every handler the constructor attached and stops the
        /// timer. Removing a new delegate with the same target and method detaches the earlier one,
        /// so the static events stop calling this instance.
        /// </summary>
        private void CloseControl()
        {
            CloseEvent();
            Parameter2.OutputTheParameterListEvent-=new Parameter2.OutputTheParameterList(SaveTheParameter);
            Parameter2.InputTheParameterListEvent-=new Parameter2.InputTheParameterList(InputTheParameter);
            Parameter2.WriteParameterListAllEvent -= new Parameter2.WriteParameterListAll(WriteAllParametere);
            Parameter2.ReadParameterListAllEvent -= new Parameter2.ReadParameterListAll(ReadAllParameter);

            Parameter2.Parameter2CloseEvent -= new Parameter2.Parameter2Close(CloseControl);
            Parameter2.EditTextEvent -= new Parameter2.EditText(Parameter2_EditTextEvent);

            Parameter2Module.CommResponseEvent -= new Parameter2Module.CommResponse(Parameter2Module_CommResponeleEvent);

            SystemTick.Stop();
            SystemTick.Elapsed -= new System.Timers.ElapsedEventHandler(SystemTick_tick);
            Parameter2.CloseTheCommEvent -= new Parameter2.CloseTheComm(Parameter2_CloseTheCommEvent);
            Parameter2.OpenTheCommEvent -= new Parameter2.OpenTheComm(Parameter2_OpenTheCommEvent);
            Parameter2.GetCommListEvent -= new Parameter2.GetCommList(Parameter2_GetCommListEvent);
            Parameter2.ResetEvent -= new Parameter2.Reset(Parameter2_ResetEvent);
            Parameter2Module.TableInitEvent -= new Parameter2Module.DataInitTable(Parameter2Module_TableInitEvent);
            Parameter2Module.UpdateDataTableEvent -= new Parameter2Module.UpdateDataTable(Parameter2Module_UpdateDataTableEvent);
            Parameter2Module.ResponseTimeOverEvent -= new Parameter2Module.ResponseTimeOver(Parameter2Module_ResponseTimeOverEvent);
        }

        /// <summary>
        /// Checks run in this order: the permission level in aa[13] against RootGrade, then the
        /// lock in aa[14] while ServoEnable is set, then parsing, then the range from aa[8] to
        /// aa[9]. Each rejection reports false together with aa[1], the stored value.
        /// </summary>
        private void Parameter2_EditTextEvent(string Table, string Name, string Value)
        {
            String[] aa = GetDataFormModuelEvent(Table, Name);

            if (RootGrade < Int32.Parse(aa[13]))
            {
                MsgBoxEvent(MessageString[15], MessageString[10]);
                DataChanegResultEvent(false, aa[1]);
                return;
            }

            if (Boolean.Parse(aa[14]) && ServoEnable)
            {
                MsgBoxEvent(MessageString[11], MessageString[10]);
                DataChanegResultEvent(false, aa[1]);
            }
            else
            {
                try
                {
                    // float.Parse uses the current culture. Text that does not parse, such as
                    // "abc", throws and goes to the catch below.
                    float a = float.Parse(Value);
                    // Both bounds are inclusive. With a minimum of 0 and a maximum of 100, "100"
                    // is accepted and "150" shows the over-maximum message.
                    if (a <= float.Parse(aa[9]))
                    {
                        if (a >= float.Parse(aa[8]))
                        {
                            EditToModuelEvent(Name, Value);
                            DataChanegResultEvent(true, "");
                        }
                        else
                        {
                            MsgBoxEvent(MessageString[12], MessageString[10]);
                            DataChanegResultEvent(false, aa[1]);
                        }
                    }
                    else
                    {
                        MsgBoxEvent(MessageString[13], MessageString[10]);
                        DataChanegResultEvent(false, aa[1]);
                    }
                }
                catch
                {
                    MsgBoxEvent(MessageString[14], MessageString[10]);
                    DataChanegResultEvent(false, aa[1]);
                }
            }
        }

        private void SaveTheParameter(int[] Groud, string Path)
        {
            // Saving is refused while a batch is running. On success, the path is added to the end
            // of the message.
            if (CommFlag.WriteFlag || CommFlag.ReadFlag)
            {
                MsgBoxEvent(MessageString[2], MessageString[10]);
                return ;
            }
            SaveParameterToModuelEvent(Path);
            MsgBoxEvent(MessageString[4] + Path, MessageString[10]);
        }

        private void InputTheParameter(string Path)
        {
            if (CommFlag.WriteFlag || CommFlag.ReadFlag)
            {
                MsgBoxEvent(MessageString[2], MessageString[10]);
                return;
            }
            // Keeps the last four characters, so "data.XML" gives ".XML", which passes the check
            // ignoring case. A path shorter than four characters makes Remove throw.
            String Exfilename = Path.Remove(0, Path.Length - 4);
            if (Exfilename.ToLower() != ".xml")
            {
                MsgBoxEvent(MessageString[3], MessageString[10]);
                return;
            }
            // The module's boolean result chooses between the success and failure messages.
            Boolean result= InputParameterToModuelEvent(Path);
            if (result)
            {
                MsgBoxEvent(MessageString[5], MessageString[10]);
            }
            else
            {
                MsgBoxEvent(MessageString[6], MessageString[10]);
            }
        }

        private void WriteAllParametere(List<String> Name)
        {

            if (GetSerialStatusModuelEvent())
            {
                if (CommFlag.ReadFlag)
                {
                    MsgBoxEvent(MessageString[2], MessageString[10]);
                    return;
                }
                else if (CommFlag.WriteFlag)
                {
                    MsgBoxEvent(MessageString[2], MessageString[10]);
                    return;
                }
                else
                {
                    // The caller's list itself is stored, not a copy. The timer removes items from
                    // it, so the caller's list is emptied as the batch runs.
                    WriteNameList = Name;
                    WriteCountMax = WriteNameList.Count;
                    CommFlag.WriteFlag = true;
                }
            }
            else
            {
                MsgBoxEvent(MessageString[7], MessageString[10]);
            }
        }

        private void ReadAllParameter(List<String> Name)
        {

            if (GetSerialStatusModuelEvent())
            {
                if (CommFlag.WriteFlag)
                {
                    MsgBoxEvent(MessageString[2], MessageString[10]);
                    return;
                }
                else if (CommFlag.ReadFlag)
                {
                    MsgBoxEvent(MessageString[2], MessageString[10]);
                    return;
                }
                else
                {
                    // Stored without copying, like the write list, so the timer empties the
                    // caller's list.
                    ReadNameList = Name;
                    ReadCountMax = Name.Count;
                    CommFlag.ReadFlag = true;
                }
            }
            else
            {
                MsgBoxEvent(MessageString[7], MessageString[10]);
            }

        }

        /// <summary>
        /// Records the name in Global.Name so the response handler knows which parameter the reply
        /// belongs to. The address comes from aa[7] through String2Uint16.
        /// </summary>
        private void ReadOne(String Name,UInt16 Num)
        {
            if (GetSerialStatusModuelEvent())
            {
                UInt16 Index;
                UInt16[] Value = new UInt16[1];
                StringDeal a = new StringDeal();
                Global.Name = Name;
                String[] aa = GetParameterListToModuelEvent(Global.Name);

                Index = a.String2Uint16(aa[7]);
                ReadEvent(Index,Num);
            }
            else
            {
                MsgBoxEvent(MessageString[7], MessageString[10]);
            }
        }

        private void WriteOne(String Name)
        {
            if (GetSerialStatusModuelEvent())
            {
                UInt16 Index;
                UInt16[] Value = new UInt16[1];
                StringDeal a = new StringDeal();
                String[] aa = GetParameterListToModuelEvent(Name);
                // Scales aa[1] up by 10 to the power aa[12] and rounds; Math.Round sends halves to
                // the even number. For example, "-2.5" with 1 decimal gives -25.
                double s=Math.Round(double.Parse(aa[1])*Math.Pow(10,double.Parse(aa[12])));
                // Keeps only the low 16 bits, so -25 is sent as 65511 (0xFFE7), and anything
                // outside the 16-bit range wraps around.
                UInt16 d = unchecked((UInt16)(Int32)s);
                Value[0] = d;

                Index = a.String2Uint16(aa[7]);
                WriteEvent(Index, Value);
            }
            else
            {
                MsgBoxEvent(MessageString[7], MessageString[10]);
            }
        }
        /// <summary>
        /// On a timeout the whole transfer state is discarded and a message is shown. Queued names
        /// stay in the lists but are ignored, because both flags are now false.
        /// </summary>
        private void Parameter2Module_ResponseTimeOverEvent()
        {
            //參數初始化
            CommFlag = new Flag();
            Global = new GolbalParameter();
            MsgBoxEvent(MessageString[8], MessageString[10]);
        }
#endregion 
        /// <summary>
        /// Compares the password, converted to lowercase, with the module's string for that level.
        /// On a match it notifies the module and raises RootGrade, which the edit handler checks
        /// against aa[13].
        /// </summary>
        private Boolean Root(int root,String Password)
        {
            String Allpassword = GetRootPasswordToModuleEvent(root);
            if (Allpassword == Password.ToLower())
            {
                RootChangeToModuleEvent(root);
                RootGrade = root;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
  
}
