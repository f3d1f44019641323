/*
 * Collects a character name and a company name and registers them for the account id that the
 * login flow stored in UserData.accountId. A positive numeric message from the server counts as
 * success: it reopens the Login panel and closes this one. Any other answer only shows a failure
 * tip.
 */
using System.Collections;
using Hotfix;
using LitJson;
using Model;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Model.IO;
using static Hotfix.IO;

/// <summary>
/// 里面放置，逻辑的脚本（挂在prefabs上面的脚本）
/// 继承于MonoBehaviour脚本放置的位置
/// </summary>
public class CreateUserPanel : MonoBehaviour
{
    public InputField userNameInput;
    public InputField userCompanyInput;

    /// <summary>
    /// 在Awake中去初始化我们当前这个面板所有渐变对象的查找
    /// 以及给我们所有取得得组件得事件进行绑定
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
        userNameInput = GameUtil.GetChildComponent<InputField>(gameObject, "UserNameInput");
        userCompanyInput = GameUtil.GetChildComponent<InputField>(gameObject, "UserCompanyInput");
        var createUserBtn = GameUtil.GetChildComponent<Button>(gameObject, "CreateUserBtn");

        createUserBtn.onClick.AddListener(OnCreateUserBtn);
    }

    public void OnCreateUserBtn()
    {
        StartCoroutine(CreateUser());
    }

    /// <summary>
    /// Posts name, companyName and accountId as form fields; the input texts are sent exactly as
    /// typed, empty ones included.
    /// </summary>
    public IEnumerator CreateUser()
    {
        var form = new WWWForm();
        form.AddField("name", userNameInput.text);
        form.AddField("companyName", userCompanyInput.text);
        form.AddField("accountId", UserData.accountId);
        //发送给我们的服务器，向数据库插入一条账号数据
        string url = System.Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/RegisterUser");

        using UnityWebRequest webRequest = UnityWebRequest.Post(url, form);

        yield return webRequest.SendWebRequest();
        // Network or HTTP errors only show a tip and log the error, so the button can be pressed
        // again.
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            print(webRequest.error);
        }
        else
        {
            var serverObject = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);

            // The message is cast to int, so the response must carry a number; for example, 7
            // counts as success and 0 or -1 as failure.
            if ((int)serverObject.message > 0)
            {
                // Login is opened before this panel is cleared, and the success tip is shown last.
                panelManager.OpenPanel(PanelType.Login);
                OnHidePanel();
                tipsManager.OpenTips("<color=#00FF00><size=40>注册成功</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            }
            else
            {
                tipsManager.OpenTips("<color=#FFFF00><size=40>注册失败</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            }
        }
    }

    public void OnHidePanel()
    {
        panelManager.ClearPanel(PanelType.CreateUser);
    }
}
