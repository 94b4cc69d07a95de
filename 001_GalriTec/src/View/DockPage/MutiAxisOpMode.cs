namespace GalriTec.View.DockPage
{
    /// <summary>
    /// 功能：多轴第二界面的操作类型
    /// </summary>
    public enum MutiAxisOpMode
    {
        /// <summary>
        /// No explicit values: members count from 0 in declaration order, so inserting or
        /// reordering one renumbers everything after it. None, being 0, is the unset default.
        /// </summary>
        None,
        /// <summary>
        /// 读取伺服驱动器的所有隐身参数
        /// </summary>
        ReadAllParameter, 
        /// <summary>
        /// 写入全部的参数到驱动器
        /// </summary>
        WriteAllParameter,
        /// <summary>
        /// 只写入勾选的参数到硬件
        /// </summary>
        WriteCheckedParameter,
        /// <summary>
        /// 打开对比参数
        /// </summary>
        ContrastParameterOpen,
        /// <summary>
        /// 隐藏树状菜单
        /// </summary>
        HideTreeView ,

        /// <summary>
        /// 导入文件
        /// </summary>
        ImportParameterFile,
        /// <summary>
        /// 另存为文件,一般在读取硬件参数后用它比较好
        /// </summary>
        SaveAsParameterFile,

        /// <summary>
        /// 保存文件，一般用于临时文件
        /// </summary>
        SaveParameterFile,

        /// <summary>
        /// 连接成功
        /// </summary>
        ConnectionSuccess,
    }
}
