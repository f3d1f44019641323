/*
 * Handles phone registration with the game server in two steps. SendCodeBtn checks the phone
 * number, posts it to /RegisterAccount and keeps the returned code in the code field, also writing
 * it into codeInput. RegisterBtn requires every field plus that stored code, checks that the two
 * passwords match, and posts password, phone, the typed code and the stored code to /CheckCode.
 * Each outcome is reported with a tip, and only a true reply from CheckCode closes the panel.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Hotfix;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RegisterPanel : MonoBehaviour
{
    public InputField passwordInput;
    public InputField checkpasswordInput;
    public InputField phoneInput;
    public InputField codeInput;
    public string code;

    void Awake()
    {
        InitPanel();
    }

    public void InitPanel()
    {
        passwordInput = GameUtil.GetChildComponent<InputField>(gameObject, "PasswordInput");
        checkpasswordInput = GameUtil.GetChildComponent<InputField>(gameObject, "CheckPasswordInput");
        phoneInput = GameUtil.GetChildComponent<InputField>(gameObject, "PhoneInput");
        codeInput = GameUtil.GetChildComponent<InputField>(gameObject, "CodeInput");

        GameUtil.GetChildComponent<Button>(gameObject, "SendCodeBtn").onClick.AddListener(OnSendCodeBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "RegisterBtn").onClick.AddListener(OnRegisterBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "BackBtn").onClick.AddListener(OnHidePanel);
    }

    public void OnSendCodeBtn()
    {
        StartCoroutine(RegisterAccount());
    }

    public void OnRegisterBtn()
    {
        StartCoroutine(CheckCode());
    }

    public IEnumerator RegisterAccount()
    {
        // The pattern accepts exactly 11 digits that start with 1 followed by a digit from 3 to 9.
        // For example, 13000000000 passes, while 12000000000 or any 10-digit string fails.
        Regex reg = new Regex("^1[3456789]\\d{9}$");
        if (reg.IsMatch(phoneInput.text))
        {
            //表单上传更好的方式    避免传送中文
            WWWForm form = new WWWForm();
            form.AddField("phone", phoneInput.text);

            //传入默认http请求协议必须为小写
            string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/RegisterAccount");

            using UnityWebRequest webRequest = UnityWebRequest.Post(url, form);

            // The yield suspends the coroutine until the request finishes. The using declaration
            // disposes the request when the enclosing block is left.
            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
                Debug.Log(webRequest.error);
            }
            else
            {
                SocketModel socketModel = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);

                // An empty or null message means the server refused the number. Otherwise message
                // carries the verification code.
                if (string.IsNullOrEmpty((string)socketModel.message))
                {
                    Model.IO.tipsManager.OpenTips("<color=#FFFF00><size=40>手机号错误或已被注册</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
                }
                else
                {
                    // Storing the code lets CheckCode send it back as checkCode. A later
                    // successful send overwrites it.
                    code = (string)socketModel.message;
                    codeInput.text = code;
                    Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>验证码已经发送</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
                }
            }
        }
        else
        {
            Model.IO.tipsManager.OpenTips("<color=#FFFF00><size=40>请输入正确的手机号</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
        }
    }

    public IEnumerator CheckCode()
    {
        // code stays empty until a send succeeds, so pressing register before a code has arrived
        // only shows the input-error tip.
        if (!string.IsNullOrEmpty(passwordInput.text) && !string.IsNullOrEmpty(checkpasswordInput.text) && !string.IsNullOrEmpty(phoneInput.text) && !string.IsNullOrEmpty(codeInput.text) && !string.IsNullOrEmpty(code))
        {
            // The == comparison on strings is ordinal and case-sensitive.
            if (passwordInput.text == checkpasswordInput.text)
            {
                //表单上传更好的方式    避免传送中文
                WWWForm form = new WWWForm();
                form.AddField("password", passwordInput.text);
                form.AddField("phone", phoneInput.text);
                form.AddField("code", codeInput.text);
                form.AddField("checkCode", code);

                //传入默认http请求协议必须为小写
                string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/CheckCode");

                using UnityWebRequest webRequest = UnityWebRequest.Post(url, form);

                yield return webRequest.SendWebRequest();

                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
                    Debug.Log(webRequest.error);
                }
                else
                {
                    SocketModel socketModel = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);

                    // message is cast to bool here, unlike the string cast in RegisterAccount, so
                    // this endpoint must reply with a boolean. Any other type makes the unboxing
                    // cast throw InvalidCastException.
                    if ((bool)socketModel.message)
                    {
                        Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>注册成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
                        // On success the panel is cleared. On failure the panel and its inputs
                        // stay as they are for another try.
                        Hotfix.IO.panelManager.ClearPanel(PanelType.Register);
                    }
                    else
                    {
                        Model.IO.tipsManager.OpenTips("<color=#FFFF00><size=40>注册失败</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
                    }
                }
            }
            else
            {
                Model.IO.tipsManager.OpenTips("<color=#FFFF00><size=40>密码不一致</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
            }
        }
        else
        {
            Model.IO.tipsManager.OpenTips("<color=#FFFF00><size=40>输入错误</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2f);
        }
    }

    public void OnHidePanel()
    {
        Hotfix.IO.panelManager.ClearPanel(PanelType.Register);
    }
}
