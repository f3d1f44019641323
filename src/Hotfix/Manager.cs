/*
 * Creates the hotfix managers in Awake. Start then shows the Load panel and loads the scene
 * Scene/Login, and opens the Login panel once that load is done.
 */
using UnityEngine;

namespace Hotfix
{
    /// <summary>
    /// 热更总管理：创建各管理器，开始时显示加载面板并进入登录场景
    /// </summary>
    public class Manager : MonoBehaviour
    {
        void Awake()
        {
            // TimerManager starts its coroutines on IO.manager, so this slot must be set before
            // any timer is started.
            IO.manager = this;
            IO.panelManager = new PanelManager();
            IO.timerManager = new TimerManager();
            IO.logManager = new LogManager();
            IO.gameDataManager = new GameDataManager();
        }

        void Start()
        {
            IO.panelManager.OpenPanel(PanelType.Load);
            Model.IO.loadSceneManager.LoadScene("Login", delegate
            {
                IO.panelManager.OpenPanel(PanelType.Login);
            }, "Scene");
        }
    }
}
