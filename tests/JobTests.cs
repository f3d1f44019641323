// One test a job, through the game's own classes as the program joins them.
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Hotfix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : Play
{
    [Fact]
    public void StartShowsLoadThenLoginWithTheSavedAccount()
    {
        // Writing the save file before launch gives the login panel something to prefill. Because
        // the password is in the file, the remember toggle comes up checked.
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Application.persistentDataPath).FullName, "userData.json"),
            "{\"account\":\"13800000000\",\"password\":\"123456\"}");
        Launch();
        // One frame runs here so that the load panel is built and can be seen before it is
        // replaced.
        EngineHost.RunFrame(0.05f);
        Assert.Contains("LoadPanel", Screen);
        See("LoginPanel");
        Assert.True(Until(() => !Screen.Contains("LoadPanel")));
        Assert.Contains("AccountInput [13800000000]", Screen);
        Assert.Contains("PasswordInput [123456]", Screen);
        Assert.Contains("PasswordToggle [x]", Screen);
    }

    [Fact]
    public void VersionMismatchTipsThenQuitsAfterTwoSeconds()
    {
        server.version = "2.0.0";
        Launch();
        See("请使用新版本登录");
        // At 1.5 s the quit has not fired yet. Another 0.6 s takes the total past two seconds, and
        // then it has.
        Run(1.5f);
        Assert.False(Application.quitRequested);
        Run(0.6f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LiveSessionGoesStraightToMain()
    {
        // Logging in over HTTP first leaves a live session on the server. The launcher then skips
        // the login panel and goes straight to the main panel.
        Server("/LoginAccount?account=13800000000&password=123456");
        Launch();
        See("MainPanel");
        Assert.DoesNotContain("LoginPanel", Screen);
        Assert.Contains("对手", TextOf("MainPanel/Tips/Info1"));
    }

    [Fact]
    public void RegisterAnAccount()
    {
        Launch();
        See("LoginPanel");
        Click("LoginPanel/RegisterBtn");
        Type("RegisterPanel/PhoneInput", "13912345678");
        Click("RegisterPanel/SendCodeBtn");
        See("验证码已经发送");
        // Sending a code fills the code field with six digits, so the test never has to type it.
        Assert.Matches("^\\d{6}$", Find("RegisterPanel/CodeInput").GetComponent<InputField>().text);
        Type("RegisterPanel/PasswordInput", "pw");
        Type("RegisterPanel/CheckPasswordInput", "pw");
        Click("RegisterPanel/RegisterBtn");
        See("注册成功");
        Assert.DoesNotContain("RegisterPanel", Screen);
        // A login with the new account must not get the failure reply, which shows the account
        // exists on the server.
        Assert.DoesNotContain("\"message\":0}", Server("/LoginAccount?account=13912345678&password=pw"));
    }

    [Fact]
    public void LogInSavesTheAccountAndOpensMain()
    {
        Launch();
        See("LoginPanel");
        LogIn("13800000000", "wrong");
        See("登录失败");
        // The toggle is turned on before the successful login. That is why the password is
        // expected in the saved file below.
        Find("LoginPanel/PasswordToggle").GetComponent<Toggle>().isOn = true;
        LogIn("13800000000", "123456");
        See("登录成功");
        See("MainPanel");
        Assert.DoesNotContain("LoginPanel", Screen);
        var saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "userData.json"));
        Assert.Contains("\"account\":\"13800000000\"", saved);
        Assert.Contains("\"password\":\"123456\"", saved);
    }

    [Fact]
    public void FirstLogInCreatesACharacter()
    {
        // This request creates the account on the server without a character, so the first login
        // leads to the create-user panel.
        Server("/CheckCode?phone=13911111111&password=pw&code=1&checkCode=1");
        Launch();
        See("LoginPanel");
        LogIn("13911111111", "pw");
        See("CreateUserPanel");
        Click("CreateUserPanel/CreateUserBtn");
        // Submitting with empty name and company fields fails first. The second attempt fills them
        // in.
        See("注册失败");
        Type("CreateUserPanel/UserNameInput", "Alice");
        Type("CreateUserPanel/UserCompanyInput", "ACME");
        Click("CreateUserPanel/CreateUserBtn");
        See("注册成功");
        Assert.Contains("LoginPanel", Screen);
        Assert.DoesNotContain("CreateUserPanel", Screen);
        See("MainPanel");
    }

    [Fact]
    public void MainScreenEarnsEverySecondAndFadesTheScene()
    {
        EnterMain();
        Assert.Equal("Alice | 公司名称：ACME | 等级：1 | 经验：0", TextOf("MainPanel/Tips/Info1"));
        Assert.Equal("资产：10000 | 每秒收益：0 | 所需经验：5000", TextOf("MainPanel/Tips/Info2"));
        DrawTen();
        PlaceFirstItemOn("Node1Btn");
        // Per-second gain is 30 * (rarity + 1) / 3 in integer arithmetic. A rarity of 2 gives 30
        // and a rarity of 1 gives 20.
        int money = UserData.userData.money, gain = 30 * (UserData.itemDic[UserData.userData.node1Id].rarity + 1) / 3;
        // A frame of one whole second must add exactly one gain to the money, update the Info2
        // text and show a floating "+gain" label.
        EngineHost.RunFrame(1);
        Assert.Equal(money + gain, UserData.userData.money);
        Assert.Contains("每秒收益：" + gain, TextOf("MainPanel/Tips/Info2"));
        Assert.Contains("\"+" + gain + "\"", Screen);
        // About 6.5 s more is enough for the scene change to reach Scene2 at full alpha.
        Run(6.5f);
        Assert.Contains("Scene (Scene2, alpha 1.00)", Screen);
    }

    [Fact]
    public void PutAnItemOnANodeAndTakeItOff()
    {
        EnterMain();
        DrawTen();
        var entry = UserData.useritemDic.Values.First();
        var item = UserData.itemDic[entry.itemId];
        PlaceFirstItemOn("Node2Btn");
        See("放置" + item.name + "成功");
        Assert.Contains(item.name, TextOf("MainPanel/Node2Btn/Text"));
        Assert.Equal(item.id, UserData.userData.node2Id);
        // Placing an item takes one unit out of the backpack. The test polls until the total of
        // that item drops by one.
        Assert.True(Until(() => UserData.useritemDic.Values.Where(i => i.itemId == item.id).Sum(i => i.amount) == entry.amount - 1));

        // Holding the node for over a second takes the item off. The node then reads unplaced, its
        // id returns to 0, and the server's count is restored.
        EngineHost.PointerDown(Find("MainPanel/Node2Btn"));
        Run(1.1f);
        EngineHost.PointerUp(Find("MainPanel/Node2Btn"));
        See("卸下" + item.name + "成功");
        Assert.Equal("未放置 | ------------", TextOf("MainPanel/Node2Btn/Text"));
        Assert.Equal(0, UserData.userData.node2Id);
        Assert.True(Until(() => Owned(item.id) == entry.amount));
    }

    [Fact]
    public void BackpackListsOwnedItems()
    {
        EnterMain();
        DrawTen();
        Click("MainPanel/BackpackBtn");
        // The backpack content has one child for each owned entry.
        Assert.Equal(UserData.useritemDic.Count, EngineHost.Children(Find(Backpack.TrimEnd('/')).transform).Count());
        var entry = UserData.useritemDic.Values.First();
        var item = UserData.itemDic[entry.itemId];
        var button = Find(Backpack + "BackpackBtn").GetComponent<BackpackBtn>();
        Assert.Equal((item.type == 1 ? "科技产品" : "饮食产品") + " | " + item.name, EngineHost.Show(button.infoText.text));
        Assert.Equal("数量 | " + entry.amount, EngineHost.Show(button.amountText.text));
        Assert.Equal("稀有度 | " + item.rarity, EngineHost.Show(button.rarityText.text));
        // The rarity indexes this colour list, so rarity 3 must carry the fourth colour code in
        // the rich text.
        Assert.Contains(new[] { "", "", "#00FF00", "#32C8FA", "#FFFF00", "#FA3232" }[item.rarity], button.rarityText.text);
        Click("BackpackPanel/BackBtn");
        Assert.DoesNotContain("BackpackPanel", Screen);
    }

    [Fact]
    public void LotteryDrawsPaysAndLevelsUp()
    {
        EnterMain();
        Click("MainPanel/LotteryBtn");
        Assert.Equal("卡池：1 | 资产：10000", TextOf("LotteryPanel/Info1"));
        // Pool 1 shows 4 entries. After the level-up it shows 6.
        Assert.Equal(4, EngineHost.Children(Find("LotteryPanel/Scroll View/Viewport/Content").transform).Count());
        Click("LotteryPanel/Lottery1Btn");
        // One draw of ten costs 5000, which halves the starting 10000.
        Assert.Equal(5000, UserData.userData.money);
        See("PrizePanel");
        var prizes = EngineHost.Children(Find("PrizePanel/Scroll View/Viewport/Content").transform).Select(c => c.Item2.GetComponent<PrizeBtn>()).ToList();
        // Each prize shows " * n". Stripping that prefix and summing the counts gives the ten
        // items drawn.
        Assert.Equal(10, prizes.Sum(p => int.Parse(p.amountText.text.Replace(" * ", ""))));
        // The draw earns enough experience to level up. That moves the pool to id 2 and the level
        // to 2.
        Assert.True(Until(() => UserData.lotteryPoolData.id == 2 && Screen.Contains("卡池：2")));
        Assert.True(Until(() => EngineHost.Children(Find("LotteryPanel/Scroll View/Viewport/Content").transform).Count() == 6));
        Assert.Contains("等级：2", TextOf("MainPanel/Tips/Info1"));
        Assert.Equal("未放置 | ------------", TextOf("MainPanel/Node4Btn/Text"));
    }

    [Fact]
    public void ComposeTwoItemsIntoTheProduct()
    {
        EnterMain();
        DrawTen();
        Click("MainPanel/ComposeBtn");
        var content = "ComposePanel/Scroll View/Viewport/Content/";
        Assert.Equal("科技产品 | 手机", TextOf(content + "ComposeBtn/Info"));
        // The fourth recipe is listed with its name masked and a failure text in place of its
        // amount.
        Assert.Equal("科技产品 | ??????", TextOf(content + "ComposeBtn#4/Info"));
        Assert.Equal("解析失败", TextOf(content + "ComposeBtn#4/Amount"));
        Click(content + "ComposeBtn");
        Assert.Equal("可合成 | 消耗200", TextOf("ComposePanel/Info2"));
        Click(content + "ComposeBtn#4");
        // A recipe that cannot be made refuses to compose. Reselecting the first recipe, which the
        // draw made possible for 200, succeeds.
        Click("ComposePanel/ComposeBtn");
        See("无法合成");
        Click(content + "ComposeBtn");
        Click("ComposePanel/ComposeBtn");
        See("------手机------");
        // Item 3 is the composed product. Its shown holding must catch up with the total in the
        // user's items.
        Assert.True(Until(() => TextOf(content + "ComposeBtn/Amount") == "持有 | " + UserData.useritemDic.Values.Where(i => i.itemId == 3).Sum(i => i.amount)));
    }

    [Fact]
    public void RankingListsUsersByMoney()
    {
        EnterMain();
        Click("MainPanel/RankingBtn");
        var content = "RankingPanel/Scroll View/Viewport/Content/";
        See("RankingBtn#2");
        Assert.Equal("NO.<color=#FA3232>1</color>", Find(content + "RankingBtn/Ranking").GetComponent<Text>().text);
        Assert.Equal("昵称 | 对手", TextOf(content + "RankingBtn/Name"));
        Assert.Equal("NO.<color=#FFFF00>2</color>", Find(content + "RankingBtn#2/Ranking").GetComponent<Text>().text);
        Assert.Equal("资产 | 10000", TextOf(content + "RankingBtn#2/Money"));
    }

    [Fact]
    public void BusinessListsMyOffersAndTheMarkets()
    {
        EnterMain();
        DrawTen();
        Click("MainPanel/BackpackBtn");
        var entry = Find(Backpack + "BackpackBtn").GetComponent<BackpackBtn>();
        // Starting the backpack entry's coroutine puts that item on the market. The test polls the
        // server until its offer list is no longer empty.
        entry.StartCoroutine(entry.AddBusinessItemData());
        Assert.True(Until(() => !Server("/GetBusinessItemData").Contains("\"message\":\"\"")));
        Click("BackpackPanel/BackBtn");
        Click("MainPanel/BusinessBtn");
        Assert.Equal("资产 | " + UserData.userData.money, TextOf("BusinessPanel/Money"));
        Click("BusinessPanel/MarketBusinessBtn");
        See("BusinessItemBtn");
        var content = "BusinessPanel/Scroll View/Viewport/Content/";
        Assert.Equal("科技产品 | 电脑", TextOf(content + "BusinessItemBtn/Info"));
        Assert.Equal("数量 | 3", TextOf(content + "BusinessItemBtn/Amount"));
        Assert.Equal("价格 | 800", TextOf(content + "BusinessItemBtn/Price"));
        Click("BusinessPanel/UserBtn");
        See("UserBusinessItemBtn");
        Assert.Single(EngineHost.Children(Find(content.TrimEnd('/')).transform));
        Assert.Contains(UserData.itemDic[entry.data.itemId].name, TextOf(content + "UserBusinessItemBtn/Info"));
        Assert.Equal("数量 | " + entry.data.amount, TextOf(content + "UserBusinessItemBtn/Amount"));
        Assert.Equal("价格 | 100", TextOf(content + "UserBusinessItemBtn/Price"));
    }

    [Fact]
    public void OfflineEarningsAndTheirDouble()
    {
        EnterMain();
        DrawTen();
        PlaceFirstItemOn("Node1Btn");
        int gain = 30 * (UserData.itemDic[UserData.userData.node1Id].rarity + 1) / 3;
        // Losing focus and regaining it with the server clock 100 s ahead triggers the offline
        // panel.
        EngineHost.SendFocus(false);
        server.clockOffset = System.TimeSpan.FromSeconds(100);
        EngineHost.SendFocus(true);
        See("OfflineInfoPanel");
        int shown = int.Parse(TextOf("OfflineInfoPanel/Info").Replace("金币 | ", ""));
        // The shown amount is a whole number of gains. The 100 to 105 range leaves slack for
        // frames and real time.
        Assert.Equal(0, shown % gain);
        Assert.InRange(shown / gain, 100, 105);
        Click("OfflineInfoPanel/ConfirmBtn");
        Assert.DoesNotContain("OfflineInfoPanel", Screen);

        // The clock advances another 100 s. After the double button, both client and server money
        // must rise by 100 to 110 seconds of gain.
        server.clockOffset = System.TimeSpan.FromSeconds(200);
        EngineHost.SendFocus(true);
        See("OfflineInfoPanel");
        int money = UserData.userData.money;
        Click("OfflineInfoPanel/GetDoubleBtn");
        // The offline panel counts as gone once the panel manager no longer holds its info.
        Assert.True(Until(() => Hotfix.IO.panelManager.GetPanelInfo(PanelType.OfflineInfo) == null));
        Assert.InRange(UserData.userData.money - money, gain * 100, gain * 110);
        Assert.InRange(ServerMoney() - money, gain * 100, gain * 110);
    }

    [Fact]
    public void AdBonusAddsHalfAnHourOfGain()
    {
        EnterMain();
        DrawTen();
        PlaceFirstItemOn("Node1Btn");
        int gain = 30 * (UserData.itemDic[UserData.userData.node1Id].rarity + 1) / 3;
        int money = UserData.userData.money;
        Click("MainPanel/ADBtn");
        // The ad adds 60 * 30 seconds of gain at once. A gain of 20 adds 36000.
        Assert.Equal(money + gain * 60 * 30, UserData.userData.money);
        Assert.True(Until(() => ServerMoney() >= money + gain * 60 * 30));
    }

    [Fact]
    public void SessionGoneReturnsToLogin()
    {
        EnterMain();
        DrawTen();
        // Logging out on the server ends the session. The next focus change finds it gone and
        // returns to login.
        Server("/LoginUserOut");
        EngineHost.SendFocus(false);
        See("LoginPanel");
        Assert.DoesNotContain("MainPanel", Screen);
        LogIn("13800000000", "123456");
        See("MainPanel");
        // After logging back in as the other account, no items from the drawn account remain.
        Assert.Empty(UserData.useritemDic);
    }

    [Fact]
    public void ServerUnreachableShowsATip()
    {
        EnterMain();
        // With the server gone, the request that follows focus loss fails and shows the
        // unreachable tip.
        server.Dispose();
        EngineHost.SendFocus(false);
        See("服务器走丢了");
    }

    [Fact]
    public void MarketAndBankOpenAndClose()
    {
        EnterMain();
        foreach (var name in new[] { "Market", "Bank" })
        {
            Click("MainPanel/" + name + "Btn");
            Assert.Contains(name + "Panel", Screen);
            Click(name + "Panel/BackBtn");
            Assert.DoesNotContain(name + "Panel", Screen);
        }
    }

    [Fact]
    public void TextLogShowsThenClears()
    {
        Launch();
        EngineHost.RunFrame(0.05f);
        Hotfix.IO.logManager.OpenLog(Hotfix.LogType.Text, "你好");
        Assert.Contains("TextPanel\n  Text \"你好\"", Screen);
        // The text log stays up for just under two seconds and is gone after 2.1 s.
        Run(1.9f);
        Assert.Contains("你好", Screen);
        Run(0.2f);
        Assert.DoesNotContain("TextPanel", Screen);
    }

    [Fact]
    public void LogOutQuitsOnlyWhenLoggedIn()
    {
        Launch();
        See("LoginPanel");
        // Logging out without a session only shows a tip. After an HTTP login, the same call
        // requests a quit.
        Hotfix.IO.manager.StartCoroutine(Util.LoginUserOut());
        See("未登录");
        Run(2.1f);
        Assert.DoesNotContain("未登录", Screen);
        Assert.False(Application.quitRequested);
        Server("/LoginAccount?account=13800000000&password=123456");
        Hotfix.IO.manager.StartCoroutine(Util.LoginUserOut());
        Assert.True(Until(() => Application.quitRequested));
    }

    [Fact]
    public void ItemLookupAddsOrReplacesTheItem()
    {
        Launch();
        See("LoginPanel");
        // A placeholder for id 3 is seeded first. The lookup must replace it rather than add a
        // duplicate, so the count is 2.
        UserData.AddItem(new ItemDTO { id = 3, name = "旧" });
        Hotfix.IO.manager.StartCoroutine(Util.GetItemData(3));
        Hotfix.IO.manager.StartCoroutine(Util.GetItemData(9));
        Assert.True(Until(() => UserData.itemDic.Count == 2 && UserData.itemDic[3].name == "手机"));
        Assert.Equal("量子计算机", UserData.itemDic[9].name);
    }

    [Fact]
    public void CameraFollowsTheTargetInsideTheMap()
    {
        var map = new GameObject("Map") { tag = "Map" };
        // A 40 by 20 collider puts the map's edges at ±20 and ±10.
        map.AddComponent<BoxCollider2D>().size = new Vector2(40, 20);
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var target = new GameObject("Target");
        target.transform.localPosition = new Vector3(3, 2, 0);
        camera.AddComponent<SmoothFoolow2D>().SetTarget(target.transform);
        EngineHost.RunFrame(0.5f);
        // A single 0.5 s frame moves the camera halfway to the target at (3, 2).
        Assert.Equal(1.5f, camera.transform.localPosition.x, 3);
        Assert.Equal(1f, camera.transform.localPosition.y, 3);
        target.transform.localPosition = new Vector3(100, -100, 0);
        Run(10);
        // A target far outside the map leaves the camera clamped against the bottom-right edges.
        Assert.Equal(20 - 5 * 1920 / 1080f, camera.transform.localPosition.x, 3);
        Assert.Equal(-10 + 5f, camera.transform.localPosition.y, 3);
    }

    [Fact]
    public void SocketSendArrivesLengthPrefixed()
    {
        // Port 0 makes the system choose a free port. The client connects to whatever port was
        // chosen.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var net = new ClientNet("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        using var peer = listener.AcceptTcpClient();
        peer.ReceiveTimeout = 5000;
        SendTool.Instance.Send(net, 1, 2, 3, new LotteryPoolDTO { id = 4, level = 5 });
        var bytes = new byte[4 + 9 + 18];
        int read = 0;
        while (read < bytes.Length) read += peer.GetStream().Read(bytes, read, bytes.Length - read);
        listener.Stop();
        // The prefix 27 is the 9 header bytes plus the 18 JSON bytes. The first value takes one
        // byte, and the next two take four little-endian bytes each.
        Assert.Equal(new byte[] { 27, 0, 0, 0, 1, 2, 0, 0, 0, 3, 0, 0, 0 }.Concat(System.Text.Encoding.UTF8.GetBytes("{\"id\":4,\"level\":5}")), bytes);
    }

    /// <summary>Drags the first backpack entry's icon onto a node of the Main panel.</summary>
    protected static void PlaceFirstItemOn(string node)
    {
        // The drop point is the node's screen position. See waits for the placement tip.
        Click("MainPanel/BackpackBtn");
        EngineHost.Drag(Find(Backpack + "BackpackBtn/Icon"), EngineHost.ScreenPoint(Find("MainPanel/" + node)));
        See("\"放置");
    }

}
