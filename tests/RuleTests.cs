// The rules, branches and error paths that the jobs rest on.
using System.IO;
using System.Linq;
using Hotfix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These tests check the refusals and failures behind the job tests: bad input, missing money or
/// materials, an unreachable server, and panel bookkeeping.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void RegisterFormChecksEachField()
    {
        Launch();
        See("LoginPanel");
        Click("LoginPanel/RegisterBtn");
        // The first number fails the format check. The second is already registered, so no code is
        // filled in.
        Type("RegisterPanel/PhoneInput", "12345678901");
        Click("RegisterPanel/SendCodeBtn");
        See("请输入正确的手机号");
        Type("RegisterPanel/PhoneInput", "13800000000");
        Click("RegisterPanel/SendCodeBtn");
        See("手机号错误或已被注册");
        Assert.Equal("", Find("RegisterPanel/CodeInput").GetComponent<InputField>().text);
        // Registering without a code fails, even though the passwords match.
        Type("RegisterPanel/PasswordInput", "a");
        Type("RegisterPanel/CheckPasswordInput", "a");
        Click("RegisterPanel/RegisterBtn");
        See("输入错误");
        Type("RegisterPanel/PhoneInput", "13912345678");
        Click("RegisterPanel/SendCodeBtn");
        See("验证码已经发送");
        // With a code now present, differing passwords are the only fault left, and the panel
        // stays open.
        Type("RegisterPanel/CheckPasswordInput", "b");
        Click("RegisterPanel/RegisterBtn");
        See("密码不一致");
        Assert.Contains("RegisterPanel", Screen);
        Click("RegisterPanel/BackBtn");
        Assert.DoesNotContain("RegisterPanel", Screen);
    }

    [Fact]
    public void PasswordIsSavedOnlyWithTheToggleOn()
    {
        Launch();
        See("LoginPanel");
        LogIn("13800000000", "123456");
        See("MainPanel");
        // The toggle was off, so the password is saved empty.
        Assert.Contains("\"password\":\"\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "userData.json")));
        // Resetting the engine and launching again reads the saved file back. The account is
        // prefilled, but the password and toggle are not.
        EngineHost.Reset();
        Launch();
        See("LoginPanel");
        Assert.Contains("AccountInput [13800000000]", Screen);
        Assert.Contains("PasswordInput []", Screen);
        Assert.Contains("PasswordToggle [ ]", Screen);
    }

    [Fact]
    public void LotteryNeedsTheMoneyForTheDraws()
    {
        EnterMain();
        Click("MainPanel/LotteryBtn");
        // The second draw costs 500 * 100 = 50000, more than the starting 10000. It is refused,
        // and money and items are unchanged.
        Assert.Equal("消耗500*100", TextOf("LotteryPanel/Lottery2Btn/Text"));
        Click("LotteryPanel/Lottery2Btn");
        See("------资金不够------");
        Assert.Equal(10000, UserData.userData.money);
        Assert.DoesNotContain("PrizePanel", Screen);
        Assert.Empty(UserData.useritemDic);

        // With the server gone, a draw fails. The button comes back and no money is taken.
        server.Dispose();
        Click("LotteryPanel/Lottery1Btn");
        See("服务器走丢了");
        Assert.True(Until(() => Find("LotteryPanel/Lottery1Btn").GetComponent<Button>().interactable));
        Assert.Equal(10000, UserData.userData.money);
    }

    [Fact]
    public void ComposeHidesAboveLevelAndNeedsMaterials()
    {
        EnterMain();
        Click("MainPanel/ComposeBtn");
        var content = "ComposePanel/Scroll View/Viewport/Content/";
        // Composing with no recipe selected fails. The first recipe then shows missing materials.
        Click("ComposePanel/ComposeBtn");
        See("无法合成");
        Assert.Equal("持有 | 0", TextOf(content + "ComposeBtn/Amount"));
        Click(content + "ComposeBtn");
        Assert.Equal("合成 | 手机", TextOf("ComposePanel/Info1"));
        Assert.Equal("材料不足 | ------", TextOf("ComposePanel/Info2"));
        Assert.Equal("数量不足", TextOf("ComposePanel/Item1Btn/Amount"));
        // The third recipe is above the user's level, so its name, info and materials are masked.
        Click(content + "ComposeBtn#3");
        Assert.Equal("合成 | ??????", TextOf("ComposePanel/Info1"));
        Assert.Equal("??????", TextOf("ComposePanel/Info2"));
        Assert.Equal("饮食产品 | ??????", TextOf("ComposePanel/Item2Btn/Info"));
    }

    [Fact]
    public void ComposeCanFailAndUsesTheMaterials()
    {
        EnterMain();
        DrawTen();
        // The server's seeded random makes this compose fail. It still uses one each of items 1
        // and 2, leaves item 4 alone and charges 200.
        int chips = Owned(1), bread = Owned(2), coffee = Owned(4), money = UserData.userData.money;
        Click("MainPanel/ComposeBtn");
        Click("ComposePanel/Scroll View/Viewport/Content/ComposeBtn#2");
        Click("ComposePanel/ComposeBtn");
        See("------合成失败------");
        Assert.Equal(chips - 1, Owned(1));
        Assert.Equal(bread - 1, Owned(2));
        Assert.Equal(coffee, Owned(4));
        Assert.Equal(money - 200, ServerMoney());
    }

    [Fact]
    public void DropFarFromTheNodesOrOnALockedNodePlacesNothing()
    {
        EnterMain();
        DrawTen();
        int owned = UserData.useritemDic.Values.Sum(i => i.amount);
        Click("MainPanel/BackpackBtn");
        // A drop away from every node closes the backpack, removes the dragged icon and places
        // nothing.
        EngineHost.Drag(Find(Backpack + "BackpackBtn/Icon"), EngineHost.ScreenPoint(Find("MainPanel/RankingBtn")));
        Run(0.5f);
        Assert.DoesNotContain("BackpackPanel", Screen);
        Assert.DoesNotContain("Icon", Screen);
        Assert.DoesNotContain("Tips#2", Screen);
        Assert.Equal("未放置 | ------------", TextOf("MainPanel/Node1Btn/Text"));

        Click("MainPanel/BackpackBtn");
        // Node 5 is locked: its id stays -1 and the backpack total does not change.
        EngineHost.Drag(Find(Backpack + "BackpackBtn/Icon"), EngineHost.ScreenPoint(Find("MainPanel/Node5Btn")));
        See("解析失败无法启动");
        Run(0.5f);
        Assert.Equal(-1, UserData.userData.node5Id);
        Assert.Equal("解析失败 | ------------", TextOf("MainPanel/Node5Btn/Text"));
        Assert.Equal(owned, UserData.useritemDic.Values.Sum(i => i.amount));

        // A placement that cannot reach the server shows the tip and then lifts the main panel's
        // mask again.
        server.Dispose();
        Click("MainPanel/BackpackBtn");
        EngineHost.Drag(Find(Backpack + "BackpackBtn/Icon"), EngineHost.ScreenPoint(Find("MainPanel/Node1Btn")));
        See("服务器走丢了");
        Assert.True(Until(() => !Find("MainPanel").GetComponent<MainPanel>().mask.activeSelf));
    }

    [Fact]
    public void PanelManagerReusesHidesAndClearsPanels()
    {
        Launch();
        See("LoginPanel");
        var panels = Hotfix.IO.panelManager;
        // Opening again returns the same container, and closing only hides it. After ClearPanel,
        // the object is destroyed and the next open builds a new one.
        var market = panels.OpenPanel(PanelType.Market).container;
        Assert.Same(market, panels.OpenPanel(PanelType.Market).container);
        panels.ClosePanel(PanelType.Market);
        Assert.DoesNotContain("MarketPanel", Screen);
        Assert.Equal(InfoState.Close, panels.GetPanelInfo(PanelType.Market).state);
        Assert.Same(market, panels.OpenPanel(PanelType.Market).container);
        Assert.Contains("MarketPanel", Screen);
        panels.ClearPanel(PanelType.Market);
        Assert.Null(panels.GetPanelInfo(PanelType.Market));
        Assert.True(market == null);
        Assert.NotSame(market, panels.OpenPanel(PanelType.Market).container);
        // Clearing all panels leaves nothing on screen.
        panels.ClearAllPanels();
        Assert.Equal("", Screen);
    }
}
