using System;

namespace GalriTec.BasicCommunication
{
    /// <summary>
    /// Values are explicit and not consecutive (1, 3, 4, 6), so convert and compare by value.
    /// </summary>
    public enum ControlModel
    {
        PositionModel=1,    // 位置控制模式，就是常说的点动模式和插补运动
        SpeedModel=3,   // 速度控制模式
        toZeroModel = 6,    //回原点
        TorqueModel = 4,    //启动力矩模式
    }

    public enum SerialPortErrorEnum
    {
        None=0,     //正常无异常
        AllError=1,      // 串口打开失败的所有原因
        InvalidOperationException=2,   // 串口状态异常，或者串口被占用
        OperationTimeOut=3,      //串口超时异常
    }
}
