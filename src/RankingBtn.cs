/*
 * Renders one leaderboard row with name, money and rank. Ranks 1, 2 and 3 get their own colours
 * (red, yellow, light blue) and every other rank is plain.
 */
using Hotfix;
using UnityEngine;
using UnityEngine.UI;

public class RankingBtn : MonoBehaviour
{
    public UserDTO data;
    public Text nameText;
    public Text moneyText;
    public Text rankingText;

    void Awake()
    {
        InitBtn();
    }

    /// <summary>
    /// Child objects named Name, Money and Ranking must exist. Awake looks them up so that
    /// InitBtn(data, ranking) has targets to write to.
    /// </summary>
    public void InitBtn()
    {
        nameText = GameUtil.GetChildComponent<Text>(gameObject, "Name");
        moneyText = GameUtil.GetChildComponent<Text>(gameObject, "Money");
        rankingText = GameUtil.GetChildComponent<Text>(gameObject, "Ranking");
    }

    public void InitBtn(UserDTO data, int ranking)
    {
        this.data = data;

        // Ranking is 1-based, as RankingPanel passes it. Zero, negatives and anything above 3 fall
        // to default. Example: ranking 2 shows "NO.2" in yellow.
        switch (ranking)
        {
            case 1:
                nameText.text = "昵称\n<color=#FA3232>" + data.name + "</color>";
                moneyText.text = "资产\n<color=#FA3232>" + data.money + "</color>";
                rankingText.text = "NO.<color=#FA3232>" + ranking + "</color>";
                break;
            case 2:
                nameText.text = "昵称\n<color=#FFFF00>" + data.name + "</color>";
                moneyText.text = "资产\n<color=#FFFF00>" + data.money + "</color>";
                rankingText.text = "NO.<color=#FFFF00>" + ranking + "</color>";
                break;
            case 3:
                nameText.text = "昵称\n<color=#32C8FA>" + data.name + "</color>";
                moneyText.text = "资产\n<color=#32C8FA>" + data.money + "</color>";
                rankingText.text = "NO.<color=#32C8FA>" + ranking + "</color>";
                break;
            default:
                nameText.text = "昵称\n" + data.name;
                moneyText.text = "资产\n" + data.money;
                rankingText.text = "NO." + ranking;
                break;
        }
    }
}
