/*
 * Runs the guild rename window, which charges a diamond cost. OnInitGUI finds the controls by
 * path. AddSubscribe ties the cost label to the live diamond count and fills in the length hint.
 * OnAfterOpen and OnAfterClose add and remove the button listeners and the reconnect handler as a
 * pair. A rename click runs local checks and then hands the name to the business object. The
 * button stays disabled until the callback or a reconnect enables it again. Closing the window
 * opens GuildManagementHingeWin.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GuildRenameWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;               //关闭按键
    private Button btnModifyName;          //重命名按键
    private Text txtGuildName;             //军团名称Text
    private Text txtCost;                  //所需钻石Text
    private Text txtWordLimit;             //军团名称字数限制Text
    private GuildOperationBiz biz;         //军团操作相关的业务类

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = gameObject.GetChildControl<Button>("Go_GuildRename/Btn_Close");
        btnModifyName = gameObject.GetChildControl<Button>("Go_GuildRename/Btn_GuildRename");
        txtGuildName = gameObject.GetChildControl<Text>("Go_GuildRename/Go_GuildInfo/Go_GuildName/Ipf_Account/Text");
        txtCost = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildRename/Go_GuildInfo/Go_GuildRenameCost/Txt_Cost");
        txtWordLimit = gameObject.GetChildControl<Text>("Go_GuildRename/Go_GuildInfo/Go_GuildName/Txt_Static");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }



    protected override void AddSubscribe() {
        base.AddSubscribe();
        // biz must be assigned here, because OnAfterOpen hooks its OnReconnected event and the
        // click handlers call it.
        biz = windowBiz as GuildOperationBiz;
        // The subscription is stored in subscribe, so InitInfo colours the cost again whenever the
        // diamond count changes.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(InitInfo));
        txtWordLimit.text = GameMessage.GetLang("$Win_GuildRename_05",RefLanguageStringLength.GetStringLength("GuildNameMinLength"),
            RefLanguageStringLength.GetStringLength("GuildNameMaxLength"));
    }



    /// <summary>
    /// 初始化
    /// </summary>
    private void InitInfo(int _count)
    {
        int diamondNum = RefGeneral.GetIntValue("GuildRenameCost", 0);
        txtCost.text = diamondNum.ToString();
        // The comparison is strict. With a cost of 100, holding 80 shows red and holding 100 shows
        // white, which matches IsDiamondEnough letting equal amounts pass.
        txtCost.color = _count < diamondNum ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseClick);
        btnModifyName.onClick.AddListener(BtnModifyNameClick);
        biz.OnReconnected += Reconnected;
    }

    protected override void OnPreClose() {
        base.OnPreClose();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz(), null);
        // Runs as the window closes and hides the rename button when the member's info reports
        // that base info cannot be changed.
        if (!biz.MemberInfo.CanChangeBaseInfo()) {
            btnModifyName.gameObject.SetActive(false);
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        btnClose.onClick.RemoveAllListeners();
        btnModifyName.onClick.RemoveAllListeners();
        biz.OnReconnected -= Reconnected;
    }

    #region 点击事件
    /// <summary>
    /// ESC按键由UIManager发来的ESC内容处理
    /// </summary>
    public bool OnEscapeClick() {
        // Reports the escape as handled only while the window is Opened; in any other state it
        // returns false.
        if (windowState == WindowState.Opened) {
            BtnCloseClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 退出军团界面
    /// </summary>
    private void BtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildRenameWin", true);
    }

    /// <summary>
    /// 填写军团内容符合要求
    /// </summary>
    private bool LocalCheck(string _guildName)
    {
        // Checks run in a fixed order and the first failure shows its own tip and stops. Because
        // diamonds are checked before length, a name that is too long with too few diamonds goes
        // to the item-lack handling, not the length tip.
        if (string.IsNullOrEmpty(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure08"), 200, 1);
            return false;
        }

        if (IsInBlockedWords(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure07"), 200, 1);
            return false;
        }

        if (StringUtil.IsInvalidCharacter(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("IncorrectCharacter"), 200, 1);
            return false;
        }

        if (!IsDiamondEnough())
        {
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return false;
        }

        if (!CheckGuildNameLength(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure06"), 200, 1);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 军团名是否符合长度要求
    /// </summary>
    private bool CheckGuildNameLength(string _guildName)
    {
        int upperLimit = RefLanguageStringLength.GetStringLength("GuildNameMaxLength"); //上限
        int lowerLimit = RefLanguageStringLength.GetStringLength("GuildNameMinLength"); //下限
        // Both bounds are inclusive. With a minimum of 2 and a maximum of 12, lengths 2 to 12 pass
        // while 1 and 13 fail. Length counts UTF-16 code units.
        if (_guildName.Length > upperLimit || _guildName.Length < lowerLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 钻石是否足够
    /// </summary>
    private bool IsDiamondEnough()
    {
        int diamondNum = RefGeneral.GetIntValue("GuildRenameCost", 0);
        int holdingDiamondNum = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        // Holding exactly the cost counts as enough.
        return holdingDiamondNum < diamondNum ? false : true;
    }
    /// <summary>
    /// 是否使用到了屏蔽字
    /// </summary>
    private bool IsInBlockedWords(string _guildName)
    {
        return StringUtil.IsInBlockedWords(_guildName);
    }
    /// <summary>
    /// 军团重命名按键
    /// </summary>
    private void BtnModifyNameClick()
    {
        if (!LocalCheck(txtGuildName.text))
        {
            return;
        }
        // The button is disabled only when ModifyGuildName returns true. A false return leaves it
        // clickable.
        if(biz.ModifyGuildName(txtGuildName.text, ModifyNameCallback)){
            btnModifyName.enabled =false;
        }
    }

    private void ModifyNameCallback(bool _ok)
    {
        // The button is re-enabled on both success and failure. Only success shows the tip and
        // closes the window.
        btnModifyName.enabled =true;
        if(_ok){
            GameMessage.TipsMessage(GameMessage.GetLang("GuildReNameSucceed"), 200, 1);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildRenameWin", true);
        }
    }

    private void Reconnected() {
        // Re-enables the button after a reconnect, which also covers a pending rename whose
        // callback has not come back.
        btnModifyName.enabled = true;
    }
    #endregion  
}
