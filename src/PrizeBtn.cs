/*
 * Fills one prize row: a coloured category label chosen by item type, the item name coloured by
 * rarity 1 to 5, and the count.
 */
using Hotfix;
using UnityEngine;
using UnityEngine.UI;

public class PrizeBtn : MonoBehaviour
{
    public ItemDTO data;
    public Text infoText;
    public Text amountText;

    void Awake()
    {
        InitBtn();
    }

    public void InitBtn()
    {
        infoText = GameUtil.GetChildComponent<Text>(gameObject, "Info");
        amountText = GameUtil.GetChildComponent<Text>(gameObject, "Amount");
    }

    public void InitBtn(ItemDTO data, int amount)
    {
        this.data = data;

        // Types other than 1 and 2 leave infoText unchanged, so the name appended below joins
        // whatever text the row already had.
        switch (data.type)
        {
            case 1:
                infoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                infoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }

        // Rarity 1 adds the name with no colour. Values outside 1 to 5 add nothing, so no name is
        // shown.
        switch (data.rarity)
        {
            case 1:
                infoText.text += data.name;
                break;
            case 2:
                infoText.text += "<color=#00FF00>" + data.name + "</color>";
                break;
            case 3:
                infoText.text += "<color=#32C8FA>" + data.name + "</color>";
                break;
            case 4:
                infoText.text += "<color=#FFFF00>" + data.name + "</color>";
                break;
            case 5:
                infoText.text += "<color=#FA3232>" + data.name + "</color>";
                break;
        }

        // Example: amount 3 displays " * 3".
        amountText.text = " * " + amount;
    }
}
