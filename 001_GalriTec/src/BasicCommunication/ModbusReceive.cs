/*
 * Decodes Modbus reply frames into ModbusMssage objects and keeps no state between calls. Each
 * call creates its own CrcVerity and a fresh message and compares the CRC16 result over the frame
 * with zero. On a match it reads the slave address and function code, then fills the register
 * count, address and values according to whether the code is 03, 06 or 10. A failed comparison
 * yields a message whose only set field is ErrorCode ExceptionCrc. ReceiveCheckMachineInfo takes
 * the same path but keeps the bytes of an 03 reply unpaired.
 */
using System;
using System.Collections.Generic;

namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// Has no fields, so one instance can be used for any number of calls in sequence.
    /// </summary>
    public class ModbusReceive
    {
        /// <summary>
        /// 按帧长度限定数据段字节数（去掉地址、功能码、字节数和CRC共5字节）
        /// </summary>
        private static int DataByteCount(int declared, int frameLength)
        {
            // Same clamp as in Modbus: the declared data byte count is cut to the frame length
            // minus 5 and never goes below 0.
            return Math.Max(0, Math.Min(declared, frameLength - 5));
        }

        /// <summary>
        /// 数组的地址返回解析数据
        /// </summary>
        /// <param name="serialbuff">Modbus数据地址</param>
        /// <param name="num">数据个数</param>
        /// <returns></returns>
        public ModbusMssage Receive(ref byte[] serialbuff,ushort num)
        {
            // Fields a branch does not set keep their defaults: 0, the empty RegisterValue array,
            // and the zero value of each enum.
            ModbusMssage modbusMessage = new ModbusMssage();
            CrcVerity crcV = new CrcVerity();
            ushort[] registerValue = new ushort[0];
            // Only the first num bytes are checked, so serialbuff may be a larger buffer; a result
            // of 0 means the frame and its trailing CRC agree.
            if (crcV.CRC16(ref serialbuff, num) == 0)
            {

                modbusMessage.ErrorCode = ModbusError.ExceptionNull;
                if (num < 3)
                {
                    // A checked frame under 3 bytes yields only its first byte, cast to the error
                    // code.
                    modbusMessage.ErrorCode = (ModbusError)serialbuff[0];
                    return modbusMessage;
                }
                else
                {
                    modbusMessage.SlaveAddress = serialbuff[0];
                    // A Modbus exception reply, with bit 0x80 set in the function code, carries its
                    // exception code as ErrorCode. Any other function code outside CommModel gives
                    // only SlaveAddress, Cmd and ErrorCode ExceptionNull.
                    modbusMessage.Cmd = (CommModel)serialbuff[1];

                    switch (modbusMessage.Cmd)
                    {
                        case CommModel.Read_03:
                            // There is no 125 cap here; the array is sized from the clamped byte
                            // count. Declared 6 in an 11-byte frame gives 3 registers, and an odd
                            // 7 in a 12-byte frame also gives 3.
                            modbusMessage.RegistersNumber = (ushort)(DataByteCount(serialbuff[2], num) / 2);
                            registerValue = new ushort[modbusMessage.RegistersNumber];
                            for (int i = 0; i < modbusMessage.RegistersNumber; i++)
                            {
                                // Each register is big-endian, taken from bytes 3 + 2i and 4 + 2i.
                                registerValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);
                            }
                            modbusMessage.RegisterValue = registerValue;
                            break;
                        case CommModel.Write_06:
                            modbusMessage.RegistersNumber = 1;
                            modbusMessage.RegisterAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            // The 06 echo holds the written value, returned as a one-element
                            // array.
                            registerValue = new ushort[1];
                            registerValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            modbusMessage.RegisterValue = registerValue;
                            break;
                        case CommModel.WriteMultiple_10:
                            // A 10 reply carries no values, so RegisterValue stays empty and
                            // RegistersNumber is the echoed quantity.
                            modbusMessage.RegistersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            modbusMessage.RegisterAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        default:
                            // An exception reply has bit 0x80 set in its function code and
                            // the exception code in byte 2.
                            if ((serialbuff[1] & 0x80) != 0)
                            {
                                modbusMessage.ErrorCode = (ModbusError)serialbuff[2];
                            }
                            break;
                    }
                }

            }
            else
            {
                // On a failed check ErrorCode is the only field set; SlaveAddress and Cmd stay at
                // their defaults.
                modbusMessage.ErrorCode = ModbusError.ExceptionCrc;
            }
            return modbusMessage;
        }
        /// <summary>
        /// 8位List数组返回解析数据,根据数据取检验
        /// </summary>
        /// <param name="serialbuff">接收数据缓存地址</param>
        /// <returns></returns>
        public ModbusMssage Receive(List<byte> serialbuff)
        {
            CrcVerity crcV = new CrcVerity();
            int num;
            ushort[] registerValue = new ushort[0];
            // Every element of the list is checked, so it must hold exactly one reply with its
            // CRC.
            num = serialbuff.Count;
            ModbusMssage modbusMessage = new ModbusMssage();
            if (crcV.CRC16(serialbuff) == 0)
            {

                modbusMessage.ErrorCode = ModbusError.ExceptionNull;
                if (num < 3)
                {
                    modbusMessage.ErrorCode = (ModbusError)serialbuff[0];
                    return modbusMessage;
                }
                else
                {
                    modbusMessage.SlaveAddress = serialbuff[0];
                    modbusMessage.Cmd = (CommModel)serialbuff[1];

                    switch (modbusMessage.Cmd)
                    {
                        case CommModel.Read_03:
                            modbusMessage.RegistersNumber = (ushort)(DataByteCount(serialbuff[2], num) / 2);
                            registerValue = new ushort[modbusMessage.RegistersNumber];
                            for (int i = 0; i < modbusMessage.RegistersNumber; i++)
                            {
                                registerValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);
                            }
                            modbusMessage.RegisterValue = registerValue;
                            break;
                        case CommModel.Write_06:
                            modbusMessage.RegistersNumber = 1;
                            modbusMessage.RegisterAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            registerValue = new ushort[1];
                            registerValue[0] = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            modbusMessage.RegisterValue = registerValue;
                            break;
                        case CommModel.WriteMultiple_10:
                            modbusMessage.RegistersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            modbusMessage.RegisterAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        default:
                            if ((serialbuff[1] & 0x80) != 0)
                            {
                                modbusMessage.ErrorCode = (ModbusError)serialbuff[2];
                            }
                            break;
                    }
                }

            }
            else
            {
                modbusMessage.ErrorCode = ModbusError.ExceptionCrc;
            }

            return modbusMessage;
        }
        /// <summary>
        /// 8位数组的地址返回解析数据，根据数据的个数检验
        /// </summary>
        /// <param name="serialbuff">Modbus数据地址</param>
        /// <returns></returns>
        public ModbusMssage Receive(byte[] serialbuff)
        {
            CrcVerity crcV = new CrcVerity();
            int num;
            ushort[] registerValue = new ushort[0];
            num = serialbuff.Length;
            ModbusMssage modbusMessage = new ModbusMssage();
            // Set before the check here, so a failed check overwrites it with ExceptionCrc.
            modbusMessage.ErrorCode = ModbusError.ExceptionNull;

            if (crcV.CRC16(serialbuff) == 0)
            {

                if (num < 3)
                {
                    modbusMessage.ErrorCode = (ModbusError)serialbuff[0];
                    return modbusMessage;
                }
                else
                {
                    modbusMessage.SlaveAddress = serialbuff[0];
                    modbusMessage.Cmd = (CommModel)serialbuff[1];

                    switch (modbusMessage.Cmd)
                    {
                        case CommModel.Read_03:
                            modbusMessage.RegistersNumber = (ushort)(DataByteCount(serialbuff[2], num) / 2);
                            registerValue = new ushort[modbusMessage.RegistersNumber];
                            for (int i = 0; i < modbusMessage.RegistersNumber; i++)
                            {
                                registerValue[i] = (ushort)((serialbuff[3 + 2 * i] << 8) + serialbuff[4 + 2 * i]);
                            }
                            modbusMessage.RegisterValue = registerValue;
                            break;
                        // Unlike the other two Receive overloads, the 06 case here fills no
                        // RegisterValue, so it stays empty.
                        case CommModel.Write_06:
                            modbusMessage.RegistersNumber = 1;
                            modbusMessage.SlaveAddress = serialbuff[0];
                            modbusMessage.RegisterAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        case CommModel.WriteMultiple_10:
                            modbusMessage.RegistersNumber = (ushort)((serialbuff[4] << 8) + serialbuff[5]);
                            modbusMessage.SlaveAddress = serialbuff[0];
                            modbusMessage.RegisterAddress = (ushort)((serialbuff[2] << 8) + serialbuff[3]);
                            break;
                        default:
                            if ((serialbuff[1] & 0x80) != 0)
                            {
                                modbusMessage.ErrorCode = (ModbusError)serialbuff[2];
                            }
                            break;
                    }
                }

            }
            else
            {
                modbusMessage.ErrorCode = ModbusError.ExceptionCrc;
            }
            return modbusMessage;
        }

        /// <summary>
        /// A 03 reply is kept byte by byte. Each data byte becomes one RegisterValue element (0 to
        /// 255) instead of being paired into 16-bit registers, and RegistersNumber stays 0. Other
        /// function codes set only SlaveAddress and Cmd, and an exception reply its ErrorCode.
        /// </summary>
        public ModbusMssage ReceiveCheckMachineInfo(byte[] serialbuff)
        {
            CrcVerity crcV = new CrcVerity();
            int num;
            ushort[] registerValue = new ushort[0];
            num = serialbuff.Length;
            ModbusMssage modbusMessage = new ModbusMssage();
            modbusMessage.ErrorCode = ModbusError.ExceptionNull;

            // The whole array is checked, as in Receive(byte[]), so it must hold exactly one reply
            // with its CRC.
            if (crcV.CRC16(serialbuff) == 0)
            {

                if (num < 3)
                {
                    modbusMessage.ErrorCode = (ModbusError)serialbuff[0];
                    return modbusMessage;
                }
                else
                {
                    modbusMessage.SlaveAddress = serialbuff[0];
                    modbusMessage.Cmd = (CommModel)serialbuff[1];

                    switch (modbusMessage.Cmd)
                    {
                        case CommModel.Read_03:
                            // The declared byte count, clamped: declared 4 in a 9-byte frame gives
                            // 4 values.
                            int byteCount = DataByteCount(serialbuff[2], num);
                            registerValue = new ushort[byteCount];
                            for (int i = 0; i < byteCount; i++)
                            {
                                // Each data byte is stored alone, widened to ushort.
                                registerValue[i] =serialbuff[i + 3];
                            }
                            modbusMessage.RegisterValue = registerValue;
                            break;
                        default:
                            if ((serialbuff[1] & 0x80) != 0)
                            {
                                modbusMessage.ErrorCode = (ModbusError)serialbuff[2];
                            }
                            break;
                    }
                }

            }
            else
            {
                modbusMessage.ErrorCode = ModbusError.ExceptionCrc;
            }
            return modbusMessage;
        }
        
    }

    /// <summary>
    /// 本结构体为modbus协议收发数据结构体
    /// </summary>
    public class ModbusMssage
    {
        /// <summary>
        /// modbus错误代码
        /// </summary>
        private ModbusError modbusErrorCode;
        /// <summary>
        /// 从机目标地址
        /// </summary>
        private ushort slaveAddress;
        /// <summary>
        /// 功能码，目前是03，06，10
        /// </summary>
        private CommModel cmd;
        /// <summary>
        /// 寄存器个数
        /// </summary>
        private ushort registersNumber;
        /// <summary>
        /// 寄存器值
        /// </summary>
        private ushort[] registerValue = new ushort[0];
        /// <summary>
        /// 寄存器地址
        /// </summary>
        private ushort registerAddress;
        #region 捕获当前脚本数据
        /// <summary>
        /// Starts empty and is read and written only through scriptByte; none of the Receive
        /// methods set it.
        /// </summary>
        private byte[] _scriptByte = new byte[0];
        #endregion
        #region Get和Set方法

        /// <summary>
        /// modbus错误代码
        /// </summary>
        public ModbusError ErrorCode { get { return modbusErrorCode; } set { modbusErrorCode = value; } }
        /// <summary>
        /// 从机目标地址
        /// </summary>
        public ushort SlaveAddress { get { return slaveAddress; } set { slaveAddress = value; } }
        /// <summary>
        /// 功能码，目前是03，06，10
        /// </summary>
        public CommModel Cmd { get { return cmd; } set { cmd = value; } }
        /// <summary>
        /// 寄存器个数
        /// </summary>
        public ushort RegistersNumber { get { return registersNumber; } set { registersNumber = value; } }
        /// <summary>
        /// 寄存器值
        /// </summary>
        public ushort[] RegisterValue { get { return registerValue; } set { registerValue = new ushort[value.Length]; registerValue = value;  } }
        /// <summary>
        /// 寄存器地址
        /// </summary>
        public ushort RegisterAddress { get { return registerAddress; } set { registerAddress = value; } }
        #endregion
        #region 捕获当前脚本数据
        /// <summary>
        /// 捕获当前脚本数据
        /// </summary>
        public byte[] scriptByte { get { return _scriptByte; } set { _scriptByte = value; } }
        #endregion
    }

}
