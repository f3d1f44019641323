/*
 * Shows one crafting recipe and, when clicked, loads that recipe into the compose panel.
 * InitBtn(data) labels the product by category and rarity colour and shows how many the player
 * owns. It hides the product when its rarity is above the player's level plus one. OnComposeBtn
 * passes both inputs and the product to ComposePanel.SetItem and writes the product title using
 * the same rule.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Hotfix;
using Model;
using UnityEngine.Events;

public class ComposeBtn : MonoBehaviour
{
    public ComposeDTO data;

    public Text infoText;
    public Text amountText;

    private void Awake()
    {
        InitBtn();
    }

    public void InitBtn()
    {
        infoText = GameUtil.GetChildComponent<Text>(gameObject, "Info");
        amountText = GameUtil.GetChildComponent<Text>(gameObject, "Amount");
        Button btn = GameUtil.GetComponent<Button>(gameObject);
        btn.onClick.AddListener(OnComposeBtn);
    }

    /// <summary>
    /// Expects InitBtn() to have found the texts and productId to be a key in UserData.itemDic.
    /// </summary>
    public void InitBtn(ComposeDTO data)
    {
        this.data = data;

        //初始化Btn信息
        ItemDTO itemData = UserData.itemDic[data.productId];
        // A type other than 1 or 2 leaves the old infoText in place, and the name below is
        // appended to it.
        switch (itemData.type)
        {
            case 1:
                infoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                infoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }
        // Example: at level 2, rarities 1 to 3 are shown, while a rarity 4 product shows question
        // marks and the failure text instead of a count.
        if (itemData.rarity > UserData.userData.level + 1)
        {
            infoText.text += "<color=#FA3232>??????</color>";
            amountText.text = "解析失败";
        }
        else
        {
            switch (itemData.rarity)
            {
                case 1:
                    infoText.text += itemData.name;
                    break;
                case 2:
                    infoText.text += "<color=#00FF00>" + itemData.name + "</color>";
                    break;
                case 3:
                    infoText.text += "<color=#32C8FA>" + itemData.name + "</color>";
                    break;
                case 4:
                    infoText.text += "<color=#FFFF00>" + itemData.name + "</color>";
                    break;
                case 5:
                    infoText.text += "<color=#FA3232>" + itemData.name + "</color>";
                    break;
            }
            // Scans the owned items linearly by itemId. The first match sets the count and
            // returns, so the zero line runs only when nothing matches.
            foreach (var item in UserData.useritemDic.Values)
            {
                if (item.itemId == itemData.id)
                {
                    amountText.text = "持有\n" + item.amount;
                    return;
                }
            }
            amountText.text = "持有\n" + 0;
        }   
    }

    /// <summary>
    /// Reads the product from itemDic again instead of reusing the texts from InitBtn, so item1Id,
    /// item2Id and productId must all be keys.
    /// </summary>
    public void OnComposeBtn()
    {
        ComposePanel composePanel = GameUtil.GetComponent<ComposePanel>(Hotfix.IO.panelManager.GetPanelInfo(PanelType.Compose).container);
        composePanel.SetItem(UserData.itemDic[data.item1Id], UserData.itemDic[data.item2Id], UserData.itemDic[data.productId]);
        // Uses the same unlock test as InitBtn, so the list entry and the panel title always agree
        // on whether the product is hidden.
        if (UserData.itemDic[data.productId].rarity > UserData.userData.level + 1)
        {
            composePanel.info1Text.text = "<color=#FA3232>合成\n??????</color>";
        }
        else
        {
            switch (UserData.itemDic[data.productId].rarity)
            {
                case 1:
                    composePanel.info1Text.text = "合成\n" + UserData.itemDic[data.productId].name;
                    break;
                case 2:
                    composePanel.info1Text.text = "<color=#00FF00>合成\n" + UserData.itemDic[data.productId].name + "</color>";
                    break;
                case 3:
                    composePanel.info1Text.text = "<color=#32C8FA>合成\n" + UserData.itemDic[data.productId].name + "</color>";
                    break;
                case 4:
                    composePanel.info1Text.text = "<color=#FFFF00>合成\n" + UserData.itemDic[data.productId].name + "</color>";
                    break;
                case 5:
                    composePanel.info1Text.text = "<color=#FA3232>合成\n" + UserData.itemDic[data.productId].name + "</color>";
                    break;
            }
        }
    }
}
