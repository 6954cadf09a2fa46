using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using NetClient;

/// <summary>
/// 登录管理
/// The login on the login stage, step by step: language (first start), user agreement, server
/// list (JumpURLMgr, then the PHP back end), notices, sign-in (the game's own account window or the
/// platform SDK), server choice and the game server (LogicSession: connect, AccLogin, role list,
/// role creation or EnterWorld). It holds the server list that the server windows show.
/// </summary>
public class LoginMgr : Singleton<LoginMgr>
{
    #region Keys
    private const string KEY_ACCOUNT = "LoginAccountName";
    private const string KEY_PASSWORD = "LoginPassWord";
    private const string KEY_LOGINTYPE = "LoginHistoryType";
    private const string KEY_RECENTSERVER = "LoginRecentServer";
    private const string KEY_COPYRIGHT = "LoginCopyRightAffirmed";
    /// <summary>
    /// At most this many servers are kept as recently played.
    /// </summary>
    private const int RECENT_SERVER_COUNT = 4;
    /// <summary>
    /// PHP back end: the server list (same scheme as the notices' /type/502).
    /// </summary>
    public const string SERVERLIST_REQUEST_PEND = "/type/301";
    /// <summary>
    /// PHP back end: the account sign-in.
    /// </summary>
    public const string SIGNLOGIN_REQUEST_PEND = "/Login/index";
    /// <summary>
    /// Tourist accounts are the device id behind this prefix, which the account window refuses
    /// for typed accounts.
    /// </summary>
    public const string TOURIST_PREFIX = "IMEI";
    #endregion

    #region Fields
    public string accountName = string.Empty;
    public string passWord = string.Empty;
    public LoginType historyLoginType = LoginType.None;
    public ServerStateData selectedServer = new ServerStateData() { id = string.Empty };

    public List<ServerStateData> allServerList = new List<ServerStateData>();
    public List<ServerStateData> recommendServerList = new List<ServerStateData>();
    public List<ServerStateData> recentServerList = new List<ServerStateData>();
    public List<ServerStateData> recentRoleServer = new List<ServerStateData>();
    private Dictionary<string, ServerAddressData> d_serverAddress = new Dictionary<string, ServerAddressData>();

    /// <summary>
    /// Set when the player leaves role creation for the login screen.
    /// </summary>
    public bool IsBackfromNovice = false;

    /// <summary>
    /// Raised whenever selectedServer changes.
    /// </summary>
    public event Action SetSelectedServerEvent;

    private bool b_inited;
    private bool b_serverInfoGot;
    private bool b_requestingServerList;
    private bool b_connecting;
    /// <summary>
    /// The signed-in account's token (PHP sign-in or SDK); empty until signed in.
    /// </summary>
    private string s_loginToken = string.Empty;
    private Action a_loginCallBack;
    private LoginStep e_step = LoginStep.None;

    private enum LoginStep
    {
        None,
        LanguageSelect,
        CopyRight,
        ServerList,
        Announcement,
        SignIn,
        Done,
    }
    #endregion

    #region Life
    public void Init()
    {
        if (b_inited)
        {
            return;
        }
        b_inited = true;

        accountName = LocalSave.GetString(KEY_ACCOUNT) ?? string.Empty;
        passWord = LocalSave.GetString(KEY_PASSWORD) ?? string.Empty;
        historyLoginType = (LoginType)LocalSave.GetInt(KEY_LOGINTYPE);
        e_step = LoginStep.None;
        b_connecting = false;

        MsgSender.RegisterMsg(SendType.AccountLoginCallBack, OnAccountLoginCallBack);
        Session.SetLoginMgrSession(true);
    }

    public void UnInit()
    {
        if (!b_inited)
        {
            return;
        }
        b_inited = false;

        MsgSender.UnregisterMsg(SendType.AccountLoginCallBack, OnAccountLoginCallBack);
        Session.SetLoginMgrSession(false);
        a_loginCallBack = null;
        IsBackfromNovice = false;
    }

    /// <summary>
    /// Starts the steps before sign-in. Each window ends its step through ProcessAffirm*.
    /// </summary>
    public void Begin()
    {
        if (ThirdPlatformConfig.isFristLogin && RefFunctionOpen.IsFunctionOpen(50))
        {
            e_step = LoginStep.LanguageSelect;
            Singleton<UIWindowController>.Instance.OpenWindow("LanguageSelectedWin");
            return;
        }
        NextStep(LoginStep.LanguageSelect);
    }

