/*
 * Builds one backpack entry for an owned item. Awake finds the info, rarity and amount texts and
 * wires the Icon's drag events to a BackpackDrag. InitBtn(data) then fills the texts from the item
 * definition, with colours chosen by category and rarity, and gives the same record to the drag
 * handler. AddBusinessItemData sends the item to the game server over HTTP as a trade offer and
 * shows a tip if the request fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Hotfix;
using Model;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Networking;

public class BackpackBtn : MonoBehaviour
{
    public UserItemDTO data;

    public BackpackDrag backpackDrag;

    public Text infoText;
    public Text rarityText;
    public Text amountText;

    public EventTrigger eventTrigger;


    /// <summary>
    /// InitBtn(data) relies on the references set here, so this parameterless setup must run before
    /// any data is applied.
    /// </summary>
    private void Awake()
    {
        InitBtn();
    }


    public void InitBtn()
    {
        // The drag handler is taken from Icon, which is the same child whose EventTrigger forwards
        // drag events to it below.
        backpackDrag = GameUtil.AddChildComponent<BackpackDrag>(gameObject, "Icon");
        infoText = GameUtil.GetChildComponent<Text>(gameObject, "Icon", "Info");
        rarityText = GameUtil.GetChildComponent<Text>(gameObject, "Rarity");
        amountText = GameUtil.GetChildComponent<Text>(gameObject, "Amount");
        eventTrigger = GameUtil.GetChildComponent<EventTrigger>(gameObject, "Icon");

        // Each entry maps one EventTrigger event to the matching BackpackDrag method; together the
        // three entries cover pick-up, move and drop.
        EventTrigger.Entry entry1 = new EventTrigger.Entry();
        entry1.eventID = EventTriggerType.BeginDrag;
        entry1.callback.AddListener(backpackDrag.OnBeginDrag);
        eventTrigger.triggers.Add(entry1);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.Drag;
        entry2.callback.AddListener(backpackDrag.OnDrag);
        eventTrigger.triggers.Add(entry2);

        EventTrigger.Entry entry3 = new EventTrigger.Entry();
        entry3.eventID = EventTriggerType.EndDrag;
        entry3.callback.AddListener(backpackDrag.OnEndDrag);
        eventTrigger.triggers.Add(entry3);
    }

    /// <summary>
    /// Expects data.itemId to be a key in UserData.itemDic and the text references from InitBtn()
    /// to be set.
    /// </summary>
    public void InitBtn(UserItemDTO data)
    {
        this.data = data;
        ItemDTO itemData = UserData.itemDic[data.itemId];
        // The category label replaces infoText; for a type other than 1 or 2 the old text stays
        // and the name below is appended to it.
        switch (itemData.type)
        {
            case 1:
                infoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                infoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }
        // Rarity 1 keeps the default colour, and rarities 2 to 5 wrap both the name and the rarity
        // number in rich-text colour tags. Any other value adds no name and leaves rarityText
        // unchanged.
        switch (itemData.rarity)
        {
            case 1:
                infoText.text += itemData.name;
                rarityText.text = "稀有度\n" + itemData.rarity;
                break;
            case 2:
                infoText.text += "<color=#00FF00>" + itemData.name + "</color>";
                rarityText.text = "<color=#00FF00>稀有度</color>\n<color=#00FF00>" + itemData.rarity + "</color>";
                break;
            case 3:
                infoText.text += "<color=#32C8FA>" + itemData.name + "</color>";
                rarityText.text = "<color=#32C8FA>稀有度</color>\n<color=#32C8FA>" + itemData.rarity + "</color>";
                break;
            case 4:
                infoText.text += "<color=#FFFF00>" + itemData.name + "</color>";
                rarityText.text = "<color=#FFFF00>稀有度</color>\n<color=#FFFF00>" + itemData.rarity + "</color>";
                break;
            case 5:
                infoText.text += "<color=#FA3232>" + itemData.name + "</color>";
                rarityText.text = "<color=#FA3232>稀有度</color>\n<color=#FA3232>" + itemData.rarity + "</color>";
                break;
        }
        amountText.text = "数量\n" + data.amount;
        // Gives the drag handler the same record, so the dropped icon carries this item.
        backpackDrag.InitDrag(data);
    }

    /// <summary>
    /// Runs as a coroutine and must be started with StartCoroutine. It sends itemId and amount as
    /// query parameters with a fixed price of 100, and it only handles failure: the body of a
    /// successful reply is not read.
    /// </summary>
    public IEnumerator AddBusinessItemData()
    {
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/AddBusinessItemData?itemId=" + data.itemId + "&amount=" + data.amount + "&price=" + 100);

        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();

        // A connection failure or an HTTP error status shows the red tip and logs the error.
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
            Debug.Log(webRequest.error);
        }
    }
}
