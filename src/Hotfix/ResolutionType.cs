namespace Hotfix
{
    /// <summary>
    /// 分辨率类型
    /// </summary>
    public enum ResolutionType
    {
        Resolution1920x1080,
    }
}
