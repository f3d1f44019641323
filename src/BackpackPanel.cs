/*
 * Fills the backpack list with one BackpackBtn for each owned item in UserData.useritemDic, and
 * clears the panel when the back button is pressed.
 */
using UnityEngine;
using Hotfix;
using Model;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackpackPanel : MonoBehaviour
{
    public GameObject content;

    private void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        content = GameUtil.GetChildGameObject(gameObject, "Scroll View", "Viewport", "Content");
        Button button = GameUtil.GetChildComponent<Button>(gameObject, "BackBtn");
        button.onClick.AddListener(OnHidePanel);

        // The entries are built only once, in Awake, so later changes to useritemDic are not shown
        // until the panel is built again.
        foreach (var item in UserData.useritemDic.Values)
        {
            GameUtil.AddComponent<BackpackBtn>(Model.IO.assetManager.LoadGameObject("BackpackBtn", false, true, content.transform, "UI", "Btn")).InitBtn(item);
        }
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Backpack);
    }
}
