/*
 * Shows one lottery entry. Awake finds the Info and Rarity text children, and InitBtn(data) looks
 * the entry's item up in UserData.itemDic and writes its category, name and rarity. Awake must run
 * before InitBtn(data), because that overload uses the text references Awake sets.
 */
using Hotfix;
using LitJson;
using Model;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Color = UnityEngine.Color;

/// <summary>
/// 挂在gameObject上面的脚本，记得在上面new自己
/// </summary>
public class LotteryBtn : MonoBehaviour
{
    public LotteryItemDTO data;
    public Text infoText;
    public Text rarityText;

    void Awake()
    {
        InitBtn();
    }

    public void InitBtn()
    {
        infoText = GameUtil.GetChildComponent<Text>(gameObject, "Info");
        rarityText = GameUtil.GetChildComponent<Text>(gameObject, "Rarity");
    }

    public void InitBtn(LotteryItemDTO data)
    {
        this.data = data;
        // The item must already be in UserData.itemDic, so item data has to be loaded before any
        // button is filled.
        var item = UserData.itemDic[data.itemId];
        switch (item.type)
        {
            case 1:
                infoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                infoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }

        // Rarity 1 stays uncoloured, while rarities 2 to 5 colour both the name and the rarity
        // label with the same hex colour. Any other value adds no name and leaves the rarity text
        // unchanged.
        switch (item.rarity)
        {
            case 1:
                infoText.text += item.name;
                rarityText.text = $"稀有度\n{item.rarity}";
                break;
            case 2:
                infoText.text += $"<color=#00FF00>{item.name}</color>";
                rarityText.text = $"<color=#00FF00>稀有度</color>\n<color=#00FF00>{item.rarity}</color>";
                break;
            case 3:
                infoText.text += $"<color=#32C8FA>{item.name}</color>";
                rarityText.text = $"<color=#32C8FA>稀有度</color>\n<color=#32C8FA>{item.rarity}</color>";
                break;
            case 4:
                infoText.text += $"<color=#FFFF00>{item.name}</color>";
                rarityText.text = $"<color=#FFFF00>稀有度</color>\n<color=#FFFF00>{item.rarity}</color>";
                break;
            case 5:
                infoText.text += $"<color=#FA3232>{item.name}</color>";
                rarityText.text = $"<color=#FA3232>稀有度</color>\n<color=#FA3232>{item.rarity}</color>";
                break;
        }
    }
}
