namespace GalriTec
{
    /// <summary>
    /// 参数权限级别
    /// </summary>
    public enum ParameterPermission
    {
        /// <summary>
        /// None is 100 rather than 0, because 0 already marks the lowest level.
        /// </summary>
        None = 100,
        /// <summary>
        /// 0级权限，低级权限 包含公开但不允许修改的参数
        /// </summary>
        ZeroPermission = 0,
        /// <summary>
        /// 1级权限
        /// </summary>
        FirstPermission =1,
        SecondPermission = 2, 
        SuperPermission = 0x6677, 
    }
}
