/*
 * Market trade-offer entry: InitBtn(data) shows the offered item with its category and rarity
 * colour, the amount and the price.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Hotfix;
using Model;
using UnityEngine.Networking;

public class BusinessItemBtn : MonoBehaviour
{
    public BusinessItemDTO data;    

    public Text infoText;
    public Text amountText;
    public Text priceText;

    private void Awake()
    {
        InitBtn();
    }

    public void InitBtn()
    {
        infoText = GameUtil.GetChildComponent<Text>(gameObject, "Info");
        amountText = GameUtil.GetChildComponent<Text>(gameObject, "Amount");
        priceText = GameUtil.GetChildComponent<Text>(gameObject, "Price");
    }

    public void InitBtn(BusinessItemDTO data)
    {
        this.data = data;
        ItemDTO itemData = UserData.itemDic[data.itemId];
        switch (itemData.type)
        {
            case 1:
                infoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                infoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }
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
        amountText.text = "数量\n" + data.amount;
        priceText.text = "价格\n" + data.price;
    }
}
