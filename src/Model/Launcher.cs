using UnityEngine;

namespace Model
{
    /// <summary>
    /// 启动：开始场景上的脚本，创建界面根节点与底层管理器，然后启动热更
    /// </summary>
    public class Launcher : MonoBehaviour
    {
        void Awake()
        {
            // The launcher object survives scene loads. LoadSceneManager is added to this object,
            // so its loading coroutine keeps running while the scene changes.
            DontDestroyOnLoad(gameObject);
            IO.gui = new GameObject("GUI", typeof(RectTransform));
            DontDestroyOnLoad(IO.gui);
            IO.assetManager = new AssetManager();
            IO.tipsManager = new TipsManager();
            IO.adManager = new AdManager();
            IO.loadSceneManager = gameObject.AddComponent<LoadSceneManager>();
            // This is called only after every IO slot above has been set.
            Hotfix.Hotfix.InitHotfix();
        }
    }
}
