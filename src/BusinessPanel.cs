/*
 * Trade screen that shows the player's money and fills a scrolling list with offers fetched over
 * HTTP. The user button starts GetBusinessItemData. That coroutine requests the list and unwraps a
 * SocketModel JSON reply whose message is itself a JSON array of BusinessItemDTO. It then replaces
 * the listed entries with one UserBusinessItemBtn for each offer. GetMarketBusinessItemData builds
 * BusinessItemBtn entries the same way. A failed request shows a tip instead of entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hotfix;
using Model;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;
using System;

public class BusinessPanel : MonoBehaviour
{
    public Text moneyText;

    public GameObject content;

    private void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        moneyText = GameUtil.GetChildComponent<Text>(gameObject, "Money");
        content = GameUtil.GetChildGameObject(gameObject, "Scroll View", "Viewport", "Content");

        Button marketBusinessBtn = GameUtil.GetChildComponent<Button>(gameObject, "MarketBusinessBtn");
        marketBusinessBtn.onClick.AddListener(OnGetMarketBusinessItemDataBtn);
        Button userBtn = GameUtil.GetChildComponent<Button>(gameObject, "UserBtn");
        userBtn.onClick.AddListener(OnGetBusinessItemDataBtn);
        Button backBtn = GameUtil.GetChildComponent<Button>(gameObject, "BackBtn");
        backBtn.onClick.AddListener(OnHidePanel);

        // Money is read only once, here, so later changes are not shown until the panel is built
        // again.
        moneyText.text = "资产\n" + UserData.userData.money;
    }

    public void OnGetMarketBusinessItemDataBtn()
    {
        StartCoroutine(GetMarketBusinessItemData());
    }


    /// <summary>
    /// The coroutine runs on this MonoBehaviour, so Unity stops it if the panel object is
    /// destroyed.
    /// </summary>
    public void OnGetBusinessItemDataBtn()
    {
        StartCoroutine(GetBusinessItemData());
    }

    public IEnumerator GetMarketBusinessItemData()
    {
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/GetMarketBusinessItemData");

        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();

        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
            Debug.Log(webRequest.error);
        }
        else
        {
            // The reply is a SocketModel JSON object whose message holds the offer array as a JSON
            // string, so the text is parsed twice.
            SocketModel model = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
            foreach (Transform child in content.transform)
            {
                GameUtil.SafeDestroy(child.gameObject);
            }
            // The cast requires message to be a string or null; an empty or missing message adds
            // no entries.
            if (!string.IsNullOrEmpty((string)model.message))
            {
                BusinessItemDTO[] list = JsonMapper.ToObject<BusinessItemDTO[]>((string)model.message);
                foreach (var item in list)
                {
                    GameUtil.AddComponent<BusinessItemBtn>(Model.IO.assetManager.LoadGameObject("BusinessItemBtn", false, true, content.transform, "UI", "Btn")).InitBtn(item);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as GetMarketBusinessItemData on the GetBusinessItemData path, but
    /// builds UserBusinessItemBtn entries.
    /// </summary>
    public IEnumerator GetBusinessItemData()
    {
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/GetBusinessItemData");

        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();

        // A connection failure or an HTTP error status shows the red tip, logs the error and adds
        // nothing.
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
            Debug.Log(webRequest.error);
        }
        else
        {
            SocketModel model = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
            foreach (Transform child in content.transform)
            {
                GameUtil.SafeDestroy(child.gameObject);
            }
            if (!string.IsNullOrEmpty((string)model.message))
            {
                BusinessItemDTO[] list = JsonMapper.ToObject<BusinessItemDTO[]>((string)model.message);
                foreach (var item in list)
                {
                    GameUtil.AddComponent<UserBusinessItemBtn>(Model.IO.assetManager.LoadGameObject("UserBusinessItemBtn", false, true, content.transform, "UI", "Btn")).InitBtn(item);
                }
            }
        }
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Business);
    }
}
