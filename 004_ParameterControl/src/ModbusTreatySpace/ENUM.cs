/*
 * Defines the Modbus function codes that are built and decoded here (03, 06 and 0x10, plus 0 for
 * none) and the error codes a decoded reply can report.
 */
namespace ModbusTreatySpace
{
    /// <summary>
    /// 通悉模式
    /// </summary>
   public enum CommModel
    {
        NoDone_00=0,
        Read_03=0x03,
        Write_06=0x06,
        WriteMultiple_10=0x10
    }
   public enum ModbusError
   {
       ExceptionNull = 0x00,//没有错误，PC发送的控制命令成功，亦然
       ExceptionFunctionCode =0x01,//无效的功能码
       ExceptionRegsterValue = 0x03,//无效的数据值
       ExceptionAddress =0x02,//无效的数据地址
       ExceptionReadWrite=0x04,
       ExceptionCrc = 0x05
   }
}
