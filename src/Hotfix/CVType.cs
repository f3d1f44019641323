namespace Hotfix
{
    /// <summary>
    /// 配音类型
    /// </summary>
    public enum CVType
    {
        /// <summary>
        /// 中文配音
        /// </summary>
        Chinese,
    }
}
