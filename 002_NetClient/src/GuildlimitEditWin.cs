/*
 * Lets a guild manager edit the level and power a player needs to join the guild. AddSubscribe
 * fills both input fields from the guild's current requirement. The confirm button caps the
 * entered values at configured maximums and sends them through the biz, and a success closes the
 * window. OnPreClose reopens the guild management window on the way out.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuildlimitEditWin : UIBaseWindow,IEscapeClickHandler
{
    private Button btnGuildlimitEdit;
    private Button btnClose;
    private InputField ipfLevelLimit;
    private InputField ipfPowerLimit;


    private GuildOperationBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnGuildlimitEdit = UGUITool.GetChildControl<Button>(gameObject,"Go_GuildlimitEdit/Btn_GuildlimitEdit");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildlimitEdit/Btn_Close");
        ipfLevelLimit = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildlimitEdit/Go_GuildLimitInfo/Go_LevelLimit/Ipf_LevelLimit");
        ipfPowerLimit = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildlimitEdit/Go_GuildLimitInfo/Go_PowerLimit/Ipf_PowerLimit");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnGuildlimitEdit.onClick.AddListener(btnGuildlimitEditOnClick);
        btnClose.onClick.AddListener(btnCloseOnClick);
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }

    void InitInfo()
    {
        ipfLevelLimit.text = biz.GuildData.GetGuildBaseData().Requirement.level.ToString();
        ipfPowerLimit.text = biz.GuildData.GetGuildBaseData().Requirement.power.ToString();
    }

    void btnGuildlimitEditOnClick()
    {
        int _levelint = 0;
        int _powerint = 0;
        int.TryParse(ipfLevelLimit.text, out _levelint);
        // A field that cannot be parsed becomes 0. Values at or above the configured maximum are
        // capped to it, so 150 against a maximum of 100 becomes 100.
        if (_levelint>= RefGeneral.GetIntValue("GuildJoinLevelLimitMax",0))
        {
            _levelint = RefGeneral.GetIntValue("GuildJoinLevelLimitMax", 0);
        }
        int.TryParse(ipfPowerLimit.text, out _powerint);
        if (_powerint >= RefGeneral.GetIntValue("GuildJoinPowerLimitMax", 0))
        {
            _powerint = RefGeneral.GetIntValue("GuildJoinPowerLimitMax", 0);
        }

        JoinRequirement _joinRequirement = new JoinRequirement(_levelint, _powerint);

        biz.ModifyGuildRequirement(_joinRequirement, ModifyGuildRequirementCallBack);

    }

    /// <summary>
    /// On failure the window stays open with the entered values.
    /// </summary>
    void ModifyGuildRequirementCallBack(bool _isOk)
    {
        if(_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinConditionEditSucceed"), 200f, 1f);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildlimitEditWin", true);
        }
    }

    void btnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildlimitEditWin", true);
    }


    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnGuildlimitEdit.onClick.RemoveAllListeners();
        // Because this runs in OnPreClose, each close path here (Close, Escape and a successful
        // edit) reopens the management window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz(), null);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitInfo reads biz.GuildData straight away, so the window must be opened with a
        // GuildOperationBiz.
        biz = windowBiz as GuildOperationBiz;
        InitInfo();
    }
}
