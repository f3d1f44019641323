namespace Hotfix
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// 文本
        /// </summary>
        Text,
    }
}
