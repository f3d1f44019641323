/*
 * Loading overlay that closes itself once loadSceneManager reports a progress of at least 100.
 */
using Hotfix;
using UnityEngine;
using Model;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Model.IO;
using static Hotfix.IO;

/// <summary>
/// 里面放置，逻辑的脚本（挂在prefabs上面的脚本）
/// 继承于MonoBehaviour脚本放置的位置
/// </summary>
public class LoadPanel : MonoBehaviour
{
    /// <summary>
    /// 在Awake中去初始化我们当前这个面板所有渐变对象的查找
    /// 以及给我们所有取得得组件得事件进行绑定
    /// 
    /// </summary>
    void Awake()
    {
        //初始化我们加载的这个面板，所有的组件对象
        InitPanel();
    }

    void Start()
    {
    }


    void Update()
    {
        // Checked every frame; at 100 or more the Load panel is cleared, and until then it stays
        // up.
        if (loadSceneManager.process >= 100)
        {
            OnHidePanel();
        }
    }

    /// <summary>
    /// 每次初始化一个我们加载的面板，所有的组件对象
    /// 可以绑定一些，控件对应的事件监听
    /// </summary>
    public void InitPanel()
    {
    }

    public void OnHidePanel()
    {
        panelManager.ClearPanel(PanelType.Load);
    }
}
