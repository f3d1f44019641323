/*
 * Fetches the money leaderboard from the game server as soon as the panel wakes. It then lists one
 * RankingBtn per returned player, in the order received.
 */
using System;
using System.Collections;
using Hotfix;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RankingPanel : MonoBehaviour
{
    public GameObject content;

    void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        content = GameUtil.GetChildGameObject(gameObject, "Scroll View", "Viewport", "Content");

        GameUtil.GetChildComponent<Button>(gameObject, "BackBtn").onClick.AddListener(OnHidePanel);

        StartCoroutine(GetRankingData());
    }

    public IEnumerator GetRankingData()
    {
        // EscapeUriString percent-encodes characters not allowed in a URI. The query asks the
        // server to rank by money.
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/GetRankingData?type=money");

        using UnityWebRequest webRequest = UnityWebRequest.Get(url);

        yield return webRequest.SendWebRequest();

        // A network or HTTP error only shows a tip and logs; no rows are created.
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
            Debug.Log(webRequest.error);
        }
        else
        {
            int rankingCounter = 1;
            // The body is a SocketModel whose message field itself holds a JSON string, so it is
            // parsed in two steps. The counter starting at 1 gives the first player rank 1, the
            // second rank 2, and so on.
            UserDTO[] datas = JsonMapper.ToObject<UserDTO[]>((string)JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text).message);

            foreach (var item in datas)
            {
                GameUtil.AddComponent<RankingBtn>(Model.IO.assetManager.LoadGameObject("RankingBtn", false, true, content.transform, "UI", "Btn")).InitBtn(item, rankingCounter);

                rankingCounter++;
            }
        }
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Ranking);
    }
}
