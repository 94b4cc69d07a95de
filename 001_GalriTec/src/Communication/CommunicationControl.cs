using GalriTec.BasicCommunication;
using GalriTec.View.ChildWindow;
using GalriTec.View.DockPage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;


namespace GalriTec.Communication
{
    /// <summary>
    /// Drives the serial Modbus session. UI events fill per-feature message lists, one thread moves
    /// them into the station, and a second thread sends them one by one and dispatches each reply
    /// through MessageResponseEvent.
    /// </summary>
    public class CommunicationControl
    {

        /// <summary>
        /// 查询机型
        /// </summary>
        public string MachineModel { get; set; }

        /// <summary>
        /// 设备从站地址
        /// </summary>
        public ushort SlaveAddress { get; set; }

        /// <summary>
        /// 默认参数发送间隔
        /// </summary>
        public int DefaultWriteSleep
        {
            get { return defaultWriteSleep; }
            set { defaultWriteSleep = value; }
        }

        /// <summary>
        /// 选中参数确认发送间隔
        /// </summary>
        public int CheckedWriteSleep
        {
            get { return checkedWriteSleep; }
            set { checkedWriteSleep = value; }

        }

        /// <summary>
        /// 参数发送记录
        /// </summary>
        public  bool ParamWriteLog
        {
            get { return paramWriteLog; }
            set { paramWriteLog = value; }
        }

        /// <summary>
        /// 串口接收时间
        /// </summary>
        public int PortTimeOut
        {
            get { return portTimeOut; }
            set { portTimeOut = value; }
        }
        /// <summary>
        /// 在线检测时间间隔
        /// </summary>
        public int OnlineTestTimeout
        {
            get { return onlineTestTimeout; }
            set { onlineTestTimeout = value; }
        }
        /// <summary>
        /// 报警代码起始地址
        /// </summary>
        public ushort WarnRegisterAddr
        {
            get { return warnRegisterAddr; }
            set { warnRegisterAddr = value; }
        }
        public ushort WarnRegisterNum
        {
            get { return warnRegisterNum; }
            set { warnRegisterNum = value; }
        }
        private void MachineStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer only sets a flag. The reads themselves are queued by the refill thread.
            lock (this)
            {
                isStartMonitor = true;
            }
        }
        /// <summary>
        /// 显示协调器停止
        /// </summary>
        public void ComputerSystemStop()
        {
            MyReinitialization();
            startCloseComm = true;
            CustomMonFailedToViewEvent(false);
            if (ConnectFailedToViewEvent != null)
            {
                ConnectFailedToViewEvent(false, true);
            }

        }
        /// <summary>
        /// 开启/关闭驱动器伺服使能
        /// </summary>
        /// <param name="enabled"></param>
        public void CloseWindowEnabled(bool enabled)
        {
            // This goes straight to the port, bypassing the queues and the send thread. It does
            // not check the reply and closes the port afterwards.
            if (serialportComm.lastSerialOpen())
            {
                TransmitMessage Enabled = new TransmitMessage();
                Enabled.FunctionType = FunctionTyped.ServoEnabled;
                Enabled.ModbusMsg.SlaveAddress = SlaveAddress;
                Enabled.ModbusMsg.Cmd = CommModel.Write_06;
                // Register 2000 is inverted relative to the flag: enabling writes 0 and disabling
                // writes 1.
                Enabled.ModbusMsg.RegisterAddress = 2000;
                if (enabled)
                {
                    Enabled.ModbusMsg.RegisterValue = new ushort[] { 0 };
                }
                else
                {
                    Enabled.ModbusMsg.RegisterValue = new ushort[] { 1 };
                }
                Enabled.ModbusMsg.RegistersNumber = 1;

                ModbusSend modbusSend = new ModbusSend();
                byte[] sendByte = new byte[0];
                byte[] receByte = new byte[0];
                sendByte = modbusSend.WriteSingleRegister_06(Enabled.ModbusMsg);
                serialportComm.SendModbusData(sendByte, ref receByte, modbusSend.ResponseNumber);
                serialportComm.SerialClose();

            }
        }
        #region 委托及事件

