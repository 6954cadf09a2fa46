/*
 * Shows one guild's details from the GuildSpecificInfo held by the GuildInfoBiz passed in as
 * windowBiz, and colours the level, power and member figures red when they would block the player
 * from joining. Only one of the apply and cancel buttons is visible at a time, chosen by whether
 * an application is already complete. Apply repeats the level, power and capacity checks locally
 * before asking the biz to send the request. The apply and cancel callbacks both update the entry
 * on Biz.CurGuildGroup, show a tip and close the window, and do nothing on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;


public class GuildInfoWin : UIBaseWindow, IEscapeClickHandler
{
    //关闭按钮
    private Button btnClose;
    //公会申请右方按钮
    private Button btnGuildApply;
    private Button btnGuildApplyCancel;
    private Image imgIcon;
    private Text txtLevel;
    private Text txtName;
    private Text txtLevelLimit;
    private Text txtPowerLimit;
    private Text txtMemberNum;
    private Text txtDeclaration;



    /// <summary>
    /// Cached by InitInfoWin so the click handlers check against the same data that is on display.
    /// </summary>
    private GuildSpecificInfo info;
    private GuildInfoBiz Biz;
    



    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildInfoMain/Btn_Close");
        btnGuildApply = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildInfoMain/Btn_GuildApply");
        btnGuildApplyCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildInfoMain/Btn_GuildApplyCancel");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_GuildIcon/Btn_Icon/Img_Icon");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_GuildName/Txt_Level");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_GuildName/Txt_Name");
        txtLevelLimit = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_LevelLimit/Txt_LevelLimit");
        txtPowerLimit = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_PowerLimit/Txt_PowerLimit");
        txtMemberNum = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_Number/Txt_MemberNum");
        txtDeclaration = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfoMain/Go_GuildInfo/Go_Declaration/Txt_Declaration");
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // windowBiz must be a GuildInfoBiz; its SpecificInfo fills every label.
        Biz = windowBiz as GuildInfoBiz;
        InitInfoWin(Biz.SpecificInfo);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Every listener added here is removed in OnPreClose, so each opening has one handler per
        // button.
        btnClose.onClick.AddListener(btnCloseOnClick);
        btnGuildApply.onClick.AddListener(btnGuildApplyOnClick);
        btnGuildApplyCancel.onClick.AddListener(btnGuildApplyCancelOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        //删除创建按钮侦听
        btnClose.onClick.RemoveAllListeners();
        btnGuildApply.onClick.RemoveAllListeners();
        btnGuildApplyCancel.onClick.RemoveAllListeners();
    }


    /// <summary>
    /// Esc键点击事件
    /// </summary>
    /// <returns>The escape click.</returns>
    public bool OnEscapeClick()
    {
        // Returns true only while the window is open, after requesting its close.
        if (base.windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }

    #region BizInit
    private void InitInfoWin(GuildSpecificInfo _info)
    {
        info = _info;
        txtLevel.text = GameMessage.GetLang("GuildLevel", _info.level);
        txtName.text = _info.name;
        txtLevelLimit.text = _info.levelLimit.ToString();
        // A requirement shows white when met and red when not; for example, a level limit of 20
        // shows red for team level 18 and white for 20.
        txtLevelLimit.color = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= info.levelLimit ? Constant.CatColorWhite : Constant.CatColorRed;
        txtPowerLimit.text = _info.powerLimit.ToString();
        txtPowerLimit.color = Singleton<CharacterMgr>.Instance.CombatPower.Value >= info.powerLimit ? Constant.CatColorWhite : Constant.CatColorRed;
        RefGuildLevel refLevelData = RefGuildLevel.GetRefData(_info.level);
        // Capacity comes from the guild level table; for example, 30 members in a guild whose
        // level allows 30 shows "30/30" in red, because the guild is full.
        txtMemberNum.text = StringUtil.StringBuild(_info.memberNum, "/", refLevelData.maxMember);
        txtMemberNum.color = _info.memberNum < refLevelData.maxMember ? Constant.CatColorWhite : Constant.CatColorRed;
        // Only an empty string switches to the default declaration text.
        txtDeclaration.text = _info.declaration == string.Empty ? GameMessage.GetLang("GuildDeclarationDefault") : _info.declaration;
        RefIcon.SetSprite(imgIcon, Biz.GetCurGuildIcon(_info.icon));
        // A complete application hides apply and shows cancel; otherwise it is the reverse.
        BtnChangeApply(!_info.isCompleteApply);
    }
    #endregion
    
    #region 事件

    private void  BtnChangeApply(bool _isNoApply)
    {

        // The two buttons are always set opposite to each other.
        btnGuildApply.gameObject.SetActive(_isNoApply);
        btnGuildApplyCancel.gameObject.SetActive(!_isNoApply);
                
    }

    private void btnCloseOnClick()
    {
        //退回GuildNotJoinWin
        Singleton<UIWindowController>.Instance.CloseWindow("GuildInfoWin");

    }


    /// <summary>
    /// 点击申请事件
    /// </summary>
    private void btnGuildApplyOnClick()
    {
        //等级或战斗力不足
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < info.levelLimit || Singleton<CharacterMgr>.Instance.CombatPower.Value < info.powerLimit)
        {
            //Tips提示等级或战斗力还不能加入公会，快去升级吧！
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure02"));
            return;
        }
        //根据公会等级判断公会最大人数
        RefGuildLevel refLevelData = RefGuildLevel.GetRefData(info.level);
        // Like the level and power check above, this uses values at click time, which may differ
        // from the colours set when the window opened; a count equal to the maximum counts as
        // full.
        if (info.memberNum >= refLevelData.maxMember)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure01"));
            return;
        }
        // The request is sent only after both local checks pass.
        Biz.ApplyJoinGuild(QueryApplyJoinGuildCallBack);
    }

    /// <summary>
    /// 申请加入公会请求反馈，解耦合
    /// </summary>
    /// <param name="_isOk"></param>
    private void QueryApplyJoinGuildCallBack(bool _isOk)
    {
        // On success the entry is marked as applied (the cancel callback passes false), a tip is
        // shown and the window closes; on failure nothing changes.
        if (_isOk)
        {
            //改变左边按钮
            Biz.CurGuildGroup.ApplyChange(true);

            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyOK"));

            //关闭窗口
            btnCloseOnClick();
        }
    }

    private void btnGuildApplyCancelOnClick()
    {

        //发申请取消请求
        Biz.CancelJoinGuild(CancelJoinGuildCallBack);
    }

    private void CancelJoinGuildCallBack(bool _isOk)
    {
        if (_isOk)
        {
            //改变左边按钮
            Biz.CurGuildGroup.ApplyChange(false);

            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyCancel"));

            //关闭窗口
            btnCloseOnClick();
        }
    }
    #endregion
}
