namespace Hotfix
{
    /// <summary>
    /// 游戏派发条件事件
    /// </summary>
    public delegate bool GameDispatcherConditionDelegate();
}
