/*
 * Coroutines that call the game server over HTTP GET at gameIP:gamePort, one endpoint each. Each
 * method builds and escapes the URL, waits for the request, and on a network or HTTP error shows a
 * red tip and logs the error. Otherwise it parses the body as a SocketModel and reads its message
 * field; in most methods that is a JSON string, which is mapped into a DTO and stored in UserData.
 * userData must be loaded before GetLotteryPoolData or SetMoney runs, and lotteryPoolData before
 * GetLotteryItemData. HeartBeat starts itself again, along with SetMoney, after a 60-second wait.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using static Model.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Model;

namespace Hotfix
{
    public static class Util{
        /// <summary>
        /// The server address comes from the GAME_IP environment variable when it is set, otherwise
        /// from the fixed fallback, and is read once when the class is first used.
        /// </summary>
        public static readonly string gameIP = System.Environment.GetEnvironmentVariable("GAME_IP") ?? "203.0.113.10";
        public const int gamePort = 8888;

        /// <summary>
        /// 离线
        /// </summary>
        /// <returns></returns>
        public static IEnumerator LoginUserOut()
        {
            // EscapeUriString leaves reserved characters such as ?, = and / as they are, so the
            // query strings built by later methods keep their structure.
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/LoginUserOut");
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                // On failure only a tip is shown and the error logged; UserData is not touched and
                // the coroutine ends.
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                // The body is mapped onto SocketModel, and for this endpoint its message holds a
                // boolean rather than a JSON string.
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // The client quits only when the server answers true; false leaves the game
                // running and shows a not-logged-in tip.
                if ((bool) result.message)
                {
                    Application.Quit();
                }
                else
                {
                    tipsManager.OpenTips("<color=#FA3232><size=40>未登录</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                }
            }
        }
        
        /// <summary>
        /// 玩家信息
        /// </summary>
        /// <returns></returns>
        public static IEnumerator GetUserData()
        {
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetUserData");
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // Replaces the whole user record; GetLotteryPoolData and SetMoney later read level
                // and money from it.
                UserData.userData = JsonMapper.ToObject<UserDTO>((string)result.message);
            }
        }
        
        
        /// <summary>
        /// 抽卡池信息
        /// </summary>
        public static IEnumerator GetLotteryPoolData()
        {
            // Needs userData already loaded, because the pool is chosen by the player's level; for
            // example, level 5 sends ?level=5.
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetLotteryPoolData?level="+UserData.userData.level);
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // The stored pool's id is what GetLotteryItemData sends next.
                UserData.lotteryPoolData = JsonMapper.ToObject<LotteryPoolDTO>((string)result.message);
            }
        }
        
        /// <summary>
        /// 物品全部信息
        /// </summary>
        public static IEnumerator GetAllItemData()
        {
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetAllItemData");
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // The full item catalog arrives as an array and goes to UserData.InitItems, while
                // GetItemData adds a single item instead.
                UserData.InitItems(JsonMapper.ToObject<ItemDTO[]>((string)result.message));
            }
        }
        
        /// <summary>
        /// 物品信息
        /// </summary>
        public static IEnumerator GetItemData(int itemId)
        {
            // itemId is appended as a query parameter; for example, 42 gives
            // /GetItemData?itemId=42.
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetItemData?itemId="+itemId);
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                UserData.AddItem(JsonMapper.ToObject<ItemDTO>((string)result.message));
            }
        }
        
        /// <summary>
        /// 玩家背包
        /// </summary>
        public static IEnumerator GetUserItemData()
        {
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetUserItemData");
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // A null or empty message means the player has no items, so the local dictionary
                // is cleared instead of keeping old entries, and the coroutine stops.
                if (string.IsNullOrEmpty((string)result.message))
                {
                    UserData.useritemDic.Clear();
                    yield break;
                }
                else
                {
                    // A non-empty message is parsed as an array of UserItemDTO and handed to
                    // InitUserItems.
                    UserData.InitUserItems(JsonMapper.ToObject<UserItemDTO[]>((string)result.message));
                }
            }
        }
        
        /// <summary>
        /// 合成
        /// </summary>
        public static IEnumerator GetComposeData()
        {
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetComposeData");
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // Compose recipes arrive as an array and are passed to UserData.InitCompose.
                UserData.InitCompose(JsonMapper.ToObject<ComposeDTO[]>((string)result.message));
            }
        }
        
        /// <summary>
        /// 当前卡池物品
        /// </summary>
        /// <returns></returns>
        public static IEnumerator GetLotteryItemData()
        {
            // Uses the current pool id, so lotteryPoolData must have been filled by
            // GetLotteryPoolData first.
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/GetLotteryItemData?lotteryPoolId="+UserData.lotteryPoolData.id);
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                UserData.InitLotteryItems(JsonMapper.ToObject<LotteryItemDTO[]>((string)result.message));
            }
        }

        
        /// <summary>
        /// 玩家金钱
        /// </summary>
        /// <returns></returns>
        public static IEnumerator SetMoney()
        {
            // Sends the local money value to the server (money 1500 gives ?money=1500), then
            // overwrites userData with the record the server returns, so the server's values
            // replace local ones.
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/SetMoney?money="+UserData.userData.money);
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                UserData.userData = JsonMapper.ToObject<UserDTO>((string)result.message);
            }
        }
        
        /// <summary>
        /// 检查服务器连接
        /// </summary>
        /// <returns></returns>
        public static IEnumerator HeartBeat<T>(this T self)where T:MonoBehaviour
        {
            // This is an extension on any MonoBehaviour so the loop can restart itself through
            // self.StartCoroutine, and the caller starts the first run the same way.
            var uri = System.Uri.EscapeUriString("http://"+gameIP+":"+gamePort+"/HeartBeat");
            using UnityWebRequest webRequest = UnityWebRequest.Get(uri);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2, null);
                // After an error no further heartbeat is scheduled, so the loop stops until
                // something starts it again.
                Debug.Log(webRequest.error);
            }
            else
            {
                var result = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
                // An empty message is treated as a lost session: the Login scene is loaded and, in
                // its callback, all panels are cleared before the Login panel opens, and the loop
                // ends.
                if (string.IsNullOrEmpty((string)result.message))
                {
                    loadSceneManager.LoadScene("Login", delegate
                    {
                        IO.panelManager.ClearAllPanels();
                        IO.panelManager.OpenPanel(PanelType.Login);
                    }, "Scene");
                    yield break;
                }
                // The 60-second wait runs inside this coroutine; a fresh HeartBeat and a SetMoney
                // are then started, so each round pushes money to the server about once a minute
                // while the old coroutine finishes.
                yield return new WaitForSeconds(60);
                self.StartCoroutine(HeartBeat(self));
                self.StartCoroutine(SetMoney());
            }
        }
    }

}
