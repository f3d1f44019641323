/*
 * Drives the main screen, which has five slots whose item ids live in UserData.userData: 0 is
 * empty, -1 is refused for placement and removal, and a positive id is a key into
 * UserData.itemDic. Awake binds the UI and draws the slots. It then starts a coroutine that adds
 * each occupied slot's income to the local money every second, and asks the server for offline
 * earnings, which on success starts a heartbeat. Dropping a backpack item on a slot (SetNode) or
 * long-pressing a slot (RemoveNode) sends an HTTP request. A successful reply replaces
 * UserData.userData, and the panel is redrawn through InitUser and InitAnimator. The background
 * cross-fades between two sprites depending on whether any slot is occupied.
 */
using DG.Tweening;
using Hotfix;
using LitJson;
using Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Expects child objects named Scene, Tips/Info1, Tips/Info2, Node1Btn to Node5Btn, Mask and seven
/// menu buttons, because InitPanel finds every reference by these names.
/// </summary>
public class MainPanel : MonoBehaviour
{
    /// <summary>
    /// Tells which scene sprite is shown: 0 for scenes[0] (no occupied slot) and 1 for scenes[1].
    /// InitAnimator sets it only when a fade-out finishes, and it skips a fade when the right scene
    /// is already in place.
    /// </summary>
    public int index;
    /// <summary>
    /// Filled with two sprites in InitPanel; InitAnimator indexes it with 0 and 1, so both entries
    /// must exist.
    /// </summary>
    public Sprite[] scenes;
    /// <summary>
    /// Fade-out tween of the scene image; its completion callback swaps the sprite and creates
    /// tweener2, the fade-in.
    /// </summary>
    public Tweener tweener1;
    public Tweener tweener2;
    public Image sceneImage;
    public Text info1Text;
    public Text info2Text;
    /// <summary>
    /// The text and button pairs 1 to 5 map to the zero-based slot indexes 0 to 4 used by SetNode,
    /// RemoveNode and the server requests.
    /// </summary>
    public Text node1Text;
    public Text node2Text;
    public Text node3Text;
    public Text node4Text;
    public Text node5Text;
    public LongClickButton node1Btn;
    public LongClickButton node2Btn;
    public LongClickButton node3Btn;
    public LongClickButton node4Btn;
    public LongClickButton node5Btn;
    /// <summary>
    /// Overlay shown while a placement request is running; SetNode turns it on and UseUserItem
    /// turns it off on both outcomes.
    /// </summary>
    public GameObject mask;

    void Awake()
    {
        // Everything starts here, including the income loop and the first offline-money request,
        // so UserData.userData and UserData.itemDic must already be loaded when this object wakes.
        InitPanel();
    }

    void OnApplicationFocus(bool focus)
    {
        // Regaining focus asks the server again for offline earnings, which redraws the slots on
        // success and starts a heartbeat; losing focus starts Util.HeartBeat instead, passing this
        // panel.
        if (focus)
        {
            StartCoroutine(GetOfflineMoney());
        }
        else
        {
            StartCoroutine(Util.HeartBeat(this));
        }
    }

