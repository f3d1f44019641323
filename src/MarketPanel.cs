/*
 * Wires the panel's BackBtn child so that a click asks the panel manager to clear the Market
 * panel.
 */
using Hotfix;
using UnityEngine;
using UnityEngine.UI;

public class MarketPanel : MonoBehaviour
{
    void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        GameUtil.GetChildComponent<Button>(gameObject, "BackBtn").onClick.AddListener(OnHidePanel);
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Market);
    }
}
