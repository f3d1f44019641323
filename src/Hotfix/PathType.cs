namespace Hotfix
{
    /// <summary>
    /// 路径类型
    /// </summary>
    public enum PathType
    {
        /// <summary>
        /// 数据路径
        /// </summary>
        DataPath,
        /// <summary>
        /// 流媒体资源
        /// </summary>
        StreamingAssetsPath,
        /// <summary>
        /// 持久数据
        /// </summary>
        PersistentDataPath,
    }
}