    //初始化
    public void InitPanel()
    {
        //加载场景
        scenes = new Sprite[2] {
            Model.IO.assetManager.LoadAssetData<Sprite>("Scene1", ".png", false, true, "ItemIcon"),
            Model.IO.assetManager.LoadAssetData<Sprite>("Scene2", ".png", false, true, "ItemIcon")
        };
        //绑定UI
        sceneImage = GameUtil.GetChildComponent<Image>(gameObject, "Scene");
        // These bindings must finish before InitUser below, which writes to these texts and
        // recolours the button images.
        info1Text = GameUtil.GetChildComponent<Text>(gameObject, "Tips", "Info1");
        info2Text = GameUtil.GetChildComponent<Text>(gameObject, "Tips", "Info2");
        node1Text = GameUtil.GetChildComponent<Text>(gameObject, "Node1Btn", "Text");
        node2Text = GameUtil.GetChildComponent<Text>(gameObject, "Node2Btn", "Text");
        node3Text = GameUtil.GetChildComponent<Text>(gameObject, "Node3Btn", "Text");
        node4Text = GameUtil.GetChildComponent<Text>(gameObject, "Node4Btn", "Text");
        node5Text = GameUtil.GetChildComponent<Text>(gameObject, "Node5Btn", "Text");
        // The image of each LongClickButton is the one recoloured by InitUser and SetNodeStyle and
        // measured by SetNode.
        node1Btn = GameUtil.GetChildComponent<LongClickButton>(gameObject, "Node1Btn");
        node2Btn = GameUtil.GetChildComponent<LongClickButton>(gameObject, "Node2Btn");
        node3Btn = GameUtil.GetChildComponent<LongClickButton>(gameObject, "Node3Btn");
        node4Btn = GameUtil.GetChildComponent<LongClickButton>(gameObject, "Node4Btn");
        node5Btn = GameUtil.GetChildComponent<LongClickButton>(gameObject, "Node5Btn");
        mask = GameUtil.GetChildGameObject(gameObject, "Mask");
        // Listeners are added, not replaced, so InitPanel must run only once per panel; a second
        // run would double every click and start a second income loop.
        GameUtil.GetChildComponent<Button>(gameObject, "ADBtn").onClick.AddListener(OnADBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "LotteryBtn").onClick.AddListener(OnLotteryBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "MarketBtn").onClick.AddListener(OnMarketBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "BankBtn").onClick.AddListener(OnBankBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "BusinessBtn").onClick.AddListener(OnBusinessBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "BackpackBtn").onClick.AddListener(OnBackpackBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "ComposeBtn").onClick.AddListener(OnComposeBtn);
        GameUtil.GetChildComponent<Button>(gameObject, "RankingBtn").onClick.AddListener(OnRankingBtn);
        // Starts hidden; it only appears while a placement request is running.
        mask.SetActive(false);
        //初始化用户
        InitUser();
        //初始化动画
        InitAnimator();
        //结算收益
        ComputeGain();
        // Runs alongside the income loop started by ComputeGain; only its success branch starts
        // the first heartbeat from this panel.
        StartCoroutine(GetOfflineMoney());
        //节点长按监听
        node1Btn.longClick.AddListener(delegate {
            // Button 1 maps to slot index 0, and so on up to button 5 and index 4; this zero-based
            // index is what RemoveNode sends to the server.
            StartCoroutine(RemoveNode(0));
        });
        node2Btn.longClick.AddListener(delegate {
            StartCoroutine(RemoveNode(1));
        });
        node3Btn.longClick.AddListener(delegate {
            StartCoroutine(RemoveNode(2));
        });
        node4Btn.longClick.AddListener(delegate {
            StartCoroutine(RemoveNode(3));
        });
        node5Btn.longClick.AddListener(delegate {
            StartCoroutine(RemoveNode(4));
        });
    }

