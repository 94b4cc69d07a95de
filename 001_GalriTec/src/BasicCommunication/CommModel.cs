namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// 功能：定义了常用modbus报文类型
    /// </summary>
    public enum CommModel
    {
        /// <summary>
        /// 空操作
        /// </summary>
        NoDone_00 = 0,
        /// <summary>
        /// 功能码03 读寄存器
        /// </summary>
        Read_03 = 0x03,
        /// <summary>
        /// 功能码06 写单个寄存器
        /// </summary>
        Write_06 = 0x06,
        /// <summary>
        /// 功能码10 写多个寄存器多个参数
        /// </summary>
        WriteMultiple_10 = 0x10,
    }

    /// <summary>
    /// Values are set explicitly and listed out of numeric order, so match errors by value, never
    /// by declaration position.
    /// </summary>
    public enum ModbusError
    {
        ExceptionNull=0,    //无异常
        ExceptionFunctionCode = 1,    //功能码异常
        ExceptionRegsterValue = 3,    //寄存器中的值异常
        /// <summary>
        /// Declared after 3 but valued 2.
        /// </summary>
        ExceptionAddress = 2,    //寄存器地址异常
        ExceptionReadWrite = 4,   //操作失败出错异常
        ExceptionCrc=5,        //CRC校验异常
    }
}