    private void NextStep(LoginStep _finished)
    {
        switch (_finished)
        {
            case LoginStep.LanguageSelect:
                ThirdPlatformConfig.isFristLogin = false;
                if (LocalSave.GetInt(KEY_COPYRIGHT) <= 0)
                {
                    e_step = LoginStep.CopyRight;
                    Singleton<UIWindowController>.Instance.OpenWindow("CopyRightWin");
                    return;
                }
                NextStep(LoginStep.CopyRight);
                break;
            case LoginStep.CopyRight:
                e_step = LoginStep.ServerList;
                CoDelegator.Coroutine(Co_GetServerList());
                break;
            case LoginStep.ServerList:
                e_step = LoginStep.Announcement;
                CoDelegator.Coroutine(Co_RequestAnnouncement());
                Singleton<ProductConfigMgr>.Instance.RequestProductConfig();
                break;
            case LoginStep.Announcement:
                e_step = LoginStep.SignIn;
                BeginSignIn();
                break;
        }
    }

    public void ProcessAffirmLanguageSelect()
    {
        if (e_step == LoginStep.LanguageSelect)
        {
            NextStep(LoginStep.LanguageSelect);
        }
    }

    public void ProcessAffirmCopyRight()
    {
        LocalSave.SetInt(KEY_COPYRIGHT, 1);
        if (e_step == LoginStep.CopyRight)
        {
            NextStep(LoginStep.CopyRight);
        }
    }

    public void ProcessAffirmAnnouncement()
    {
        if (e_step == LoginStep.Announcement)
        {
            NextStep(LoginStep.Announcement);
        }
    }
    #endregion

    #region Server List
    public bool IsAlreadyGetServerInfo()
    {
        return b_serverInfoGot;
    }

    /// <summary>
    /// Waits for the jump address (the PHP back end), then loads the server list.
    /// </summary>
    private IEnumerator Co_GetServerList()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("WaitForServerListWin");
        while (true)
        {
            Singleton<JumpURLMgr>.Instance.BeginGetServerListURL();
            while (!Singleton<JumpURLMgr>.Instance.IsDone && Singleton<JumpURLMgr>.Instance.Error == null)
            {
                yield return null;
            }
            if (Singleton<JumpURLMgr>.Instance.IsDone)
            {
                break;
            }
            CatDebugger.LogWarning("LoginMgr : 获取跳转地址失败 " + Singleton<JumpURLMgr>.Instance.Error);
            bool retry = false;
            GameMessage.NetConfirmCancelBox(GameMessage.GetLang("WaitForServerList"), null, GameMessage.GetLang("Retry"), null, () => { retry = true; }, string.Empty);
            while (!retry)
            {
                yield return null;
            }
        }