    //初始化用户
    public void InitUser()
    {
        // Every slot first gets the grey placeholder. The branches below overwrite it for id 0 and
        // for positive ids, so a slot with id -1, or any other negative id, keeps this text.
        node1Text.text = "<color=#505050>解析失败\n------------</color>";
        node2Text.text = "<color=#505050>解析失败\n------------</color>";
        node3Text.text = "<color=#505050>解析失败\n------------</color>";
        node4Text.text = "<color=#505050>解析失败\n------------</color>";
        node5Text.text = "<color=#505050>解析失败\n------------</color>";
        // Grey is RGB 80,80,80 out of 255; the empty-slot branches below set the same colour.
        node1Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        node2Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        node3Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        node4Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        node5Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        // Id 0 marks an empty slot, which gets its own grey label.
        if (UserData.userData.node1Id == 0)
        {
            node1Text.text = "<color=#505050>未放置\n------------</color>";
            node1Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        }
        if (UserData.userData.node2Id == 0)
        {
            node2Text.text = "<color=#505050>未放置\n------------</color>";
            node2Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        }
        if (UserData.userData.node3Id == 0)
        {
            node3Text.text = "<color=#505050>未放置\n------------</color>";
            node3Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        }
        if (UserData.userData.node4Id == 0)
        {
            node4Text.text = "<color=#505050>未放置\n------------</color>";
            node4Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        }
        if (UserData.userData.node5Id == 0)
        {
            node5Text.text = "<color=#505050>未放置\n------------</color>";
            node5Btn.image.color = new Color(80 / 255f, 80 / 255f, 80 / 255f, 1);
        }
        // A positive id is looked up in UserData.itemDic, so it must be a key there. The label has
        // two parts: a coloured header for type 1 or 2, then the name coloured by rarity 1 to 5.
        // Any other type leaves the placeholder text, and the name is appended to it; a rarity
        // outside 1 to 5 appends nothing.
        if (UserData.userData.node1Id > 0)
        {
            ItemDTO item = UserData.itemDic[UserData.userData.node1Id];
            switch (item.type)
            {
                case 1: node1Text.text = "<color=#0096FF>科技产品</color>\n"; break;
                case 2: node1Text.text = "<color=#FF6400>饮食产品</color>\n"; break;
            }
            switch (item.rarity)
            {
                case 1: node1Text.text += item.name; break;
                case 2: node1Text.text += "<color=#00FF00>" + item.name + "</color>"; break;
                case 3: node1Text.text += "<color=#32C8FA>" + item.name + "</color>"; break;
                case 4: node1Text.text += "<color=#FFFF00>" + item.name + "</color>"; break;
                case 5: node1Text.text += "<color=#FA3232>" + item.name + "</color>"; break;
            }
            // Occupied slots get RGB 250,200,50.
            node1Btn.image.color = new Color(250 / 255f, 200 / 255f, 50 / 255f, 1);
        }
        if (UserData.userData.node2Id > 0)
        {
            ItemDTO item = UserData.itemDic[UserData.userData.node2Id];
            switch (item.type)
            {
                case 1: node2Text.text = "<color=#0096FF>科技产品</color>\n"; break;
                case 2: node2Text.text = "<color=#FF6400>饮食产品</color>\n"; break;
            }
            switch (item.rarity)
            {
                case 1: node2Text.text += item.name; break;
                case 2: node2Text.text += "<color=#00FF00>" + item.name + "</color>"; break;
                case 3: node2Text.text += "<color=#32C8FA>" + item.name + "</color>"; break;
                case 4: node2Text.text += "<color=#FFFF00>" + item.name + "</color>"; break;
                case 5: node2Text.text += "<color=#FA3232>" + item.name + "</color>"; break;
            }
            node2Btn.image.color = new Color(250 / 255f, 200 / 255f, 50 / 255f, 1);
        }
        if (UserData.userData.node3Id > 0)
        {
            ItemDTO item = UserData.itemDic[UserData.userData.node3Id];
            switch (item.type)
            {
                case 1: node3Text.text = "<color=#0096FF>科技产品</color>\n"; break;
                case 2: node3Text.text = "<color=#FF6400>饮食产品</color>\n"; break;
            }
            switch (item.rarity)
            {
                case 1: node3Text.text += item.name; break;
                case 2: node3Text.text += "<color=#00FF00>" + item.name + "</color>"; break;
                case 3: node3Text.text += "<color=#32C8FA>" + item.name + "</color>"; break;
                case 4: node3Text.text += "<color=#FFFF00>" + item.name + "</color>"; break;
                case 5: node3Text.text += "<color=#FA3232>" + item.name + "</color>"; break;
            }
            node3Btn.image.color = new Color(250 / 255f, 200 / 255f, 50 / 255f, 1);
        }
        if (UserData.userData.node4Id > 0)
        {
            ItemDTO item = UserData.itemDic[UserData.userData.node4Id];
            switch (item.type)
            {
                case 1: node4Text.text = "<color=#0096FF>科技产品</color>\n"; break;
                case 2: node4Text.text = "<color=#FF6400>饮食产品</color>\n"; break;
            }
            switch (item.rarity)
            {
                case 1: node4Text.text += item.name; break;
                case 2: node4Text.text += "<color=#00FF00>" + item.name + "</color>"; break;
                case 3: node4Text.text += "<color=#32C8FA>" + item.name + "</color>"; break;
                case 4: node4Text.text += "<color=#FFFF00>" + item.name + "</color>"; break;
                case 5: node4Text.text += "<color=#FA3232>" + item.name + "</color>"; break;
            }
            node4Btn.image.color = new Color(250 / 255f, 200 / 255f, 50 / 255f, 1);
        }
        if (UserData.userData.node5Id > 0)
        {
            ItemDTO item = UserData.itemDic[UserData.userData.node5Id];
            switch (item.type)
            {
                case 1: node5Text.text = "<color=#0096FF>科技产品</color>\n"; break;
                case 2: node5Text.text = "<color=#FF6400>饮食产品</color>\n"; break;
            }
            switch (item.rarity)
            {
                case 1: node5Text.text += item.name; break;
                case 2: node5Text.text += "<color=#00FF00>" + item.name + "</color>"; break;
                case 3: node5Text.text += "<color=#32C8FA>" + item.name + "</color>"; break;
                case 4: node5Text.text += "<color=#FFFF00>" + item.name + "</color>"; break;
                case 5: node5Text.text += "<color=#FA3232>" + item.name + "</color>"; break;
            }
            node5Btn.image.color = new Color(250 / 255f, 200 / 255f, 50 / 255f, 1);
        }
        // Also redraws the two info labels, because the slot contents decide the per-second income
        // shown there.
        RefreshGain();
    }

