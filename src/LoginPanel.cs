/*
 * Runs the login screen. On load it restores saved credentials, checks the client version from the
 * bundled Version text and asks the server whether to enter the game directly. Manual login runs
 * LoginAccount, which returns an account id, and then LoginUser, which chooses between entering
 * the Main scene and opening the CreateUser panel. Both entry paths show the mask and fetch user,
 * lottery pool, item, inventory, compose and lottery item data one after another. They then load
 * the Main scene and switch panels in its callback.
 */
using System.Collections;
using Hotfix;
using LitJson;
using Model;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Model.IO;
using static Hotfix.IO;
using Util = Hotfix.Util;

/// <summary>
/// 里面放置，逻辑的脚本（挂在prefabs上面的脚本）
/// 继承于MonoBehaviour脚本放置的位置
/// </summary>
public class LoginPanel : MonoBehaviour
{
    public InputField accountInput;
    public InputField passwordInput;
    public Toggle passwordToggle;
    /// <summary>
    /// Overlay shown while game data loads; InitPanel hides it at start.
    /// </summary>
    public GameObject mask;
    /// <summary>
    /// 在Awake中去初始化我们当前这个面板所有渐变对象的查找
    /// 以及给我们所有取得得组件得事件进行绑定
    /// 
    /// </summary>
    void Awake()
    {
        //初始化我们加载的这个面板，所有的组件对象
        InitPanel();
    }

    /// <summary>
    /// 每次初始化一个我们加载的面板，所有的组件对象
    /// 可以绑定一些，控件对应的事件监听
    /// </summary>
    public void InitPanel()
    {
        accountInput = GameUtil.GetChildComponent<InputField>(gameObject, "AccountInput");
        passwordInput = GameUtil.GetChildComponent<InputField>(gameObject, "PasswordInput");
        passwordToggle = GameUtil.GetChildComponent<Toggle>(gameObject, "PasswordToggle");
        mask = GameUtil.GetChildGameObject(gameObject,"Mask");
        
        var loginBtn = GameUtil.GetChildComponent<Button>(gameObject, "LoginBtn");
        var registerBtn = GameUtil.GetChildComponent<Button>(gameObject, "RegisterBtn");
        loginBtn.onClick.AddListener(OnLoginBtn);
        registerBtn.onClick.AddListener(OnRegisterBtn);
        mask.SetActive(false);

        //尝试读取存档
        gameDataManager.GetUserData("userData");
        // The fields are filled from UserData after the saved data under the key userData has been
        // read. The toggle is switched on only when a password was saved, which matches how
        // LoginAccount stores it.
        accountInput.text = UserData.account;
        passwordInput.text = UserData.password;
        if (!string.IsNullOrEmpty(UserData.password))
        {
            passwordToggle.isOn = true;
        }

        // The version check starts as soon as the panel initializes and runs alongside any manual
        // login.
        StartCoroutine(CheckServerVersion());
    }

    public void OnLoginBtn()
    {
        StartCoroutine(LoginAccount());
    }

    public void OnRegisterBtn()
    {
        panelManager.OpenPanel(PanelType.Register);
    }

    /// <summary>
    /// 检查服务器版本
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckServerVersion()
    {
        // Sends the local Version text as the version field; the server answers with a bool in
        // message.
        var form = new WWWForm();
        form.AddField("version", assetManager.LoadAssetData<TextAsset>("Version", ".txt", false, true, "Text").text);
        string url = System.Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/CheckServerVersion");

        using UnityWebRequest webRequest = UnityWebRequest.Post(url, form);

        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            print(webRequest.error);
        }
        else
        {
            var serverObject = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);

