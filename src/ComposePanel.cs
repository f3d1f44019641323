/*
 * Drives the crafting screen. On load it builds one ComposeBtn per entry of UserData.composeDic
 * under the scroll view's Content. SetItem fills the two material slots and the product slot for
 * one recipe, colouring them by type, rarity and the player's inventory, and stores the product in
 * data only when composing is allowed. OnComposeBtn refuses while data is null; otherwise Compose
 * refreshes money, sends the request, shows the result, reloads user and inventory data and
 * re-initializes every recipe button. The money label is refreshed every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hotfix;
using LitJson;
using Model;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Model.IO;
using static Hotfix.IO;
using Color = UnityEngine.Color;
using Util = Hotfix.Util;

/// <summary>
/// 里面放置，逻辑的脚本（挂在prefabs上面的脚本）
/// 继承于MonoBehaviour脚本放置的位置
/// </summary>
public class ComposePanel : MonoBehaviour
{
    /// <summary>
    /// Product of the recipe now shown. SetItem sets it only when composing is allowed, and
    /// OnComposeBtn and Compose read it, so null means the compose button only shows a refusal tip.
    /// </summary>
    public ItemDTO data;
    /// <summary>
    /// Recipe buttons in the order InitPanel walked UserData.composeDic.Values; Compose later pairs
    /// them with that collection by index.
    /// </summary>
    public List<ComposeBtn> composeList;
    public Button backBtn;
    public Text info1Text;

    public Image item1Image;
    public Image item2Image;
    public Image item3Image;

    public Text item1InfoText;
    public Text item1AmountText;
    public Text item2InfoText;
    public Text item2AmountText;
    public Text info2Text;
    public Text item3InfoText;
    public Text moneyText;

    public Button composeBtn;

    public GameObject content;
    

    /// <summary>
    /// 在Awake中去初始化我们当前这个面板所有渐变对象的查找
    /// 以及给我们所有取得得组件得事件进行绑定
    /// </summary>
    void Awake()
    {
        //初始化我们加载的这个面板，所有的组件对象
        InitPanel();
    }


    void Start()
    {
    }


    void Update()
    {
        // Polled every frame so the label follows money changes made anywhere else, with no
        // callback needed.
        RefreshMoney();
    }

    /// <summary>
    /// 每次初始化一个我们加载的面板，所有的组件对象
    /// 可以绑定一些，控件对应的事件监听
    /// </summary>
    public void InitPanel()
    {
        composeList = new List<ComposeBtn>();
        backBtn = GameUtil.GetChildComponent<Button>(gameObject, "BackBtn");
        info1Text = GameUtil.GetChildComponent<Text>(gameObject, "Info1");
        item1Image = GameUtil.GetChildComponent<Image>(gameObject, "Item1Btn");
        item2Image = GameUtil.GetChildComponent<Image>(gameObject, "Item2Btn");
        item3Image = GameUtil.GetChildComponent<Image>(gameObject, "Item3Btn");
        item1InfoText = GameUtil.GetChildComponent<Text>(gameObject, "Item1Btn", "Info");
        item1AmountText = GameUtil.GetChildComponent<Text>(gameObject, "Item1Btn", "Amount");
        item2InfoText = GameUtil.GetChildComponent<Text>(gameObject, "Item2Btn", "Info");
        item2AmountText = GameUtil.GetChildComponent<Text>(gameObject, "Item2Btn", "Amount");
        info2Text = GameUtil.GetChildComponent<Text>(gameObject, "Info2");
        item3InfoText = GameUtil.GetChildComponent<Text>(gameObject, "Item3Btn", "Info");
        moneyText = GameUtil.GetChildComponent<Text>(gameObject, "Money");
        composeBtn = GameUtil.GetChildComponent<Button>(gameObject, "ComposeBtn");
        content = GameUtil.GetChildGameObject(gameObject, "Scroll View", "Viewport","Content");


        backBtn.onClick.AddListener(OnHidePanel);
        composeBtn.onClick.AddListener(OnComposeBtn);

        // One button per recipe, loaded under Content; the order of composeList here is the order
        // Compose relies on when it re-initializes buttons by index.
        foreach (var item in UserData.composeDic.Values)
        {
            var composeBtn = GameUtil.AddComponent<ComposeBtn>(Model.IO.assetManager.LoadGameObject("ComposeBtn",false,true,content.transform,
                "UI","Btn"));
            composeBtn.InitBtn(item);
            composeList.Add(composeBtn);
        }

        RefreshMoney();
    }

    public void RefreshMoney()
    {
        moneyText.text = $"资产\n{UserData.userData.money}";
    }

    /// <summary>
    /// data1 and data2 are the materials and data3 the product. data is written only at the very
    /// end, so every early return leaves composing blocked.
    /// </summary>
    public void SetItem(ItemDTO data1,ItemDTO data2,ItemDTO data3)
    {
        // Cleared first so a recipe shown earlier can't stay composable while this one is checked.
        data = null;
        // For types 1 and 2 this assignment also replaces the slot's previous text, which the name
        // switches below then append to.
        switch (data1.type)
        {
            case 1:
                item1InfoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                item1InfoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }

        switch (data2.type)
        {
            case 1:
                item2InfoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                item2InfoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }

        switch (data3.type)
        {
            case 1:
                item3InfoText.text = "<color=#0096FF>科技产品</color>\n";
                break;
            case 2:
                item3InfoText.text = "<color=#FF6400>饮食产品</color>\n";
                break;
        }

        //判断稀有度
        if (data1.rarity > UserData.userData.level && data2.rarity > UserData.userData.level)
        {
            // Reached only when both material rarities exceed the player's level. For example,
            // level 2 with rarities 3 and 4 lands here, while rarities 3 and 2 take the normal
            // path. All three slots turn red with masked names, and the early return keeps data
            // null.
            item1Image.color = new Color(250 / 255f, 50 / 255f, 50 / 255f, 1);
            item1InfoText.text += "<color=#FA3232>??????</color>";
            info2Text.text = "??????";
            
            item2Image.color = new Color(250 / 255f, 50 / 255f, 50 / 255f, 1);
            item2InfoText.text += "<color=#FA3232>??????</color>";
            info2Text.text = "??????";
            
            item3Image.color = new Color(250 / 255f, 50 / 255f, 50 / 255f, 1); 
            item3InfoText.text += "<color=#FA3232>??????</color>";
            info2Text.text = "??????";
            // Only the two material slots get an amount line; the product slot has none.
            item1AmountText.text = "解析失败";
            item2AmountText.text = "解析失败";
            return;
        }

        // Rarity 1 appends the plain name; rarities 2 to 5 wrap it in #00FF00, #32C8FA, #FFFF00 or
        // #FA3232; any other value appends nothing.
        switch (data1.rarity)
        {
            case 1:
                item1InfoText.text += data1.name;
                break;
            case 2:
                item1InfoText.text += $"<color=#00FF00>{data1.name}</color>";
                break;
            case 3:
                item1InfoText.text += $"<color=#32C8FA>{data1.name}</color>";
                break;
            case 4:
                item1InfoText.text += $"<color=#FFFF00>{data1.name}</color>";
                break;
            case 5:
                item1InfoText.text += $"<color=#FA3232>{data1.name}</color>";
                break;
        }

        switch (data2.rarity)
        {
            case 1:
                item2InfoText.text += data2.name;
                break;
            case 2:
                item2InfoText.text += $"<color=#00FF00>{data2.name}</color>";
                break;
            case 3:
                item2InfoText.text += $"<color=#32C8FA>{data2.name}</color>";
                break;
            case 4:
                item2InfoText.text += $"<color=#FFFF00>{data2.name}</color>";
                break;
            case 5:
                item2InfoText.text += $"<color=#FA3232>{data2.name}</color>";
                break;
        }

        switch (data3.rarity)
        {
            case 1:
                item3InfoText.text += data3.name;
                break;
            case 2:
                item3InfoText.text += $"<color=#00FF00>{data3.name}</color>";
                break;
            case 3:
                item3InfoText.text += $"<color=#32C8FA>{data3.name}</color>";
                break;
            case 4:
                item3InfoText.text += $"<color=#FFFF00>{data3.name}</color>";
                break;
            case 5:
                item3InfoText.text += $"<color=#FA3232>{data3.name}</color>";
                break;
        }

        // Each is set to the recipe's material DTO once an inventory entry with that item id is
        // found.
        ItemDTO ownedItem1 = null;
        ItemDTO ownedItem2 = null;
        
        // Scans the whole inventory; if several entries share the item id, the last one decides
        // the amount shown.
        foreach (var item in UserData.useritemDic.Values)
        {
            if (item.itemId == data1.id)
            {
                ownedItem1 = data1;
                item1AmountText.text = $"持有\n{item.amount}";
                item1Image.color = Color.green;
            }
        }

        foreach (var item in UserData.useritemDic.Values)
        {
            if (item.itemId == data2.id)
            {
                ownedItem2 = data2;
                item2AmountText.text = $"持有\n{item.amount}";
                item2Image.color = Color.green;
            }
        }

        // A missing material turns its slot white with a shortage note, the product slot also
        // turns white, and the return leaves data null.
        if (ownedItem1 == null || ownedItem2 == null)
        {
            if (ownedItem1 == null)
            {
                item1Image.color = Color.white;
                item1AmountText.text = "数量不足";
                info2Text.text = "材料不足\n------";
            }

            if (ownedItem2 == null)
            {
                item2Image.color = Color.white;
                item2AmountText.text = "数量不足";
                info2Text.text = "材料不足\n------";
            }

            item3Image.color = Color.white;
            return;
        }

        // Both materials are owned, so the cost shown is the sum of their prices (for example 100
        // and 50 give 150), and data3 becomes composable.
        item3Image.color = Color.green;
        info2Text.text = $"<color=#FA3232>可合成</color>\n消耗{data1.price + data2.price}";
        data = data3;
    }

    public void OnComposeBtn()
    {
        // No composable recipe is selected, so only a refusal tip appears and no request is sent.
        if (data == null)
        {
            tipsManager.OpenTips("<color=#FA3232><size=40>无法合成</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            return;
        }
        // Both buttons stay disabled until the response arrives, so the panel can't be closed or a
        // second request started meanwhile; both response branches re-enable them.
        backBtn.interactable = false;
        composeBtn.interactable = false;
        StartCoroutine(Compose());
    }

    /// <summary>
    /// The money refresh finishes before the request is built, and the data reloads after a success
    /// finish before the buttons are re-initialized.
    /// </summary>
    public IEnumerator Compose()
    {
        //先重新获取金币
        yield return StartCoroutine(Util.SetMoney());
        // The product id stored in data is the only parameter sent.
        string url = System.Uri.EscapeUriString("http://" + Util.gameIP + ":" + Util.gamePort + "/Compose?itemId=" + data.id);
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);

        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            backBtn.interactable = true;
            composeBtn.interactable = true;
            tipsManager.OpenTips("<color=#FA3232><size=40>服务器走丢了</size></color>",new Vector2(0,600),new Vector2(0,320),2);
            print(webRequest.error);
        }
        else
        {
            backBtn.interactable = true;
            composeBtn.interactable = true;
            // A null or empty message counts as a failed compose; otherwise the message holds the
            // produced item as JSON.
            var serverObject = JsonMapper.ToObject<SocketModel>(webRequest.downloadHandler.text);
            if (string.IsNullOrEmpty((string)serverObject.message))
            {
                tipsManager.OpenTips("<color=#FA3232><size=40>------合成失败------</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                yield break;
            }
            var product = JsonMapper.ToObject<ItemDTO>((string)serverObject.message);
            //判断合成品质成功后的颜色显示
            switch (product.rarity)
            {
                // The tip shows the product name between green dashes, coloured by rarity as in
                // SetItem, with rarity 1 left uncoloured.
                case 1:
                    tipsManager.OpenTips($"<color=#00FF00><size=40>------</size></color><size=40>{product.name}</size><color=#00FF00><size=40>------</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                    break;
                case 2:
                    tipsManager.OpenTips($"<color=#00FF00><size=40>------</size></color><color=#00FF00><size=40>{product.name}</size></color><color=#00FF00><size=40>------</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                    break;
                case 3:
                    tipsManager.OpenTips($"<color=#00FF00><size=40>------</size></color><color=#32C8FA><size=40>{product.name}</size></color><color=#00FF00><size=40>------</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                    break;
                case 4:
                    tipsManager.OpenTips($"<color=#00FF00><size=40>------</size></color><color=#FFFF00><size=40>{product.name}</size></color><color=#00FF00><size=40>------</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                    break;
                case 5:
                    tipsManager.OpenTips($"<color=#00FF00><size=40>------</size></color><color=#FA3232><size=40>{product.name}</size></color><color=#00FF00><size=40>------</size></color>",new Vector2(0,600),new Vector2(0,320),2);
                    break;
            }
            // Reloads user data, then inventory, so RefreshMoney and the button re-initialization
            // see the state after composing.
            yield return StartCoroutine(Util.GetUserData());
            yield return StartCoroutine(Util.GetUserItemData());
            RefreshMoney();
            //然后对界面进行重新布局
            for (int i = 0; i < UserData.composeDic.Values.Count; i++)
            {
                // Each button is re-initialized with the recipe at the same index. The button
                // whose productId equals the new product's id then has its own OnComposeBtn
                // invoked.
                composeList[i].InitBtn(UserData.composeDic.Values.ToList()[i]);
                if (composeList[i].data.productId == product.id)
                {
                    composeList[i].OnComposeBtn();
                }
            }
        }
    }


    public void OnHidePanel()
    {
        panelManager.ClearPanel(PanelType.Compose);
    }
}
