/*
 * Runs a lottery screen that finds its UI parts among its child objects and fills a scroll list
 * with one LotteryBtn per entry in UserData.lotteryItemList. A draw of 10 or 100 costs pool id ×
 * 500 per draw. That cost is taken from the local money first, and all three buttons are locked
 * before GetLottery starts. GetLottery syncs money, calls the server's GetLottery endpoint, and
 * then either adds the charge back or opens the prize panel with the returned item ids. After a
 * win it reloads user and item data; if the level changed, it also reloads pool, compose and item
 * data and rebuilds the list before refreshing the main panel's user display.
 */
using System.Collections;
using System.Collections.Generic;
using Hotfix;
using LitJson;
using Model;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LotteryPanel : MonoBehaviour
{
    public Button backBtn;
    public Text info1Text;
    public Button lottery1Btn;
    public Text lottery1Text;
    public Button lottery2Btn;
    public Text lottery2Text;
    public GameObject content;

    private void Awake()
    {
        InitPanel();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Rewritten every frame, so a local charge or refund shows at once without calling
        // RefreshMoney.
        info1Text.text = "卡池：" + UserData.lotteryPoolData.id + "\n" +
                         "资产：" + UserData.userData.money;
    }

    public void InitPanel()
    {
        backBtn = GameUtil.GetChildComponent<Button>(gameObject, "BackBtn");
        info1Text = GameUtil.GetChildComponent<Text>(gameObject, "Info1");

        lottery1Btn = GameUtil.GetChildComponent<Button>(gameObject, "Lottery1Btn");
        lottery1Text = GameUtil.GetChildComponent<Text>(gameObject, "Lottery1Btn", "Text");
        lottery2Btn = GameUtil.GetChildComponent<Button>(gameObject, "Lottery2Btn");
        lottery2Text = GameUtil.GetChildComponent<Text>(gameObject, "Lottery2Btn", "Text");
        content = GameUtil.GetChildGameObject(gameObject, "Scroll View", "Viewport", "Content");

        backBtn.onClick.AddListener(OnHidePanel);
        lottery1Btn.onClick.AddListener(OnLottery1Btn);
        lottery2Btn.onClick.AddListener(OnLottery2Btn);

        foreach (var lotteryItem in UserData.lotteryItemList)
        {
            var go = Model.IO.assetManager.LoadGameObject("LotteryBtn", false, true, content.transform, "UI", "Btn");
            GameUtil.AddComponent<LotteryBtn>(go).InitBtn(lotteryItem);
        }

        info1Text.text = "卡池：" + UserData.lotteryPoolData.id + "\n" +
                         "资产：" + UserData.userData.money;
        // The label shows the price of one draw and the count, not the total: pool id 3 gives
        // "消耗1500*10", while the actual charge is 15000.
        lottery1Text.text = "消耗" + UserData.lotteryPoolData.id * 500 + "*10";
        lottery2Text.text = "消耗" + UserData.lotteryPoolData.id * 500 + "*100";
    }

    public void RefreshMoney()
    {
        info1Text.text = "卡池：" + UserData.lotteryPoolData.id + "\n" +
                         "资产：" + UserData.userData.money;
    }

    public void OnLottery1Btn()
    {
        // The check and the charge use the same expression. Locking the buttons keeps a second
        // draw from starting until GetLottery unlocks them.
        if (UserData.userData.money >= UserData.lotteryPoolData.id * 500 * 10)
        {
            UserData.userData.money -= UserData.lotteryPoolData.id * 500 * 10;
            backBtn.interactable = false;
            lottery1Btn.interactable = false;
            lottery2Btn.interactable = false;
            StartCoroutine(GetLottery(10));
        }
        else
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>------资金不够------</size></color>",
                new Vector2(0, 600), new Vector2(0, 320), 2, null);
        }
    }

    public void OnLottery2Btn()
    {
        // Same flow as OnLottery1Btn with 100 draws, e.g. pool id 2 costs 100000.
        if (UserData.userData.money >= UserData.lotteryPoolData.id * 500 * 100)
        {
            UserData.userData.money -= UserData.lotteryPoolData.id * 500 * 100;
            backBtn.interactable = false;
            lottery1Btn.interactable = false;
            lottery2Btn.interactable = false;
            StartCoroutine(GetLottery(100));
        }
        else
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>------资金不够------</size></color>",
                new Vector2(0, 600), new Vector2(0, 320), 2, null);
        }
    }

    public IEnumerator GetLottery(int amount)
    {
        // Waits for Util.SetMoney to finish before the draw request is sent.
        yield return StartCoroutine(Util.SetMoney());

        var url = "http://" + Util.gameIP + ":" + Util.gamePort + "/GetLottery?amount=" +
                  amount;
        url = System.Uri.EscapeUriString(url);
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        // On a network or HTTP error, the buttons are unlocked and the charge is added back using
        // the same id × 500 × amount formula as the deduction.
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            backBtn.interactable = true;
            lottery1Btn.interactable = true;
            lottery2Btn.interactable = true;
            UserData.userData.money += UserData.lotteryPoolData.id * 500 * amount;
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",
                new Vector2(0, 600), new Vector2(0, 320), 2, null);
            Debug.Log(webRequest.error);
        }
        else
        {
            backBtn.interactable = true;
            lottery1Btn.interactable = true;
            lottery2Btn.interactable = true;
            var response = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);

            // An empty message is treated as not enough money. The charge is added back locally,
            // SetMoney is started without being waited on, and the coroutine ends.
            if (string.IsNullOrEmpty((string)response.message))
            {
                UserData.userData.money += UserData.lotteryPoolData.id * 500 * amount;
                StartCoroutine(Util.SetMoney());
                Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>------资金不够------</size></color>",
                    new Vector2(0, 600), new Vector2(0, 320), 2, null);
                yield break;
            }

            // The message is itself a JSON array of item ids, which is handed to the newly opened
            // prize panel.
            var itemIds = JsonMapper.ToObject<int[]>((string)response.message);
            GameUtil.GetComponent<PrizePanel>(Hotfix.IO.panelManager.OpenPanel(PanelType.Prize).container)
                .InitPanel(itemIds);

            // The level is saved before reloading user data so that a level change can be detected
            // afterwards.
            var oldLevel = UserData.userData.level;
            yield return StartCoroutine(Util.GetUserData());
            RefreshMoney();
            yield return StartCoroutine(Util.GetUserItemData());
            // Only a level change reloads the pool, compose and item data and rebuilds the list,
            // because the list depends on UserData.lotteryItemList.
            if (oldLevel != UserData.userData.level)
            {
                yield return StartCoroutine(Util.GetLotteryPoolData());
                yield return StartCoroutine(Util.GetComposeData());
                yield return StartCoroutine(Util.GetLotteryItemData());

                // The old buttons are removed before new ones are built, so the list is not
                // duplicated.
                foreach (Transform child in content.transform)
                {
                    GameUtil.SafeDestroy(child.gameObject);
                }

                foreach (var lotteryItem in UserData.lotteryItemList)
                {
                    var go = Model.IO.assetManager.LoadGameObject("LotteryBtn", false, true, content.transform, "UI", "Btn");
                    GameUtil.AddComponent<LotteryBtn>(go).InitBtn(lotteryItem);
                }
            }

            // Runs after every successful draw, whether or not the level changed.
            GameUtil.GetComponent<MainPanel>(Hotfix.IO.panelManager.GetPanelInfo(PanelType.Main).container).InitUser();
        }
    }

    public void OnHidePanel()
    {
        // Closing goes through the panel manager rather than deactivating this object directly.
        Hotfix.IO.panelManager.ClearPanel(PanelType.Lottery);
    }
}