        /// <summary>
        /// 查看寄存器任务响应委托
        /// </summary>
        /// <param name="InTimeSendMsg">超时前最后一个发送的消息</param>
        /// <param name="retList">返回报文消息</param>
        /// <param name="reserve">返回报文</param>
        public delegate void MessageResponse(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] reserve);
        public static event MessageResponse MessageResponseEvent;

        /// <summary>
        /// 驱动通讯在线检测委托
        /// </summary>
        /// <param name="MachineNum">机型版本</param>
        /// <param name="SlaveAddr">从站地址</param>
        /// <param name="RegisterValues">驱动返回信息</param>
        public delegate void ConnectResaultToMainView(string MachineNum, ushort slaveAddr, ushort[] RegisterValues, bool isMutiError);
        public static event ConnectResaultToMainView ConnectResultToMainViewEvent;//主界面显示 连接到的设备

        /// <summary>
        /// 机型检查返回程序
        /// </summary>
        /// <param name="MachineName">机型</param>
        /// <param name="status">机台状态</param>
        public delegate void MachineStatusToMainView(ushort[] machineStatus, ushort salve);
        public static event MachineStatusToMainView MachineStatusToMainViewEvent;//在线检测  机台状态显示

        /// <summary>
        /// 自动连接进度条长度委托
        /// </summary>
        /// <param name="barLen">进度条长度</param>
        public delegate void PbBarCallBack(string commInfo, ConnectionFailedEnum CommInfo);
        public static event PbBarCallBack PbBarCallBackEvent;//自动连接进度条长度

        /// <summary>
        /// 连接代码返回到连接界面
        /// </summary>
        /// <param name="machineInfo">机型信息</param>
        /// <param name="result">连接代码返回值</param>
        /// <param name="codeindex">连接代码返回码</param>
        /// 
        public delegate void ConnectResaultView(string MachinInfo, string CommInfo, bool Result, bool openWarn);
        public static event ConnectResaultView ConnectionResaultViewEvent;//连接界面状态显示

        /// <summary>
        /// 参数修改
        /// </summary>
        /// <param name="UpadteResult"></param>
        /// <param name="RowIndex"></param>
        public delegate void ParamSetResaultView(ushort[] CurrentValue, string TableName, ushort RowIndex, CommModel cmd);
        public static event ParamSetResaultView ParamSetResaultViewEvent;//参数设置结果 界面显示

        public delegate void MutiplyParamSetResaultView(ushort[] CurrentValue, string TableName, ushort RowIndex, ushort axisPos, CommModel cmd);
        public static event MutiplyParamSetResaultView MutiplyParamSetResaultViewEvent;//参数设置结果 界面显示

        public delegate void MutiplyBitsParamSetResaultView(ushort[] CurrentValue, string TableName, ushort RowIndex, ushort axisPos);
        public static event MutiplyBitsParamSetResaultView MutiplyBitsParamSetResaultViewEvent;//参数设置结果 界面显示

        /// <summary>
        /// 监控显示
        /// </summary>
        /// <param name="RenderSchedul"></param>
        /// <param name="CurrentValue"></param>
        /// <param name="address"></param>
        public delegate void GeneralMonResaultView(ushort[] CurrentValue, ushort address, ushort stationAddr);
        public static event GeneralMonResaultView GeneralMonResaultViewEvent;//系统监控结果 界面显示

        /// <summary>
        /// 快速监控
        /// </summary>
        /// <param name="CurrentValue"></param>
        /// <param name="address"></param>
        public delegate void QuickMonResaultView(ushort[] CurrentValue, ushort address);
        public static event QuickMonResaultView QuickMonResaultViewEvent;//快速监控结果 界面显示

        /// <summary>
        /// 报警记录结果显示
        /// </summary>
        /// <param name="RenderSchedul"></param>
        /// <param name="CurrentValue"></param>
        /// <param name="address"></param>
        public delegate void AlarmResaultView(ushort[] ErrorCode, ushort address, ushort stationAddr, ushort hisIndex);
        public static event AlarmResaultView AlarmResaultViewEvent;//报警记录 界面显示

        /// <summary>
        /// 示波器数据查看(Monitor)
        /// </summary>
        /// <param name="RenderScheduleArr"></param>
        /// <param name="CurrentValueArr"></param>
        /// <param name="address"></param>
        public delegate void ScopeMonResaultView(ushort[] CurrentValue, ushort address);
        public static event ScopeMonResaultView ScopeMonResaultViewEvent;//示波器数据 界面显示

        /// <summary>
        /// 示波器版本
        /// </summary>
        /// <param name="VersionValue"></param>
        /// <param name="address"></param>
        public delegate void ScopeVersionReslt(ushort[] CurrentValue, ushort address);
        public static event ScopeVersionReslt ScopeVersionResltEvent;//示波器版本

        /// <summary>
        /// 连接成功显示界面
        /// </summary>
        /// <param name="machineInfo"></param>
        public delegate void ConnectSuccessToPage(string machineNum);
        public static event ConnectSuccessToPage ConnectSuccessToPageEvent;//连接成功显示界面

        /// <summary>
        /// 串口连接失败进度条结束
        /// </summary>
        /// <param name="isClose"></param>
        public delegate void ConnectFailedToView(bool isCloseBtn,bool isMainFailed);
        public static event ConnectFailedToView ConnectFailedToViewEvent;//点击取消按钮进度条消失

        /// <summary>
        /// 异常串口关闭
        /// </summary>
        /// <param name="isBtn"></param>
        public delegate void CustomMonFailedToView(bool isBtn);
        public static event CustomMonFailedToView CustomMonFailedToViewEvent;

        /// <summary>
        /// 快速监测关闭
        /// </summary>
        public delegate void StopQuickMonitor();
        public static event StopQuickMonitor StopQuickMonitorEvent;

        /// <summary>
        /// 发送接收统计结果显示
        /// </summary>
        /// <param name="sendCount"></param>
        /// <param name="recvCount"></param>
        public delegate void SendRecvCountToMain(ulong sendCount, ulong recvCount);
        public static event SendRecvCountToMain SendRecvCountToMainEvent;//发送接收统计 界面显示

        /// <summary>
        /// 多轴权限回复结果
        /// </summary>
        /// <param name="CurrentValue"></param>
        /// <param name="dataRes"></param>
        public delegate void MutiAxisAuthorityResaultView(ushort[] CurrentValue, ushort dataRes);
        public static event MutiAxisAuthorityResaultView MutiAxisAuthorityResaultViewEvent;

        /// <summary>
        /// 多轴主机成功连接回复结果
        /// </summary>
        /// <param name="MachineNum"></param>
        /// <param name="slaveAddr"></param>
        /// <param name="RegisterValues"></param>
        /// <param name="isMutiError"></param>
        public delegate void MultiAxisMachineStatusToMainView(ushort[] machineStatus, ushort RegisterAddr, ushort salveAddr);
        public static event MultiAxisMachineStatusToMainView MultiAxisMachineStatusToMainViewEvent;

        public delegate void MultiAxisSliderStatusToMainView(ushort[] machineStatus, ushort RegisterAddr, ushort salveAddr);
        public static event MultiAxisSliderStatusToMainView MultiAxisSliderStatusToMainViewEvent;

        /// <summary>
        /// All of these are static events. Calling this again would attach every handler a second
        /// time and each response would be handled twice.
        /// </summary>
        private void EventBinding()
        {

            #region 委托HANDLER绑定

            // Every handler receives every response and filters on FunctionType itself. A new
            // message kind needs a matching check in exactly one handler.
            MessageResponseEvent += ConnectionCheckMessage;
            MessageResponseEvent += ParameterMessage;
            MessageResponseEvent += MachineStatusMessage;
            MessageResponseEvent += GeneralMonitorMessage;
            MessageResponseEvent += QuickMonitorMessage;
            MessageResponseEvent += AlarmMessage;
            MessageResponseEvent += ScopeMessage;
            MessageResponseEvent += ServoEnabledMessage;
            MessageResponseEvent += MultiAxisAuthorityMessage;
            MessageResponseEvent += MutiAxisSliderStatusMessage;
            #endregion

            #region 启用绑定页面事件

            MainWindow.ServoEnableEvent += MainWindow_ServoEnableEvent;//主界面右键事件
            MainWindow.MutiAxisAuthMainChangeEvent += MainWindow_MutiAxisAuthorityChangeEvent;
            SeriportSetWindow.AutoSerialportCheckEvent += AutoSerialportConnection;//串口界面的自动检测
            SeriportSetWindow.CustomSerialportCheckEvent += CustomSerialportConnection;//自定义界面的检测
            SeriportSetWindow.StopContToSerWindowEvent += SeriportSetWindow_StopConnectionWindowEvent;

            ParameterSetPage.StopParamSendEvent += ParameterSetPage_StopParamSendEvent;
            ParameterSetPage.AddModbusQueueEvent += ParameterSetPage_AddModbusQueueEvent;
            ParameterTableInit.StopParamSendEvent += ParameterSetPage_StopParamSendEvent;
            ParameterTableInit.ParameterTableHandlerQueueEvent += ParameterTableInit_MultiplyAddModbusQueueEvent;
            MutiplyAxisParameterSetPage.MultiplyAddModbusQueueEvent += ParameterTableInit_MultiplyAddModbusQueueEvent;

            SystemMonitorPage.readAllMonitorValueEvent += SystemMonitorPage_readAllMonitorValueEvent;//读取监控值
            MultiplyAxisSystemMonitorPage.readAllMonitorValueEvent += SystemMonitorPage_readAllMonitorValueEvent;//读取监控值
            QuickMonitorWindow.readAllQuickValueEvent += QuickMonitorWindow_readAllQuickValueEvent;//读取快速监控值
            OscilloscopePage.ScopeMonitorHandleEvent += OscilloscopePage_ScopeMonitorHandleEvent;//示波器监测

            //示波器处理
            OscilloscopePage.ScopeModeSetHandleEvent += OscilloscopePage_ScopeModeSetHandleEvent;
            OscilloscopePage.ScopeStopHandleEvent += OscilloscopePage_ScopeStopHandleEvent;
            OscilloscopePage.ScopeInquiryHandleEvent += OscilloscopePage_ScopeInquiryHandleEvent;
            OscilloscopePage.InquiryVersionHandleEvent += OscilloscopePage_InquiryVersionHandleEvent;
            AlarmPage.ReadHisAlarmHandlerEvent += AlarmPage_ReadHisAlarmHandlerEvent;//查询历史报警
            MultiplyAxisAlarmPage.ReadHisAlarmHandlerEvent += AlarmPage_ReadHisAlarmHandlerEvent;
            AlarmPage.AlarmReadSwitchEvent += AlarmPage_AlarmReadSwitchEvent;//读取警报代码开关处理
            AutorityManageWindow.MutiAxisAuthWindowChangeEvent += MainWindow_MutiAxisAuthorityChangeEvent;
            MultiplyAxisAlarmPage.MutiAxisAlarmReadSwitchEvent += AlarmPage_AlarmReadSwitchEvent;

            MachieStatusSliderBarPage.MutiAxisSliderMonEvent += MachieStatusSliderBarPage_MutiAxisSliderMonEvent;

            #endregion
        }
        private void MachieStatusSliderBarPage_MutiAxisSliderMonEvent(List<MonitorMsg> monitorMsgList)
        {
            SliderBarAlarmQueue.Clear();
            List<TransmitMessage> sliderBarQueueList = new List<TransmitMessage>();
            // With AxisCount 0 the slider queue is left empty after the Clear, so no slider
            // polling happens.
            if (MainWindow.AxisCount != 0)
            {
                for (int i = 0; i < (int)MainWindow.AxisCount; i++)
                {
                    // Slider reads go to stations 1..AxisCount and are re-sent on every refill
                    // while at least one axis exists.
                    ushort slaveAddr = (ushort)(i + 1);
                    foreach (var monitorMsg in monitorMsgList)
                    {
                        TransmitMessage transmitMessage = new TransmitMessage();
                        transmitMessage.FunctionType = FunctionTyped.MutiAxisSliderStatus;
                        transmitMessage.ModbusMsg.Cmd = CommModel.Read_03;
                        transmitMessage.ModbusMsg.SlaveAddress = slaveAddr;
                        transmitMessage.ModbusMsg.RegisterAddress = monitorMsg.RegisterAddr;
                        transmitMessage.ModbusMsg.RegistersNumber = monitorMsg.RegisterNumber;
                        transmitMessage.RowIndex = monitorMsg.RowIndex;
                        sliderBarQueueList.Add(transmitMessage);
                    }
                }
                SliderBarAlarmQueue.AddRange(sliderBarQueueList);
            }
        }
        private void MainWindow_MutiAxisAuthorityChangeEvent(ushort authorityLevel, ushort dataRes)
        {
            TransmitMessage EnableMsg = new TransmitMessage();
            // RowIndex carries dataRes so MultiAxisAuthorityMessage can return it to the view
            // together with the written level.
            EnableMsg.RowIndex = dataRes;
            EnableMsg.FunctionType = FunctionTyped.MultiAxisAuthorityChange;
            EnableMsg.ModbusMsg.SlaveAddress = SlaveAddress;
            EnableMsg.ModbusMsg.Cmd = CommModel.Write_06;
            // The access level is a single-register write to 0x200C on the connected station.
            EnableMsg.ModbusMsg.RegisterAddress = 0x200C;
            EnableMsg.ModbusMsg.RegisterValue = new ushort[] { authorityLevel };
            EnableMsg.ModbusMsg.RegistersNumber = 1;
            ClearCurrentQueue();
            MutiAxisAuthorityQueue.Add(EnableMsg);
        }
        private void MainWindow_ServoEnableEvent(bool enabled)
        {
            TransmitMessage Enabled = new TransmitMessage();
            Enabled.FunctionType = FunctionTyped.ServoEnabled;
            Enabled.ModbusMsg.SlaveAddress = SlaveAddress;
            Enabled.ModbusMsg.Cmd = CommModel.Write_06;
            // Same inverted encoding as CloseWindowEnabled, but queued. ClearCurrentQueue first
            // drops whatever was pending so the enable goes out next.
            Enabled.ModbusMsg.RegisterAddress = 2000;
            if (enabled)
            {
                Enabled.ModbusMsg.RegisterValue = new ushort[] { 0 };
            }
            else
            {
                Enabled.ModbusMsg.RegisterValue = new ushort[] { 1 };
            }
            Enabled.ModbusMsg.RegistersNumber = 1;

            ClearCurrentQueue();
            EnableQueue.Add(Enabled);
        }

        /// <summary>
        /// With isReadHistory set and an empty warningAddr, the history queue ends up empty and
        /// nothing is sent.
        /// </summary>
        private void AlarmPage_ReadHisAlarmHandlerEvent(bool isReadHistory, ushort[] warningAddr)
        {
            ClearAllQueue();
            QuickMonitorQueue.Clear();
            List<TransmitMessage> hisAlarmQueue = new List<TransmitMessage>();

            if (isReadHistory)
            {
                for (int k = 0; k < warningAddr.Length; k++)
                {
                    TransmitMessage hisAlarmCode = new TransmitMessage();
                    hisAlarmCode.FunctionType = FunctionTyped.HistoryAlarm;
                    hisAlarmCode.ModbusMsg.SlaveAddress = SlaveAddress;
                    hisAlarmCode.ModbusMsg.Cmd = CommModel.WriteMultiple_10;
                    hisAlarmCode.ModbusMsg.RegisterAddress = 2050;
                    // Each history entry takes two steps: first a write of the entry address plus
                    // 0x0000, 0x0004 to 2050, then a read of 16 registers from 2055. The queue
                    // order must keep each write before its read.
                    hisAlarmCode.ModbusMsg.RegisterValue = new ushort[] { warningAddr[k], 0x0000, 0x0004 };
                    hisAlarmCode.ModbusMsg.RegistersNumber = 3;
                    hisAlarmQueue.Add(hisAlarmCode);

                    TransmitMessage hisAlarmMess = new TransmitMessage();
                    hisAlarmMess.FunctionType = FunctionTyped.HistoryAlarm;
                    hisAlarmMess.ModbusMsg.SlaveAddress = SlaveAddress;
                    hisAlarmMess.ModbusMsg.Cmd = CommModel.Read_03;
                    hisAlarmMess.ModbusMsg.RegisterAddress = 2055;
                    hisAlarmMess.ModbusMsg.RegistersNumber = 16;
                    hisAlarmMess.RowIndex = (ushort)k;
                    hisAlarmQueue.Add(hisAlarmMess);
                    // The message is already in the list, so this retags the first history read:
                    // its RowIndex becomes 0xFFFF instead of 0.
                    if (k == 0)
                    {
                        hisAlarmMess.RowIndex = 0xFFFF;
                    }
                }
            }
            else
            {
                TransmitMessage clearAlarmAddr = new TransmitMessage();
                clearAlarmAddr.FunctionType = FunctionTyped.HistoryAlarm;
                clearAlarmAddr.ModbusMsg.SlaveAddress = SlaveAddress;
                clearAlarmAddr.ModbusMsg.Cmd = CommModel.Write_06;
                // Clearing history writes 1 to the first given address, so warningAddr must hold
                // at least one element here.
                clearAlarmAddr.ModbusMsg.RegisterAddress = warningAddr[0];
                clearAlarmAddr.ModbusMsg.RegisterValue = new ushort[] { 1 };
                clearAlarmAddr.ModbusMsg.RegistersNumber = 1;
                hisAlarmQueue.Add(clearAlarmAddr);
            }
            HistoryAlarmQueue.Clear();
            HistoryAlarmQueue.AddRange(hisAlarmQueue);
        }
        private void AlarmPage_AlarmReadSwitchEvent(bool isReadAlarm)
        {
            // Quick monitoring is always stopped when alarm reading is switched, whichever way.
            QuickMonitorQueue.Clear();
            if (isReadAlarm)
            {
                IsWarnFlag = true;
                ClearAllQueue();

                List<TransmitMessage> waringCodeQueue = new List<TransmitMessage>();
                waringCodeQueue.AddRange(AddReadListToQueue(FunctionTyped.CurrentAlarm, WarnRegisterAddr, WarnRegisterNum));
                // The current alarms are read once right away. Afterwards they are also read on
                // each status timer tick via MnitorSatusAdd.
                station.AddSendData(waringCodeQueue);
                if (IsWarnFlag && QuickMonitorQueue.Count != 0)
                {
                    QuickMonitorQueue.InsertRange(0, AddReadListToQueue(FunctionTyped.CurrentAlarm, WarnRegisterAddr, WarnRegisterNum));
                }
            }
            else
            {
                IsWarnFlag = false;
            }
        }

        private void OscilloscopePage_ScopeMonitorHandleEvent(int period, ushort readRegisterNum, bool isOneTrriger, int sendCount)
        {
            if (onCommunication)
            {
                ScopeMonitorQueue.Clear();
                QuickMonitorQueue.Clear();
                ClearAllQueue();

                TransmitMessage ScopeMonitorAddr = new TransmitMessage();
                ScopeMonitorAddr.FunctionType = FunctionTyped.ScopeMonitorData;
                ScopeMonitorAddr.ModbusMsg.SlaveAddress = SlaveAddress;
                ScopeMonitorAddr.ModbusMsg.Cmd = CommModel.Read_03;
                ScopeMonitorAddr.ModbusMsg.RegistersNumber = readRegisterNum;
                ScopeMonitorAddr.ModbusMsg.RegisterAddress = 2220;
                // The same read instance is queued 20 times, followed by one status read per axis,
                // so scope data dominates each refill.
                for (int i = 0; i < 20; i++)
                {
                    ScopeMonitorQueue.Add(ScopeMonitorAddr);

                }
                ScopeMonitorQueue.AddRange(AddReadListToQueue(FunctionTyped.MachineStatus, 2020, 2));

                // queueTime is later used as the send loop sleep once fast scope mode starts, but
                // only if it is 25 or more.
                queueTime = period;
                IsWarnFlag = false;

            }
        }

        private void OscilloscopePage_ScopeModeSetHandleEvent(ushort[] modeValue)
        {
            if (onCommunication)
            {
                ClearAllQueue();
                ScopeMonitorQueue.Clear();
                QuickMonitorQueue.Clear();
                isQuickScopMon = false;

                //Create a scopemode message
                TransmitMessage ScopeModeClear = new TransmitMessage();
                ScopeModeClear.FunctionType = FunctionTyped.ScopeMode;
                ScopeModeClear.ModbusMsg.SlaveAddress = SlaveAddress;
                ScopeModeClear.ModbusMsg.Cmd = CommModel.Write_06;
                ScopeModeClear.ModbusMsg.RegisterAddress = 2217;
                // Writing 1 to 2217 is queued before the mode block at 2210, so the order must be
                // kept.
                ScopeModeClear.ModbusMsg.RegisterValue = new ushort[] { 1 };
                ScopeModeClear.ModbusMsg.RegistersNumber = 1;
                ScopeModeSetQueue.Add(ScopeModeClear);
                TransmitMessage ScopeESet = new TransmitMessage();
                ScopeESet.ModbusMsg.Cmd =CommModel.WriteMultiple_10;
                ScopeESet.ModbusMsg.SlaveAddress = SlaveAddress;
                ScopeESet.FunctionType = FunctionTyped.ScopeMode;
                ScopeESet.ModbusMsg.RegisterAddress = 2210;
                ScopeESet.ModbusMsg.RegisterValue = modeValue;
                // The register count follows the array passed in, so modeValue must not be empty.
                ScopeESet.ModbusMsg.RegistersNumber = (ushort)modeValue.Length;
                ScopeModeSetQueue.Add(ScopeESet);

            }

        }

        private void OscilloscopePage_ScopeInquiryHandleEvent(bool flag)
        {
            isInquiry = flag;
        }

        private void OscilloscopePage_ScopeStopHandleEvent()
        {
            ScopeMonitorQueue.Clear();
            isInquiry = false;
            isQuickScopMon = false;
            // Restores the normal send loop pace after fast scope mode.
            portThreadTime = 2;

            ClearCurrentQueue();

        }

        private void OscilloscopePage_InquiryVersionHandleEvent()
        {
            TransmitMessage ScopeInquiryVersion = new TransmitMessage();
            ScopeInquiryVersion.FunctionType = FunctionTyped.ScopeInquiryVersion;
            ScopeInquiryVersion.ModbusMsg.SlaveAddress = SlaveAddress;
            ScopeInquiryVersion.ModbusMsg.Cmd = CommModel.Read_03;
            ScopeInquiryVersion.ModbusMsg.RegisterAddress = 2221;
            ScopeInquiryVersion.ModbusMsg.RegistersNumber = 1;
            ScopeVersionQueue.Add(ScopeInquiryVersion);
        }

        private void ParameterSetPage_AddModbusQueueEvent(List<ParameterMsg> ParamSendList, bool isSelect)
        {
            ClearCurrentQueue();
            List<TransmitMessage> ParamSet_Message = new List<TransmitMessage>();

            for (int i = 0; i < ParamSendList.Count; i++)
            {
                TransmitMessage ParamSetMsg = new TransmitMessage();
                if (isSelect)
                {
                    ParamSetMsg.FunctionType = FunctionTyped.CheckedParameter;
                }
                else
                {
                    ParamSetMsg.FunctionType = FunctionTyped.DefaultParameter;
                }

                ParamSetMsg.ModbusMsg.Cmd = ParamSendList[i].ModBusModel;
                ParamSetMsg.ModbusMsg.SlaveAddress = SlaveAddress;
                ParamSetMsg.ModbusMsg.RegisterAddress = ParamSendList[i].RegisterAddr;
                ParamSetMsg.paramTableName = ParamSendList[i].EditTableName;
                ParamSetMsg.RowIndex = ParamSendList[i].RowIndex;
              

         

                switch (ParamSetMsg.ModbusMsg.Cmd)
                {
                    case CommModel.Read_03:
                        ParamSetMsg.ModbusMsg.RegistersNumber = ParamSendList[i].RegisterNumber;
                        break;
                    case CommModel.Write_06:
                        // A 06 write takes its value from RegisterValueArray and always sends
                        // exactly one register. A 10 write takes its count from RegisterValueList.
                        ParamSetMsg.ModbusMsg.RegisterValue = ParamSendList[i].RegisterValueArray;
                        ParamSetMsg.ModbusMsg.RegistersNumber = 1;
                        break;
                    case CommModel.WriteMultiple_10:
                        ushort[] RegValueArray = ParamSendList[i].RegisterValueList.ToArray();
                        ParamSetMsg.ModbusMsg.RegistersNumber = (ushort)RegValueArray.Length;
                        ParamSetMsg.ModbusMsg.RegisterValue = RegValueArray;
                        break;
                    case CommModel.NoDone_00:
                        break;
                    default:
                        break;
                }
                ParamSet_Message.Add(ParamSetMsg);

            }
            ParameterQueue.AddRange(ParamSet_Message);


        }
        private void ParameterTableInit_MultiplyAddModbusQueueEvent(List<ParameterMsg> ParamSendList, bool isSelect, bool isHideRead)
        {
            ClearCurrentQueue();
            List<TransmitMessage> multiplyParam_Message = new List<TransmitMessage>();

            for (int i = 0; i < ParamSendList.Count; i++)
            {
                TransmitMessage multiplyParamMsg = new TransmitMessage();
                // isSelect wins over isHideRead when both are set.
                if (isSelect)
                {
                    multiplyParamMsg.FunctionType = FunctionTyped.CheckedParameter;
                }
                else if(isHideRead)
                {
                    multiplyParamMsg.FunctionType = FunctionTyped.ParameterHideRead;
                }
                else
                {
                    multiplyParamMsg.FunctionType = FunctionTyped.DefaultParameter;
                }
                // Each entry carries its own station address, so one batch can target several
                // axes.
                multiplyParamMsg.ModbusMsg.SlaveAddress = ParamSendList[i].MultiAxisSlaveAddress;
                multiplyParamMsg.ModbusMsg.Cmd = ParamSendList[i].ModBusModel;
                multiplyParamMsg.ModbusMsg.RegisterAddress = ParamSendList[i].RegisterAddr;
                multiplyParamMsg.ModbusMsg.RegistersNumber = ParamSendList[i].RegisterNumber;
                multiplyParamMsg.ModbusMsg.RegisterValue = ParamSendList[i].RegisterValueArray;
                multiplyParamMsg.paramTableName = ParamSendList[i].EditTableName;
                multiplyParamMsg.RowIndex = ParamSendList[i].RowIndex;
                multiplyParam_Message.Add(multiplyParamMsg);

            }
            ParameterQueue.AddRange(multiplyParam_Message);
        }

        private void ParameterSetPage_StopParamSendEvent()
        {
            ParameterQueue.Clear();
            ClearCurrentQueue();
        }
        private void SystemMonitorPage_readAllMonitorValueEvent(List<MonitorMsg> monitorMsgList)
        {
            if (onCommunication)
            {
                ClearCurrentQueue();
                GeneralMonitorQueue.Clear();
                // A null list still clears the current and monitor queues, which stops general
                // monitoring.
                if (monitorMsgList == null)
                {
                    return;
                }
                QuickMonitorQueue.Clear();
                List<TransmitMessage> monitorQueueList = new List<TransmitMessage>();
                if (MainWindow.AxisCount != 0)
                {
                    // Multi-axis monitor reads address stations 1..AxisCount directly, not
                    // SlaveAddress + i as AddReadListToQueue does.
                    for (int i = 0; i < (int)MainWindow.AxisCount; i++)
                    {
                        ushort slaveAddr = (ushort)(i + 1);
                        foreach (var monitorMsg in monitorMsgList)
                        {
                            TransmitMessage transmitMessage = new TransmitMessage();
                            transmitMessage.FunctionType = FunctionTyped.GeneralMonitor;
                            transmitMessage.ModbusMsg.Cmd = CommModel.Read_03;
                            transmitMessage.ModbusMsg.SlaveAddress = slaveAddr;
                            transmitMessage.ModbusMsg.RegisterAddress = monitorMsg.RegisterAddr;
                            transmitMessage.ModbusMsg.RegistersNumber = monitorMsg.RegisterNumber;
                            transmitMessage.RowIndex = monitorMsg.RowIndex;
                            monitorQueueList.Add(transmitMessage);
                        }
                    }
                    // The list is repeated so monitor values are polled more often than the status
                    // reads appended after it. For example, 3 axes with 5 items gives 30 reads
                    // plus 3 status reads.
                    for (int i = 0; i < 2; i++)//2倍
                    {
                        GeneralMonitorQueue.AddRange(monitorQueueList);
                    }
                }
                else
                {
                    foreach (var monitorMsg in monitorMsgList)
                    {
                        TransmitMessage transmitMessage = new TransmitMessage();
                        transmitMessage.FunctionType = FunctionTyped.GeneralMonitor;
                        transmitMessage.ModbusMsg.Cmd = CommModel.Read_03;
                        transmitMessage.ModbusMsg.SlaveAddress = SlaveAddress;
                        transmitMessage.ModbusMsg.RegisterAddress = monitorMsg.RegisterAddr;
                        transmitMessage.ModbusMsg.RegistersNumber = monitorMsg.RegisterNumber;
                        transmitMessage.RowIndex = monitorMsg.RowIndex;
                        monitorQueueList.Add(transmitMessage);
                    }
                    // A single axis repeats the list 4 times: 5 items gives 20 reads plus 1 status
                    // read.
                    for (int i = 0; i < 4; i++)//4倍
                    {
                        GeneralMonitorQueue.AddRange(monitorQueueList);
                    }
                }


                //运行状态
                GeneralMonitorQueue.AddRange(AddReadListToQueue(FunctionTyped.MachineStatus, 2020, 0x0002));

            }

        }

        private void QuickMonitorWindow_readAllQuickValueEvent(List<ushort[]> quickRowList)
        {
            if (onCommunication)
            {
                ClearAllQueue();//删除所有队列
                QuickMonitorQueue.Clear();
                GeneralMonitorQueue.Clear();
                //设置正常读取队列
                List<TransmitMessage> quickQueueList = new List<TransmitMessage>();
                foreach (var item in quickRowList)
                {
                    TransmitMessage transmitMessage = new TransmitMessage();
                    transmitMessage.FunctionType = FunctionTyped.QuickMonitor;
                    transmitMessage.ModbusMsg.Cmd = CommModel.Read_03;
                    transmitMessage.ModbusMsg.SlaveAddress = SlaveAddress;
                    // Each row is {register address, register count}.
                    transmitMessage.ModbusMsg.RegisterAddress = item[0];
                    transmitMessage.ModbusMsg.RegistersNumber = item[1];
                    quickQueueList.Add(transmitMessage);
                }
                // Five copies per refill keep the quick values ahead of the single status read.
                // Alarm reads go to the front when IsWarnFlag is set.
                for (int i = 0; i < 5; i++)//5倍
                {
                    QuickMonitorQueue.AddRange(quickQueueList);
                }

                //设置满载查询
                //运行状态
                QuickMonitorQueue.AddRange(AddReadListToQueue(FunctionTyped.MachineStatus, 2020, 2));
                if (IsWarnFlag)
                {
                    QuickMonitorQueue.InsertRange(0, AddReadListToQueue(FunctionTyped.CurrentAlarm, WarnRegisterAddr, WarnRegisterNum));
                }
            }
        }

        private void MultiAxisAuthorityMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.MultiAxisAuthorityChange)
            {
                if (MutiAxisAuthorityResaultViewEvent != null)
                {
                    MutiAxisAuthorityResaultViewEvent(InTimeSendMsg.ModbusMsg.RegisterValue, InTimeSendMsg.RowIndex);
                }
            }
        }
        private void AlarmMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.CurrentAlarm || InTimeSendMsg.FunctionType == FunctionTyped.HistoryAlarm)
            {

                if (AlarmResaultViewEvent != null)
                {
                    AlarmResaultViewEvent(retList.RegisterValue, retList.RegisterAddress, InTimeSendMsg.ModbusMsg.SlaveAddress, InTimeSendMsg.RowIndex);
                }
            }
        }
        /// <summary>
        /// 系统监控数据分析
        /// </summary>
        /// <param name="InTimeSendMsg"></param>
        /// <param name="retList"></param>
        /// <param name="receiveByte"></param>
        private void GeneralMonitorMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.GeneralMonitor)
            {
                ushort[] CurrentValue = retList.RegisterValue;
                ushort address = retList.RegisterAddress;
                if (GeneralMonResaultViewEvent != null)
                {
                    GeneralMonResaultViewEvent(CurrentValue, address, InTimeSendMsg.ModbusMsg.SlaveAddress);
                }
            }
        }
        /// <summary>
        /// 在线检测接收处理
        /// </summary>
        /// <param name="receiveByte"></param>
        private void ConnectionCheckMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.AutoConnection || InTimeSendMsg.FunctionType == FunctionTyped.CustomConnection)
            {
                ushort[] checkMachineModelValue = retList.RegisterValue;
                // Drives reporting 0x1001 or 0x1002 keep their current alarms in 9 registers from
                // 2022. All others use 7 registers from 2025.
                if (checkMachineModelValue[0] == 0x1002|| checkMachineModelValue[0] == 0x1001)
                {
                    WarnRegisterAddr = 2022;
                    WarnRegisterNum = 9;
                }
                else
                {
                    WarnRegisterAddr = 2025;
                    WarnRegisterNum = 7;
                }
                CommDataCheck = false;
                // This also clears MainQueueList, which drops the identification probe that would
                // otherwise be resent forever.
                MyReinitialization();
                string commInfo = SerialPortCommumication.GetCommInfo;
                // The connection fails when the drive reports a multi-axis type (0x1001/0x1002)
                // but the chosen model is not in multiplyServoType, or the reverse. The main view
                // is then told through the isMutiError flag.
                if (((checkMachineModelValue[0] == 0x1002|| checkMachineModelValue[0] == 0x1001) && (!multiplyServoType.Contains(MachineModel)))
                    || (multiplyServoType.Contains(MachineModel) && (checkMachineModelValue[0] != 0x1002 && checkMachineModelValue[0] != 0x1001)))
                {
                    MyReinitialization();
                    if (ConnectionResaultViewEvent != null)
                    {
                        ConnectionResaultViewEvent(MachineModel, commInfo, false, false);//　连接 失败
                    }
                    ConnectResultToMainViewEvent(MachineModel, SlaveAddress, checkMachineModelValue, true);
                }
                else
                {
                    ConnectResultToMainViewEvent(MachineModel, SlaveAddress, checkMachineModelValue, false);
                    onCommunication = true;
                    if (ConnectionResaultViewEvent != null)
                    {
                        ConnectionResaultViewEvent(MachineModel, commInfo, true, true);//　连接　成功
                    }
                    if (ConnectSuccessToPageEvent != null)
                    {
                        ConnectSuccessToPageEvent(MachineModel);
                    }

                }
            }
        }
        private void MutiAxisSliderStatusMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.MutiAxisSliderStatus)
            {
                ushort[] machineStatus = retList.RegisterValue;
                if (machineStatus.Length > 0)
                {
                    if (MultiAxisSliderStatusToMainViewEvent != null)
                    {
                        MultiAxisSliderStatusToMainViewEvent(machineStatus, InTimeSendMsg.ModbusMsg.RegisterAddress, InTimeSendMsg.ModbusMsg.SlaveAddress);
                    }
                }
            }
        }
        /// <summary>
        /// 机台状态分析处理
        /// </summary>
        private void MachineStatusMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.MachineStatus || InTimeSendMsg.FunctionType == FunctionTyped.MachineMonitorParam)
            {

                ushort[] machineStatus = retList.RegisterValue;

                if (MainWindow.AxisCount == 0)
                {
                    if (machineStatus.Length > 0)
                    {
                        if (MachineStatusToMainViewEvent != null)
                        {
                            MachineStatusToMainViewEvent(machineStatus, InTimeSendMsg.ModbusMsg.SlaveAddress);
                        }
                    }
                }
                else
                {
                    if (machineStatus.Length > 0)
                    {
                        if (MultiAxisMachineStatusToMainViewEvent != null)
                        {
                            MultiAxisMachineStatusToMainViewEvent(machineStatus, InTimeSendMsg.ModbusMsg.RegisterAddress, InTimeSendMsg.ModbusMsg.SlaveAddress);
                        }
                    }
                }

                // While an inquiry is active, status replies are also forwarded to the scope view.
                if (ScopeMonResaultViewEvent != null && isInquiry)
                {
                    ScopeMonResaultViewEvent(machineStatus, retList.RegisterAddress);
                }
            }
        }

        private void ServoEnabledMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            //1、查询是否是发送使能 
            if (InTimeSendMsg.FunctionType == FunctionTyped.ServoEnabled && retList.Cmd == CommModel.Write_06)
            {
                if (ParamSetResaultViewEvent != null)
                {

                    // Both parameter views receive null values and table name for a servo enable
                    // reply, which they ignore.
                    ParamSetResaultViewEvent(null, null, InTimeSendMsg.RowIndex, retList.Cmd);
                }

                if (MutiplyParamSetResaultViewEvent != null)
                {
                    MutiplyParamSetResaultViewEvent(null, null, InTimeSendMsg.RowIndex, InTimeSendMsg.ModbusMsg.SlaveAddress, retList.Cmd);
                }
            }
        }


        private void ParameterMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            //1、查询是否是写入参数
            if (InTimeSendMsg.FunctionType == FunctionTyped.DefaultParameter || InTimeSendMsg.FunctionType == FunctionTyped.CheckedParameter)
            {
                // Any non-zero axis count routes parameter results to the multi-axis view.
                if (MainWindow.AxisCount >= 1)
                {
                    if (MutiplyParamSetResaultViewEvent != null)
                    {
                        MutiplyParamSetResaultViewEvent(retList.RegisterValue, InTimeSendMsg.paramTableName, InTimeSendMsg.RowIndex, InTimeSendMsg.ModbusMsg.SlaveAddress, retList.Cmd);
                    }
                }
                else
                {
                    if (ParamSetResaultViewEvent != null)
                    {
                        ParamSetResaultViewEvent(retList.RegisterValue, InTimeSendMsg.paramTableName, InTimeSendMsg.RowIndex, retList.Cmd);
                    }
                }

            }

            else if (InTimeSendMsg.FunctionType == FunctionTyped.ParameterHideRead)
            {
                if (MutiplyBitsParamSetResaultViewEvent != null)
                {
                    MutiplyBitsParamSetResaultViewEvent(retList.RegisterValue, InTimeSendMsg.paramTableName, InTimeSendMsg.RowIndex, InTimeSendMsg.ModbusMsg.SlaveAddress);
                }
            }
        }

        private void ScopeMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.ScopeMode || InTimeSendMsg.FunctionType == FunctionTyped.ScopeMonitorData)
            {
                ushort[] CurrentValue = retList.RegisterValue;
                ushort address = retList.RegisterAddress;
                if (ScopeMonResaultViewEvent != null)
                {
                    ScopeMonResaultViewEvent(CurrentValue, address);
                }
            }
        }

        private void QuickMonitorMessage(TransmitMessage InTimeSendMsg, ModbusMssage retList, byte[] receiveByte)
        {
            if (InTimeSendMsg.FunctionType == FunctionTyped.QuickMonitor)
            {
                ushort[] CurrentValue = retList.RegisterValue;
                ushort address = retList.RegisterAddress;
                if (QuickMonResaultViewEvent != null)//快速监控值处理
                {
                    QuickMonResaultViewEvent(CurrentValue, address);
                }
                else
                {
                    // When no quick monitor view is subscribed, the next response stops quick
                    // polling by clearing its queue.
                    QuickMonitorQueue.Clear();
                    ClearCurrentQueue();//当发送时，快速监控列表已经被清除，反之仍然发送
                }
            }
        }
        #endregion
        #region 串口数据发送
        /// <summary>
        /// 串口
        /// </summary>
        SerialPortCommumication serialportComm = new SerialPortCommumication();
        /// <summary>
        /// 自动/自定义连接停止工作
        /// </summary>
        private Thread CommSeReThread;
        private Thread UpdateQueueThread;
        public bool IsCloseThread;
        public bool isCloseThread2;
        private bool isStartMonitor;
        private bool paramWriteLog;
        private bool isQuickScopMon;
        private bool isInquiry;
        private bool CommDataCheck;
        private ulong allSendCount;
        private ulong allRecvCount;
        private bool startCloseComm;
        private bool SendFailedFlag;
        public bool StopThread;
        private bool onCommunication;
        private bool isCommOpen;

        SeReStation station = new SeReStation();//串口发送接收站
        System.Timers.Timer MachineStatusTimer = new System.Timers.Timer();//机台状态动态监控
        //事件队列
        private int queueTime = 3;//超时个数累加
        /// <summary>
        /// 默认参数发送间隔
        /// </summary>
        private int defaultWriteSleep = 25;
        /// <summary>
        /// 选中参数确认发送间隔
        /// </summary>
        private int checkedWriteSleep = 300;

        private int portTimeOut = 300;//串口接收时间
        private int onlineTestTimeout = 300;//在线检测时间间隔
        private ushort warnRegisterAddr = 2025;
        private ushort warnRegisterNum = 7;
        List<TransmitMessage> SliderBarAlarmQueue = new List<TransmitMessage>();
        List<TransmitMessage> MutiAxisAuthorityQueue = new List<TransmitMessage>();
        List<TransmitMessage> EnableQueue = new List<TransmitMessage>();

        List<TransmitMessage> HistoryAlarmQueue = new List<TransmitMessage>();
        List<TransmitMessage> ScopeMonitorQueue = new List<TransmitMessage>();
        List<TransmitMessage> ScopeModeSetQueue = new List<TransmitMessage>();
        List<TransmitMessage> ScopeVersionQueue = new List<TransmitMessage>();
        /// <summary>
        /// 参数设置队列
        /// </summary>
        List<TransmitMessage> ParameterQueue = new List<TransmitMessage>();
        /// <summary>
        /// 系统监控值列表
        /// </summary>
        List<TransmitMessage> GeneralMonitorQueue = new List<TransmitMessage>();
        /// <summary>
        /// 快速监控列表
        /// </summary>
        List<TransmitMessage> QuickMonitorQueue = new List<TransmitMessage>();
        /// <summary>
        /// 快速监控列表
        /// </summary>
        List<ushort[]> QuickMonInfo = new List<ushort[]>();

        public List<string> multiplyServoType = new List<string>();
        private int threadTime = 2;//更新队列
        /// <summary>
        /// 串口自动检测列表
        /// </summary>
        private List<string[]> CommSetList = new List<string[]>();

        private TransmitMessage oldsendMsg = new TransmitMessage();
        /// <summary>
        /// 失败时最大重发次数
        /// </summary>
        private int maxFailedCount = 3;
        /// <summary>
        /// 失败时累加循环重发次数
        /// </summary>
        private int repetitionCount = 1;
        /// <summary>
        /// 当前发送列表
        /// </summary>
        private List<TransmitMessage> MainQueueList = new List<TransmitMessage>();
        private int portThreadTime = 3;
        /// <summary>
        /// 初始化界面
        /// </summary>
        public void CommunicationControlInit()
        {
            EventBinding();
            CommSeReThread = new Thread(SerialPortSendQueue)
            {
                Name = "CommSeReThread"
            };
            // Background threads do not keep the process alive after the main window closes.
            CommSeReThread.IsBackground = true;

            UpdateQueueThread = new Thread(UpdataSendQueue_Thread)
            {
                Name = "UpdateQueueThread"
            };
            UpdateQueueThread.IsBackground = true;
            UpdateQueueThread.Start();
            CommSeReThread.Start();

            // The interval is read once here, so later changes to OnlineTestTimeout do not affect
            // the running timer.
            MachineStatusTimer.Interval = OnlineTestTimeout;
            MachineStatusTimer.Elapsed += MachineStatusTimer_Elapsed;
            MachineStatusTimer.Start();

        }

        /// <summary>
        /// 报警读取标志
        /// </summary>
        public bool IsWarnFlag { get; set; }

        private void MnitorSatusAdd(object sender, EventArgs e)
        {
            if (onCommunication)
            {
                List<TransmitMessage> machineStatusQueue = new List<TransmitMessage>();
                machineStatusQueue.AddRange(AddReadListToQueue(FunctionTyped.MachineStatus, 2020, 2));
                //报警代码

                machineStatusQueue.AddRange(AddReadListToQueue(FunctionTyped.CurrentAlarm, WarnRegisterAddr, WarnRegisterNum));

                station.AddSendData(machineStatusQueue);
            }
        }
        /// <summary>
        /// 添加单周期读取队列
        /// </summary>
        /// <param name="functionType"></param>
        /// <param name="registerAddr"></param>
        /// <param name="registerNum"></param>
        private List<TransmitMessage> AddReadListToQueue(FunctionTyped functionType, ushort registerAddr, ushort registerNum)
        {
            List<TransmitMessage> readList = new List<TransmitMessage>();
            // With axes present, this builds one read per axis at SlaveAddress + i. For example,
            // SlaveAddress 1 and 3 axes gives stations 1, 2, 3. With no axes, it builds a single
            // read at SlaveAddress.
            if (MainWindow.AxisCount != 0)
            {
                int axisCount = MainWindow.AxisCount;
                for (int i = 0; i < axisCount; i++)
                {
                    TransmitMessage ListenMsg = new TransmitMessage();
                    ListenMsg.FunctionType = functionType;
                    ListenMsg.ModbusMsg.SlaveAddress = (ushort)(SlaveAddress + i);
                    ListenMsg.ModbusMsg.Cmd = CommModel.Read_03;
                    ListenMsg.ModbusMsg.RegisterAddress = registerAddr;
                    ListenMsg.ModbusMsg.RegistersNumber = registerNum;
                    readList.Add(ListenMsg);
                }
            }
            else
            {
                TransmitMessage ListenMsg = new TransmitMessage();
                ListenMsg.FunctionType = functionType;
                ListenMsg.ModbusMsg.SlaveAddress = SlaveAddress;
                ListenMsg.ModbusMsg.Cmd = CommModel.Read_03;
                ListenMsg.ModbusMsg.RegisterAddress = registerAddr;
                ListenMsg.ModbusMsg.RegistersNumber = registerNum;
                readList.Add(ListenMsg);
            }
            return readList;
        }

        /// <summary>
        /// 队列添加线程
        /// </summary>
        private void UpdataSendQueue_Thread()
        {
            // This thread feeds the station from the per-feature lists. EnableQueue,
            // MutiAxisAuthorityQueue, ParameterQueue, ScopeModeSetQueue, ScopeVersionQueue and
            // HistoryAlarmQueue are one-shot and cleared after hand-over. GeneralMonitorQueue,
            // QuickMonitorQueue, ScopeMonitorQueue and SliderBarAlarmQueue are never cleared here,
            // so they are re-sent on every refill and act as continuous polling.
            while (!IsCloseThread)
            {
                Thread.Sleep(threadTime);
                // Nothing is handed over unless the port is open and station.GetQueueCount()
                // returns true.
                if (isCommOpen && station.GetQueueCount()) //有设备
                {
                    if (onCommunication)
                    {
                        // The order of these blocks sets the priority within one refill: servo
                        // enable, then access level, then parameters, then monitoring.
                        if (EnableQueue.Count != 0)
                        {
                            station.AddSendData(EnableQueue);
                            EnableQueue.Clear();
                        }
                        if (MutiAxisAuthorityQueue.Count != 0)
                        {
                            station.AddSendData(MutiAxisAuthorityQueue);
                            MutiAxisAuthorityQueue.Clear();
                        }
                        if (ParameterQueue.Count != 0)
                        {
                            station.AddSendData(ParameterQueue);
                            ParameterQueue.Clear();
                        }
                        if (GeneralMonitorQueue.Count != 0)
                        {
                            station.AddSendData(GeneralMonitorQueue);
                            // Once the fast scope mode is running, a non-empty general monitor
                            // list makes the loop skip everything below. That includes the status
                            // timer request, history alarms and scope mode/version writes.
                            if (isQuickScopMon)
                            {
                                continue;
                            }
                        }
                        if (QuickMonitorQueue.Count != 0  )
                        {
                            station.AddSendData(QuickMonitorQueue);
                        }
                        else
                        {
                            if (StopQuickMonitorEvent != null)
                            {
                                StopQuickMonitorEvent();
                            }
                        }

                        if (ScopeMonitorQueue.Count != 0)
                        {
                            station.AddSendData(ScopeMonitorQueue);
                        }
                       
                        // Everything in this block waits while isQuickScopMon is set.
                        // OscilloscopePage_ScopeStopHandleEvent and ClearAllQueue are what clear
                        // it.
                        if (!isQuickScopMon)
                        {
                            //滑块栏报警代码查询
                            if(SliderBarAlarmQueue.Count != 0 && MainWindow.AxisCount > 0)
                            {
                                station.AddSendData(SliderBarAlarmQueue);
                            }
                            // On the pass that starts fast scope mode, ScopeMonitorQueue is handed
                            // over a second time. The send loop's sleep also switches to the scope
                            // period: a period of 50 gives 50 ms, while any period under 25, such
                            // as 10, gives 1 ms.
                            if (ScopeMonitorQueue.Count != 0 && !isQuickScopMon)
                            {
                                station.AddSendData(ScopeMonitorQueue);
                                isInquiry = false;
                                isQuickScopMon = true;
                                if (queueTime >= 25)
                                {
                                    portThreadTime = queueTime;
                                }
                                else
                                {
                                    portThreadTime = 1;
                                }
                            }
                            if (ScopeModeSetQueue.Count != 0)
                            {
                                station.AddSendData(ScopeModeSetQueue);
                                ScopeModeSetQueue.Clear();
                            }
                            if (ScopeVersionQueue.Count != 0)
                            {
                                station.AddSendData(ScopeVersionQueue);
                                ScopeVersionQueue.Clear();
                            }
                            if (HistoryAlarmQueue.Count != 0)
                            {
                                station.AddSendData(HistoryAlarmQueue);
                                HistoryAlarmQueue.Clear();
                            }

                            // The timer only raises isStartMonitor. The actual status and alarm
                            // reads are queued here, on this thread, at most once per timer tick.
                            if (isStartMonitor)
                            {
                                isStartMonitor = false;
                                MnitorSatusAdd(null, null);
                            }
                        }
                    }
                    else
                    {
                        // While not yet connected, one identification read (5 registers at 2150)
                        // is queued per refill for as long as CommDataCheck is set.
                        if (CommDataCheck == true && onCommunication == false)
                        {
                            TransmitMessage autoModel = new TransmitMessage();
                            if (isAutoConnectionMode)
                            {
                                autoModel.FunctionType = FunctionTyped.AutoConnection;
                            }
                            else
                            {
                                autoModel.FunctionType = FunctionTyped.CustomConnection;
                            }
                            autoModel.ModbusMsg.SlaveAddress = SlaveAddress;
                            autoModel.ModbusMsg.Cmd = CommModel.Read_03;
                            autoModel.ModbusMsg.RegisterAddress = 2150;
                            autoModel.ModbusMsg.RegistersNumber = 5;

                            List<TransmitMessage> connectList = new List<TransmitMessage>();
                            connectList.Add(autoModel);
                            station.AddSendData(connectList);

                        }
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否为自动连接模式
        /// </summary>
        public bool isAutoConnectionMode { get; set; }
        /// <summary>
        /// 自动检测并连接串口
        /// </summary>
        public void AutoSerialportConnection(string machineNum, List<string[]> commSetList, ushort SlaveAddr)
        {
            MyReinitialization();
            isAutoConnectionMode = true;

            SlaveAddress = SlaveAddr;

            MachineModel = machineNum;

            CommSetList.Clear();
            CommSetList.AddRange(commSetList);
            bool isAutoConnectSuc = false;
            string commInfo = SerialPortCommumication.GetCommInfo;
            for (int i = 0; i < CommSetList.Count; i++)//连通性测试
            {
                //通信设置列表不为空
                if (CommSetList.Count != 0)
                {
                    //开启自动串口
                    bool isConnectSuc = serialportComm.SerialPortOpen(CommSetList[i][0], CommSetList[i][1], CommSetList[i][2], CommSetList[i][3], CommSetList[i][4], PortTimeOut);
                    //如果连接成功
                    if (isConnectSuc)
                    {
                        isAutoConnectSuc = true;
                        startCloseComm = false;
                        PbBarCallBackEvent(commInfo, ConnectionFailedEnum.None);
                        // The setting that opened and all settings before it are removed. For
                        // example, with 4 settings and index 1 opening, only settings 2 and 3
                        // remain as fallbacks for CommunicationFailedHadler.
                        CommSetList.RemoveRange(0, i + 1);
                        CommDataCheck = true;
                        isCommOpen = true;
                        isConnectSuc = true;
                        break;
                    }
                    else
                    {
                        isCommOpen = false;
                    }
                    // An occupied port ends the scan at once. isAutoConnectSuc is set only to
                    // suppress the all-failed report below.
                    if (serialportComm.commFailedEnum == ConnectionFailedEnum.SerialPortOccupy)
                    {
                        MyReinitialization();
                        startCloseComm = true;
                        if (PbBarCallBackEvent != null)
                        {
                            PbBarCallBackEvent("", ConnectionFailedEnum.SerialPortOccupy);
                        }
                        isAutoConnectSuc = true;
                        break;
                    }
                    if (PbBarCallBackEvent != null)
                    {
                        PbBarCallBackEvent(commInfo, ConnectionFailedEnum.None);
                    }
                }
            }
            if (!isAutoConnectSuc)
            {
                if (PbBarCallBackEvent != null)
                {
                    PbBarCallBackEvent("", ConnectionFailedEnum.AllConnectTestFailed);
                }
            }
        }
        /// <summary>
        /// 自定义串口连接测试
        /// </summary>
        public void CustomSerialportConnection(string machineNum, List<string> CustomCommList, ushort slaveAddr)
        {
            MyReinitialization();
            SlaveAddress = slaveAddr;

            MachineModel = machineNum;
            //调用自定义串口
            isAutoConnectionMode = false;
            // CustomCommList must hold at least 5 entries; they are passed in order to
            // SerialPortOpen.
            bool isOpenSerialSuccess = serialportComm.SerialPortOpen(CustomCommList[0], CustomCommList[1], CustomCommList[2], CustomCommList[3], CustomCommList[4], PortTimeOut);
             
            if (isOpenSerialSuccess)
            {
                startCloseComm = false;
                CommDataCheck = true;
                isCommOpen = true;
            }
            else
            {
                isCommOpen = false;
                MyReinitialization();
                startCloseComm = true;
                if (PbBarCallBackEvent != null)
                {
                    PbBarCallBackEvent("", ConnectionFailedEnum.SerialPortOccupy);
                }
            }
        }
        /// <summary>
        /// 关闭通信界面按钮
        /// </summary>
        /// <param name="isBtn"></param>
        private void SeriportSetWindow_StopConnectionWindowEvent(bool isBtn)
        {
            // isBtn decides whether the port is closed right away or left to the send loop through
            // startCloseComm.
            MyReinitialization();
            isCommOpen = false;
            CommSetList.Clear();
            startCloseComm = true;
            onCommunication = false;
            if (isBtn)
            {
                serialportComm.SerialClose();
            }
            if (CustomMonFailedToViewEvent != null)
            {
                CustomMonFailedToViewEvent(true);
            }
            if (ConnectFailedToViewEvent != null)
            {
                ConnectFailedToViewEvent(isBtn, true);
            }
        }
        #endregion
        /// <summary>
        /// 发送接收统计数据存储
        /// </summary>
        public ulong AllSendCount
        {
            get { return allSendCount; }
            set
            {
                // Only the exact value 0xFFFFFFFFFFFF (2^48 − 1) wraps back to 0.
                if (value == 0xFFFFFFFFFFFF)
                {
                    value = 0;
                }
                allSendCount = value;
            }
        }
        public ulong AllRecvCount
        {
            get { return allRecvCount; }
            set
            {
                if (value == 0xFFFFFFFFFFFF)
                {
                    value = 0;
                }
                allRecvCount = value;
            }
        }
        /// <summary>
        /// 失败循环发送重复次数
        /// </summary>
        public int MaxFailedCount
        {
            get { return maxFailedCount; }
            set { maxFailedCount = value; }
        }
        /// <summary>
        /// 清除当前队列
        /// </summary>
        private void ClearCurrentQueue()
        {
            // Dropping the current list also clears SendFailedFlag, so any retry in progress is
            // abandoned.
            station.ClearSendList();
            lock (MainQueueList)
            {
                MainQueueList.Clear();
            }
            SendFailedFlag = false;
        }
        /// <summary>
        /// 清除所有队列
        /// </summary>
        private void ClearAllQueue()
        {
            ClearCurrentQueue();
            GeneralMonitorQueue.Clear();
            // Leaving fast scope mode lets the deferred blocks in the refill loop run again.
            isQuickScopMon = false;
        }
        /// <summary>
        /// 串口重新初始化
        /// </summary>
        private void MyReinitialization()
        {
            // Clearing onCommunication first makes the refill thread stop queueing normal traffic.
            onCommunication = false;
            QuickMonitorQueue.Clear();
            ClearAllQueue();
        }

        /// <summary>
        /// 串口队列发送
        /// </summary>
        private void SerialPortSendQueue()
        {
            // This thread sends one message at a time from MainQueueList and refills it from the
            // station only when it is empty. Failures are retried up to maxFailedCount before
            // CommunicationFailedHadler decides whether to switch port, switch address or drop the
            // session.
            while (!IsCloseThread)
            {
                // portThreadTime starts at 3 ms. It is changed only by fast scope mode and by
                // scope stop, which sets it to 2.
                Thread.Sleep(portThreadTime);
                //发送数据
                if (isCommOpen)
                {
                    if (!SendFailedFlag)
                    {
                        // Resetting the counter here, and not at the field, means every fresh
                        // message gets the full retry budget. With maxFailedCount 3, a failing
                        // exchange is sent once and retried twice (counter 1 and 2). On the third
                        // failure the counter reaches 3, which is not below 3, so
                        // CommunicationFailedHadler runs.
                        repetitionCount = 0;
                        TransmitMessage sendMsg = null;
                        //1、端口发送数据
                        lock (MainQueueList)
                        {
                            if (MainQueueList.Count == 0)
                            {
                                List<TransmitMessage> Msglist = station.GetQuickSendData();
                                if (Msglist != null)
                                {
                                    MainQueueList.AddRange(Msglist);
                                }
                            }
                            else
                            {
                                sendMsg = MainQueueList[0];
                                if (sendMsg != null)
                                {
                                    // A connection probe is left at the head of MainQueueList, so it
                                    // is sent again on every pass until something clears the list.
                                    // ConnectionCheckMessage does this through MyReinitialization once
                                    // the drive answers.
                                    if (sendMsg.FunctionType == FunctionTyped.AutoConnection)
                                    {
                                        oldsendMsg = sendMsg;
                                    }
                                    else
                                    {
                                        MainQueueList.RemoveAt(0);
                                        oldsendMsg = sendMsg;
                                    }
                                }
                                else
                                {
                                    MainQueueList.RemoveAt(0);
                                    continue;
                                }
                            }
                        }
                        if (sendMsg != null)
                        {
                            Commumication(oldsendMsg);
                        }
                    }
                    else
                    {
                        repetitionCount++;
                        if (maxFailedCount > repetitionCount)
                        {
                            SendFailedFlag = false;
                            Commumication(oldsendMsg);
                        }
                        else
                        {
                            CommunicationFailedHadler();
                        }
                    }
                }
                // The port is closed only once serialportComm reports it is not busy. Otherwise
                // the request stays set and is tried again on the next pass.
                if (startCloseComm)
                {
                    startCloseComm = false;
                    isCommOpen = false;
                    onCommunication = false;
                    if (!serialportComm.isWorking)
                    {
                        serialportComm.SerialClose();

                    }
                    else
                    {
                        startCloseComm = true;
                    }
                }
            }
        }
        /// <summary>
        /// 发送失败后处理
        /// </summary>
        private void CommunicationFailedHadler()
        {
            // SendFailedFlag is not cleared in the auto-connection and scope branches. The send
            // loop therefore keeps retrying oldsendMsg after this returns: on the newly opened
            // port, or at the rewritten scope address.
            repetitionCount = 0;
            if (oldsendMsg.FunctionType == FunctionTyped.AutoConnection)
            {
                isCommOpen = false;
                // This walks the remaining auto-detect settings one at a time, removing each
                // before trying it. It stops at the first port that opens, or reports
                // AllConnectTestFailed and closes once the list is empty.
                while (true)
                {
                    if (CommSetList.Count != 0)
                    {
                        startCloseComm = false;
                        CommDataCheck = true;
                        List<string[]> connect = new List<string[]>();
                        connect.Add(CommSetList[0]);
                        if (CommSetList.Count != 0)
                        {
                            CommSetList.RemoveAt(0);
                        }
                        string commInfo = SerialPortCommumication.GetCommInfo;
                        if (serialportComm.SerialPortOpen(connect[0][0], connect[0][1], connect[0][2], connect[0][3], connect[0][4], PortTimeOut))
                        {
                            if (PbBarCallBackEvent != null)
                            {
                                PbBarCallBackEvent(commInfo, ConnectionFailedEnum.None);
                            }
                            break;
                        }
                        if (PbBarCallBackEvent != null)
                        {
                            PbBarCallBackEvent(commInfo, ConnectionFailedEnum.None);
                        }
                    }
                    else
                    {
                        MyReinitialization();
                        startCloseComm = true;
                        if (PbBarCallBackEvent != null)
                        {
                            PbBarCallBackEvent("false", ConnectionFailedEnum.AllConnectTestFailed);
                        }
                        return;
                    }
                }
                isCommOpen = true;
            }
            else if (oldsendMsg.FunctionType == FunctionTyped.CustomConnection)
            {
                isCommOpen = false;
                MyReinitialization();
                startCloseComm = true;
                if (ConnectionResaultViewEvent != null)
                {
                    ConnectionResaultViewEvent("", "", false, true);
                }
            }
            else if (oldsendMsg.FunctionType == FunctionTyped.ScopeMonitorData)
            {
                // The first failure at 2220 switches the scope read to 2250, and the retries that
                // follow use that address. Only a failure at any other address ends the session.
                if (oldsendMsg.ModbusMsg.RegisterAddress == 2220)
                {
                    // The address is changed on the message object itself, so every queue entry
                    // holding that same instance also reads 2250 from then on.
                    oldsendMsg.ModbusMsg.RegisterAddress = 2250;
                }
                else
                {
                    MyReinitialization();
                    startCloseComm = true;
                    if (ConnectFailedToViewEvent != null)
                    {
                        ConnectFailedToViewEvent(false, false);
                    }
                    if (CustomMonFailedToViewEvent != null)
                    {
                        CustomMonFailedToViewEvent(false);
                    }
                }
            }
            else
            {
                MyReinitialization();
                startCloseComm = true;
                if (ConnectFailedToViewEvent != null)
                {
                    ConnectFailedToViewEvent(false, false);
                }
                if (CustomMonFailedToViewEvent != null)
                {
                    CustomMonFailedToViewEvent(false);
                }
            }
        }
        /// <summary>
        /// 指令发送
        /// </summary>
        /// <param name="InTimeSendMsg"></param>
        private void Commumication(TransmitMessage InTimeSendMsg)
        {
            byte[] modbusRe = new byte[0];
            byte[] reserve = new byte[0];
            ModbusSend modbusSend = new ModbusSend();
            if (InTimeSendMsg.ModbusMsg.Cmd == CommModel.Read_03)
            {
                reserve = modbusSend.ReadHoldRegisters_03(InTimeSendMsg.ModbusMsg);
            }
            else if (InTimeSendMsg.ModbusMsg.Cmd == CommModel.Write_06)
            {
                reserve = modbusSend.WriteSingleRegister_06(InTimeSendMsg.ModbusMsg);
            }
            else if (InTimeSendMsg.ModbusMsg.Cmd == CommModel.WriteMultiple_10)
            {
                reserve = modbusSend.WriteMultipleRegisters_10(InTimeSendMsg.ModbusMsg);
            }
            else
            {
                SendFailedFlag = true;
                return;
            }
            // SendModbusData's return value is taken as the failure flag: true means the exchange
            // failed and the next pass of the send loop retries oldsendMsg.
            SendFailedFlag = serialportComm.SendModbusData(reserve, ref modbusRe, modbusSend.ResponseNumber);
            // An InvalidOperationException from the port ends the whole session at once, without
            // retries.
            if(serialportComm.seriportError == SerialPortErrorEnum.InvalidOperationException)
            {
                ComputerSystemStop();
                return;
            }
            AllSendCount++;
            if (!SendFailedFlag)
            {
                AllRecvCount++;
            }
            SendRecvCountToMainEvent?.Invoke(AllSendCount, AllRecvCount);
            
            //系统处理
            if (InTimeSendMsg.ModbusMsg.Cmd == CommModel.Write_06)
            {
                //参数写入发送时的延时
                if (InTimeSendMsg.FunctionType == FunctionTyped.DefaultParameter || InTimeSendMsg.FunctionType == FunctionTyped.MachineMonitorParam)
                {
                    // A write to 0x8067 waits 500 ms. Other default-parameter and
                    // monitor-parameter writes wait DefaultWriteSleep (25 ms by default). Every
                    // other single write waits CheckedWriteSleep (300 ms by default).
                    if (InTimeSendMsg.ModbusMsg.RegisterAddress == 0x8067)
                    {
                        Thread.Sleep(500);//参数版本写入 延时变长
                    }
                    else
                    {
                        Thread.Sleep(DefaultWriteSleep);
                    }
                }
                else
                {
                    Thread.Sleep(CheckedWriteSleep);
                }
                // Only single-register writes are logged. The sent line has the form
                // "Se:hh:mm:ss.ms>>" followed by hex bytes, and the received line uses ':' before
                // the milliseconds.
                if (ParamWriteLog)
                {
                    DateTime currentTime = System.DateTime.Now;
                    int millSecond = currentTime.Millisecond;
                    string readWriteData = "";
                    readWriteData += "Se:" + System.DateTime.Now.ToString("hh:mm:ss");
                    readWriteData += "." + millSecond.ToString();
                    readWriteData += ">>";
                    for (int i = 0; i < reserve.Length; i++)
                    {
                        readWriteData += reserve[i].ToString("X2") + " ";
                    }
                    readWriteData += "\r\n";
                    string dataRe = "";
                    dataRe += "Re:" + System.DateTime.Now.ToString("hh:mm:ss");
                    int millSecond2 = System.DateTime.Now.Millisecond;
                    dataRe += ":" + millSecond2.ToString();
                    dataRe += ">>";
                    for (int i = 0; i < modbusRe.Length; i++)
                    {
                        dataRe += modbusRe[i].ToString("X2") + " ";
                    }
                    dataRe += "\r\n";
                    string data = readWriteData + dataRe + "\r\n";
                    ParamWrite(data);
                }
            }
            else if (InTimeSendMsg.ModbusMsg.Cmd == CommModel.WriteMultiple_10)
            {
                // Multi-register writes wait twice the default interval, 50 ms with the defaults.
                Thread.Sleep(DefaultWriteSleep * 2);
            }
            if (!SendFailedFlag)
            {
                //数据处理
                //分析接收数据是否正确
                ModbusReceive modbusReceive = new ModbusReceive();
                ModbusMssage retList = new ModbusMssage();
                CrcVerity crcInfo = new CrcVerity();
                //1、判断接收和发送的站号，功能号是否相同
                if (modbusRe.Length > 0 && crcInfo.CRC16(modbusRe) == 0)
                {
                    retList = modbusReceive.Receive(modbusRe);
                    if (retList.ErrorCode != ModbusError.ExceptionNull)
                    {
                        SendFailedFlag = true;
                        return;
                    }
                    if (retList.Cmd != CommModel.Read_03)
                    {
                        // Write responses do not return the written values: 06 echoes a single
                        // register and 10 returns only address and count. Handlers therefore
                        // receive the values that were sent.
                        retList.RegisterValue = InTimeSendMsg.ModbusMsg.RegisterValue;
                    }
                    // A function 03 response carries only a byte count and data, not the start
                    // address, so handlers get the address from the request instead.
                    retList.RegisterAddress = InTimeSendMsg.ModbusMsg.RegisterAddress;
                    MessageResponseEvent(InTimeSendMsg, retList, modbusRe);
                }
                else
                {
                    SendFailedFlag = true;
                }
            }
        }
        /// <summary>
        /// 参数读写日志记录
        /// </summary>
        public static void ParamWrite(string str)
        {
            // This is a relative path, so the Log folder is created under the process working
            // directory. AppendAllText creates the file on first use.
            string Log = "Log";

            if (!Directory.Exists(Log))
            {
                Directory.CreateDirectory(Log);
            }

            string fileDicName = Log + "\\WriteParameter.txt";//Log名字
            File.AppendAllText(fileDicName, str);
        }
    }
}