    //初始化动画
    public void InitAnimator()
    {
        // Kill(true) completes a running tween before killing it, so the image is not left at a
        // partial alpha and an old fade does not keep running beside the new one.
        if (tweener1 != null && tweener1.IsPlaying())
        {
            tweener1.Kill(true);
        }
        if (tweener2 != null && tweener2.IsPlaying())
        {
            tweener2.Kill(true);
        }
        // Only positive ids count as occupied; slots at 0 or -1 do not switch the scene.
        if (UserData.userData.node1Id > 0 ||
            UserData.userData.node2Id > 0 ||
            UserData.userData.node3Id > 0 ||
            UserData.userData.node4Id > 0 ||
            UserData.userData.node5Id > 0)
        {
            // The occupied scene is already set, and restarting would fade out and back in to the
            // same sprite.
            if (index == 1)
            {
                return;
            }
            // Fades alpha from its current value to 0 over 3 seconds. At the end it sets index,
            // swaps the sprite and fades back to 1 over 3 more seconds. Because index changes only
            // in the callback, a call made during the fade-out still sees the old index.
            tweener1 = DOTween.To(() => sceneImage.color, x => sceneImage.color = x, new Color(1, 1, 1, 0), 3).SetEase(Ease.OutCubic).OnComplete(delegate {
                index = 1;
                sceneImage.sprite = scenes[1];
                tweener2 = DOTween.To(() => sceneImage.color, x => sceneImage.color = x, new Color(1, 1, 1, 1), 3).SetEase(Ease.OutCubic);
            });
        }
        else
        {
            // Mirror of the branch above for when no slot is occupied: it returns if scenes[0] is
            // already set, otherwise it cross-fades to it.
            if (index == 0)
            {
                return;
            }
            tweener1 = DOTween.To(() => sceneImage.color, x => sceneImage.color = x, new Color(1, 1, 1, 0), 3).SetEase(Ease.OutCubic).OnComplete(delegate {
                index = 0;
                sceneImage.sprite = scenes[0];
                tweener2 = DOTween.To(() => sceneImage.color, x => sceneImage.color = x, new Color(1, 1, 1, 1), 3).SetEase(Ease.OutCubic);
            });
        }
    }

    //开始结算收益
    public void ComputeGain()
    {
        StartCoroutine(StartGain());
    }

    //刷新收益
    public void RefreshGain()
    {
        // Income per second is the sum over occupied slots of 30 * (rarity + 1) / 3, which in
        // integer arithmetic equals 10 * (rarity + 1). Rarity 1 gives 20, 3 gives 40 and 5 gives
        // 60, so slots of rarity 1 and 3 show 60. OnADBtn and StartGain repeat the formula, so a
        // change must be made in all three.
        int gain = 0;
        if (UserData.userData.node1Id > 0)
        {
            gain += 30 * (UserData.itemDic[UserData.userData.node1Id].rarity + 1) / 3;
        }
        if (UserData.userData.node2Id > 0)
        {
            gain += 30 * (UserData.itemDic[UserData.userData.node2Id].rarity + 1) / 3;
        }
        if (UserData.userData.node3Id > 0)
        {
            gain += 30 * (UserData.itemDic[UserData.userData.node3Id].rarity + 1) / 3;
        }
        if (UserData.userData.node4Id > 0)
        {
            gain += 30 * (UserData.itemDic[UserData.userData.node4Id].rarity + 1) / 3;
        }
        if (UserData.userData.node5Id > 0)
        {
            gain += 30 * (UserData.itemDic[UserData.userData.node5Id].rarity + 1) / 3;
        }
        // Reads name, company, level, exp and money straight from UserData.userData, so it shows
        // whatever the last local change or server reply put there.
        info1Text.text = UserData.userData.name + "\n公司名称：" + UserData.userData.companyName + "\n等级：" + UserData.userData.level + "\n经验：" + UserData.userData.exp;
        info2Text.text = "资产：" + UserData.userData.money + "\n每秒收益：" + gain;
        // Remaining experience is level^4 * 5000 minus current exp; at level 2 that is 16 * 5000 =
        // 80000 minus exp. Levels 10 and up show a fixed masked string instead.
        if (UserData.userData.level < 10)
        {
            info2Text.text += "\n所需经验：" + (UserData.userData.level * UserData.userData.level * UserData.userData.level * UserData.userData.level * 10 * 500 - UserData.userData.exp);
        }
        else
        {
            info2Text.text += "\n所需经验：??????";
        }
    }

