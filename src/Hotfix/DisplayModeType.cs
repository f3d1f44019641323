namespace Hotfix
{
    /// <summary>
    /// 显示模式类型
    /// </summary>
    public enum DisplayModeType
    {
        /// <summary>
        /// 全屏
        /// </summary>
        FullScreen,
        /// <summary>
        /// 默认窗口
        /// </summary>
        Window,
        /// <summary>
        /// 无边框窗口
        /// </summary>
        BorderlessWindow,
    }

}
