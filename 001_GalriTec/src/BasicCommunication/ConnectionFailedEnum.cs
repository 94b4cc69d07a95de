namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// 当串口对象成功打开并且可读可写才说明串口连接成功了。
    /// </summary>
    public enum ConnectionFailedEnum
    {
        /// <summary>
        /// 无异常
        /// </summary>
        None = 0,
        /// <summary>
        /// 串口被占用了，但是你电脑也识别了，尝试对端口读写是可以的
        /// </summary>
        SerialPortOccupy=1,
        /// <summary>
        /// 串口打开失败，串口没被占用，大概率是设备没检测到设备
        /// </summary>
        SerialPortOpenFailed = 2,
        /// <summary>
        /// 自动连接通讯失败了
        /// </summary>
        AllConnectTestFailed = 3,
        /// <summary>
        /// 串口打开成功，并且对串口可读可写
        /// </summary>
        SerialPortOpenSucc = 4,
        /// <summary>
        /// 自动连接结果：串口打开成功，但是没有和下位机建立通讯关系。
        /// </summary>
        ConnectionFailed=5,
        /// <summary>
        /// 使用多轴模式建立通信
        /// </summary>
        MutiAxisProductError=6,
    }
}