    //设置遮罩
    public void SetMask(bool value)
    {
        mask.SetActive(value);
    }

    //设置节点样式
    public void SetNodeStyle(bool value)
    {
        // Only empty slots (id 0) change; occupied and -1 slots keep what InitUser drew. true
        // marks empty slots green (RGB 0,255,0) with a highlighted label. false restores the grey
        // label with RGB 50,50,50, darker than the 80,80,80 that InitUser uses.
        if (value)
        {
            if (UserData.userData.node1Id == 0)
            {
                node1Text.text = "<color=#FAC832>可放置\n------------</color>";
                node1Btn.image.color = new Color(0, 255 / 255f, 0 / 255f, 1);
            }
            if (UserData.userData.node2Id == 0)
            {
                node2Text.text = "<color=#FAC832>可放置\n------------</color>";
                node2Btn.image.color = new Color(0, 255 / 255f, 0 / 255f, 1);
            }
            if (UserData.userData.node3Id == 0)
            {
                node3Text.text = "<color=#FAC832>可放置\n------------</color>";
                node3Btn.image.color = new Color(0, 255 / 255f, 0 / 255f, 1);
            }
            if (UserData.userData.node4Id == 0)
            {
                node4Text.text = "<color=#FAC832>可放置\n------------</color>";
                node4Btn.image.color = new Color(0, 255 / 255f, 0 / 255f, 1);
            }
            if (UserData.userData.node5Id == 0)
            {
                node5Text.text = "<color=#FAC832>可放置\n------------</color>";
                node5Btn.image.color = new Color(0, 255 / 255f, 0 / 255f, 1);
            }
        }
        else
        {
            if (UserData.userData.node1Id == 0)
            {
                node1Text.text = "<color=#505050>未放置\n------------</color>";
                node1Btn.image.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
            }
            if (UserData.userData.node2Id == 0)
            {
                node2Text.text = "<color=#505050>未放置\n------------</color>";
                node2Btn.image.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
            }
            if (UserData.userData.node3Id == 0)
            {
                node3Text.text = "<color=#505050>未放置\n------------</color>";
                node3Btn.image.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
            }
            if (UserData.userData.node4Id == 0)
            {
                node4Text.text = "<color=#505050>未放置\n------------</color>";
                node4Btn.image.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
            }
            if (UserData.userData.node5Id == 0)
            {
                node5Text.text = "<color=#505050>未放置\n------------</color>";
                node5Btn.image.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
            }
        }
    }

    //设置节点
    public void SetNode(BackpackDrag drag)
    {
        // Decides which slot, if any, a released backpack item lands on. Every path destroys the
        // dragged object, and the mask stays on only when a request is started.
        bool placed = false;
        // One Vector3 per slot from ComputeNode, where x and y are absolute offsets and z is their
        // sum.
        List<Vector3> distances = new List<Vector3>();
        RectTransform rect = drag.transform as RectTransform;
        // Local positions are compared directly, which only lines up when the dragged object and
        // the node images share a parent coordinate space.
        distances.Add(ComputeNode(node1Btn.image.rectTransform, rect.localPosition));
        distances.Add(ComputeNode(node2Btn.image.rectTransform, rect.localPosition));
        distances.Add(ComputeNode(node3Btn.image.rectTransform, rect.localPosition));
        distances.Add(ComputeNode(node4Btn.image.rectTransform, rect.localPosition));
        distances.Add(ComputeNode(node5Btn.image.rectTransform, rect.localPosition));
        foreach (Vector3 distance in distances)
        {
            // Acts as soon as any slot lies within 200 horizontally and 100 vertically. The slot
            // then chosen has the smallest z of all five, not necessarily the one that passed this
            // test, and a tie goes to the lowest index. Offsets (150,50) and (100,80) give z 200
            // and 180, so index 1 wins if the others are farther.
            if (distance.x < 200 && distance.y < 100)
            {
                for (int i = 0; i < distances.Count; i++)
                {
                    // The minimum is recomputed on each pass, and the first matching index returns
                    // from the method, so at most one request is started.
                    if (distances[i].z == distances.Select(data => data.z).Min())
                    {
                        switch (i)
                        {
                            // A slot id of -1 rejects the drop: an error tip is shown, the mask is
                            // cleared, the dragged object is destroyed and no request is sent.
                            case 0:
                                if (UserData.userData.node1Id == -1)
                                {
                                    Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>解析失败无法启动</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
                                    SetMask(false);
                                    GameUtil.SafeDestroy(drag.gameObject);
                                    return;
                                }
                                break;
                            case 1:
                                if (UserData.userData.node2Id == -1)
                                {
                                    Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>解析失败无法启动</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
                                    SetMask(false);
                                    GameUtil.SafeDestroy(drag.gameObject);
                                    return;
                                }
                                break;
                            case 2:
                                if (UserData.userData.node3Id == -1)
                                {
                                    Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>解析失败无法启动</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
                                    SetMask(false);
                                    GameUtil.SafeDestroy(drag.gameObject);
                                    return;
                                }
                                break;
                            case 3:
                                if (UserData.userData.node4Id == -1)
                                {
                                    Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>解析失败无法启动</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
                                    SetMask(false);
                                    GameUtil.SafeDestroy(drag.gameObject);
                                    return;
                                }
                                break;
                            case 4:
                                if (UserData.userData.node5Id == -1)
                                {
                                    Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>解析失败无法启动</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
                                    SetMask(false);
                                    GameUtil.SafeDestroy(drag.gameObject);
                                    return;
                                }
                                break;
                        }
                        // An occupied slot with a positive id is not refused here; the request is
                        // sent anyway and the server's reply supplies the new state. The mask
                        // stays on until UseUserItem finishes.
                        placed = true;
                        SetMask(true);
                        GameUtil.SafeDestroy(drag.gameObject);
                        // UseUserItem reads drag.data.id for the request and drag.data.itemId for
                        // the tip.
                        StartCoroutine(UseUserItem(i, drag));
                        return;
                    }
                }
            }
        }
        // Reached only when no slot passed the range test, since every other path has already
        // returned.
        if (!placed)
        {
            SetMask(false);
            GameUtil.SafeDestroy(drag.gameObject);
        }
    }

