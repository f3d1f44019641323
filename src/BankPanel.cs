/*
 * Bank screen that only wires its back button to clear the Bank panel.
 */
using UnityEngine;
using Hotfix;
using Model;
using UnityEngine.UI;
using UnityEngine.Events;

public class BankPanel : MonoBehaviour
{
    private void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        Button button = GameUtil.GetChildComponent<Button>(gameObject, "BackBtn");
        button.onClick.AddListener(OnHidePanel);
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Bank);
    }
}
