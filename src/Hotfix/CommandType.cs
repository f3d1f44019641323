namespace Hotfix
{
    /// <summary>
    /// 命令类型
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// 自动
        /// </summary>
        Automatic,
        /// <summary>
        /// 手动
        /// </summary>
        Manually,
    }
}
