extern alias stand_in;

// Plays the game as the host does: the game server stand-in on 127.0.0.1:8888 with GAME_IP
// pointing there, Model.Launcher as the start, frames and input through the engine stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Hotfix;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly stand_in::GameServer server = new stand_in::GameServer(Util.gamePort);
    static readonly HttpClient http = new HttpClient { DefaultRequestHeaders = { ConnectionClose = true } };

    static Play() => Environment.SetEnvironmentVariable("GAME_IP", "127.0.0.1");

    protected Play()
    {
        EngineHost.Reset();
        UserData.account = UserData.password = null;
        UserData.userData = null;
        UserData.itemDic.Clear();
        UserData.useritemDic.Clear();
        UserData.composeDic.Clear();
        UserData.lotteryItemList.Clear();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        server.random = new Random(7);
        server.Start();
    }

    public void Dispose()
    {
        server.Dispose();
        EngineHost.Reset();
    }

    protected static void Launch() => new GameObject("Launcher").AddComponent<Model.Launcher>();

    /// <summary>Runs frames of 0.05 s of game time until the condition holds (10 s real time at most).</summary>
    protected static bool Until(Func<bool> condition)
    {
        var end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            EngineHost.RunFrame(0.05f);
            Thread.Sleep(1);
        }
        return true;
    }

    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f) EngineHost.RunFrame(0.05f);
    }

    /// <summary>What the screen shows, as the host's show command prints it.</summary>
    protected static string Screen => EngineHost.Dump(Model.IO.gui.transform);

    protected static void See(string text) => Assert.True(Until(() => Screen.Contains(text)), "not shown: " + text + "\n" + Screen);

    protected static GameObject Find(string path)
    {
        Transform t = Model.IO.gui.transform;
        foreach (var name in path.Split('/')) t = EngineHost.Children(t).FirstOrDefault(c => c.Item1 == name).Item2;
        return t.gameObject;
    }

    protected static string TextOf(string path) => EngineHost.Show(Find(path).GetComponent<Text>().text);
    protected static void Click(string path) => EngineHost.Click(Find(path));
    protected static void Type(string path, string text) => Find(path).GetComponent<InputField>().text = text;

    /// <summary>A request to the server as the session's client, for what a test sets up outside the job.</summary>
    protected static string Server(string pathAndQuery) => http.GetStringAsync("http://127.0.0.1:" + Util.gamePort + pathAndQuery).Result;

    /// <summary>How many of an item the session's user owns, as the server says.</summary>
    protected static int Owned(int itemId)
    {
        var message = (string)JsonMapper.ToObject<SocketModel>(Server("/GetUserItemData")).message;
        return string.IsNullOrEmpty(message) ? 0 : JsonMapper.ToObject<UserItemDTO[]>(message).Where(i => i.itemId == itemId).Sum(i => i.amount);
    }

    protected static int ServerMoney() => JsonMapper.ToObject<UserDTO>((string)JsonMapper.ToObject<SocketModel>(Server("/GetUserData")).message).money;

    protected static void LogIn(string account, string password)
    {
        Type("LoginPanel/AccountInput", account);
        Type("LoginPanel/PasswordInput", password);
        Click("LoginPanel/LoginBtn");
    }

    /// <summary>Starts the game, registers a phone, logs in and creates a character: the Main panel.</summary>
    protected void EnterMain(string phone = "13912345678")
    {
        Launch();
        See("LoginPanel");
        Click("LoginPanel/RegisterBtn");
        Type("RegisterPanel/PhoneInput", phone);
        Click("RegisterPanel/SendCodeBtn");
        Assert.True(Until(() => Find("RegisterPanel/CodeInput").GetComponent<InputField>().text.Length == 6));
        Type("RegisterPanel/PasswordInput", "pw");
        Type("RegisterPanel/CheckPasswordInput", "pw");
        Click("RegisterPanel/RegisterBtn");
        Assert.True(Until(() => !Screen.Contains("RegisterPanel")));
        LogIn(phone, "pw");
        See("CreateUserPanel");
        Type("CreateUserPanel/UserNameInput", "Alice");
        Type("CreateUserPanel/UserCompanyInput", "ACME");
        Click("CreateUserPanel/CreateUserBtn");
        See("MainPanel");
    }

    /// <summary>Draws ten items in the lottery panel and closes the prize and lottery panels.</summary>
    protected static void DrawTen()
    {
        Click("MainPanel/LotteryBtn");
        Click("LotteryPanel/Lottery1Btn");
        See("PrizePanel");
        Assert.True(Until(() => Find("LotteryPanel/Lottery1Btn").GetComponent<Button>().interactable && UserData.useritemDic.Count > 0));
        Click("PrizePanel/ConfirmBtn");
        Click("LotteryPanel/BackBtn");
    }

    protected static string Backpack => "BackpackPanel/Scroll View/Viewport/Content/";
}
