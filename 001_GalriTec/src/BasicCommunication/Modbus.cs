/*
 * Builds Modbus RTU request frames for reading holding registers (03), writing one register (06)
 * and writing several (10), and decodes the replies into this object's own fields. Each builder
 * packs a big-endian header and appends the CRC low byte first. It stores the frame in a fresh
 * array for its function code and records the frame length and the reply length to expect. send
 * builds the same frames into a buffer the caller supplies. Two of the three Receive overloads
 * check the CRC over the whole reply, and all three set the error code, slave address, function
 * code, register count and values that callers read through the Return properties. Builders and
 * parsers share the recorded start address, so for an 03 reply two Receive overloads report the
 * start address of the last built request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// 本Modbus类负责modbus帧的打包和解析。
    /// </summary>
    class Modbus
    {
        #region Modbus使用到的功能码和错误码
        /// <summary>
        /// Function code values as placed in byte 1 of a frame; the builders and parsers here write
        /// and compare CommModel values instead.
        /// </summary>
        public enum Cmd
        {
            Read = 0x03,
            Write = 0x06,
            WriteMultiple = 0x10,

        }

        /// <summary>
        /// Modbus exception codes; Receive casts an exception reply's byte 2 to ModbusError, not to
        /// this enum.
        /// </summary>
        public enum ExceptionCode
        {
            FunctionCodeError = 0x01,  //功能码错误
            AddressError = 0x02,       //请求的数据地址错误
            RegistersError = 0x03,     //请求数据的寄存器数量错误
            RwError = 0x04           //读写出错
        }
        #endregion
        //以下为Get，Set方法
        #region Get，Set方法

        [Description("获取数据Buff个数")]
        public ushort BuffNum { get { return buffNum; } set { buffNum = value; } }
        /// <summary>
        /// Set by each Receive call: ExceptionNull for a decoded frame, ExceptionCrc when the check
        /// fails, or the code from an exception reply or from a frame shorter than 3 bytes.
        /// </summary>
        [Description("通信错误")]
        public ModbusError ModbusError { get { return modbusErrorCode; } set { modbusErrorCode = value; } }
        /// <summary>
        /// Expected reply length in bytes for the last request built by a builder or by send.
        /// </summary>
        [Description("本帧应返回数据数")]
        public int ResponseNumber { get { return responseNum; } }
        /// <summary>
        /// Each builder allocates a new array per call, so a reference read earlier still holds the
        /// previous frame, and building one function code leaves the other two arrays as they were.
        /// </summary>
        [Description("03命令帧数据")]
        public byte[] DataBuff_03 { get { return dataBuff_03; } }
        [Description("06命令帧数据")]
        public byte[] DataBuff_06 { get { return dataBuff_06; } }
        [Description("10命令帧数据")]
        public byte[] DataBuff_10 { get { return dataBuff_10; } }
        private ushort[] dataBuff = new ushort[40];
        /// <summary>
        /// Register count of the last decoded reply; starts at 1 and is the value
        /// ReturnRegistersCount reads and writes.
        /// </summary>
        private ushort registersNumber = 1;
        /// <summary>
        /// Reused across replies: an 03 reply fills only its first registersNumber slots and later
        /// slots keep older values. 125 is the largest register count one 03 read may return, and
        /// 03 decoding clamps to this array's current Length, which ReturnRegistersValue can
        /// change.
        /// </summary>
        private ushort[] registersValue = new ushort[125];
        #endregion Get，Set方法
        #region Get，Set属性
        /// <summary>
        /// 读写命令
        /// </summary>
        [Description("返回读写命令")]
        public CommModel ReturnCmd { get { return cmd; } set { cmd = value; } }
        /// <summary>
        /// 机器地址
        /// </summary>
        [Description("返回机器地址")]
        public ushort ReturnMachineAddress { get { return machineAddress; } set { machineAddress = value; } }
        /// <summary>
        /// 功能码地址
        /// </summary>
        [Description("返回功能码地址")]
        public ushort ReturnFunctionCoderAddress { get { return functionCoderAddress; } set { functionCoderAddress = value; } }
        /// <summary>
        /// 寄存器个数
        /// </summary>
        [Description("返回寄存器个数")]
        public ushort ReturnRegistersCount { get { return registersNumber; } set { registersNumber = value; } }
        /// <summary>
        /// 寄存器值
        /// </summary>
        [Description("返回寄存器值")]
        public ushort[] ReturnRegistersValue { get { return registersValue; } set { registersValue = value; } }
        #endregion Get，Set属性
        #region  本软件编程用变量

        /// <summary>
        /// 读命令
        /// </summary>
        private CommModel cmd;
        /// <summary>
        /// 缓冲区数据个数
        /// </summary>
        private ushort buffNum;
        /// <summary>
        /// ModBus解析成功返回的错误代码
        /// </summary>
        private ModbusError modbusErrorCode;
        /// <summary>
        /// 当前帧，需要的响应数
        /// </summary>
        private int responseNum;
        /// <summary>
        /// 读寄存器时，存放 数据的数组
        /// </summary>
        private byte[] dataBuff_03;
        /// <summary>
        /// 写多个寄存器时，存放数据的数组
        /// </summary>
        private byte[] dataBuff_10;
        /// <summary>
        /// 写单个寄存器时，存放数据的数组
        /// </summary>
        private byte[] dataBuff_06;
        /// <summary>
        /// 当前帧操作的功能地址（起始地址）
        /// </summary>
        private ushort functionCodeAddress;



        /// <summary>
        /// 返回帧的机器地址
        /// </summary>
        private ushort machineAddress;
        /// <summary>
        /// 返回帧的 功能码寄存器地址
        /// </summary>
        private ushort functionCoderAddress;
       


        #endregion
        #region   函数方法定义

        /// <summary>
        /// 构造方法
        /// </summary>
        public Modbus()
        {

        }
        /// <summary>
        ///  读取从机保持型寄存器，功能码03H编程
        /// </summary>
        /// <param name="machineAddress">目标机器地址</param>
        /// <param name="startAddress">起始寄存器</param>
        /// <param name="registersQuantity">寄存器数量</param>
        public void ReadHoldRegisters_03(ushort machineAddress, ushort startAddress, ushort registersQuantity)
        {
            // Fixed 8-byte request: address, function code, start address high and low, quantity
            // high and low, CRC low and high.
            byte[] data = new byte[8];
            // Kept so that Receive(List) and Receive(byte[]) can report this start address for an
            // 03 reply, which does not carry one.
            functionCodeAddress = startAddress;     //查看通信数据使用
            // Only the low 8 bits of machineAddress fit, so 0x0101 goes out as 0x01.
            data[0] = (byte)machineAddress;
            data[1] = (byte)CommModel.Read_03;
            data[2] = (byte)(startAddress >> 8);
            data[3] = (byte)(startAddress & 0xFF);
            data[4] = (byte)(registersQuantity >> 8);
            data[5] = (byte)(registersQuantity & 0xFF);
            // The CRC covers bytes 0 to 5 only; the two CRC slots are still zero at this point.
            ushort crc = CRC16(ref data, 6); //计算CRC
            // Modbus RTU puts the CRC low byte first, the reverse of the big-endian address and
            // quantity fields.
            data[6] = (byte)(crc & 0xFF);         //分割CRC发送
            data[7] = (byte)(crc >> 8);             //高8位
            buffNum = 8;
            // The reply is address, function code, byte count, two bytes per register and two CRC
            // bytes: 10 registers give 1 + 1 + 1 + 20 + 2 = 25.
            responseNum = 2 * registersQuantity + 5;    //本帧应返回的字节数
            dataBuff_03 = new byte[buffNum];
            Array.Copy(data, dataBuff_03, buffNum); //把需要发送的内容复到发送缓存
        }
        /// <summary>
        /// 06命令写单个寄存器
        /// </summary>
        /// <param name="machineAddress">目标机器地址</param>
        /// <param name="startAddress">寄存器地址</param>
        /// <param name="registersValue">写入的数据</param>
        public void WriteSingleRegister_06(ushort machineAddress, ushort startAddress, ushort registersValue)
        {
            byte[] data = new byte[8];
            ushort crc; //数据存储为1字节型8位2进制补码
            functionCodeAddress = startAddress;     //查看通信数据使用
            data[0] = (byte)machineAddress;
            data[1] = (byte)CommModel.Write_06;
            data[2] = (byte)(startAddress >> 8);
            data[3] = (byte)(startAddress & 0xFF);
            // Same 8-byte layout as the 03 request, with the value to write in bytes 4 and 5 where
            // 03 has the quantity.
            data[4] = (byte)(registersValue >> 8);
            data[5] = (byte)(registersValue & 0xFF);  //偏移量2*dataNum，2字节表示了一个寄存器
            crc = CRC16(ref data, 6); //计算CRC
            data[6] = (byte)(crc & 0xFF);         //分割CRC发送
            data[7] = (byte)(crc >> 8);             //高8位
            buffNum = 8;
            // A successful 06 reply echoes the 8-byte request.
            responseNum = 8;
            dataBuff_06 = new byte[buffNum];
            Array.Copy(data, dataBuff_06, buffNum); //把需要发送的内容复到发送缓存
        }
        /// <summary>
        /// 写多个寄存器
        /// </summary>
        /// <param name="machineAddress">目标机器地址</param>
        /// <param name="startAddress">写入寄存器的起始寄存器</param>
        /// <param name="registersNumber">写入寄存器的个数</param>
        /// <param name="registersValue">写入的数组</param>
        public void WriteMultipleRegisters_10(ushort machineAddress, ushort startAddress, ushort registersNumber, ushort[] registersValue)
        {
            // The scratch buffer holds the whole 9 + 2n byte frame. registersValue must hold
            // registersNumber values.
            byte[] data = new byte[9 + 2 * registersNumber];
            ushort crc;
            // Two data bytes per register: 3 registers give byteNumber 6 and a 15-byte frame.
            ushort byteNumber = (ushort)(2 * registersNumber);    //计算数据段的字节数
            functionCodeAddress = startAddress;     //查看通信数据使用
            data[0] = (byte)machineAddress;
            data[1] = (byte)CommModel.WriteMultiple_10;
            data[2] = (byte)(startAddress >> 8);
            data[3] = (byte)(startAddress & 0xFF);
            data[4] = (byte)(registersNumber >> 8);
            data[5] = (byte)(registersNumber & 0xFF);
            // A single byte, at most 246 for 123 registers.
            data[6] = (byte)(byteNumber & 0xFF);

            for (int i = 0; i < registersNumber; i++)
            {
                // Register i goes high byte first into byte 7 + 2i and low byte into 8 + 2i, so
                // register 1 lands in bytes 9 and 10.
                data[7 + 2 * i] = (byte)(registersValue[i] >> 8);    //偏移量2*i，2字节表示了一个寄存器
                data[8 + 2 * i] = (byte)(registersValue[i] & 0xFF);

            }
            // The CRC covers the 7 header bytes plus the data; with 3 registers that is bytes 0 to
            // 12, and the CRC goes into bytes 13 and 14.
            crc = CRC16(ref data, (ushort)(byteNumber + 7));  //计算CRC
            data[7 + byteNumber] = (byte)(crc & 0xFF);         //分割CRC发送
            data[8 + byteNumber] = (byte)(crc >> 8);             //高8位
            int num = 9 + byteNumber;            //计算发送字节数
            buffNum = (ushort)num;
            dataBuff_10 = new byte[buffNum];
            // A 10 reply echoes only address, function code, start address and quantity, so it is
            // 8 bytes whatever the data size.
            responseNum = 8;
            Array.Copy(data, dataBuff_10, buffNum);           //把需要发送的内容复到发送缓存


        }

        //计算CRC校验
        public ushort CRC16(ref byte[] Data, ushort Length)
        {
            ushort value;
            ushort buff;
            // Modbus CRC-16: start at 0xFFFF, shift right and XOR the reflected polynomial 0xA001
            // whenever the bit shifted out is 1, with no final XOR.
            value = 0xffff;
            // Only the first Length bytes are read, so a larger buffer can be passed; Length 0
            // returns 0xFFFF unchanged.
            for (int i = 0; i < Length; i++)
            {
                // These three steps XOR the data byte into the low byte of value and keep the high
                // byte, the same as value ^= Data[i].
                buff = (ushort)(value & 0xff);
                buff ^= Data[i];
                value = (ushort)((value & 0xff00) + buff);

                for (int j = 0; j < 8; j++)
                {
                    // Tests the bit about to be shifted out.
                    if ((value & 0x0001) == 1)
                    {
                        value >>= 1;
                        value ^= 0xa001;

                    }
                    else
                    {
                        value >>= 1;
                    }
                }
            }
            // Over a frame that ends with its own CRC, low byte first, the result is 0, which is
            // what the Receive methods test.
            return value;
        }
        //计算CRC校验
        public ushort CRC16(byte[] Data)
        {
            ushort value;
            ushort buff;
            int i, j;
            // Same computation over the whole array; the length is cast to ushort, so an array of
            // 65536 bytes is treated as empty.
            ushort Length = (ushort)Data.Length;
            value = 0xffff;
            for (i = 0; i < Length; i++)
            {
                buff = (ushort)(value & 0xff);
                buff ^= Data[i];
                value = (ushort)((value & 0xff00) + buff);

                for (j = 0; j < 8; j++)
                {
                    if ((value & 0x0001) == 1)
                    {
                        value >>= 1;
                        value ^= 0xa001;

                    }
                    else
                    {
                        value >>= 1;
                    }
                }
            }
            return value;
        }
        //计算CRC校验
        public ushort CRC16(List<byte> Data)
        {
            ushort value;
            ushort buff;
            int i, j;
            // Same computation over every element of the list; Count stays an int, so there is no
            // ushort wrap.
            int Length = Data.Count;
            value = 0xffff;
            for (i = 0; i < Length; i++)
            {
                buff = (ushort)(value & 0xff);
                buff ^= Data[i];
                value = (ushort)((value & 0xff00) + buff);

                for (j = 0; j < 8; j++)
                {
                    if ((value & 0x0001) == 1)
                    {
                        value >>= 1;
                        value ^= 0xa001;

                    }
                    else
                    {
                        value >>= 1;
                    }
                }
            }
            return value;

        }

        /// <summary>
        /// 按帧长度限定数据段字节数（去掉地址、功能码、字节数和CRC共5字节）
        /// </summary>
        private static int DataByteCount(int declared, int frameLength)
        {
            // The declared byte count is clamped to what the frame can hold: declared 20 in a
            // 25-byte frame gives 20, in a 15-byte frame gives 10, and a frame of 4 bytes or fewer
            // gives 0.
            return Math.Max(0, Math.Min(declared, frameLength - 5));
        }

        /// <summary>
        /// 计算发送数据
        /// </summary>
        public void send(byte[] sendBuff, ref ushort sendNum, ushort slaverAddr, ushort cmd, ushort dataAddr, ushort[] dataBuff, ushort dataNum)
        {
            ushort crc;
            // Only 03, 06 and 0x10 write a frame; for any other cmd nothing is written here and
            // the CRC below is taken over the first sendNum bytes as the caller passed them.
            switch (cmd)
            {

                //读取寄存器命令

                case 0x03:
                    // sendBuff belongs to the caller and must hold the frame plus 2 CRC bytes: 8
                    // for 03 or 06, or 9 + 2 * dataNum for 0x10. Unlike the builders, send sets
                    // only responseNum, not buffNum, a DataBuff array or the start address that
                    // two Receive overloads report.
                    sendBuff[0] = (byte)slaverAddr;
                    sendBuff[1] = (byte)cmd;
                    sendBuff[2] = (byte)(dataAddr >> 8);
                    // The byte cast keeps the low 8 bits, the same as & 0xFF in the builders.
                    sendBuff[3] = (byte)dataAddr;
                    sendBuff[4] = (byte)(dataNum >> 8);
                    sendBuff[5] = (byte)dataNum;
                    sendNum = 6;
                    responseNum = 2 * dataNum + 5;
                    break;

                //单寄存器写入命令

                case 0x06:
                    sendBuff[0] = (byte)slaverAddr;
                    sendBuff[1] = (byte)cmd;
                    sendBuff[2] = (byte)(dataAddr >> 8);
                    sendBuff[3] = (byte)dataAddr;
                    // An 06 request carries one value, taken from dataBuff[0]; dataNum is not used
                    // in this case.
                    sendBuff[4] = (byte)(dataBuff[0] >> 8);
                    sendBuff[5] = (byte)(dataBuff[0]);
                    sendNum = 6;
                    responseNum = 8;
                    break;

                //多寄存器写入命令

                case 0x10:
                    sendBuff[0] = (byte)slaverAddr;
                    sendBuff[1] = (byte)cmd;
                    sendBuff[2] = (byte)(dataAddr >> 8);
                    sendBuff[3] = (byte)dataAddr;
                    sendBuff[4] = (byte)(dataNum >> 8);
                    sendBuff[5] = (byte)dataNum;
                    // Only the low 8 bits of 2 * dataNum are kept: 130 registers give 260, sent as
                    // 4.
                    sendBuff[6] = (byte)((2 * dataNum) & 0xFF);
                    int i = 7;
                    int j = 8;
                    for (int k = 0; k < dataNum; k++)
                    {
                        sendBuff[i + 2 * k] = (byte)(dataBuff[k] >> 8);
                        sendBuff[j + 2 * k] = (byte)(dataBuff[k]);
                    }
                    // Length before the CRC is 7 + 2n, so 3 registers give 13.
                    sendNum = (ushort)(7 + 2 * dataNum);
                    responseNum = 8;
                    break;
            }

            // The CRC goes in low byte first right after the frame, and the two increments bring
            // sendNum to the full length, for example 6 + 2 = 8 for 03 or 06.
            crc = CRC16(ref sendBuff, sendNum);
            sendBuff[sendNum] = (byte)crc;
            sendBuff[sendNum + 1] = (byte)(crc >> 8);
            sendNum++;
            sendNum++;
        }
        /// <summary>
        /// 数组的地址返回解析数据
        /// </summary>
        /// <param name="serialbuff">Modbus数据地址</param>
        /// <param name="num">数据个数</param>
        /// <returns></returns>
        public void Receive(ref byte[] serialbuff, ushort num)
        {
            // Only the first num bytes are checked, so serialbuff may be a larger receive buffer;
            // num 0 leaves the CRC at 0xFFFF and so gives ExceptionCrc.
            ushort crc = CRC16(ref serialbuff, num);
            if (crc == 0)
            {

                // Reset before decoding so that a code left by an earlier frame is not reported
                // again.
                modbusErrorCode = ModbusError.ExceptionNull;
                // A checked frame under 3 bytes is not decoded: its first byte is cast to the
                // error code and every other field keeps its earlier value.
                if (num < 3)
                {
                    modbusErrorCode = (ModbusError)serialbuff[0];
                    return;
                }
                else
                {
                    machineAddress = serialbuff[0];
                    // An exception reply, with 0x80 set in the function code, sets ModbusError to
                    // its exception code. Other function codes outside CommModel change only the
                    // address and cmd, and ModbusError stays ExceptionNull.
                    cmd = (CommModel)serialbuff[1];

                    switch (cmd)
                    {
                        case CommModel.Read_03:
                            // Byte 2 is the declared data byte count, clamped to the frame and to
                            // registersValue: declared 6 in an 11-byte frame gives 3 registers,
                            // and an odd 7 in a 12-byte frame also gives 3.
                            registersNumber = (ushort)Math.Min(DataByteCount(serialbuff[2], num) / 2, registersValue.Length);
                            for (int i = 0; i < registersNumber; i++)
                            {
                                // Big-endian: register i is made from bytes 3 + 2i and 4 + 2i.
                                registersValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);
                            }
                            break;
                        case CommModel.Write_06:
                            registersNumber = 1;
                            // The 06 echo carries the register address in bytes 2 and 3 and the
                            // written value in bytes 4 and 5. This overload sets
                            // functionCoderAddress only for 06 and 10, so after an 03 reply it
                            // keeps its earlier value.
                            functionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            registersValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            break;
                        case CommModel.WriteMultiple_10:
                            // The quantity is echoed in bytes 4 and 5; registersValue is left as
                            // it was.
                            registersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            functionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        default:
                            // An exception reply has bit 0x80 set in its function code and
                            // the exception code in byte 2.
                            if ((serialbuff[1] & 0x80) != 0)
                            {
                                modbusErrorCode = (ModbusError)serialbuff[2];
                            }
                            break;
                    }
                }

            }
            else
            {
                // On a failed check only the error code changes; address, cmd and registers still
                // describe the previous frame.
                modbusErrorCode = ModbusError.ExceptionCrc;
            }
        }
        /// <summary>
        /// 8位List数组返回解析数据
        /// </summary>
        /// <param name="serialbuff">Modbus数据地址</param>
        /// <returns></returns>
        public void Receive(List<byte> serialbuff)
        {
            ushort crc;
            int num;

            num = serialbuff.Count;
            // Every element is checked, so the list must hold exactly one reply including its CRC;
            // an empty list gives 0xFFFF and so ExceptionCrc.
            crc = CRC16(serialbuff);
            if (crc == 0)
            {

                modbusErrorCode = ModbusError.ExceptionNull;
                if (num < 3)
                {
                    modbusErrorCode = (ModbusError)serialbuff[0];
                    return;
                }
                else
                {
                    machineAddress = serialbuff[0];
                    // An 03 reply has no start address, so the one recorded by the last builder
                    // call is used. A 06 or 10 reply replaces it below with its echoed address.
                    ReturnFunctionCoderAddress = functionCodeAddress;
                    cmd = (CommModel)serialbuff[1];

                    switch (cmd)
                    {
                        case CommModel.Read_03:
                            registersNumber = (ushort)Math.Min(DataByteCount(serialbuff[2], num) / 2, registersValue.Length);
                            for (int i = 0; i < registersNumber; i++)
                            {
                                registersValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);
                            }
                            break;
                        case CommModel.Write_06:
                            registersNumber = 1;
                            ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            registersValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            break;
                        case CommModel.WriteMultiple_10:
                            registersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        default:
                            if ((serialbuff[1] & 0x80) != 0)
                            {
                                modbusErrorCode = (ModbusError)serialbuff[2];
                            }
                            break;
                    }
                }

            }
            else
            {
                modbusErrorCode = ModbusError.ExceptionCrc;
            }
        }
        /// <summary>
        /// 8位数组的地址返回解析数据
        /// </summary>
        /// <param name="serialbuff">Modbus数据地址</param>
        /// <returns></returns>
        public void Receive(byte[] serialbuff)
        {
            int num;


            // This overload checks no CRC: any array of 3 or more bytes is decoded, while
            // DataByteCount still counts the last two bytes as CRC.
            num = serialbuff.Length;

            modbusErrorCode = ModbusError.ExceptionNull;
            // An empty array reaches serialbuff[0] here and throws IndexOutOfRangeException.
            if (num < 3)
            {
                modbusErrorCode = (ModbusError)serialbuff[0];
                return;
            }
            else
            {
                machineAddress = serialbuff[0];
                ReturnFunctionCoderAddress = functionCodeAddress;
                cmd = (CommModel)serialbuff[1];

                switch (cmd)
                {
                    case CommModel.Read_03:
                        registersNumber = (ushort)Math.Min(DataByteCount(serialbuff[2], num) / 2, registersValue.Length);
                        for (int i = 0; i < registersNumber; i++)
                        {
                            registersValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);
                        }
                        break;
                    case CommModel.Write_06:
                        registersNumber = 1;
                        ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                        registersValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                        break;
                    case CommModel.WriteMultiple_10:
                        registersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                        ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                        break;
                    default:
                        if ((serialbuff[1] & 0x80) != 0)
                        {
                            modbusErrorCode = (ModbusError)serialbuff[2];
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
