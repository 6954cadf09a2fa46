/*
 * Drives the guild creation window: it binds the name field, the cost label, the close and create
 * buttons and a grid of icon buttons. A create click goes through GuildCreateWinBiz for
 * client-side checks and then a server request, whose callback either opens the guild navigation
 * window or shows an error tip. OnInitGUI must run before AddSubscribe, because AddSubscribe
 * indexes the icon arrays that OnInitGUI builds. The chosen icon lives only in the biz object,
 * which each GuildIconSelect updates on click and the window reads back when sending the request.
 * The isCreat flag is cleared on each subscribe and set on success, and it decides whether closing
 * falls back to the not-joined guild window.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class GuildCreateWin : UIBaseWindow,IEscapeClickHandler {

    //公会创建按钮
    private Button btnGuildCreate;
    //关闭按钮
    private Button btnClose;
    //选择公会Icon
    private Button[] btnGuildIconGroup;
    //公会创建钻石
    private Text txtCreateCost;
    //公会名
    private Text ipfGuildName;
    //公会 名前Text
    private Text TxtPlaceholder;
    //公会图标
    private Image imgGuildIcon;
    //公会创建业务逻辑
    private GuildCreateWinBiz biz;    
    //公会选择数组
    private GuildIconSelect[] guildIconSelectArr;
    //公会图标选择界面
    private GridLayoutGroup gridGuildIconSelect;
    //是否已创建
    private bool isCreat = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //初始化界面控件
        ipfGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account/Text");
        txtCreateCost = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildCreate/Go_GuildInfo/Go_GuildCreateCost/Txt_Cost");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildCreate/Btn_Close");
        btnGuildCreate = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildCreate/Btn_GuildCreate");
        gridGuildIconSelect = UGUITool.GetChildControl<GridLayoutGroup>(gameObject, "Go_GuildCreate/Go_GuildInfo/Go_GuildIconMask/Go_GuildIconSelect");        
        // Every Button under the grid becomes one selectable icon, in hierarchy order, so the
        // number of child buttons sets the icon count and position i maps to icon id i+1.
        btnGuildIconGroup = gridGuildIconSelect.GetComponentsInChildren<Button>();
        guildIconSelectArr = new GuildIconSelect[btnGuildIconGroup.Length];
        for (int i = 0; i < btnGuildIconGroup.Length; i++)
        {
            guildIconSelectArr[i] = new GuildIconSelect();
            guildIconSelectArr[i].btn = btnGuildIconGroup[i];
            
            guildIconSelectArr[i].btn.transform.FindChild("Img_Selected").gameObject.SetActive(false);
            // All entries share the same array reference, which lets any one of them clear the
            // highlight on all the others.
            guildIconSelectArr[i].btnGroup = btnGuildIconGroup;
        }
        TxtPlaceholder = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account/Placeholder");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A new biz is made on every subscribe, so an icon choice from an earlier opening is not
        // carried over.
        biz = new GuildCreateWinBiz();
        RefIcon.SetSprite(imgGuildIcon, biz.GetCurGuildIcon());

        //钻石信息发生改变时，更新创建消耗显示
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe((x) => { InitInfoWin(x); }));

        //初始化所有Icon选择界面
        for (int i = 0; i < btnGuildIconGroup.Length; i++)
        {
            // Init adds a click listener each time it is called; OnPreClose removes these again,
            // otherwise reopening the window would stack duplicate handlers on each button.
            guildIconSelectArr[i].Init(i+1,biz);

            RefIcon.SetSprite(guildIconSelectArr[i].btn.transform.FindChild("Img_Icon").GetComponent<Image>(), "GuildIcon_" + (i + 1).ToString());
            guildIconSelectArr[i].btn.transform.FindChild("Img_Selected").gameObject.SetActive(false);
        }

        // Ids start at 1, so the highlighted element is the id minus one; for example id 3 selects
        // element 2, whose sprite is "GuildIcon_3".
        guildIconSelectArr[biz.GetCurGuildIconId()-1].btn.transform.FindChild("Img_Selected").gameObject.SetActive(true);
        isCreat = false;
        // The placeholder shows the allowed length range, read from the same min and max entries
        // that CheckGuildNameLength enforces.
        TxtPlaceholder.text=GameMessage.GetLang("GuildNameLimit", RefLanguageStringLength.GetStringLength("GuildNameMinLength"), RefLanguageStringLength.GetStringLength("GuildNameMaxLength"));


    }
    /// <summary>
    /// 钻石数刷新的时候，判断如果不够创建，变颜色为红色
    /// </summary>
    /// <param name="_count"></param>
    private void InitInfoWin(int _count)
    {
        // Called from the DiamondCount subscription, so the label is refreshed and recoloured
        // whenever the diamond count changes while the window is open.
        int i = RefGeneral.GetIntValue("GuildCreateCost");
        txtCreateCost.text = i.ToString();
        // Example: with a cost of 100, a count of 80 turns the label red, while 100 or more leaves
        // it white.
        txtCreateCost.color = _count < i ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnGuildCreate.onClick.AddListener(BtnGuildCreat_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        //删除创建按钮侦听
        btnGuildCreate.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        foreach(GuildIconSelect icon in guildIconSelectArr)
        {
            icon.btn.onClick.RemoveAllListeners();
        }
        //如果公会没有创建，关闭时打开公会推荐界面
        if (!isCreat)
        {
            // isCreat is set before the success path closes this window, so a successful creation
            // skips this fallback and the navigation window opens instead.
            Singleton<UIWindowController>.Instance.OpenWindow("GuildNotJoinWin");
        }

       
        

    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

    }
    /// <summary>
    /// Esc键点击事件
    /// </summary>
    /// <returns>The escape click.</returns>
    public bool OnEscapeClick()
    {
        // Returns true only while the window is open, after requesting its close; otherwise it
        // returns false and nothing changes.
        if (base.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #region 事件
    /// <summary>
    /// 公会创建按钮事件
    /// </summary>
    private void BtnGuildCreat_OnClick()
    {
        byte iconId = 0;
        // The id is sent as a byte; ids outside 0 to 255 fail the parse, leave iconId at 0 and are
        // only logged, and the method still goes on.
        if(!byte.TryParse(biz.GetCurGuildIconId().ToString(),out iconId))
        {
            CatDebugger.Log(string.Format("<color=yellow>IconNotExist :</color>{0}", biz.GetCurGuildIconId()));
        }

        // The server request is sent only when every local check passes; LocalCheck shows its own
        // tip when one fails.
        if (biz.LocalCheck(ipfGuildName.text))
        {
            biz.ServerCheck(ipfGuildName.text,iconId, GuildCreate_CallBack);
            
        }

    }
    /// <summary>
    /// 关闭按钮事件
    /// </summary>
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildCreateWin");
    }
    /// <summary>
    /// 创建公会回调 独立解耦
    /// </summary>
    /// <param name="_errCodeIndex"></param>
    /// <param name="_ok"></param>
    private void GuildCreate_CallBack(int _errCodeIndex,bool _ok)
    {
        if (_ok)
        {
            // Must be set before BtnClose_OnClick, since OnPreClose reads it while the window
            // closes.
            isCreat = true;

            biz.SetGuildNote(GameMessage.GetLang("GuildCreateFailure05"));
            //创建成功打开公会导航页面
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateTip"));
            BtnClose_OnClick();
            GuildNavigationBiz navigationBiz = new GuildNavigationBiz(GuildNavigationBiz.ViewType.BaseInfo);
            // The navigation window opens on its base-info view after this window has been asked
            // to close.
            Singleton<UIWindowController>.Instance.OpenWindow("GuildNavigationWin", navigationBiz);
        }
        else
        {

            //1  公会名已存在
            //2   等级不足
            //3   魔石不足
            //4   参数异常
            //5   4条件都满足，但服务器异常
            
            switch (_errCodeIndex)
            {
                case 1:
                    GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure05"));
                    break;
                case 2:
                    GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure04"));
                    break;
                case 3:
                    // Code 3 is handled like the local diamond check, through the item-lack
                    // handler rather than a text tip.
                    Singleton<ItemManager>.Instance.ProcessItemLack((int)ItemType.Diamond);
                    break;
                case 4:
                    GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure04"));
                    break;
                case 5:
                    GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure03"));
                    break;
                // Any code outside 1 to 5 shows nothing.
                default:
                    break;
            }
        }
    }
    #endregion
    /// <summary>
    /// 公会图标选择类
    /// </summary>
    internal class GuildIconSelect
    {
        public Button btn;
        public Button[] btnGroup;
        public int iconIndex;
        public GuildCreateWinBiz biz;


        /// <summary>
        /// Must be called after btn and btnGroup are set; iconIndex is the one-based id written to
        /// the biz on click.
        /// </summary>
        public void Init(int _iconIndex, GuildCreateWinBiz _biz)
        {
            iconIndex = _iconIndex;
            biz = _biz;
            btn.onClick.AddListener(BtnIconSelect_OnClick);
        }

        /// <summary>
        /// 点击Icon选择时
        /// </summary>
        private void BtnIconSelect_OnClick()
        {
            //为了实现一次选中只有一个图片可见，首先设置整体不可见，然后设置自身可见
            biz.UpdateGuildIconId(iconIndex);
            // Clearing every highlight and then setting its own keeps exactly one icon marked,
            // matching the id just stored in the biz.
            for (int i = 0; i < btnGroup.Length; i++)
            {
                btnGroup[i].transform.FindChild("Img_Selected").gameObject.SetActive(false);
            }
            btn.transform.FindChild("Img_Selected").gameObject.SetActive(true);
        }

    }
}
