using System;

namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// Builds Modbus RTU request frames for function codes 03, 06 and 10, with the CRC appended low
    /// byte first. Each builder also records the reply length the device should send. That state
    /// belongs to the last frame built, so one instance serves one request at a time.
    /// </summary>
    public class ModbusSend
    {
        /// <summary>
        /// Expected reply length in bytes, CRC included, for the last frame built.
        /// </summary>
        private int responseNum;
        /// <summary>
        /// Start register of the last frame built by the named builders. Send leaves it unchanged.
        /// </summary>
        private ushort functionCodeAddress;
        #region Get和Set方法
     /// <summary>
     /// 返回Modbus发送指令集合的数量
     /// </summary>
        public int ResponseNumber { get { return responseNum; } set { responseNum = value; } }
        /// <summary>
        /// 如果命令字为03，10返回数据的起始地址
        /// </summary>
        public ushort CodeAddress { get { return functionCodeAddress; } }

        #endregion
        /// <summary>
        /// 按照modbus协议打包数据
        /// </summary>
        /// <param name="list">发送的Modbus消息</param>
        /// <returns></returns>
        public byte[] Send(ModbusMssage list)
        {
            byte[] sendBuff = new byte[0];
            ushort crc;
            int sendNum=0;
            


            // Only Read_03, Write_06 and WriteMultiple_10 are handled. Any other Cmd leaves
            // sendBuff empty, so storing the CRC below throws IndexOutOfRangeException.
            switch (list.Cmd)
            {

                //读取寄存器命令

                case CommModel.Read_03:
                    sendNum = 6;
                    // The two extra bytes hold the CRC that follows the sendNum bytes it covers.
                    sendBuff = new byte[sendNum + 2];
                    sendBuff[0] = (byte)list.SlaveAddress;
                    sendBuff[1] = (byte)list.Cmd;
                    // Address, count and values go high byte first. Only the CRC goes low byte
                    // first.
                    sendBuff[2] = (byte)(list.RegisterAddress >> 8);
                    sendBuff[3] = (byte)list.RegisterAddress;
                    sendBuff[4] = (byte)(list.RegistersNumber >> 8);
                    sendBuff[5] = (byte)list.RegistersNumber;
                    // A read reply is address, function code and byte count, then two bytes per
                    // register, then the CRC: 3 + 2n + 2. For 10 registers that is 25 bytes.
                    responseNum = 2 * list.RegistersNumber + 5;
                    break;

                //单寄存器写入命令

                case CommModel.Write_06:
                    sendNum = 6;
                    sendBuff = new byte[sendNum + 2];
                    sendBuff[0] = (byte)list.SlaveAddress;
                    sendBuff[1] = (byte)list.Cmd;
                    sendBuff[2] = (byte)(list.RegisterAddress >> 8);
                    sendBuff[3] = (byte)list.RegisterAddress;
                    // RegisterValue must hold at least one element. The default empty array throws
                    // here.
                    sendBuff[4] = (byte)(list.RegisterValue[0] >> 8);
                    sendBuff[5] = (byte)list.RegisterValue[0];
                    // The device echoes an 06 request, so the reply is the same 8 bytes.
                    responseNum = 8;
                    break;

                //多寄存器写入命令

                case CommModel.WriteMultiple_10:
                    sendNum = (ushort)(7 + 2 * list.RegistersNumber);
                    sendBuff = new byte[sendNum + 2];
                    sendBuff[0] = (byte)list.SlaveAddress;
                    sendBuff[1] = (byte)list.Cmd;
                    sendBuff[2] = (byte)(list.RegisterAddress >> 8);
                    sendBuff[3] = (byte)list.RegisterAddress;
                    sendBuff[4] = (byte)(list.RegistersNumber >> 8);
                    sendBuff[5] = (byte)(list.RegistersNumber & 0xFF);
                    sendBuff[6] = (byte)((2 * list.RegistersNumber) & 0xFF);
                    int i = 7;
                    int j = 8;
                    for (int k = 0; k < list.RegistersNumber; k++)
                    {
                        sendBuff[i + 2 * k] = (byte)(list.RegisterValue[k] >> 8);
                        sendBuff[j + 2 * k] = (byte)list.RegisterValue[k];
                    }
                    // A 10 reply holds address, function code, start address, register count and
                    // CRC. That is 8 bytes, whatever the number of registers written.
                    responseNum = 8;
                    break;
            }

            CrcVerity crcV = new CrcVerity();
            // The CRC covers only the first sendNum bytes, everything before the two CRC slots.
            crc = crcV.CRC16(ref sendBuff, (ushort)sendNum);
            // Low CRC byte first, as Modbus RTU sends it. This order is what makes the CRC over a
            // whole intact reply come out as zero.
            sendBuff[sendNum] = (byte)crc;
            sendBuff[sendNum + 1] = (byte)(crc >> 8);
            sendNum++;
            sendNum++;

            return sendBuff;
        }
        /// <summary>
        /// 03命令读取寄存器，从机地址不在直接打包
        /// </summary>
        /// <param name="machineAddress"></param>
        /// <param name="startAddress"></param>
        /// <param name="registersQuantity"></param>
        public byte[] ReadHoldRegisters_03(ushort machineAddress,ushort startAddress,ushort registersQuantity)
        {
            // Fixed 8-byte frame: address, function code, start address, register count, CRC low,
            // CRC high.
            byte[] sendBuff = new byte[8];
            byte[] sendBuff_03;
            ushort crc;
            CrcVerity crcV = new CrcVerity();
            // Exposed through CodeAddress. An 03 reply does not repeat the start address, so this
            // is where the caller finds it.
            functionCodeAddress = startAddress;     //查看通信数据使用
            sendBuff[0] = (byte)machineAddress;
            sendBuff[1] = (byte)CommModel.Read_03;
            sendBuff[2] = (byte)(startAddress >> 8);
            sendBuff[3] = (byte)(startAddress & 0xFF);
            sendBuff[4] = (byte)(registersQuantity >> 8);
            sendBuff[5] = (byte)(registersQuantity & 0xFF);
            crc = crcV.CRC16(ref sendBuff, (ushort)6); //计算CRC
            sendBuff[6] = (byte)(crc & 0xFF);         //分割CRC发送
            sendBuff[7] = (byte)(crc >> 8);             //高8位
            int sendNum_03 = 8;
            // Three header bytes, two per register and two CRC bytes. For example, 125 registers
            // give 255.
            responseNum = 2 * registersQuantity + 5;    //本帧应返回的字节数
            sendBuff_03 = new byte[sendNum_03];
            Array.Copy(sendBuff, sendBuff_03, sendNum_03); //把需要发送的内容复到发送缓存
            return sendBuff_03;
        }

        /// <summary>
        /// Builds the same frame as the overload above, with slave address, start register and
        /// count taken from the message. RegisterValue is not read.
        /// </summary>
        public byte[] ReadHoldRegisters_03(ModbusMssage list)
        {
            byte[] sendBuff = new byte[8];
            byte[] sendBuff_03;
            ushort crc;
            CrcVerity crcV = new CrcVerity();
            functionCodeAddress = list.RegisterAddress;     //查看通信数据使用
            sendBuff[0] = (byte)list.SlaveAddress;
            sendBuff[1] = (byte)CommModel.Read_03;
            sendBuff[2] = (byte)(list.RegisterAddress >> 8);
            sendBuff[3] = (byte)(list.RegisterAddress & 0xFF);
            sendBuff[4] = (byte)(list.RegistersNumber >> 8);
            sendBuff[5] = (byte)(list.RegistersNumber & 0xFF);
            crc = crcV.CRC16(ref sendBuff, (ushort)6); //计算CRC
            sendBuff[6] = (byte)(crc & 0xFF);         //分割CRC发送
            sendBuff[7] = (byte)(crc >> 8);             //高8位
            int sendNum_03 = 8;
            responseNum = 2 * list.RegistersNumber + 5;    //本帧应返回的字节数
            sendBuff_03 = new byte[sendNum_03];
            Array.Copy(sendBuff, sendBuff_03, sendNum_03); //把需要发送的内容复到发送缓存
            return sendBuff_03;
        }
        /// <summary>
        ///06命令写单个寄存器 
        /// </summary>
        /// <param name="machineAddress"></param>
        /// <param name="startAddress"></param>
        /// <param name="registersValue"></param>
        public byte[] WriteSingleRegister_06(ushort machineAddress,ushort startAddress,ushort registersValue)
        {
            // Fixed 8-byte frame: address, function code, register address, value, CRC.
            byte[] sendBuff = new byte[8];
            ushort crc; //数据存储为1字节型8位2进制补码
            byte[] sendBuff_06;
            CrcVerity crcV = new CrcVerity();
            functionCodeAddress = startAddress;     //查看通信数据使用
            sendBuff[0] = (byte)machineAddress;
            sendBuff[1] = (byte)CommModel.Write_06;
            sendBuff[2] = (byte)(startAddress >> 8);
            sendBuff[3] = (byte)(startAddress & 0xFF);
            sendBuff[4] = (byte)(registersValue >> 8);
            sendBuff[5] = (byte)(registersValue & 0xFF);  //偏移量2*dataNum，2字节表示了一个寄存器
            crc = crcV.CRC16(ref sendBuff, (ushort)6); //计算CRC
            sendBuff[6] = (byte)(crc & 0xFF);         //分割CRC发送
            sendBuff[7] = (byte)(crc >> 8);             //高8位
            int sendNum_06 = 8;
            // The 06 reply echoes the request, so it is also 8 bytes.
            responseNum = 8;
            sendBuff_06 = new byte[sendNum_06];
            Array.Copy(sendBuff, sendBuff_06, sendNum_06); //把需要发送的内容复到发送缓存
            return sendBuff_06;
        }
        /// <summary>
        /// 06命令写单个寄存器
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public byte[] WriteSingleRegister_06(ModbusMssage list)
        {
            byte[] sendBuff = new byte[8];
            ushort crc; //数据存储为1字节型8位2进制补码
            byte[] sendBuff_06;
            CrcVerity crcV = new CrcVerity();
            functionCodeAddress = list.RegisterAddress;     //查看通信数据使用
            sendBuff[0] = (byte)list.SlaveAddress;
            sendBuff[1] = (byte)CommModel.Write_06;
            sendBuff[2] = (byte)(list.RegisterAddress >> 8);
            sendBuff[3] = (byte)(list.RegisterAddress & 0xFF);
            // RegisterValue must hold at least one element. Only the first is sent.
            sendBuff[4] = (byte)(list.RegisterValue[0] >> 8);
            sendBuff[5] = (byte)(list.RegisterValue[0] & 0xFF);  //偏移量2*dataNum，2字节表示了一个寄存器
            crc = crcV.CRC16(ref sendBuff, (ushort)6); //计算CRC
            sendBuff[6] = (byte)(crc & 0xFF);         //分割CRC发送
            sendBuff[7] = (byte)(crc >> 8);             //高8位
            int sendNum_06 = 8;
            responseNum = 8;
            sendBuff_06 = new byte[sendNum_06];
            Array.Copy(sendBuff, sendBuff_06, sendNum_06); //把需要发送的内容复到发送缓存
            return sendBuff_06;
        }
        /// <summary>
        /// 10命令写多个寄存器
        /// </summary>
        /// <param name="machineAddress"></param>
        /// <param name="startAddress">寄存器起始地址</param>
        /// <param name="registersNumber">寄存器数量</param>
        /// <param name="registersValue">数据缓存</param>
        public byte[] WriteMultipleRegisters_10(ushort machineAddress, ushort startAddress, ushort registersNumber, ushort[] registersValue)
        {
            // The scratch buffer holds the whole 9 + 2n byte frame. registersValue must hold at
            // least registersNumber values.
            byte[] sendBuff = new byte[9 + 2 * registersNumber];
            ushort crc;
            ushort byteNumber = (ushort)(2 * registersNumber);    //计算数据段的字节数
            byte[] sendBuff_10;

            //开始打包
            CrcVerity crcV = new CrcVerity();
            functionCodeAddress = startAddress;     //查看通信数据使用
            sendBuff[0] = (byte)machineAddress;
            sendBuff[1] = (byte)CommModel.WriteMultiple_10;
            sendBuff[2] = (byte)(startAddress >> 8);
            sendBuff[3] = (byte)(startAddress & 0xFF);
            sendBuff[4] = (byte)(registersNumber >> 8);
            sendBuff[5] = (byte)(registersNumber & 0xFF);
            // The byte count takes a single byte. With at most 123 registers it is at most 246,
            // so the mask drops nothing.
            sendBuff[6] = (byte)(byteNumber & 0xFF);

            for (int i = 0; i < registersNumber; i++)
            {
                sendBuff[7 + 2 * i] = (byte)(registersValue[i] >> 8);    //偏移量2*i，2字节表示了一个寄存器
                sendBuff[8 + 2 * i] = (byte)(registersValue[i] & 0xFF);

            }
            // The CRC covers the 7 header bytes plus the data. For example, 2 registers give 7 + 4
            // = 11 bytes.
            crc = crcV.CRC16(ref sendBuff, (ushort)(byteNumber + 7));  //计算CRC
            sendBuff[7 + byteNumber] = (byte)(crc & 0xFF);         //分割CRC发送
            sendBuff[8 + byteNumber] = (byte)(crc >> 8);             //高8位
            // Total frame is 7 header bytes, 2n data bytes and 2 CRC bytes, so 2 registers give 13
            // bytes.
            ushort sendNum_10 = (ushort)(9 + byteNumber);            //计算发送字节数
            sendBuff_10 = new byte[sendNum_10];
            responseNum = 8;
            // Copying only sendNum_10 bytes trims the unused tail of the scratch buffer off the
            // frame.
            Array.Copy(sendBuff, sendBuff_10, sendNum_10);           //把需要发送的内容复到发送缓存
            return sendBuff_10;


        }
        /// <summary>
        /// 10命令写多个寄存器
        /// </summary>
        /// <param name="list">发送的Modbus消息</param>
        public byte[] WriteMultipleRegisters_10(ModbusMssage list)
        {
            // As in the overload above, RegisterValue must hold RegistersNumber elements.
            byte[] sendBuff = new byte[9 + 2 * list.RegistersNumber];
            ushort crc;
            ushort byteNumber = (ushort)(2 * list.RegistersNumber);    //计算数据段的字节数
            byte[] sendBuff_10;

            //开始打包
            CrcVerity crcV = new CrcVerity();
            functionCodeAddress = list.RegisterAddress;     //查看通信数据使用
            sendBuff[0] = (byte)list.SlaveAddress;
            sendBuff[1] = (byte)CommModel.WriteMultiple_10;
            sendBuff[2] = (byte)(list.RegisterAddress >> 8);
            sendBuff[3] = (byte)(list.RegisterAddress & 0xFF);
            sendBuff[4] = (byte)(list.RegistersNumber >> 8);
            sendBuff[5] = (byte)(list.RegistersNumber & 0xFF);
            sendBuff[6] = (byte)(byteNumber & 0xFF);

            for (int i = 0; i < list.RegistersNumber; i++)
            {
                sendBuff[7 + 2 * i] = (byte)(list.RegisterValue[i] >> 8);    //偏移量2*i，2字节表示了一个寄存器
                sendBuff[8 + 2 * i] = (byte)(list.RegisterValue[i] & 0xFF);

            }
            crc = crcV.CRC16(ref sendBuff, (ushort)(byteNumber + 7));  //计算CRC
            sendBuff[7 + byteNumber] = (byte)(crc & 0xFF);         //分割CRC发送
            sendBuff[8 + byteNumber] = (byte)(crc >> 8);             //高8位
            ushort sendNum_10 = (ushort)(9 + byteNumber);            //计算发送字节数
            sendBuff_10 = new byte[sendNum_10];
            responseNum = 8;
            Array.Copy(sendBuff, sendBuff_10, sendNum_10);           //把需要发送的内容复到发送缓存
            return sendBuff_10;


        }
    }
}
