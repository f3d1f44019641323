/*
 * Shows an offline coin reward and lets the player either dismiss it or watch an ad to gain the
 * shown amount once more. Awake binds the buttons and caches the Info text, so InitPanel(money)
 * must come after Awake. A rewarded ad closes the panel, adds money to the player record, waits
 * for Util.SetMoney and then clears the panel. A declined ad only clears it.
 */
using System.Collections;
using Hotfix;
using UnityEngine;
using UnityEngine.UI;

public class OfflineInfoPanel : MonoBehaviour
{
    public int money;
    public Text infoText;

    void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        infoText = GameUtil.GetChildComponent<Text>(gameObject, "Info");
        GameUtil.GetChildComponent<Button>(gameObject, "ConfirmBtn").onClick.AddListener(OnHidePanel);
        GameUtil.GetChildComponent<Button>(gameObject, "GetDoubleBtn").onClick.AddListener(OnGetDoubleBtn);
    }

    public void InitPanel(int money)
    {
        this.money = money;
        infoText.text = "金币\n" + money;
    }

    public void OnGetDoubleBtn()
    {
        Model.IO.adManager.ShowAd("AD_UNIT_ID_PLACEHOLDER", (award) =>
        {
            if (award)
            {
                Hotfix.IO.panelManager.ClosePanel(PanelType.OfflineInfo);
                StartCoroutine(GetDouble());
            }
            else
            {
                OnHidePanel();
            }
        });
    }

    public IEnumerator GetDouble()
    {
        UserData.userData.money += money;

        yield return StartCoroutine(Util.SetMoney());

        OnHidePanel();
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.OfflineInfo);
    }
}
