namespace Hotfix
{
    /// <summary>
    /// 面板状态
    /// </summary>
    public enum InfoState
    {
        /// <summary>
        /// 开
        /// </summary>
        Open,
        /// <summary>
        /// 关
        /// </summary>
        Close,
    }
}
