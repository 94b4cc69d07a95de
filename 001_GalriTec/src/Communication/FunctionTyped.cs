namespace GalriTec.Communication
{
    /// <summary>
    /// 对应食指可能点击的按钮，一大堆按钮，涵盖了一个报文，报文各有不同，而非一个枚举内容与一个报文对应，简单来说枚举长度远大于报文长度
    /// </summary>
    public enum FunctionTyped
    {
        /// <summary>
        /// None = 0 is what an unassigned FunctionTyped field holds.
        /// </summary>
        None = 0,
        #region 状态和连接
        /// <summary>
        /// Values run 0 to 18 without gaps across all regions, so a new member should take the next
        /// free number rather than reuse one.
        /// </summary>
        MachineStatus=1,
        AutoConnection = 2,
        CustomConnection = 3,
        #endregion 状态和连接
        #region 读写参数区域
        DefaultParameter=4,
        CheckedParameter=5,
        #endregion 读写参数区域
        #region 辅助功能
        ScopeMode = 6,//用于开启和关闭示波器模式
        ScopeInquiryVersion = 7,//查询示波器启动并收数据需要修改的参数的版本号
        ScopeMonitorData=8,      //Scope获取监控数据
        #endregion 辅助功能
        #region 监控页面
        GeneralMonitor = 9,//General Monitor界面
        QuickMonitor = 10,//Quick Monitor界面
        #endregion 监控页面

        #region 高级功能
        SlaveCheck=11,  //从站检查
        CurrentAlarm=12,    // 获取当前报警（Curent Alarm）界面
        ServoEnabled=13,    //伺服使能按钮
        HistoryAlarm=14,        //获取Alarm History界面
        MachineMonitorParam=15,         //获取机械监视参数（Machine Monitoring Parameter）
        #endregion 高级功能
        #region 多轴界面专用枚举
        /// <summary>
        /// 参数隐身，注意隐身参数有但不一定读出来就行了。
        /// </summary>
        ParameterHideRead=16,
        /// <summary>
        /// 多轴模式权限更改
        /// </summary>
        MultiAxisAuthorityChange=17,
        /// <summary>
        /// 多轴模式滑块状态
        /// </summary>
        MutiAxisSliderStatus=18,
        #endregion 多轴界面专用枚举


    }
}
