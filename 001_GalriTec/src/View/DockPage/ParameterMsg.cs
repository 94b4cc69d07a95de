using GalriTec.BasicCommunication;
using System.Collections.Generic;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// 消息按钮参数打包类
    /// </summary>
    public class ParameterMsg
    {
        public ushort LastRegisterAddr { get; set; }
        public string EditTableName { get; set; }
        public ushort RowIndex { get; set; }
        public ushort RegisterAddr { get; set; }
        public CommModel ModBusModel { get; set; }
        #region 参数打包成员变量
        private ushort multiAxisSlaveAddress = 0;
        /// <summary>
        /// Starts empty rather than null, so Length reads 0 before any assignment.
        /// </summary>
        private ushort[] registerValueArray = new ushort[0];
        /// <summary>
        /// Both lists stay null until assigned.
        /// </summary>
        private List<ushort> registerValueList;
        private List<ushort> registerAddrList;
        /// <summary>
        /// Defaults to one register.
        /// </summary>
        private ushort registerNumber = 1;
        #endregion

        #region 参数打包属性
        public ushort MultiAxisSlaveAddress
        {
            get { return multiAxisSlaveAddress; }
            set { multiAxisSlaveAddress = value; }
        }

        public ushort[] RegisterValueArray
        {
            get { return registerValueArray; }
            // The caller's own array is kept rather than a copy, so later changes to it show here.
            // Assigning null throws on value.Length.
            set 
            {
                registerValueArray = new ushort[value.Length];
                registerValueArray = value;
            }
        }

        public List<ushort> RegisterValueList
        {
            get { return registerValueList; }
            set { registerValueList = value; }
        }
        
        public List<ushort> RegisterAddrList
        {
            get { return registerAddrList; }
            set { registerAddrList = value; }
        }

        public ushort RegisterNumber
        {
            get { return registerNumber; }
            set { registerNumber = value; }
        }
        #endregion
    }
}