    /// <summary>
    /// Casting to int truncates toward zero before Abs, so an offset of (-150.7, 40.2) becomes
    /// (150, 40, 190). z is the Manhattan distance SetNode uses to pick the nearest slot.
    /// </summary>
    public Vector3 ComputeNode(RectTransform rect, Vector3 localPosition)
    {
        Vector3 offset = rect.localPosition - localPosition;
        int x = Mathf.Abs((int)offset.x);
        int y = Mathf.Abs((int)offset.y);
        return new Vector3(x, y, x + y);
    }

    //观看广告
    public void OnADBtn()
    {
        // The callback's flag tells whether the ad earned a reward; without it nothing changes.
        Model.IO.adManager.ShowAd("YOUR_AD_UNIT_ID", award => {
            if (award)
            {
                // Same per-slot income as RefreshGain, summed over positive ids.
                int gain = 0;
                if (UserData.userData.node1Id > 0)
                {
                    gain += 30 * (UserData.itemDic[UserData.userData.node1Id].rarity + 1) / 3;
                }
                if (UserData.userData.node2Id > 0)
                {
                    gain += 30 * (UserData.itemDic[UserData.userData.node2Id].rarity + 1) / 3;
                }
                if (UserData.userData.node3Id > 0)
                {
                    gain += 30 * (UserData.itemDic[UserData.userData.node3Id].rarity + 1) / 3;
                }
                if (UserData.userData.node4Id > 0)
                {
                    gain += 30 * (UserData.itemDic[UserData.userData.node4Id].rarity + 1) / 3;
                }
                if (UserData.userData.node5Id > 0)
                {
                    gain += 30 * (UserData.itemDic[UserData.userData.node5Id].rarity + 1) / 3;
                }
                // The reward is 1800 times the per-second income, the same as 1800 one-second
                // ticks of StartGain; slots of rarity 1 and 3 give 60 * 1800 = 108000. Money is
                // raised locally first, then Util.SetMoney is started.
                UserData.userData.money += gain * 60 * 30;
                StartCoroutine(Util.SetMoney());
            }
        });
    }

    //打开抽奖面板
    public void OnLotteryBtn()
    {
        // Each menu handler only opens one panel type through Hotfix.IO.panelManager and changes
        // no state here.
        Hotfix.IO.panelManager.OpenPanel(PanelType.Lottery);
    }

    //打开市场面板
    public void OnMarketBtn()
    {
        Hotfix.IO.panelManager.OpenPanel(PanelType.Market);
    }

    //打开银行面板
    public void OnBankBtn()
    {
        Hotfix.IO.panelManager.OpenPanel(PanelType.Bank);
    }

    //打开商会面板
    public void OnBusinessBtn()
    {
        Hotfix.IO.panelManager.OpenPanel(PanelType.Business);
    }

    //打开背包面板
    public void OnBackpackBtn()
    {
        Hotfix.IO.panelManager.OpenPanel(PanelType.Backpack);
    }