        bool listDone = false;
        RefreshServerList(() => { listDone = true; });
        while (!listDone)
        {
            yield return null;
        }
        Singleton<UIWindowController>.Instance.CloseWindow("WaitForServerListWin", true);
        NextStep(LoginStep.ServerList);
    }

    /// <summary>
    /// Loads the server list from the PHP back end and calls _onFinish once it is in (also when
    /// the request failed: the old list stays).
    /// </summary>
    public void RefreshServerList(Action _onFinish)
    {
        if (b_requestingServerList)
        {
            return;
        }
        b_requestingServerList = true;

        Dictionary<string, string> requestDataDic = new Dictionary<string, string>();
        requestDataDic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        requestDataDic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        requestDataDic.Add("channel", ThirdPlatformConfig.ThirdPlatform_Channel);
        requestDataDic.Add("account", accountName);
        string url = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL + SERVERLIST_REQUEST_PEND;
        CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(url, requestDataDic, 10f, (bool _ok, string _text) =>
        {
            b_requestingServerList = false;
            if (_ok)
            {
                ParseServerList(_text);
            }
            else
            {
                CatDebugger.LogError("LoginMgr : 获取服务器列表失败 " + _text);
            }
            if (_onFinish != null)
            {
                _onFinish();
            }
        }));
    }

    /// <summary>
    /// The reply: {"list":[{id,na,lo,ot,ct,ip}...], "address":[{id,ip,po}...],
    /// "recommend":["id"...], "role":["id"...]}. The recently played servers are kept on this
    /// device. With no server chosen yet, the first recommended (or the newest) one is selected.
    /// </summary>
    public void ParseServerList(string _text)
    {
        JsonData root;
        try
        {
            root = JsonMapper.ToObject(_text);
        }
        catch (Exception e)
        {
            CatDebugger.LogError("LoginMgr : 服务器列表解析失败 " + e.Message);
            return;
        }

        allServerList.Clear();
        d_serverAddress.Clear();
        JsonData list = Field(root, "list");
        for (int i = 0; list != null && i < list.Count; i++)
        {
            ServerStateData data = new ServerStateData();
            data.id = Text(list[i], "id");
            data.na = Text(list[i], "na");
            data.lo = Number(list[i], "lo");
            data.ot = Time(list[i], "ot");
            data.ct = Time(list[i], "ct");
            data.ip = Number(list[i], "ip");
            if (!string.IsNullOrEmpty(data.id))
            {
                allServerList.Add(data);
            }
        }
        JsonData address = Field(root, "address");
        for (int i = 0; address != null && i < address.Count; i++)
        {
            ServerAddressData data = new ServerAddressData();
            data.id = Text(address[i], "id");
            data.ip = Text(address[i], "ip");
            data.po = Text(address[i], "po");
            d_serverAddress[data.id] = data;
        }

        recommendServerList = ServersOf(Field(root, "recommend"));
        recentRoleServer = ServersOf(Field(root, "role"));
        recentServerList.Clear();
        string[] recent = (LocalSave.GetString(KEY_RECENTSERVER) ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < recent.Length; i++)
        {
            int index = allServerList.FindIndex(s => s.id == recent[i]);
            if (index >= 0)
            {
                recentServerList.Add(allServerList[index]);
            }
        }

        b_serverInfoGot = true;

        // Keep the chosen server (with its new state) if it is still listed.
        int selected = string.IsNullOrEmpty(selectedServer.id) ? -1 : allServerList.FindIndex(s => s.id == selectedServer.id);
        if (selected >= 0)
        {
            SetSelectedServer(allServerList[selected]);
        }
        else if (recentServerList.Count > 0)
        {
            SetSelectedServer(recentServerList[0]);
        }
        else if (recommendServerList.Count > 0)
        {
            SetSelectedServer(recommendServerList[0]);
        }
        else if (allServerList.Count > 0)
        {
            SetSelectedServer(allServerList[allServerList.Count - 1]);
        }
    }

    private List<ServerStateData> ServersOf(JsonData _ids)
    {
        List<ServerStateData> result = new List<ServerStateData>();
        for (int i = 0; _ids != null && _ids.IsArray && i < _ids.Count; i++)
        {
            string id = _ids[i] == null ? string.Empty : _ids[i].ToString();
            int index = allServerList.FindIndex(s => s.id == id);
            if (index >= 0)
            {
                result.Add(allServerList[index]);
            }
        }
        return result;
    }

    private static JsonData Field(JsonData _data, string _key)
    {
        if (_data == null || !_data.IsObject || !((IDictionary)_data).Contains(_key))
        {
            return null;
        }
        JsonData value = _data[_key];
        return (value != null && value.IsArray) ? value : null;
    }

    private static string Text(JsonData _data, string _key)
    {
        if (_data == null || !_data.IsObject || !((IDictionary)_data).Contains(_key) || _data[_key] == null)
        {
            return string.Empty;
        }
        return _data[_key].ToString();
    }

    private static int Number(JsonData _data, string _key)
    {
        int value = 0;
        int.TryParse(Text(_data, _key), out value);
        return value;
    }

    /// <summary>
    /// "yyyy-MM-dd HH:mm:ss" or Unix seconds; anything else is DateTime.MinValue.
    /// </summary>
    private static DateTime Time(JsonData _data, string _key)
    {
        string text = Text(_data, _key);
        long seconds;
        if (long.TryParse(text, out seconds))
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
        }
        DateTime time;
        if (DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time))
        {
            return time;
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// Makes _server the chosen one and tells the windows.
    /// </summary>
    public void SetSelectedServer(ServerStateData _server)
    {
        selectedServer = _server;
        if (SetSelectedServerEvent != null)
        {
            SetSelectedServerEvent();
        }
    }

    /// <summary>
    /// The address of a listed server; false when the list has none for it.
    /// </summary>
    public bool TryGetServerAddress(string _id, out ServerAddressData _address)
    {
        return d_serverAddress.TryGetValue(_id, out _address);
    }
    #endregion

    #region Announcement
    private IEnumerator Co_RequestAnnouncement()
    {
        Dictionary<string, string> requestDataDic = new Dictionary<string, string>();
        requestDataDic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        requestDataDic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        requestDataDic.Add("language", LanguageSelectedWin.currentLanguageType);
        string url = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL + ThirdPlatformConfig.ThirdPlatform_NoticeRequestPEnd;
        bool done = false;
        List<AnnouncementBiz.AnnouncementContent> contents = new List<AnnouncementBiz.AnnouncementContent>();
        yield return CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(url, requestDataDic, 10f, (bool _ok, string _text) =>
        {
            done = true;
            if (_ok)
            {
                contents = AnnouncementBiz.Parse(_text);
            }
        }));
        while (!done)
        {
            yield return null;
        }
        // The window ends the step when it closes, also when there is nothing to show.
        Singleton<UIWindowController>.Instance.OpenWindow("AnnouncementWin", new AnnouncementBiz(contents));
    }
    #endregion

    #region Sign In
    /// <summary>
    /// With the game's own login the account window opens (or, with an account used before, the
    /// server window); a platform build asks its SDK.
    /// </summary>
    private void BeginSignIn()
    {
        if (Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName() == ThirdPlatformManager.LoginPlatformName.LoginPlatformName_COM)
        {
            if (historyLoginType != LoginType.None && !string.IsNullOrEmpty(accountName))
            {
                Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin");
            }
            else
            {
                Singleton<UIWindowController>.Instance.OpenWindow("LoginWin");
            }
        }
        else
        {
            Singleton<ThirdPlatformManager>.Instance.processSDKLogin("1");
        }
    }

    /// <summary>
    /// Signs the account in (Formal: accountName / passWord; Tourist: this device) and calls
    /// _callBack when that is through. Once signed in, starting again goes on to the chosen game
    /// server.
    /// </summary>
    public void StartLogin(LoginType _loginType, Action _callBack)
    {
        if (_loginType == LoginType.Tourist)
        {
            accountName = TOURIST_PREFIX + UnityEngine.SystemInfo.deviceUniqueIdentifier;
            passWord = string.Empty;
        }

        if (string.IsNullOrEmpty(accountName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RequireInputAccount"), 200f, 1f);
            return;
        }

        // Already signed in with this kind of login: go on to the game server.
        if (!string.IsNullOrEmpty(s_loginToken) && historyLoginType == _loginType && _callBack == null)
        {
            EnterSelectedServer();
            return;
        }

        a_loginCallBack = _callBack;
        historyLoginType = _loginType;

        // The sign-in check: with PHP sign-in on, the back end must accept the account first.
        if (ThirdPlatformManager.OpenPHPSignLogin)
        {
            Dictionary<string, string> requestDataDic = new Dictionary<string, string>();
            requestDataDic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
            requestDataDic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
            requestDataDic.Add("account", accountName);
            requestDataDic.Add("password", passWord);
            requestDataDic.Add("logintype", ((int)_loginType).ToString());
            string url = Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + SIGNLOGIN_REQUEST_PEND;
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(url, requestDataDic, 10f, (bool _ok, string _text) =>
            {
                if (!_ok)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("NetWorkTimeOut"), 200f, 1f);
                    return;
                }
                Singleton<ThirdPlatformManager>.Instance.OnSDKLoginCallBack(_text);
            }));
        }
        else
        {
            // PHP sign-in is off (platform or debug setting): the game server checks the account
            // itself at AccLogin.
            OnSignedIn(accountName);
        }
    }

    /// <summary>
    /// The sign-in result, from the PHP back end or the SDK: state 1 is an accepted account.
    /// </summary>
    private void OnAccountLoginCallBack(params object[] _objs)
    {
        int state = (int)_objs[0];
        string msg = _objs[1] as string;
        int id = (int)_objs[2];
        string token = _objs[3] as string;
        if (state != 1)
        {
            CatDebugger.LogWarning(string.Format("LoginMgr : 登录验证失败 state {0} msg {1}", state, msg));
            s_loginToken = string.Empty;
            GameMessage.TipsMessage(string.IsNullOrEmpty(msg) ? GameMessage.GetLang("LoginFailed") : msg, 200f, 1f);
            return;
        }
        ThirdPlatformConfig.AccountID = id;
        OnSignedIn(string.IsNullOrEmpty(token) ? accountName : token);
    }

    private void OnSignedIn(string _token)
    {
        s_loginToken = _token;
        LocalSave.SetString(KEY_ACCOUNT, accountName);
        LocalSave.SetString(KEY_PASSWORD, passWord);
        LocalSave.SetInt(KEY_LOGINTYPE, (int)historyLoginType);
        Singleton<ThirdPlatformConfig>.Instance.loginUserInfo = accountName;

        Action callBack = a_loginCallBack;
        a_loginCallBack = null;
        if (callBack != null)
        {
            callBack();
            Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin", null, null);
        }
        else
        {
            EnterSelectedServer();
        }
    }

    /// <summary>
    /// Forgets the sign-in (platform account switched or logged out).
    /// </summary>
    public void ClearLoginToken()
    {
        s_loginToken = string.Empty;
    }
    #endregion

    #region Game Server
    /// <summary>
    /// Connects to the chosen server and logs in. The server must be open (ServerSelectedBiz
    /// checks the same when choosing).
    /// </summary>
    private void EnterSelectedServer()
    {
        if (b_connecting)
        {
            return;
        }
        ServerAddressData address;
        if (string.IsNullOrEmpty(selectedServer.id) || !TryGetServerAddress(selectedServer.id, out address))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("serverbug"), 200f, 1f);
            return;
        }
        if ((ServerState)selectedServer.lo == ServerState.Maintain || selectedServer.ot > DateTime.Now)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("serverbug"), 200f, 1f);
            return;
        }
        uint serverId;
        if (!uint.TryParse(selectedServer.id.Trim(), out serverId))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("serverbug"), 200f, 1f);
            return;
        }

        b_connecting = true;
        ThirdPlatformConfig.ServerID = selectedServer.id;
        ThirdPlatformConfig.ServerName = selectedServer.na;
        ThirdPlatformConfig.ServerIP = address.ip;
        ThirdPlatformConfig.ServerPoint = address.po;
        AddRecentServer(selectedServer.id);

        FightSession.Instance.Destroy();
        LogicSession.Instance.Destroy();
        LogicSession.Instance.Build(address.ip, address.po, () =>
        {
            LogicSession.Instance.AccLogin(true, serverId, accountName, passWord, s_loginToken, historyLoginType, OnRoleList);
        });
    }

    private void AddRecentServer(string _id)
    {
        List<string> ids = new List<string>((LocalSave.GetString(KEY_RECENTSERVER) ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        ids.Remove(_id);
        ids.Insert(0, _id);
        if (ids.Count > RECENT_SERVER_COUNT)
        {
            ids.RemoveRange(RECENT_SERVER_COUNT, ids.Count - RECENT_SERVER_COUNT);
        }
        LocalSave.SetString(KEY_RECENTSERVER, string.Join(",", ids.ToArray()));
    }

    /// <summary>
    /// A role goes into the world; an account without one creates it first.
    /// </summary>
    private void OnRoleList(List<PlayerRoleBriefInfo> _roles)
    {
        b_connecting = false;
        if (_roles.Count > 0 && !IsBackfromNovice)
        {
            ThirdPlatformConfig.PlayerName = _roles[0]._name;
            ThirdPlatformConfig.PlayerLevel = _roles[0]._level;
            LogicSession.Instance.EnterWorld();
        }
        else if (_roles.Count > 0)
        {
            IsBackfromNovice = false;
            LogicSession.Instance.EnterWorld();
        }
        else
        {
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.CreateRole;
            DungeonStage.LoadDungeon((int)EDungeonType.CreateRole);
        }
    }

    /// <summary>
    /// LogicSession: the world is entered on the player's login.
    /// </summary>
    public void OnEnterWorld()
    {
        e_step = LoginStep.Done;
        Singleton<CharacterMgr>.Instance.IsLogined = true;
        Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin", true);
        EnterGameWin.EnterGame();
    }

    /// <summary>
    /// LogicSession: the player's snapshot that EnterWorld is answered with (also after a
    /// reconnection): the role, its currencies, the guide progress, the main city's buildings and
    /// the timers of the buildings' production.
    /// </summary>
    public void OnPlayerInfo(MyPlayerInfo2 _info)
    {
        CharacterMgr character = Singleton<CharacterMgr>.Instance;
        character.TeamName.Value = _info._name;
        character.TeamLevel.Value = _info._level;
        character.Exp.Value = (int)_info._exp;
        character.VipLevel.Value = _info._vip_level;
        character.VipExp.Value = (int)_info._vip_exp;
        character.PlayerId.Value = (int)_info._player_id;
        character.Sex.Value = _info._sex;
        ThirdPlatformConfig.PlayerID = _info._player_id;
        ThirdPlatformConfig.PlayerName = _info._name;
        ThirdPlatformConfig.PlayerLevel = _info._level;

        ICurrencyData currency = Singleton<CurrencyMgr>.Instance.Data;
        currency.InitCurrencyValue((int)_info._gold, ItemType.Gold);
        currency.InitCurrencyValue((int)_info._diamond, ItemType.Diamond);
        currency.InitCurrencyValue(_info._energy, ItemType.Energy);
        currency.InitCurrencyValue((int)_info._crystal, ItemType.Crystal);
        currency.InitCurrencyValue(_info._vigour, ItemType.Vigour);
        currency.InitCurrencyValue(_info._petroleum, ItemType.Petroleum);
        currency.InitCurrencyValue((int)_info._prestige, ItemType.Reputation);
        currency.InitCurrencyValue((int)_info._cloud_iron, ItemType.CloudIron);

        Singleton<GameGuideManager>.Instance.SetGuideStep(_info._guide);

        IMainCityNetWork mainCity = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();
        if (!string.IsNullOrEmpty(_info._bldgs_info))
        {
            mainCity.SetBuildingBaseData(_info._bldgs_info);
        }
        mainCity.SetBuildingTimerData(_info._timer_set);
        Singleton<PersistentMgr>.Instance.GetInterface<IProduceNet>().InitProduceData(_info._timer_set);

        // Heroes (with their skill levels and training), star souls, equipment (worn on its hero or in the bag), items and the head icon; a hero's properties are computed as it is activated and dressed.
        StarSoulModel starSouls = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        starSouls.UpdateServerStarSoulSet(_info._star_souls);
        Func<EquipInfo, int, HeroEquip> toEquip = (_e, _heroId) => new HeroEquip((int)_e._inst_id, new Item(_e._item_id), _heroId, _e._star_phase, _e._star, _e._level,
            _e._refine_lv, _e._refine_exp, (int)_e._exp, _e._break_lv, null, _heroId != 0, _e._glyphs_info, _e._rand_attr);
        Dictionary<int, HeroEquip> equips = new Dictionary<int, HeroEquip>();
        HeroModule.BizHero.Initialize();
        for (int i = 0; i < _info._hero_set.Count; i++)
        {
            HeroInfo4 hero = _info._hero_set[i];
            starSouls.UpdateServerStarSoulSet(hero._star_soul_set, hero._hero_id);
            HeroModule.BizHero.ActiveHero(hero._hero_id, (int)hero._exp, hero._level, hero._star);
            if (!string.IsNullOrEmpty(hero._skills_level))
            {
                // Moba 1-2, rage 1-3, special, as the skill replies give them.
                int[] skills = Array.ConvertAll(hero._skills_level.Split(','), int.Parse);
                HeroModule.BizHero.SetSkillTrainData(hero._hero_id, new SkillTrainData { mobaLevel01 = skills[0], mobaLevel02 = skills[1], rageLevel01 = skills[2], rageLevel02 = skills[3], rageLevel03 = skills[4], specialLevel = skills[5] });
            }
            if (!string.IsNullOrEmpty(hero._train_save_attr))
            {
                HeroModule.BizHero.AddHeroTrainData(hero._hero_id, new HeroTrainResultData(hero._train_save_attr));
            }
            HeroModule.BizHero.SetHeroTrainTempString(hero._hero_id, hero._train_temp_attr ?? string.Empty);
            for (int j = 0; j < hero._equips.Count; j++)
            {
                HeroEquip worn = toEquip(hero._equips[j]._equip, hero._hero_id);
                equips[worn.InstanceId] = worn;
                HeroModule.BizHero.DataHeroWearEquip(worn, hero._hero_id);
            }
        }
        for (int i = 0; i < _info._equip_set.Count; i++)
        {
            equips[(int)_info._equip_set[i]._inst_id] = toEquip(_info._equip_set[i], 0);
        }
        Singleton<ItemManager>.Instance.AddEquipment(equips);
        for (int i = 0; i < _info._other_item_set.Count; i++)
        {
            Singleton<ItemManager>.Instance.SetOneItem(_info._other_item_set[i]._item_id, _info._other_item_set[i]._quantity);
        }
        character.ChangeTeamHeadIcon(_info._icon);

        // The luck draw: draw counts and the free draws' timers.
        ILuckDrawNetwork luckDraw = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawNetwork>();
        luckDraw.AddLuckDrawBaseData(_info._draw_info);
        luckDraw.AddLuckDrawTimerData(_info._timer_set);
        // The guild skills the role has learned (GuildCultivateModel keeps them; a hero's properties count them).
        Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>().InitGuildSkill(_info._guild_skill);
        // Social: the quests' server counts, the unread mails, the online rewards' state (global count 1: seconds online before this session, 2: the rewards taken), the free glyph rolls left (3).
        Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>().SetQuestData(_info._dynamic_global_count_set);
        character.newMail = _info._num_new_mails;
        foreach (GlobalCount count in _info._global_count_set)
        {
            if (count._type == 1)
            {
                character.OnlineActivitySeconds = (int)count._count;
            }
            else if (count._type == 2)
            {
                character.OnlineActivityRewardsState = (int)count._count;
            }
            else if (count._type == 3)
            {
                character.GlyphsRandom.Value = (int)count._count;
            }
        }

        // Chapter and stage progress, star rewards (the first one shows the role's hero's shards),
        // and the dungeon teams.
        character.RoleHeroId = _info._role_hero_id;
        ChapterModel chapter = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        int newestChapterId;
        int.TryParse(_info._newest_chapter_id, out newestChapterId);
        chapter.SetServerChapterId(newestChapterId);
        chapter.InitChapterStarDict(_info._custom_pass_set._star_set);
        chapter.InitChallengeDailyTimes(_info._custom_pass_set._today_times_set);
        chapter.InitChallengeDailyBuyTimes(_info._custom_pass_set._today_buy_set);
        chapter.SetChapterRewardInfoList(_info._chapter_set);
        chapter.SetStarRewardFlag((int)_info._star_reward_receive);
        foreach (DungeonTeam team in _info._dungeon_team_set)
        {
            BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(team._dungeon_type);
            for (int i = 0; i < team._hero_id_set.Count; i++)
            {
                teamBiz.InitAddHero(team._hero_id_set[i], i);
            }
            teamBiz.SetCaptainId();
        }

        // A hero's rank, break and unique weapon level (with its skills and training once more) through the one loader of those fields, BizHero.ReInstallWithInheritResult, which the hero's snapshot record matches field for field; that loader leaves the rune slots empty.
        for (int i = 0; i < _info._hero_set.Count; i++)
        {
            HeroInfo4 hero = _info._hero_set[i];
            HeroModule.BizHero.ReInstallWithInheritResult(new HeroInheritInfo { _hero_id = hero._hero_id, _level = hero._level, _star = hero._star, _rank = hero._rank, _exp = hero._exp, _runes = hero._runes ?? string.Empty,
                _breach_lv = hero._breach_lv, _train_save_attr = hero._train_save_attr, _train_temp_attr = hero._train_temp_attr, _skills_level = hero._skills_level, _weapon_level = hero._weapon_level });
        }
        // The hero arrays (HeroArrayWin) are asked once the heroes are in.
        Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>().RequestQueryHeroArray(null);
        // The UGC cards, whose tiers add to the heroes' stats, are asked at login too, not only when the world map opens.
        Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>().RequestQueryCultivateAndFormInfo(null);
        // The convenient shop's goods, which the purchase windows read at once (ItemPurchaseBiz, WinResourcePurchaseBiz), are asked at each login, not only at the day's reset.
        Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>().RequestShopInfo(ShopType.ConvenientBuyShop, null);
    }

    /// <summary>
    /// LogicSession: the game server refused the login; back to the server window.
    /// </summary>
    public void OnLogicLoginFailed(InCodes _code)
    {
        b_connecting = false;
        LogicSession.Instance.Destroy();
        GameMessage.TipsMessage(GameMessage.GetLang("serverbug"), 200f, 1f);
    }

    /// <summary>
    /// Debug panel: goes into the game with the chosen server and the current account (a tourist
    /// when none was used before), as the platform's login would.
    /// </summary>
    public void ThirdPlatformDebugEnterGame()
    {
        // Goes through StartLogin, so the sign-in check applies as for the player's own login.
        StartLogin(historyLoginType == LoginType.None ? LoginType.Tourist : historyLoginType, null);
    }
    #endregion
}
