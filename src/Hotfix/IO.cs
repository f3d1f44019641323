/*
 * Static slots for the hotfix managers. Every slot is null until Manager.Awake fills it.
 */
namespace Hotfix
{
    /// <summary>
    /// 热更管理器入口
    /// </summary>
    public static class IO
    {
        public static Manager manager;
        public static PanelManager panelManager;
        public static TimerManager timerManager;
        public static LogManager logManager;
        public static GameDataManager gameDataManager;
    }
}