    //打开合成面板
    public void OnComposeBtn()
    {
        Hotfix.IO.panelManager.OpenPanel(PanelType.Compose);
    }

    //打开排行面板
    public void OnRankingBtn()
    {
        Hotfix.IO.panelManager.OpenPanel(PanelType.Ranking);
    }

    //开始结算收益
    public IEnumerator StartGain()
    {
        //等待
        yield return new WaitForSeconds(1);
        //结算收益
        if (UserData.userData.node1Id > 0)
        {
            // After each one-second wait, every positive slot adds 10 * (rarity + 1) to the local
            // money and shows a floating +gain tip at that slot under this transform. Two slots of
            // rarity 2 add 30 each, 60 per tick.
            int gain = 30 * (UserData.itemDic[UserData.userData.node1Id].rarity + 1) / 3;
            UserData.userData.money += gain;
            Model.IO.tipsManager.OpenTips("<color=#00FF00>+" + gain + "</color>", node1Btn.image.rectTransform.localPosition, new Vector2(0, 150), 2, transform);
        }
        if (UserData.userData.node2Id > 0)
        {
            int gain = 30 * (UserData.itemDic[UserData.userData.node2Id].rarity + 1) / 3;
            UserData.userData.money += gain;
            Model.IO.tipsManager.OpenTips("<color=#00FF00>+" + gain + "</color>", node2Btn.image.rectTransform.localPosition, new Vector2(0, 150), 2, transform);
        }
        if (UserData.userData.node3Id > 0)
        {
            int gain = 30 * (UserData.itemDic[UserData.userData.node3Id].rarity + 1) / 3;
            UserData.userData.money += gain;
            Model.IO.tipsManager.OpenTips("<color=#00FF00>+" + gain + "</color>", node3Btn.image.rectTransform.localPosition, new Vector2(0, 150), 2, transform);
        }
        if (UserData.userData.node4Id > 0)
        {
            int gain = 30 * (UserData.itemDic[UserData.userData.node4Id].rarity + 1) / 3;
            UserData.userData.money += gain;
            Model.IO.tipsManager.OpenTips("<color=#00FF00>+" + gain + "</color>", node4Btn.image.rectTransform.localPosition, new Vector2(0, 150), 2, transform);
        }
        if (UserData.userData.node5Id > 0)
        {
            int gain = 30 * (UserData.itemDic[UserData.userData.node5Id].rarity + 1) / 3;
            UserData.userData.money += gain;
            Model.IO.tipsManager.OpenTips("<color=#00FF00>+" + gain + "</color>", node5Btn.image.rectTransform.localPosition, new Vector2(0, 150), 2, transform);
        }
        // Redraws the info labels so money and remaining experience match this tick.
        RefreshGain();
        // Starts itself again as a new coroutine instead of looping, so the cycle runs while this
        // MonoBehaviour runs coroutines. ComputeGain must therefore be called only once, or each
        // extra loop adds its own income.
        StartCoroutine(StartGain());
    }

