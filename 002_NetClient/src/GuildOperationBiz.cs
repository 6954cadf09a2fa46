/*
 * Serves as the data object behind the guild management windows: it checks the local player's
 * guild permissions and forwards edits and join-request handling to IGuildOperation. Each instance
 * reads IGuildOperation and IGuildData from PersistentMgr and looks up the current player's
 * GuildMember record once, at construction. The static OpenWin methods close the management hub
 * window, build a fresh instance and pass it to the window they open. Edit requests are sent only
 * when the local checks pass, and the outcome reaches the caller through its callback.
 */
using System;
public class GuildOperationBiz : CatBizBase
{
    //UI callbacks
    //request join list callback
    System.Action<bool> requestJoinListCallBack;

    IGuildOperation guildOperation;
    IGuildData guildData;
    /// <summary>
    /// Looked up once in the constructor, so permission checks use the member record as it was when
    /// the instance was built.
    /// </summary>
    GuildMember myGuildMemberInfo;

    public GuildOperationBiz()
    {
        guildOperation = PersistentMgr.Instance.GetInterface<IGuildOperation>();
        int playerId = CharacterMgr.Instance.PlayerId.Value;
        guildData = PersistentMgr.Instance.GetInterface<IGuildData>();
        myGuildMemberInfo = guildData.GetGuildMemberData(playerId);
    }

	/// <summary>
	/// Set only by the bool constructor; it is the only difference between the notice and
	/// declaration editors, which open the same text edit window.
	/// </summary>
	bool isInNotice = false;
	// for text edit
	public GuildOperationBiz(bool _isInNotice){
		guildOperation = PersistentMgr.Instance.GetInterface<IGuildOperation>();
		int playerId = CharacterMgr.Instance.PlayerId.Value;
		guildData = PersistentMgr.Instance.GetInterface<IGuildData>();
		myGuildMemberInfo = guildData.GetGuildMemberData(playerId);

		isInNotice = _isInNotice;
	}
	public IGuildData GuildData
	{
		get{return guildData;}
	}
	public GuildMember MemberInfo
	{
		get{return myGuildMemberInfo;}
	}

    public IGuildOperation GuildOperation
    {
        get { return guildOperation; }
    }

	public bool IsInNotice
	{
		get{ return isInNotice;}
	}

	public int GetCurGuildIconId(){
		return guildData.GetGuildBaseData().Icon;
	}

	public string GetNotice(){
		return guildData.GetGuildBaseData().Notice;
	}
	public string GetDeclaration(){
		return guildData.GetGuildBaseData().Declaration;
	}

    /// <summary>
    /// The same-name and diamond checks return at once, so only one of them can act. The
    /// permission, length and blocked-word checks all run and each clears ret, so a name that fails
    /// both the length and blocked-word checks shows two tips.
    /// </summary>
    bool CanModifyGuildName(string _guildName)
    {
        int cost = GeneralDefine.Instance.GuildRenameCost;
        ICurrencyData currencyData = CurrencyMgr.Instance.Data;
        int diamond = currencyData.GetCurrency(ItemType.Diamond);
		
		if(guildData.GetGuildBaseData().Name == _guildName) {
			GameMessage.TipsMessage("名字不能与原来的相同");
			return false;
		}

        // The diamond check comes before the permission check, so a member without rename rights
        // who lacks diamonds gets the currency-lack handling rather than a permission result.
        if(cost > diamond)
        {
            ItemManager.Instance.ProcessCurrencyLack(ItemType.Diamond);
            return false;
        }

        bool ret = myGuildMemberInfo.CanChangeBaseInfo();

        int length = _guildName.Length;
        // The name must lie within the configured bounds, inclusive: with a maximum of 12, a
        // 12-character name passes and a 13-character one fails.
        if(length > RefLanguageStringLength.GetStringLength("GuildNameMaxLength")
            || RefLanguageStringLength.GetStringLength("GuildNameMinLength") > length)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildNameLengthError"));
            ret = false;
        }

        if(StringUtil.IsInBlockedWords(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildNameInvalidate"));
            ret = false;
        }

        return ret;
    }

    public bool ModifyGuildName(string _name, System.Action<bool> _callback)
    {
        // The rename request goes out only after every check in CanModifyGuildName passes; the
        // server result arrives through _callback.
        if (CanModifyGuildName(_name))
        {
            guildOperation.SetGuildName(_name, _callback);
        }
        return false;
    }

