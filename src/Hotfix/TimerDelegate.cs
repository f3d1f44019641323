namespace Hotfix
{
    /// <summary>
    /// 计时器事件
    /// </summary>
    public delegate void TimerDelegate();
}
