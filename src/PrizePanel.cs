/*
 * Shows the result of a draw. InitPanel(int[]) counts how often each item id appears and adds one
 * PrizeBtn row per distinct id under the scroll view's Content.
 */
using System.Collections.Generic;
using Hotfix;
using UnityEngine;
using UnityEngine.UI;

public class PrizePanel : MonoBehaviour
{
    public int[] datas;
    public GameObject content;

    public Dictionary<int, int> idDic = new Dictionary<int, int>();

    void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        content = GameUtil.GetChildGameObject(gameObject, "Scroll View", "Viewport", "Content");

        GameUtil.GetChildComponent<Button>(gameObject, "BackBtn").onClick.AddListener(OnHidePanel);
        GameUtil.GetChildComponent<Button>(gameObject, "ConfirmBtn").onClick.AddListener(OnHidePanel);
    }

    public void InitPanel(int[] datas)
    {
        this.datas = datas;

        // Example: ids [3, 5, 3] give idDic {3:2, 5:1} and two rows, showing " * 2" and " * 1".
        foreach (var item in datas)
        {
            if (idDic.ContainsKey(item))
            {
                idDic[item]++;
            }
            else
            {
                idDic.Add(item, 1);
            }
        }

        foreach (var item in idDic)
        {
            // Each id must exist in UserData.itemDic, or the indexer throws KeyNotFoundException.
            // Rows appear in the dictionary's enumeration order.
            GameUtil.AddComponent<PrizeBtn>(Model.IO.assetManager.LoadGameObject("PrizeBtn", false, true, content.transform, "UI", "Btn")).InitBtn(UserData.itemDic[item.Key], item.Value);
        }
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Prize);
    }
}
