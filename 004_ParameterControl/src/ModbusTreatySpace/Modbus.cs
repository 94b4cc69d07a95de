/*
 * Builds Modbus RTU request frames for function codes 03 (read holding registers), 06 (write one
 * register) and 0x10 (write multiple registers), computes the CRC-16 that ends each frame, and
 * parses reply frames into the object's fields. Each builder records the request's start address
 * in functionCodeAddress and the expected reply length in responseNum. The List and plain-array
 * Receive overloads later copy functionCodeAddress into ReturnFunctionCoderAddress, because a 03
 * reply does not echo the start address. A request should therefore be built before its reply is
 * parsed. Parsed register values land in one shared registersValue array, which each call
 * overwrites.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ModbusTreatySpace
{
    /// <summary>
    /// One instance holds the state of a single request/reply exchange, so using one object for
    /// overlapping exchanges mixes their fields.
    /// </summary>
    public class Modbus
    {
        // 成员变量设置为公共的
        public enum Cmd
        {
           /// <summary>
           /// These values are the function-code bytes written at offset 1 of a request frame.
           /// </summary>
           Read = 0x03,
           Write = 0x06,
           WriteMultiple = 0x10
        }

        // Modbus数据缓冲区个数
        private CommModel cmd;
        /// <summary>
        /// Holds the length in bytes, CRC included, of the frame built most recently by one of the
        /// three builder methods.
        /// </summary>
        private ushort buffNum = 0;
        private ModbusError modbusErrorCode = 0;
        /// <summary>
        /// Holds the expected length of the reply to the last request, CRC included; the builders
        /// and send set it.
        /// </summary>
        private int responseNum = 0;

        //Modbus数据帧缓冲区
        private byte[] dataBuff_03;
        /// <summary>
        /// Each builder replaces its own array with a fresh copy on every call, so a reference
        /// obtained earlier keeps the older frame.
        /// </summary>
        private byte[] dataBuff_10;
        private byte[] dataBuff_06;

        // 响应帧的功能码地址，modbus协议中，响应帧中并没有功能码地址
        private ushort functionCodeAddress = 0;

        //响应帧中保存的变量
        private ushort machineAddress;//机器地址
        private ushort functionCoderAddress;//功能码地址
        private ushort registersNumber = 1;// 寄存器个数
        /// <summary>
        /// 125 is the Modbus limit for registers in one read; ReadRegisterCount caps the parsed
        /// count at this array's length.
        /// </summary>
        private ushort[] registersValue = new ushort[125];// 寄存器值
        //EXCEPTION RESPONSES异常响应错误解释
        public enum ExceptionCode
        {
            /// <summary>
            /// These are the standard Modbus exception codes that a device returns in byte 2 of an
            /// exception reply.
            /// </summary>
            FunctionCodeError = 0x01,//无效的功能码
            AddressError = 0x02,//无效的数据地址
            RegistersError = 0x03,//无效的数据值
            RwError = 0x04
        }
       [Description("获取数据Buff个数")]
        public ushort BuffNum
        {
            get { return buffNum; }
            set { buffNum = value; }
        }
       [Description("通信错误")]
        public ModbusError ModbusError
        {
            get { return modbusErrorCode; }
            set { modbusErrorCode = value; }
        }
        //正常应返回的数量,下降沿触发
       [Description("本帧应返回数据数")]
        public int ResponseNumber
        {
            get { return responseNum; }
        }
       [Description("03命令帧数据")]
        public byte[] DataBuff_03
        {
            get { return dataBuff_03; }
        }
       [Description("06命令帧数据")]
        public byte[] DataBuff_06
        {
            get { return dataBuff_06; }
        }
       [Description("10命令帧数据")]
        public byte[] DataBuff_10
        {
            get { return dataBuff_10; }
        }

        ushort[] dataBuff = new ushort[40];

        public  Modbus()
        {
            
        }
        //*******************命令帧函数，按协议，调度单独函数************
        //指令03，读保持寄存器
      
        public  void ReadHoldRegisters_03(ushort machineAddress, ushort startAddress, ushort registersQuantity)
        {
            byte[] address = new byte[8];
            this.functionCodeAddress = startAddress;
            address[0] = (byte)machineAddress;
            address[1] = (byte)Cmd.Read;
            address[2] = (byte)(startAddress >> 8);
            address[3] = (byte)(startAddress & 0xFF);
            address[4] = (byte)(registersQuantity >> 8);
            address[5] = (byte)(registersQuantity & 0xFF);
            // The CRC covers only the first six bytes; bytes 6 and 7 receive it low byte first,
            // which is the Modbus RTU wire order.
            ushort crc = CRC16(ref address, 6);
            address[6] = (byte)(crc & 0xFF);
            address[7] = (byte)(crc >> 8);
            buffNum = 8;
            // A read reply has address, function, byte count, two bytes per register and two CRC
            // bytes; for example, 10 registers give 2*10+5 = 25 bytes.
            responseNum = 2 * registersQuantity + 5;
            dataBuff_03 = new byte[buffNum];
            System.Array.Copy(address, dataBuff_03, buffNum);
        }
        //指令06，写单一寄存器
        public  void WriteSingleRegister_06(ushort machineAddress,ushort startAddress, ushort registersValue)
        {
            byte[] address=new byte[8];
            functionCodeAddress = startAddress;
            address[0] = (byte)machineAddress;
            address[1] = (byte)(Cmd.Write);
            address[2] = (byte)(startAddress >> 8);
            address[3] = (byte)(startAddress & 0xFF);
            address[4] = (byte)(registersValue >> 8);
            address[5] = (byte)(registersValue & 0xFF);
            ushort crc=CRC16(ref address, 6);
            address[6] = (byte)(crc & 0xFF);
            address[7] = (byte)(crc >> 8);
            buffNum = 8;
            // A normal 06 reply echoes the whole 8-byte request, CRC included.
            responseNum = 8;// 应与发送相同，返回crc低在前高在后，与CRC16的返回值相反
            dataBuff_06 = new byte[buffNum];
            System.Array.Copy(address, dataBuff_06, buffNum);
         }
        //指令10，预置多寄存器
        public  void WriteMultipleRegisters_10(ushort machineAddress, ushort startAddress, ushort registersNumber, ushort[] registersValue)
        {
            // The array holds 7 header bytes, 2 bytes per register and 2 CRC bytes.
            byte[] address = new byte[9 + 2 * registersNumber];
            //功能码地址，写10，检查响应帧
            this.functionCodeAddress = startAddress;
            address[0] = (byte)machineAddress;
            address[1] = (byte)Cmd.WriteMultiple;
            address[2] = (byte)(startAddress >> 8);
            address[3] = (byte)(startAddress & 0xFF);
            address[4] = (byte)(registersNumber >> 8);
            address[5] = (byte)(registersNumber & 0xFF);
            // noCrc is the data byte count; only its low byte fits in the frame's byte-count field
            // at offset 6.
            ushort noCrc = (ushort)(2 * registersNumber);
            address[6] = (byte)(noCrc & 0xFF);
            // Each register value is stored high byte first, starting at offset 7 after the 7-byte
            // header.
            for (int i = 0; i < registersNumber; i++)
            {
                address[7 + 2 * i] = (byte)(registersValue[i] >> 8);
                address[8 + 2 * i] = (byte)(registersValue[i] & 0xFF);
            }
            // For example, 3 registers give noCrc = 6, a 15-byte array, a CRC over the first 13
            // bytes placed at offsets 13 and 14, and buffNum = 15.
            ushort crc = CRC16(ref address, (ushort)(noCrc + 7));
            address[7 + noCrc] = (byte)(crc & 0xFF);
            address[8 + noCrc] = (byte)(crc >> 8);
            buffNum = (ushort)(9 + noCrc);
            dataBuff_10 = new byte[buffNum];
            // A 0x10 reply carries address, function, start address, quantity and CRC, which is 8
            // bytes regardless of how many registers were written.
            responseNum = 8;
            System.Array.Copy(address, dataBuff_10, buffNum);
        }
       
        //*************************************************************
        /// <summary>
        /// NOTE ON CRC GENERATION from MODBUS Messaging i*** Implementation  Guide v1.0a p45
        /// 
        /// Length-Number of bytes in buffer for which CRC is to be created or checked
        /// Returns: unsigned short CRC
        /// </summary> 
        /// 
        #region CRC校验
        /// <summary>
        /// CRC校验数据，发送帧，使用此函数
        /// 高八位在前面，校验位返回16位，不需要任何别的操作
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Length"></param>
        /// <returns></returns>
        public ushort CRC16(ref byte[] Data, ushort Length)
        {
            // Each byte is XORed into the low byte of a register that starts at 0xFFFF; eight
            // shifts follow, and after each shift that drops a 1 bit the register is XORed with
            // 0xA001. The result is the standard Modbus CRC-16. Only the first Length bytes are
            // read, so a Length larger than the array throws, and a Length of 0 returns 0xFFFF.
            ushort w = 0xFFFF;
            ushort t;

            for (int i = 0; i < Length; i++)
            {
                t = (ushort)(w & 0x00FF);
                t = (ushort)(t ^ Data[i]);
                w = (ushort)((w & 0xFF00) + t);

                for (int j = 0; j < 8; j++)
                {
                    if ((w & 0x0001) == 1)
                    {
                        w >>= 1;
                        w ^= 0xA001;
                    }
                    else
                        w >>= 1;
                }
            }
            // Callers append the low byte first; run over a frame that ends with its CRC in that
            // order, this routine returns 0, which is the test Receive relies on.
            return (w);
        }
        /// <summary>
        /// CRC校验数据，发送帧，使用此函数
        /// 高八位在前面，校验位返回16位，不需要任何别的操作
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public ushort CRC16(byte[] Data)
        {
            // Same algorithm as the overload above, run over the whole array.
            ushort w, t;
            int i, j;
            ushort Length = (ushort)Data.Length;
            w = 0xFFFF;
            for (i = 0; i < Length; i++)
            {
                t = (ushort)(w & 0x00FF);
                t = (ushort)(t ^ Data[i]);
                w = (ushort)((w & 0xFF00) + t);
                for (j = 0; j < 8; j++)
                {
                    if ((w & 0x0001) == 1)
                    {
                        w >>= 1;
                        w ^= 0xA001;
                    }
                    else
                        w >>= 1;
                }
            }
            return (w);
        }
        #endregion
        /// <summary>
        /// Same algorithm again, run over every element of a list; the List overload of Receive
        /// uses it.
        /// </summary>
        public ushort CRC16(List<byte> Data)
        {
             ushort w = 0xFFFF;
            ushort t;
            int i, j;
            int Length = Data.Count;
            for (i = 0; i < Length; i++)
            {
                t = (ushort)(w & 0x00FF);
                t = (ushort)(t ^ Data[i]);
                w = (ushort)((w & 0xFF00) + t);
                for (j = 0; j < 8; j++)
                {
                    if ((w & 0x0001) == 1)
                    {
                        w >>= 1;
                        w ^= 0xA001;
                    }
                    else
                        w >>= 1;
                }
            }
            return (w);
        }
        /// <summary>
        /// 调用CRC16函数，发送命令如03 06等的数据帧
        /// </summary>
        /// <param name="sendBuff">发送BUFF</param>
        /// <param name="sendNum">发送长度</param>
        /// <param name="slaverAddr">从机地址</param>
        /// <param name="cmd">命令寄存器值</param>
        /// <param name="dataAddr">数据寄存器地址</param>
        /// <param name="dataBuff">BUFF发送数据数组</param>
        /// <param name="dataNum">发送数组长度</param>
        public void send(byte[] sendBuff, ref ushort sendNum, ushort slaverAddr, ushort cmd, ushort dataAddr, ushort[] dataBuff, ushort dataNum)
        {
            //定义CRC16数据变量
            ushort crc;
            //解析命令，根据命令装配不同默认数据数据帧
            switch (cmd)
            {
                //读数据命令 03
                case 0x03:
                    //第一个字节 设备地址
                    sendBuff[0] = (byte)slaverAddr;
                    //第二个字节 命令  读--03
                    sendBuff[1] = (byte)cmd;
                    //第三-四个字节  数据起始读取/写入地址
                    sendBuff[2] = (byte)(dataAddr >> 8);
                    // The byte casts keep only the low 8 bits of the address and of the count.
                    sendBuff[3] = (byte)dataAddr;
                    //第五-六字节  读写数据个数
                    sendBuff[4] = (byte)(dataNum >> 8);
                    sendBuff[5] = (byte)dataNum;
                    //发送总长度
                    sendNum = 6;

                    //计算接收到的应答报文长度
                    this.responseNum = 2 * dataNum + 5;
                    // For an unlisted cmd no case runs, so sendNum keeps the value the caller
                    // passed in, and a CRC over that many bytes of sendBuff is still appended.
                    break;
                //写单拒单数据命令 06
                case 0x06:
                    sendBuff[0] = (byte)slaverAddr;
                    sendBuff[1] = (byte)cmd;
                    sendBuff[2] = (byte)(dataAddr >> 8);
                    sendBuff[3] = (byte)(dataAddr);
                    sendBuff[4] = (byte)(dataBuff[0] >> 8);
                    // Only dataBuff[0] is sent; dataNum plays no part in a 06 frame.
                    sendBuff[5] = (byte)(dataBuff[0]);
                    sendNum = 6;
                    this.responseNum = 8;

                    break;
                //巡视读写命令 10
                case 0x10:
                    //功能码地址，写10，检查响应帧
                    sendBuff[0] = (byte)slaverAddr;
                    sendBuff[1] = (byte)cmd;
                    sendBuff[2] = (byte)(dataAddr >> 8);
                    sendBuff[3] = (byte)(dataAddr);
                    // These bytes hold the register quantity dataNum, followed by the byte count
                    // 2*dataNum at offset 6; the data then starts at offset 7.
                    sendBuff[4] = (byte)(dataNum >> 8);
                    sendBuff[5] = (byte)(dataNum & 0xff);
                    // The byte count keeps only the low 8 bits of 2*dataNum.
                    sendBuff[6] = (byte)(2 * dataNum);
                    int setCount = 7;
                    int getCount = 8;
                    //装配数据
                    for (int i = 0; i < dataNum; i++)
                    {
                        int j = setCount + 2 * i;
                        sendBuff[setCount + 2 * i] = (byte)(dataBuff[i] >> 8);
                        sendBuff[getCount + 2 * i] = (byte)(dataBuff[i]);
                    }
                    // For example, dataNum = 2 gives a 7-byte header plus 4 data bytes, so sendNum
                    // = 11 before the CRC is appended.
                    sendNum = (ushort)(7 + 2 * dataNum);
                    responseNum = 8;
                    break;
            }
            //计算发送帧校验码
            crc = this.CRC16(ref sendBuff, sendNum);
            //将校验码装入帧最后两字节，低字节在前
            sendBuff[sendNum] = (byte)crc;
            // The CRC goes right after the payload, low byte first, and the two increments then
            // count those two bytes in sendNum.
            sendBuff[sendNum + 1] = (byte)(crc >> 8);
            //调整长度变量为实际发送数据长度
            sendNum++;
            sendNum++;
        }

        #region 接收获取修改的数据的功能
       [Description("返回读写命令")]
        public CommModel ReturnCmd
        {
            get { return cmd; }
            set { cmd = value;}
        }
        [Description("返回机器地址")]
        public ushort ReturnMachineAddress
        {
            get { return machineAddress; }
            set { machineAddress = value; }
        }
       [Description("返回功能码地址")]
        public ushort ReturnFunctionCoderAddress
        {
            get { return functionCoderAddress; }
            set { functionCoderAddress = value; }
        }
        [Description("返回寄存器个数")]
        public ushort ReturnRegistersCount
        {
            get { return registersNumber; }
            set { registersNumber = value; }
        }
        [Description("返回寄存器值")]
        public ushort[] ReturnRegistersValue
        {
            get { return registersValue; }
            set { registersValue = value; }
        }
        /// <summary>
        /// Takes the smaller of the declared byte count and the bytes after the 3-byte header
        /// (frameLength - 3, CRC bytes included), halves it, and caps the result at the array size.
        /// For example, byteCount 20 in a 25-byte frame gives min(20, 22)/2 = 10; an odd count
        /// drops its last byte, and frames of 3 or 4 bytes give 0.
        /// </summary>
        private ushort ReadRegisterCount(int byteCount, int frameLength)
        {
            int count = Math.Min(byteCount, frameLength - 3) / 2;
            return (ushort)Math.Min(count, registersValue.Length);
        }
        /// <summary>
        /// Only the first num bytes are checked and parsed. This overload never copies
        /// functionCodeAddress, so after a 03 reply ReturnFunctionCoderAddress keeps whatever value
        /// it held before.
        /// </summary>
        public void Receive(ref byte[] serialbuff, ushort num)
        {
            #region CRC0
            // A CRC of 0 over a frame that includes its own CRC means the frame arrived intact;
            // num = 0 gives 0xFFFF and ends in ExceptionCrc.
            ushort crc = CRC16(ref serialbuff, num);
            if (crc == 0) {
                // The error is reset first, so it stays ExceptionNull unless a short frame or an
                // exception reply overrides it.
                modbusErrorCode = ModbusTreatySpace.ModbusError.ExceptionNull;
                if (num < 3)//无数据返回则为错误帧
                {
                    modbusErrorCode = (ModbusError)serialbuff[0];
                }
                else
                {
                    ReturnMachineAddress = serialbuff[0];
                    // The function-code byte is cast to CommModel and matched against its Read_03,
                    // Write_06 and WriteMultiple_10 members.
                    cmd = (CommModel)serialbuff[1];
                    switch (cmd)
                    {
                        case CommModel.Read_03:
                            registersNumber = ReadRegisterCount(serialbuff[2], num);
                            for (int i = 0; i < registersNumber; i++)
                            {
                                // Each register is rebuilt high byte first from offsets 3+2i and
                                // 4+2i.
                                registersValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);

                            }
                            break;
                        case CommModel.Write_06:
                            // Frames shorter than 6 bytes end the case early, leaving the previous
                            // register fields untouched with the error still ExceptionNull.
                            if (num < 6) break;
                            registersNumber = 1;
                            ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            registersValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            break;
                        case CommModel.WriteMultiple_10:
                            if (num < 6) break;
                            // A 0x10 reply echoes only the start address and quantity, so
                            // registersValue keeps its earlier contents.
                            registersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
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
                // On a CRC mismatch none of the parsed fields change; only the error code is set.
                modbusErrorCode = ModbusTreatySpace.ModbusError.ExceptionCrc;
            }
            #endregion
        }
        /// <summary>
        /// Parses the whole list, after the same CRC check as the array overload. Unlike that
        /// overload, it sets ReturnFunctionCoderAddress from the last built request before the
        /// switch, and a 06 or 0x10 reply then overwrites it with the echoed address.
        /// </summary>
        public void Receive(List<byte> serialbuff)
        {
            #region CRC0
            ushort crc = 0;
            int num = serialbuff.Count;//数据帧长度

            crc = CRC16(serialbuff);
            if (crc == 0)
            {
                modbusErrorCode = ModbusTreatySpace.ModbusError.ExceptionNull;
                if (num < 3)//若字节数小于3，无数据返回则为错误帧
                {
                    // A frame of fewer than 3 bytes that still passes the CRC check has its first
                    // byte taken as the error code.
                    modbusErrorCode = (ModbusError)serialbuff[0];

                }
                else
                {
                    ReturnMachineAddress = serialbuff[0];
                    ReturnFunctionCoderAddress = this.functionCodeAddress;
                    cmd = (CommModel)serialbuff[1];
                    switch (cmd)
                    {
                        case CommModel.Read_03:
                            // The list's Count includes the two CRC bytes, so ReadRegisterCount
                            // sees the same frame length as in the array overload.
                            registersNumber = ReadRegisterCount(serialbuff[2], num);
                            for (int i = 0; i < this.registersNumber; i++)
                            {
                                registersValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);

                            }
                            break;
                        case CommModel.Write_06:
                            if (num < 6) break;
                            this.registersNumber = 1;
                            ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            registersValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            break;
                        case CommModel.WriteMultiple_10:
                            if (num < 6) break;
                            registersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        default:
                            // A function code outside the three handled cases sets an error only
                            // when its 0x80 bit is set; otherwise the error stays ExceptionNull.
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
                modbusErrorCode = ModbusTreatySpace.ModbusError.ExceptionCrc;
            }
            #endregion

        }
        /// <summary>
        /// Performs no CRC check, so the array's bytes are parsed as they stand and the error can
        /// never become ExceptionCrc. An empty array reaches serialbuff[0] in the short-frame
        /// branch and throws.
        /// </summary>
        public void Receive(byte[] serialbuff)
        {
            #region CRC0

            int num = serialbuff.Length;//数据帧长度

            modbusErrorCode = ModbusTreatySpace.ModbusError.ExceptionNull;
            if (num < 3)//若字节数小于3，无数据返回则为错误帧
            {
                modbusErrorCode = (ModbusError)serialbuff[0];

            }
            else
            {
                ReturnMachineAddress = serialbuff[0];
                ReturnFunctionCoderAddress = this.functionCodeAddress;
                cmd = (CommModel)serialbuff[1];
                switch (cmd)
                {
                    case CommModel.Read_03:
                        // Here num is the whole array length, so if the array carries CRC bytes
                        // they count toward frameLength - 3 in the cap.
                        registersNumber = ReadRegisterCount(serialbuff[2], num);
                        for (int i = 0; i < this.registersNumber; i++)
                        {
                            registersValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);

                        }
                        break;
                    case CommModel.Write_06:
                        if (num < 6) break;
                        this.registersNumber = 1;
                        ReturnFunctionCoderAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                        registersValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                        break;
                    case CommModel.WriteMultiple_10:
                        if (num < 6) break;
                        // As in the other overloads, only the quantity and start address are read
                        // from a 0x10 reply; any register values already held are left as they
                        // were.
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
            #endregion
        }
        #endregion
    }

}