    public bool ModifyGuildIcon(int _id, System.Action<bool> _callback)
    {
        
		if(myGuildMemberInfo.CanChangeBaseInfo())
        {
            guildOperation.SetGuildIcon(_id, _callback);
        }
        return false;
    }

    public bool ModifyGuildNotice(string _notice, System.Action<bool> _callback)
    {
        if (myGuildMemberInfo.CanEditGuildNotice())
        {
            guildOperation.SetGuildNotice(_notice, _callback);
        }
        return false;
    }
	
    public bool ModifyGuildDeclaration(string _declaration, System.Action<bool> _callback)
    {
        if (myGuildMemberInfo.CanEditGuildDeclaration())
        {
            guildOperation.SetGuildDeclaration(_declaration, _callback);
        }
        return false;
    }

    public bool ModifyGuildRequirement(JoinRequirement _requirement, System.Action<bool> _callback)
    {
        if (myGuildMemberInfo.CanEditRequirement())
        {
            guildOperation.SetJoinRequirement(_requirement.level, _requirement.power, _callback);
        }
        return false;
    }
	
	/// <summary>
	/// Only one UI callback is kept, so a second call before the first reply replaces it and the
	/// first caller is never notified.
	/// </summary>
	public void RequestJoinList(System.Action<bool> _uiCallback)
	{
		requestJoinListCallBack = _uiCallback;
		guildOperation.RequestJoinRequest(QueryJoinListCallback);
	}
	
	/// <summary>
	/// Relays the server result to the stored UI callback, and is skipped when no callback was
	/// given.
	/// </summary>
	void QueryJoinListCallback(bool _ok)
	{
		if(null != requestJoinListCallBack)
		{
			requestJoinListCallBack(_ok);
		}
	}
	
	public void PassJoinRequest(int _playerInstId, System.Action<bool> _uiCallback)
	{
		guildOperation.AcceptJoin(_playerInstId, _uiCallback);
	}

	public void RefuseJoinRequest(int _playerInstId, System.Action<bool> _uiCallback)
	{
		guildOperation.RefuseJoin(_playerInstId, _uiCallback);
	}

	public void BatchRefuseJoinRequest(System.Action<bool> _uiCallback)
	{
		guildOperation.BatchRefuseJoin(_uiCallback);
	}

	/// <summary>
	/// The hub window is closed before the editor opens, and the new instance reads the member
	/// record at that moment.
	/// </summary>
	public static void  OpenWinModifyGuildName()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin", true);
		GuildOperationBiz data = new GuildOperationBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildRenameWin",data);
	}
	
	public static void  OpenWinModifyGuildJobName()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin", true);
		GuildJobRenameBiz data = new GuildJobRenameBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildJobRenameWin",data);
	}

	public static void  OpenWinModifyGuildIcon()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin", true);
		GuildOperationBiz data = new GuildOperationBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildIconChangeWin",data);
	}
	
	public static void  OpenWinModifyGuildNotice()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin", true);
		// True marks the text editor as editing the notice rather than the declaration.
		GuildOperationBiz data = new GuildOperationBiz(true);
		Singleton<UIWindowController>.Instance.OpenWindow("GuildTextEditWin",data);
	}
	
	public static void  OpenWinJoinGuildList()
	{
	}
	
	/// <summary>
	/// Opening the requirement editor waits for the manage info request, so the window opens only
	/// after that data arrives.
	/// </summary>
	public static void  OpenWinJoinRequirement()
	{
		IGuildOperation guildOperation = PersistentMgr.Instance.GetInterface<IGuildOperation>();
		guildOperation.RequestManageInfo(OpenWinJoinRequirementCallBack);
	}
	/// <summary>
	/// On failure nothing happens: the hub window stays open and no editor is shown.
	/// </summary>
	public static void OpenWinJoinRequirementCallBack(bool _ok){
		if(_ok)
		{
			Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin", true);
			GuildOperationBiz data = new GuildOperationBiz();
			Singleton<UIWindowController>.Instance.OpenWindow("GuildlimitEditWin",data);
		}	
	}
	
	public static void  OpenWinGuildDecleration()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin", true);
		// False makes the shared text edit window work on the declaration.
		GuildOperationBiz data = new GuildOperationBiz(false);
		Singleton<UIWindowController>.Instance.OpenWindow("GuildTextEditWin",data);
	}
}
