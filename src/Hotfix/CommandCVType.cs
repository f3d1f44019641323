namespace Hotfix
{
    /// <summary>
    /// 命令配音类型
    /// </summary>
    public enum CommandCVType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
    }
}