            // True continues to UserStatus; false shows the update tip and quits the application
            // when the timer started with 2 fires.
            if ((bool)serverObject.message)
            {
                StartCoroutine(UserStatus());
            }
            else
            {
                tipsManager.OpenTips("<color=#FFFF00><size=40>请使用新版本登录</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                timerManager.TimerStart(2, () =>
                {
                    Application.Quit();
                });
            }
        }
    }
    
    public IEnumerator UserStatus()
    {
        // A plain GET on the server root. A true message enters the game without a manual login;
        // any other answer leaves the panel as it is.
        string url = System.Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/");
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);

        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            print(webRequest.error);
        }
        else
        {
            var serverObject = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
            
            if ((bool)serverObject.message)
            {
                mask.SetActive(true);
                // Each fetch is awaited before the next starts, so all the data arrives in this
                // fixed order before the scene loads.
                yield return StartCoroutine(Util.GetUserData());
                yield return StartCoroutine(Util.GetLotteryPoolData());
                yield return StartCoroutine(Util.GetAllItemData());
                yield return StartCoroutine(Util.GetUserItemData());
                yield return StartCoroutine(Util.GetComposeData());
                yield return StartCoroutine(Util.GetLotteryItemData());
                
                // The panel switch runs in the scene-load callback, and Main is opened before
                // Login is cleared.
                loadSceneManager.LoadScene("Main",() =>
                {
                    panelManager.OpenPanel(PanelType.Main);
                    panelManager.ClearPanel(PanelType.Login);
                },"Scene");
            }
        }
    }

    public IEnumerator LoginAccount()
    {
        var form = new WWWForm();
        // Credentials are posted as typed. A positive message is the account id; zero or less is a
        // failed login.
        form.AddField("account", accountInput.text);
        form.AddField("password", passwordInput.text);
        string url = System.Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/LoginAccount");

        using UnityWebRequest webRequest = UnityWebRequest.Post(url, form);

        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            print(webRequest.error);
        }
        else
        {
            var serverObject = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);

            if ((int)serverObject.message > 0)
            {
                //保存好账号密码，等待下次进入的时候直接进入操作界面

                UserData.account = accountInput.text;
                // The account is always stored, but the password only while the toggle is on.
                // Otherwise an empty password is stored, so the next start leaves the field blank
                // and the toggle off.
                if (passwordToggle.isOn)
                {
                    UserData.password = passwordInput.text;
                }
                else
                {
                    UserData.password = string.Empty;
                }

                // Persisted under the same key that InitPanel reads from.
                gameDataManager.SaveUserData("userData");
                UserData.accountId = (int)serverObject.message;
                // LoginUser posts UserData.accountId, which is why it is assigned just above; the
                // success tip appears while that request is running.
                StartCoroutine(LoginUser());
                tipsManager.OpenTips("<color=#00FF00><size=40>登录成功</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            }
            else
            {
                tipsManager.OpenTips("<color=#FFFF00><size=40>登录失败</size></color>",new Vector2(0,600),new Vector2(0,320),2);

            }
        }
    }

    /// <summary>
    /// Posts the account id. A positive message means a character exists and the game data gets
    /// loaded; otherwise the Main scene is loaded with the CreateUser panel instead.
    /// </summary>
    public IEnumerator LoginUser()
    {
        var form = new WWWForm();
        form.AddField("accountId", UserData.accountId);
        string url = System.Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/LoginUser");

        using UnityWebRequest webRequest = UnityWebRequest.Post(url, form);

        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            print(webRequest.error);
        }
        else
        {
            var serverObject = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
            
            if ((int)serverObject.message > 0)
            {
                mask.SetActive(true);
                yield return StartCoroutine(Util.GetUserData());
                yield return StartCoroutine(Util.GetLotteryPoolData());
                yield return StartCoroutine(Util.GetAllItemData());
                yield return StartCoroutine(Util.GetUserItemData());
                yield return StartCoroutine(Util.GetComposeData());
                yield return StartCoroutine(Util.GetLotteryItemData());
                
                loadSceneManager.LoadScene("Main",() =>
                {
                    panelManager.OpenPanel(PanelType.Main);
                    OnHidePanel();
                },"Scene");
            }
            else
            {
                //玩家账号首次登陆，没有进行创建角色
                loadSceneManager.LoadScene("Main", () =>
                {
                    // No game data is fetched on this path; CreateUserPanel later registers the
                    // character for the same account id.
                    panelManager.OpenPanel(PanelType.CreateUser);
                    OnHidePanel();
                },"Scene");
            }
        }
    }

    public void OnHidePanel()
    {
        panelManager.ClearPanel(PanelType.Login);
    }
}
