namespace Hotfix
{
    /// <summary>
    /// 游戏事件
    /// </summary>
    public delegate void GameEventDelegate();
}
