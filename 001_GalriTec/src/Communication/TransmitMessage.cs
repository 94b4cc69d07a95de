using GalriTec.BasicCommunication;

namespace GalriTec.Communication
{
    /// <summary>
    /// One queued request: the parameter table and row it refers to, the read/write type, and the
    /// Modbus frame to send.
    /// </summary>
    public class TransmitMessage
    {
        /// <summary>
        /// 参数表格名称
        /// </summary>
        public string paramTableName { get; set; }
        /// <summary>
        /// 索引号
        /// </summary>
        public ushort RowIndex { get; set; }
        /// <summary>
        /// readwrite读写类型
        /// </summary>
        public FunctionTyped FunctionType { get; set; }

        /// <summary>
        /// Starts with an empty message so callers can fill in its fields without checking for null
        /// first.
        /// </summary>
        ModbusMssage modbusMsg = new ModbusMssage();
        public ModbusMssage ModbusMsg
        {
            get { return modbusMsg; }
            set { modbusMsg = value; }
        }
    }
}
