using System;
using System.ComponentModel.Design;
using System.IO.Ports;
using ModbusTreatySpace;
using XmlSpace;
using System.Windows.Forms;

namespace ParameterControl
{
    /// <summary>
    /// 参数操作项顺序
    /// </summary>
    public enum ParameterOperation
    { 
        /// <summary>
        /// Rest is value 0, the default before any read or write completes.
        /// </summary>
        Rest,
        /// <summary>
        /// 写完成
        /// </summary>
        WriteFinish,
        /// <summary>
        /// 读完成
        /// </summary>
        ReadFinish
    }
    #region 整机成员控制变量，防止被转载
    /// <summary>
    /// 成员控制变量放在最后
    /// </summary>
    internal class Flag
    { 
        /// <summary>
        /// 驱动器通道读写操作使能标识，可用于禁止寄存器刷写
        /// </summary>
        public bool ReadFlag;
        public bool WriteFlag;
        /// <summary>
        /// 正在检测通道的标识
        /// </summary>
        public Boolean ResetFlag ;
        /// <summary>
        /// 标识当前机制是否与驱动器通讯占线
        /// </summary>
        public Boolean CommIsbusy ;
    }

    #endregion

    #region 全局参数
    /// <summary>
    /// 全局参数
    /// </summary>
    internal class GolbalParameter
    {
        /// <summary>
        /// CAN通道组数
        /// </summary>
       public int GroudNum ;
        /// <summary>
        /// 参数表的行数可能由于所选机功能的不同面不同 类似GroudNum
       /// </summary>
       public int Count ;
        /// <summary>
        /// 窗口名称
        /// </summary>
       public string Name ;
       /// <summary>
       /// 数据响应报文长度
       /// </summary>
       public Int32 ResponeCount ;

    }
    #endregion
}