    //使用用户物品请求
    public IEnumerator UseUserItem(int node, BackpackDrag drag)
    {
        // Util.SetMoney runs to completion before the placement request is sent, so the two never
        // overlap.
        yield return StartCoroutine(Util.SetMoney());
        // node is the zero-based slot index and userItemId is drag.data.id. EscapeUriString
        // percent-escapes disallowed characters but keeps ?, & and =, so the query stays intact.
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/UseUserItem?node=" + node + "&userItemId=" + drag.data.id);
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        // The using declaration disposes the request when this coroutine ends.
        yield return webRequest.SendWebRequest();
        // isHttpError covers status codes of 400 and above. On either failure the mask is cleared
        // and UserData.userData is left as it was.
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            mask.SetActive(false);
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
            Debug.Log(webRequest.error);
        }
        else
        {
            mask.SetActive(false);
            // The tip looks up the item definition by drag.data.itemId, whereas the request sent
            // drag.data.id.
            ItemDTO item = UserData.itemDic[drag.data.itemId];
            switch (item.rarity)
            {
                case 1: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>放置</size></color>" + "<size=40>" + item.name + "</size>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 2: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>放置</size></color>" + "<color=#00FF00><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 3: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>放置</size></color>" + "<color=#32C8FA><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 4: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>放置</size></color>" + "<color=#FFFF00><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 5: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>放置</size></color>" + "<color=#FA3232><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
            }
            // The reply is a SocketModel whose message is itself a JSON string of the whole
            // UserDTO. It replaces UserData.userData, so slot ids, money and level come from the
            // server from here on.
            UserData.userData = JsonMapper.ToObject<UserDTO>((string)JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text).message);
            // Redraws slots and labels, then re-runs the scene check, since the slot may have gone
            // from empty to occupied.
            InitUser();
            InitAnimator();
            // Waits for Util.GetUserItemData, so the coroutine ends only after that reload.
            yield return StartCoroutine(Util.GetUserItemData());
        }
    }

    //移除节点请求
    public IEnumerator RemoveNode(int node)
    {
        // Asks the server to clear slot node (0 to 4); the local slot id is read only after the
        // reply arrives.
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/RemoveNode?node=" + node);
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
            Debug.Log(webRequest.error);
        }
        else
        {
            // item names the removed item in the tip; it comes from the local data before the
            // server's UserDTO overwrites it.
            ItemDTO item = null;
            switch (node)
            {
                case 0:
                    // An empty (0) or -1 slot ends the coroutine here, so the server's reply is
                    // not applied and nothing is redrawn.
                    if (UserData.userData.node1Id == 0 || UserData.userData.node1Id == -1)
                    {
                        yield break;
                    }
                    item = UserData.itemDic[UserData.userData.node1Id];
                    break;
                case 1:
                    if (UserData.userData.node2Id == 0 || UserData.userData.node2Id == -1)
                    {
                        yield break;
                    }
                    item = UserData.itemDic[UserData.userData.node2Id];
                    break;
                case 2:
                    if (UserData.userData.node3Id == 0 || UserData.userData.node3Id == -1)
                    {
                        yield break;
                    }
                    item = UserData.itemDic[UserData.userData.node3Id];
                    break;
                case 3:
                    if (UserData.userData.node4Id == 0 || UserData.userData.node4Id == -1)
                    {
                        yield break;
                    }
                    item = UserData.itemDic[UserData.userData.node4Id];
                    break;
                case 4:
                    if (UserData.userData.node5Id == 0 || UserData.userData.node5Id == -1)
                    {
                        yield break;
                    }
                    item = UserData.itemDic[UserData.userData.node5Id];
                    break;
            }
            // Tip colours follow rarity as in InitUser; a rarity outside 1 to 5 shows no tip, but
            // the reply is still applied.
            switch (item.rarity)
            {
                case 1: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>卸下</size></color>" + "<size=40>" + item.name + "</size>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 2: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>卸下</size></color>" + "<color=#00FF00><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 3: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>卸下</size></color>" + "<color=#32C8FA><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 4: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>卸下</size></color>" + "<color=#FFFF00><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
                case 5: Model.IO.tipsManager.OpenTips("<color=#00FF00><size=40>卸下</size></color>" + "<color=#FA3232><size=40>" + item.name + "</size></color>" + "<color=#00FF00><size=40>成功</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2); break;
            }
            // Same reply format as UseUserItem, with the message string holding the full UserDTO.
            UserData.userData = JsonMapper.ToObject<UserDTO>((string)JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text).message);
            InitUser();
            // Runs after InitUser so the scene can switch back once no positive slot remains.
            InitAnimator();
        }
    }

    //获取离线收益请求
    public IEnumerator GetOfflineMoney()
    {
        // Asks the server for earnings made while away; a non-empty message is read as a decimal
        // integer amount.
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/GetOfflineMoney");
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
            Debug.Log(webRequest.error);
        }
        else
        {
            SocketModel model = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
            // A null or empty message means there is nothing to show, and user data is not
            // reloaded.
            if (!string.IsNullOrEmpty((string)model.message))
            {
                // User data is reloaded first, so InitUser draws from what Util.GetUserData
                // loaded.
                yield return StartCoroutine(Util.GetUserData());
                InitUser();
                // int.Parse throws on a message that is not an integer, which ends the coroutine
                // before the heartbeat below starts.
                GameUtil.GetComponent<OfflineInfoPanel>(Hotfix.IO.panelManager.OpenPanel(PanelType.OfflineInfo).container).InitPanel(int.Parse((string)model.message));
            }
            // The heartbeat starts only after a successful reply; a network or HTTP error starts
            // none from here.
            StartCoroutine(HeartBeat());
        }
    }

    //心跳检测
    public static IEnumerator HeartBeat()
    {
        // Static, so it uses no panel state; a successful reply is ignored, and only a failure
        // shows the error tip and logs.
        string url = Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/HeartBeat");
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Model.IO.tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>", new Vector2(0, 600), new Vector2(0, 320), 2);
            Debug.Log(webRequest.error);
        }
    }
}
