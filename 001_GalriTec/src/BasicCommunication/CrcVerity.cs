using System.Collections.Generic;

namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// Computes the Modbus CRC-16: start at 0xFFFF, then for each set low bit shift right and XOR
    /// with 0xA001. All three overloads give the same result for the same bytes.
    /// </summary>
    public class CrcVerity
    {
        
        /// <summary>
        /// 计算CRC校验，在8位数组地址中取数据
        /// </summary>
        /// <param name="Data">存放数据的首地址</param>
        /// <param name="Length">数据长度</param>
        /// <returns></returns>
        public ushort CRC16(ref byte[] Data, ushort Length)
        {
            ushort value;
            ushort buff;
            // An empty input returns 0xFFFF, never 0, so an empty frame never passes the zero
            // check.
            value = 0xffff;
            // Reads only the first Length bytes, so Length must not exceed Data.Length.
            for (int i = 0; i < Length; i++)
            {
                // These three lines XOR the data byte into the low byte of the register and leave
                // the high byte untouched.
                buff = (ushort)(value & 0xff);
                buff ^= Data[i];
                value = (ushort)((value & 0xff00) + buff);

                for (int j = 0; j < 8; j++)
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
        /// 计算CRC校验，根据8位数组数据来进行校验
        /// </summary>
        /// <param name="Data">存放数据的首地址</param>
        /// <returns></returns>
        public ushort CRC16(byte[] Data)
        {
            ushort value;
            ushort buff;
            int i, j;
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
        /// <summary>
        /// 计算CRC校验，根据List<byte数>据类型来进行校验
        /// </summary>
        /// <param name="Data">存放数据的首地址</param>
        /// <returns></returns>
        public ushort CRC16(List<byte> Data)
        {
            ushort value = 0xffff;
            ushort buff;
            int i, j;
            int Length = Data.Count;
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
    }
}
