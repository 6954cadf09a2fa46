/*
 * Client-side chat store that keeps world, guild, room, team, private and system messages, sends
 * chat requests and handles pushed chat notifications. Init registers the notification handlers
 * and takes the FriendModel whose blacklist most read and receive paths need, and Unit removes
 * those handlers. Each send or read keeps its callback and outgoing item in a single field and
 * calls ProtoSender; the matching OnRecv_ handler then updates the channel lists before calling
 * back. Incoming messages pass a blacklist filter, which is fetched on demand when not yet loaded.
 * They are then forwarded to the open chat window through WinMsg or queued for ShowInfo, which
 * shows one every two seconds. A GameTimer countdown and two system lists feed the marquee and the
 * chat-window system messages.
 */
using UnityEngine;
using System.Collections;
using NetClient;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// Implements IChatData and IPersistent; code in this class reaches the registered instance through
/// PersistentMgr.GetInterface, as FriendListToChat and ReceiveSysChat do.
/// </summary>
public class ChatModel : IChatData,IPersistent {

    /// <summary>
    /// Private messages grouped by the other player's ID; filled by OnRecv_ChatReadPrivate, pushed
    /// private messages and successful private sends.
    /// </summary>
    Dictionary<int, List<ChatData>> PrivateChannel = new Dictionary<int, List<ChatData>>();
    List<ChatData> GuildChannel = new List<ChatData>();
    List<ChatData> RoomChannel = new List<ChatData>();
    List<ChatData> TeamChannel = new List<ChatData>();
    /// <summary>
    /// Stays null until OnRecv_ChatReadWorld succeeds; that null is how ChatReadWorldCallBack and
    /// ReceiveWorldCallBack decide whether world history still has to be fetched, and adding to it
    /// before then would throw.
    /// </summary>
    List<ChatData> WorldChannel;
    ChatType chatType;
    /// <summary>
    /// Red-point flags exposed as UniRx reactive properties so views can subscribe; of these, only
    /// privateRedpoint is set by this class itself, when a private message arrives while the chat
    /// window is closed.
    /// </summary>
    ReactiveProperty<bool> privateRedpoint = new ReactiveProperty<bool>(false);
    ReactiveProperty<bool> worldRedpoint = new ReactiveProperty<bool>(false);
    ReactiveProperty<bool> teamRedpoint = new ReactiveProperty<bool>(false);
    ReactiveProperty<bool> guildRedpoint = new ReactiveProperty<bool>(false);
    ReactiveProperty<bool> roomRedpoint = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Seconds left until today's duel opening time; counted down by CountDownUpdate.
    /// </summary>
    int peakCountDown;
    /// <summary>
    /// Frame time accumulated toward the next whole second of the countdown.
    /// </summary>
    float temptime;
    /// <summary>
    /// Must run before any read, send or receive that consults the blacklist, since friendData is
    /// assigned only here; each handler registered here has a matching removal in Unit.
    /// </summary>
    public void Init()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2WorldInviteJoinNotify, Boss2WorldInviteJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2TeamSayNotify, Boss2TeamSayNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddChatNotify, AddGuildChatNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ChatPrivateNotify, OnRecv_ChatPrivate);
        LogicSession.Instance.RegNotifyHandler(InCodes.GmPlayerBannedChatNotify, OnRecv_GmPlayerBannedChat);
        friendData = PersistentMgr.Instance.GetInterface<FriendModel>();
    }

    /// <summary>
    /// Undoes Init's registrations; of the channel lists only TeamChannel is cleared, the others
    /// keep their contents.
    /// </summary>
    public void Unit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2WorldInviteJoinNotify, Boss2WorldInviteJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2TeamSayNotify, Boss2TeamSayNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddChatNotify, AddGuildChatNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ChatPrivateNotify, OnRecv_ChatPrivate);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GmPlayerBannedChatNotify, OnRecv_GmPlayerBannedChat);
        TeamChannel.Clear();
    }
    /// <summary>
    /// Time of the last voice send; starts at TimeUtil.dt_2014, so GetVoiceCD measures from that
    /// fixed time until SetVoiceTime is first called.
    /// </summary>
    System.DateTime VoiceSetTime = TimeUtil.dt_2014;
    public void SetVoiceTime()
    {
        VoiceSetTime = TimeUtil.GetCurrentTimeByClient();
    }
    /// <summary>
    /// Delegates to TimeUtil.GetDeltaTimeInSeconds with the current client time and VoiceSetTime.
    /// </summary>
    public double GetVoiceCD()
    {
        return TimeUtil.GetDeltaTimeInSeconds(TimeUtil.GetCurrentTimeByClient(), VoiceSetTime);
    }
    /// <summary>
    /// Works out how far away today's DuelistOpenTime hour is and starts a per-frame countdown only
    /// if that moment is still ahead. Example: opening hour 20 and now 19:30:00 give a delta of
    /// -1800 seconds, so peakCountDown becomes 1800; at 20:10 the delta is +600 and no countdown
    /// starts.
    /// </summary>
    public void InitPeakCountDown()
    {
        var dt_now = TimeUtil.GetCurrentTimeByClient();
        var openpeakTime = RefGeneral.GetIntValue("DuelistOpenTime");
        // The config value is used as the hour with minutes and seconds at zero, so it must be
        // within 0 to 23 or the DateTime constructor throws.
        var dt_today_peak_open = new System.DateTime(dt_now.Year, dt_now.Month, dt_now.Day, openpeakTime, 0, 0);
        var ts_delta = dt_now - dt_today_peak_open;
        peakCountDown = (int)ts_delta.TotalSeconds;
        // Any earlier registration is removed before deciding, so a call made after the opening
        // time also stops a running countdown.
        GameTimer.Instance.UpdateCallBack.Del(CountDownUpdate);
        if (peakCountDown <= 0)
        {
            // A delta of exactly zero also takes this branch; CountDownUpdate then broadcasts on
            // its first tick.
            peakCountDown = Mathf.Abs(peakCountDown);
            temptime = 0;
            GameTimer.Instance.UpdateCallBack.Add(CountDownUpdate);
        }
    }

    /// <summary>
    /// Called every frame by GameTimer while registered. Time accumulates until it reaches one
    /// second, then resets to zero instead of being reduced by one, so each decrement takes at
    /// least a full second and the leftover fraction is dropped.
    /// </summary>
    private void CountDownUpdate(float _deltaTimie)
    {
        if (peakCountDown > 0)
        {
            temptime += _deltaTimie;
            if (temptime >= 1)
            {
                temptime = 0;
                peakCountDown--;
            }
        }
        else
        {
            // At zero, builds one localized system message, hands it to ReceiveSysChat
            // MAX_CHAT_SHOW_COUNT times, then unregisters itself until InitPeakCountDown runs
            // again.
            var data = new ChatData(ChatType.SysChat, GameMessage.GetLang("BroadcastDuelOpenTips"));
            for (var i = 0; i < ShowChatWin.MAX_CHAT_SHOW_COUNT; ++i)
            {
                ReceiveSysChat(data);
            }
            GameTimer.Instance.UpdateCallBack.Del(CountDownUpdate);
        }
    }
    /// <summary>
    /// Server notice that this player is banned from chat; it only shows a localized tip and keeps
    /// no state.
    /// </summary>
    void OnRecv_GmPlayerBannedChat(ProtoRecv _protoRecv)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("DisableSendMsg"));
    }

    /// <summary>
    /// Unpacks a pushed private message and routes it through ReceivePrivate, which applies the
    /// blacklist and stores it.
    /// </summary>
    void OnRecv_ChatPrivate(ProtoRecv _protoRecv)
    {
        var notify = new ChatPrivateNotify();
        _protoRecv.UnPack(notify);
        var data = new ChatData(notify._data);
        ReceivePrivate(data);
    }

    /// <summary>
    /// Getters hand out the same ReactiveProperty instances for the object's whole life, so
    /// subscriptions made once keep working; setters only change Value.
    /// </summary>
    public ReactiveProperty<bool> GetPrivateRedpoint()
    {
        return privateRedpoint;
    }
    public void SetPrivateRedpoint(bool _isShow)
    {
        privateRedpoint.Value = _isShow;
    }
    public ReactiveProperty<bool> GetWorldRedpoint()
    {
        return worldRedpoint;
    }
    public void SetWorldRedpoint(bool _isShow)
    {
        worldRedpoint.Value = _isShow;
    }
    public ReactiveProperty<bool> GetTeamRedpoint()
    {
        return teamRedpoint;
    }
    public void SetTeamRedpoint(bool _isShow)
    {
        teamRedpoint.Value = _isShow;
    }
    public ReactiveProperty<bool> GetGuildRedpoint()
    {
        return guildRedpoint;
    }
    public void SetGuildRedpoint(bool _isShow)
    {
        guildRedpoint.Value = _isShow;
    }
    public void SetRoomRedpoint(bool _isShow)
    {
        roomRedpoint.Value = _isShow;
    }
    public ReactiveProperty<bool> GetRoomRedpoint()
    {
        return roomRedpoint;
    }

    #region 工会频道
    /// <summary>
    /// Handles a pushed guild message. The player's own messages are dropped here because
    /// OnRecv_GuildAddChat already adds the sent item to GuildChannel on OpOk, so accepting the
    /// echo would store it twice.
    /// </summary>
    void AddGuildChatNotify(ProtoRecv _protoRecv)
    {
        var notify = new GuildAddChatNotify();
        _protoRecv.UnPack(notify);

        var chat = new ChatData();
        chat.PlayerID = (int)notify._player_id;
        if (chat.PlayerID == CharacterMgr.Instance.PlayerId.Value)
        {
            return;
        }
        chat.PlayerName = notify._name;
        chat.ChatIcon = notify._icon;
        chat.PlayerLevel = notify._level;
        chat.ChatContent = notify._content;
        chat.ChatContent = StringUtil.ChatGuildDecode(chat.ChatContent, chat);
        chat.SendTime = TimeUtil.GetDataTime((int)notify._ts);
        chat.IsSelf = CharacterMgr.Instance.TeamName.Value == chat.PlayerName;
        chat.chatType = ChatType.GuildChat;

        ReceiveGuild(chat);
    }
    #endregion

    #region 数据缓存
    public ChatType GetChatType()
    {
        return chatType;
    }
    /// <summary>
    /// Stores the selected tab only; within this class, chatType is read only by GetChatType.
    /// </summary>
    public void SetChatType(ChatType _type)
    {
        chatType = _type;
    }
    #endregion

    #region 当前的聊天ID
    /// <summary>
    /// Player ID of the open private conversation; 0 means none, in which case
    /// OnRecv_ChatRecentContacts picks the first sorted contact.
    /// </summary>
    int CurPrivateID = 0;
    public void SetPrivateID(int _ID)
    {
        CurPrivateID = _ID;
    }
    public int GetPrivateID()
    {
        return CurPrivateID;
    }
    #endregion

    #region 好友添加
    FriendModel friendData;
    Friend friendInfo;
    /// <summary>
    /// Opens the chat window on a private conversation with the given friend. The friend is kept in
    /// friendInfo because the callback runs later, after ChatReadWorldChannel has made sure the
    /// blacklist and world history are loaded; if that loading fails the callback is never invoked
    /// and no window opens.
    /// </summary>
    public void FriendListToChat(Friend _data)
    {
        System.Action<bool> callback = (bool _isok) =>
        {
            if (_isok)
            {
                // A new ChatWinBiz replaces the stored one, so later refreshes and incoming
                // messages go to this window.
                biz = new ChatWinBiz(true);
                biz.SetChatType(ChatType.PrivateChat);
                Singleton<UIWindowController>.Instance.OpenWindowSync("WorldChatWin", biz);

                var friend = new ChatFriendData(friendInfo);
                // The friend is added as a local contact, so it appears in the contact list even
                // when the server's recent list does not include it.
                SetAddPrivate(friend);
                biz.SetCurPrivateID(friend.PlayerId);
                WinMsg.SendMsg(WinMsgType.SetPrivateMessage);
            }
        };
        friendInfo = _data;
        IChatData chatModel = PersistentMgr.Instance.GetInterface<IChatData>();
        chatModel.ChatReadWorldChannel(callback);
    }
    #endregion

    #region 查询玩家是否在线
    /// <summary>
    /// Holds only the most recent caller's callback; a reply always goes to whichever callback was
    /// stored last.
    /// </summary>
    System.Action<bool> queryPlayerOnlineCallBack;
    public void QueryPlayerOnline(int _PlayID, System.Action<bool> _callBack)
    {
        queryPlayerOnlineCallBack = _callBack;
        ProtoSender.Send_QueryOtherOnline((uint)_PlayID, OnRecv_QueryPlayerOnline);
    }

    /// <summary>
    /// On OpNg this only logs; the stored callback is not called, so callers get no failure signal.
    /// </summary>
    void OnRecv_QueryPlayerOnline(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.QueryOtherOnlineOk:
                var notify = new QueryOtherOnlineOk();
                _protoRecv.UnPack(notify);
                if (queryPlayerOnlineCallBack != null)
                {
                    queryPlayerOnlineCallBack(notify._online);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询在线失败");
        break;
        }
    }
    #endregion

    #region 查询最新联系人
    /// <summary>
    /// Single-slot callbacks for the contact queries; each call replaces the previous one.
    /// </summary>
    System.Action<bool> queryFriendListCallBack,queryFriendListAddCallBack ,queryBlacklistAddCallBack;
    /// <summary>
    /// chatFriendDataList is the server's recent-contact list merged with local entries;
    /// LocalityFriendDataList holds contacts added on the client through SetAddPrivate and survives
    /// each server refresh.
    /// </summary>
    List<ChatFriendData> chatFriendDataList = new List<ChatFriendData>();
    List<ChatFriendData> LocalityFriendDataList = new List<ChatFriendData>();
    /// <summary>
    /// Skips a player already in the server list by ID; otherwise appends to the local list without
    /// checking that list for the same ID, so repeats there are filtered by name during the merge
    /// in OnRecv_ChatRecentContacts.
    /// </summary>
    public void SetAddPrivate(ChatFriendData _data)
    {
        for(int i = 0 ; i < chatFriendDataList.Count ; i++)
        {
            if(chatFriendDataList[i].PlayerId == _data.PlayerId)
            {
                return;
            }
        }
        LocalityFriendDataList.Add(_data);
    }
    /// <summary>
    /// Forwards only success; on failure the caller's callback is not invoked.
    /// QueryBlacklistForAddCallBack follows the same rule.
    /// </summary>
    void QueryFriendForAddCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (queryFriendListAddCallBack != null)
            {
                queryFriendListAddCallBack(_isOk);
            }
        }
    }
    /// <summary>
    /// Refreshes the friend list through FriendModel and reports success to the stored caller.
    /// </summary>
    public void QueryFriendForAdd(System.Action<bool> _callBack)
    {
        queryFriendListAddCallBack = _callBack;
        friendData.QueryFriendList(QueryFriendForAddCallBack);
    }
    void QueryBlacklistForAddCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (queryBlacklistAddCallBack != null)
            {
                queryBlacklistAddCallBack(_isOk);
            }
        }
    }
    public void QueryBlacklistForAdd(System.Action<bool> _callBack)
    {
        queryBlacklistAddCallBack = _callBack;
        friendData.QueryBlackList(QueryBlacklistForAddCallBack);
    }
    /// <summary>
    /// Returns the live list, so later refreshes change what callers hold.
    /// </summary>
    public List<ChatFriendData> GetFriendList()
    {
        return chatFriendDataList;
    }
    /// <summary>
    /// Requests recent contacts; the reply replaces chatFriendDataList in
    /// OnRecv_ChatRecentContacts.
    /// </summary>
    public void QueryFriendList(System.Action<bool> _callBack)
    {
        queryFriendListCallBack = _callBack;
        ProtoSender.Send_ChatRecentContacts(OnRecv_ChatRecentContacts);
    }

    /// <summary>
    /// On success it rebuilds the contact list, merges local contacts, sorts, picks a default
    /// conversation, then calls back and refreshes the attached chat window if there is one. OpNg
    /// only logs.
    /// </summary>
    void OnRecv_ChatRecentContacts(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ChatRecentContactsOk:
                var notify = new ChatRecentContactsOk();
                _protoRecv.UnPack(notify);
                chatFriendDataList.Clear();
                for (int i = 0; i < notify._contact.Count; i++)
                {
                    var chatmember = new ChatFriendData();
                    chatmember.PlayerId = (int)notify._contact[i]._player_id;
                    chatmember.PlayName = notify._contact[i]._name;
                    // A last-logout time of zero counts as online; any other value counts as
                    // offline.
                    chatmember.IsOnline = notify._contact[i]._last_logout_tm == 0 ? true : false;
                    chatmember.PlayIcon = notify._contact[i]._icon;
                    chatFriendDataList.Add(chatmember);
                }
                // Local contacts are matched against server contacts by name, not ID, and appended
                // only when no name matches. Example: server [A, B] plus local [B, C] gives [A, B,
                // C].
                for (int i = 0; i < LocalityFriendDataList.Count; i++)
                {
                    var alreadyListed = false;
                    for (int j = 0; j < chatFriendDataList.Count; j++)
                    {
                        var chat = chatFriendDataList[j];
                        if (chat.PlayName.Equals(LocalityFriendDataList[i].PlayName))
                        {
                            alreadyListed = true;
                            break;
                        }
                    }
                    if (!alreadyListed)
                    {
                        chatFriendDataList.Add(LocalityFriendDataList[i]);
                    }
                }

                if (chatFriendDataList.Count > 0)
                {
                    // Online contacts come before offline ones; List.Sort is unstable, so the
                    // order within each group may differ from the server's.
                    chatFriendDataList.Sort((left, right) =>
                    {
                        if (left.IsOnline == true && right.IsOnline == false)
                        {
                            return -1;
                        }
                        else if (left.IsOnline == false && right.IsOnline == true)
                        {
                            return 1;
                        }
                        return 0;
                    });
                    // Only fills an unset conversation; a chosen CurPrivateID is kept across
                    // refreshes even if that player is no longer listed.
                    if (CurPrivateID == 0)
                    {
                        CurPrivateID = chatFriendDataList[0].PlayerId;
                    }
                }

                if (queryFriendListCallBack != null)
                {
                    queryFriendListCallBack(true);
                }
                // With a window attached, shows the stored messages of the current conversation,
                // or clears the panel when none are stored for that ID.
                if (biz != null)
                {
                    if (PrivateChannel.ContainsKey(CurPrivateID))
                    {
                        biz.RefreshPanelContent(CurPrivateID, PrivateChannel[CurPrivateID]);
                    }
                    else
                    { 
                        biz.ResetList();
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询最新联系人失败");
                break;
        }
    }
    #endregion
    #region 世界聊天
    /// <summary>
    /// Returns null before the world history has been read.
    /// </summary>
    public List<ChatData> GetWorldChannel()
    {
        return WorldChannel;
    }
    System.Action<bool> chatSendWorldChannelCallBack;
    ChatData sendWorldData;
    /// <summary>
    /// Sends only the content; the full ChatData is kept so it can be appended to WorldChannel when
    /// the server confirms.
    /// </summary>
    public void ChatSendWorldChannel(ChatData _data, System.Action<bool> _callBack)
    {
        chatSendWorldChannelCallBack = _callBack;
        sendWorldData = _data;
        ProtoSender.Send_ChatSendWorld(_data.ChatContent, OnRecv_ChatSendWorld);
    }
    void OnRecv_ChatSendWorld(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                // Requires WorldChannel to have been loaded by ChatReadWorldChannel first; on OpNg
                // the callback is not called.
                WorldChannel.Add(sendWorldData);
                if (chatSendWorldChannelCallBack != null)
                {
                    chatSendWorldChannelCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("发送失败");
                break;
        }
    }
    /// <summary>
    /// Chat window logic this model pushes updates into; null until SetChatWinBiz or
    /// FriendListToChat sets it.
    /// </summary>
    ChatWinBiz biz;
    public void SetChatWinBiz(ChatWinBiz _biz)
    {
        biz = _biz;
    }
    System.Action<bool> chatReadWorldCallBack;
    /// <summary>
    /// Second step of ChatReadWorldChannel. World history is requested only once: when WorldChannel
    /// already exists the caller is answered at once with no new request. On failure only the wait
    /// window is closed.
    /// </summary>
    void ChatReadWorldCallBack(bool _Ok)
    {
        if (_Ok)
        {
            if (WorldChannel == null)
            {
                ProtoSender.Send_ChatReadWorld(OnRecv_ChatReadWorld);
            }
            else
            { 
                if (chatReadWorldCallBack != null)
                {
                    chatReadWorldCallBack(true);
                }
            }
        }
        else
        {
            Session.OpenWaitWin(false);
        }
    }
    /// <summary>
    /// Loads the blacklist first when FriendModel has none, showing a wait window meanwhile, so
    /// that world history can be filtered. Example: the first call with no blacklist runs
    /// QueryBlackList, ChatReadWorldCallBack, Send_ChatReadWorld, OnRecv_ChatReadWorld and then the
    /// callback; a later call goes straight to the callback.
    /// </summary>
    public void ChatReadWorldChannel(System.Action<bool> _callBack = null)
    {
        chatReadWorldCallBack = _callBack;
        if (friendData.BlackListIDList == null)
        {
            Session.OpenWaitWin(true);
            friendData.QueryBlackList(ChatReadWorldCallBack);
        }
        else
        {
            ChatReadWorldCallBack(true);
        }
    }
   
    /// <summary>
    /// Replaces WorldChannel with a fresh list of the messages whose sender is not blacklisted,
    /// closes the wait window and calls back. On OpNg the wait window closes, WorldChannel stays as
    /// it was and the callback is not called.
    /// </summary>
    void OnRecv_ChatReadWorld(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ChatReadWorldOk:
                var notify = new ChatReadWorldOk();
                _protoRecv.UnPack(notify);
                WorldChannel = new List<ChatData>();
                for (var i = 0; i < notify._data.Count; ++i)
                {
                    if (!IsInBlackLis((int)notify._data[i]._sid))
                    {
                        var data = new ChatData(notify._data[i]);
                        WorldChannel.Add(data);
                    }
                }
                Session.OpenWaitWin(false);
                if (chatReadWorldCallBack != null)
                {
                    chatReadWorldCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询世界频道失败");
                Session.OpenWaitWin(false);
                break;
        }
    }
    #endregion

    #region 工会聊天
    public List<ChatData> GetGuildChannel()
    {
        return GuildChannel;
    }

    System.Action<bool> quildQueryChatListCallBack;

    /// <summary>
    /// Unlike the world read, this sends a guild query on every call once the blacklist is
    /// available.
    /// </summary>
    public void ChatReadGuildChannel(System.Action<bool> _callBack)
    {
        quildQueryChatListCallBack = _callBack;
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(chatReadGuildChannelCallBack);
        }
        else
        {
            chatReadGuildChannelCallBack(true);
        }
    }
    void chatReadGuildChannelCallBack(bool _isok)
    {
        if (_isok)
        {
            ProtoSender.Send_GuildQueryChatList(OnRecv_GuildQueryChatList);
        }
    }

    /// <summary>
    /// Server messages are copied in only while GuildChannel is empty; once it has entries, later
    /// replies leave it untouched and new items come only through ReceiveGuild and
    /// OnRecv_GuildAddChat. The callback is invoked either way.
    /// </summary>
    void OnRecv_GuildQueryChatList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryChatListOk:
                var notify = new GuildQueryChatListOk();
                _protoRecv.UnPack(notify);

                if (GuildChannel.Count == 0)
                {
                    for (int i = 0; i < notify._chats.Count; i++)
                    {
                        if (!IsInBlackLis((int)notify._chats[i]._player_id))
                        {
                            var data = new ChatData(notify._chats[i]);
                            GuildChannel.Add(data);
                        }
                    }

                }
                if (quildQueryChatListCallBack != null)
                {
                    quildQueryChatListCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询工会频道失败");
                break;
        }
    }
    System.Action<bool> guildAddChatCallBack;
    ChatData guildSendContent;
    /// <summary>
    /// Keeps the sent item to append to GuildChannel on OpOk; the server's echo of it is dropped in
    /// AddGuildChatNotify.
    /// </summary>
    public void GuildAddChat(ChatData _data, System.Action<bool> _callBack)
    {
        guildAddChatCallBack = _callBack;
        guildSendContent = _data;
        ProtoSender.Send_GuildAddChat(_data.ChatContent, OnRecv_GuildAddChat);
    }

    void OnRecv_GuildAddChat(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                GuildChannel.Add(guildSendContent);
                if (guildAddChatCallBack != null)
                {
                    guildAddChatCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("发送工会频道失败");
                break;
        }
    }
    #endregion

    #region 房间频道
    /// <summary>
    /// Accepts a room message only from a player BossChallengeModel knows as a teammate; name and
    /// level come from that teammate record, and messages from anyone else are dropped.
    /// </summary>
    void Boss2TeamSayNotify(ProtoRecv _protoRecv)
    {
        var notify = new Boss2TeamSayNotify();
        _protoRecv.UnPack(notify);
        var team = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        var teammate_brief = new BossChallengeTeammateBrief();
        if (team.TryGetTeammateBrief((int)notify._player_id, out teammate_brief))
        {
            var data = new ChatData();
            data.ChatContent = notify._content;
            data.ChatIcon = notify._icon;
            data.SendTime = TimeUtil.GetDataTime((int)notify._ts);
            data.PlayerID = (int)notify._player_id;
            data.PlayerName = teammate_brief.name;
            data.PlayerLevel = teammate_brief.level;
            data.chatType = ChatType.RoomChat;
            ReceiveRoom(data);
        }
    }

    /// <summary>
    /// Turns another player's boss invitation into a TeamChat item marked BossGodx, carrying the
    /// boss ID, level and team ID. The boss name is looked up through RefbossRaid and RefActor, and
    /// the text is built from the bossInviteInfo template. Invitations sent by this player are
    /// ignored.
    /// </summary>
    void Boss2WorldInviteJoinNotify(ProtoRecv _protoRecv)
    {
        var notify = new Boss2WorldInviteJoinNotify();
        _protoRecv.UnPack(notify);

        if ((long)notify._inviter_player_id == CharacterMgr.Instance.PlayerId.Value)
        {
            return;
        }

        var data = new ChatData();
        data.ChatIcon = notify._inviter_icon;
        data.PlayerName = notify._inviter_name;
        data.PlayerID = (int)notify._inviter_player_id;
        data.PlayerLevel = notify._inviter_level;
        // Stamped with the client's time at receipt.
        data.SendTime = TimeUtil.GetCurrentTimeByClient();
        data.IsSelf = false;
        data.specialType = ChatSpecialType.BossGodx;
        data.chatType = ChatType.TeamChat;
        data.bossInfo.bossID = notify._boss_id;
        data.bossInfo.bossLevel = notify._boss_level;
        data.bossInfo.teamID = (int)notify._team_id;
        var boss_cfg = RefbossRaid.GetRefData((int)notify._boss_id, (int)notify._boss_level);
        var actorCfg = RefActor.GetRefData(boss_cfg.actorId);
        data.bossInfo.bossName = GameMessage.GetLang(actorCfg.Name);
        data.ChatContent = GameMessage.GetLang("bossInviteInfo", notify._inviter_name, data.bossInfo.bossName, notify._boss_level);
        ReceiveBossInvite(data);
    }

    #endregion

    public List<ChatData> GetRoomChannel()
    {
        return RoomChannel;
    }
    public List<ChatData> GetTeamChannel()
    {
        return TeamChannel;
    }
    #region 发送接收
    /// <summary>
    /// Always stores the item. With the chat window open, it is forwarded through WinMsg only when
    /// a ChatWinBiz is attached; with the window closed, it is queued for the ShowInfo ticker,
    /// which starts if not already running.
    /// </summary>
    public void ReceiveBossInvite(ChatData _data)
    {
        bool isWindowOpened = Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin");
        TeamChannel.Add(_data);
        if (isWindowOpened)
        {
            if (biz != null)
            {
                WinMsg.SendMsg(WinMsgType.AddChatMessage, _data);
            }
        }
        else
        {
            generalList.Enqueue(_data);
            if (!IsBegin)
            {
                CoDelegator.Coroutine(ShowInfo());
            }
        }
    }
    /// <summary>
    /// Same routing as ReceiveBossInvite, but into RoomChannel.
    /// </summary>
    public void ReceiveRoom(ChatData _data)
    {
        bool isWindowOpened = Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin");
        RoomChannel.Add(_data);
        if (isWindowOpened)
        {
            if (biz != null)
            {
                WinMsg.SendMsg(WinMsgType.AddChatMessage, _data);
            }
        }
        else
        {
            generalList.Enqueue(_data);
            if (!IsBegin)
            {
                CoDelegator.Coroutine(ShowInfo());
            }
        }
    }
    System.Action<bool> quildQueryRoomChatListCallBack;
    /// <summary>
    /// Sends no request: it only makes sure the blacklist is loaded and then calls back; room
    /// messages exist only as they arrive through ReceiveRoom and OnRecv_RoomAddChat.
    /// </summary>
    public void ChatReadRoomChannel(System.Action<bool> _callBack)
    {
        quildQueryRoomChatListCallBack = _callBack;
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ChatReadRoomChannelCallBack);
        }
        else
        {
            ChatReadRoomChannelCallBack(true);
        }
    }
    void ChatReadRoomChannelCallBack(bool _isok)
    {
        if (_isok)
        {
            if (quildQueryRoomChatListCallBack != null)
            {
                quildQueryRoomChatListCallBack(true);
            }
        }
    }
    /// <summary>
    /// Only RoomChannel is cleared; the room red point is left as it is.
    /// </summary>
    public void CleanRoomChat()
    {
        RoomChannel.Clear();
    }
    #endregion
    System.Action<bool> roomAddChatCallBack;
    ChatData roomSendContent;
    /// <summary>
    /// Sent through the Boss2 team-say request; on OpOk the kept item is appended to RoomChannel,
    /// and OpNg only logs.
    /// </summary>
    public void RoomAddChat(ChatData _data, System.Action<bool> _callBack)
    {
        roomSendContent = _data;
        roomAddChatCallBack = _callBack;
        ProtoSender.Send_Boss2TeamSay(_data.ChatContent, OnRecv_RoomAddChat);
    }

    void OnRecv_RoomAddChat(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                RoomChannel.Add(roomSendContent);
                if (roomAddChatCallBack != null)
                {
                    roomAddChatCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("房间频道失败");
                break;
        }
    }
    #region 私聊
    /// <summary>
    /// Loads the blacklist if needed, then requests the private history; it takes no callback, so
    /// callers read the result later through GetCurList.
    /// </summary>
    public void ChatReadPrivateChannel()
    {
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ChatReadPrivateChannelCallBack);
        }
        else
        {
            ChatReadPrivateChannelCallBack(true);
        }
    }
    void ChatReadPrivateChannelCallBack(bool _isok)
    {
        if (_isok)
        {
            ProtoSender.Send_ChatReadPrivate(OnRecv_ChatReadPrivate);
        }
    }

    /// <summary>
    /// Shared buffer reused by GetCurList.
    /// </summary>
    List<ChatData> Temp = new List<ChatData>();
    /// <summary>
    /// Returns a copy of one conversation's messages in the shared Temp list, or an empty list for
    /// an unknown ID. Each call clears and refills the same instance, so a list returned earlier
    /// changes on the next call.
    /// </summary>
    public List<ChatData> GetCurList(int _keyID)
    {
        Temp.Clear();
        if (PrivateChannel.ContainsKey(_keyID))
        {
            Temp.AddRange(PrivateChannel[_keyID]);
            return Temp;
        }
        return Temp;
    }
    
    /// <summary>
    /// Rebuilds PrivateChannel from scratch, keying each message by the other party. Example with
    /// own ID 7: a message from 12 to 7 passes only the first check and goes under 12; a message
    /// from 7 to 12 passes only the second and also goes under 12, so both sides share one list. No
    /// callback is invoked.
    /// </summary>
    void OnRecv_ChatReadPrivate(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ChatReadPrivateOk:
                var notify = new ChatReadPrivateOk();
                _protoRecv.UnPack(notify);

                var playID = CharacterMgr.Instance.PlayerId.Value;
                PrivateChannel.Clear();
                for (int i = 0; i < notify._data.Count; ++i)
                {
                    var data = new ChatData(notify._data[i]);
                    if (data.PlayerID != playID)
                    {
                        if (IsInBlackLis(data.PlayerID))
                        {
                            continue;
                        }
                        var pid = data.PlayerID;
                        if (!PrivateChannel.ContainsKey(pid))
                        {
                            var list = new List<ChatData>();
                            PrivateChannel.Add(pid, list);
                        }
                        // Contains uses ChatData's equality, so an entry equal to one already
                        // stored is not added again.
                        if (!PrivateChannel[pid].Contains(data))
                        {
                            PrivateChannel[pid].Add(data);
                        }
                    }

                    if (data.ReceiveID != playID)
                    {
                        if (IsInBlackLis(data.PlayerID))
                        {
                            continue;
                        }
                        var pid = data.ReceiveID;
                        if (!PrivateChannel.ContainsKey(pid))
                        {
                            var list = new List<ChatData>();
                            PrivateChannel.Add(pid, list);
                        }
                        if (!PrivateChannel[pid].Contains(data))
                        {
                            PrivateChannel[pid].Add(data);
                        }
                    }
                }

                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询私有频道失败");
                break;
        }
    }
    ChatData sendPrivateData;
    System.Action<bool> querySendPrivateCallBack;
    /// <summary>
    /// Keeps the item so the reply handler can file it under the receiver's ID.
    /// </summary>
    public void ChatSendPrivateChannel(ChatData _chat, System.Action<bool> _callBack)
    {
        sendPrivateData = _chat;
        querySendPrivateCallBack = _callBack;
        ProtoSender.Send_ChatSendPrivate(_chat.ChatContent, (uint)_chat.ReceiveID, OnRecv_ChatSendPrivate);
    }

    /// <summary>
    /// On OpOk the sent message is filed under ReceiveID, unless that is this player, and the
    /// callback gets true; unlike the other send handlers, OpNg also reports false to the callback.
    /// </summary>
    void OnRecv_ChatSendPrivate(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                if (sendPrivateData.ReceiveID != CharacterMgr.Instance.PlayerId.Value)
                {
                    var key = sendPrivateData.ReceiveID;
                    if (!PrivateChannel.ContainsKey(key))
                    {
                        var list = new List<ChatData>();
                        PrivateChannel.Add(key, list);
                    }
                    if (!PrivateChannel[key].Contains(sendPrivateData))
                    {
                        PrivateChannel[key].Add(sendPrivateData);
                    }
                }
                
                if (querySendPrivateCallBack != null)
                {
                    querySendPrivateCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (querySendPrivateCallBack != null)
                {
                    querySendPrivateCallBack(false);
                }
                CatDebugger.Log("私聊发送失败");
                break;
        }
    }
    #endregion

    #region 消息队列
    /// <summary>
    /// True while a ShowInfo coroutine is running; it keeps a second one from starting.
    /// </summary>
    bool IsBegin = false;
    /// <summary>
    /// Messages waiting to be shown outside the chat window, shared by every channel.
    /// </summary>
    Queue<ChatData> generalList = new Queue<ChatData>();

    /// <summary>
    /// Holds one incoming world message; if another arrives before the blacklist or world-history
    /// load finishes, the newer one replaces it.
    /// </summary>
    ChatData ReceiveWorldData;
    /// <summary>
    /// Final step of ReceiveWorld: drops blacklisted senders, appends to WorldChannel, then
    /// forwards to the open window or queues the item for the ticker. Unlike the guild and room
    /// paths, forwarding here does not require a ChatWinBiz.
    /// </summary>
    void ReceiveWorldCallBackToAdd(bool _isOk)
    {
        if (_isOk)
        {

            if (IsInBlackLis(ReceiveWorldData.PlayerID))
            {
                return;
            }

            bool isWindowOpened = Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin");
            WorldChannel.Add(ReceiveWorldData);
            if (isWindowOpened)
            {
                WinMsg.SendMsg(WinMsgType.AddChatMessage, ReceiveWorldData);
            }
            else
            {
                generalList.Enqueue(ReceiveWorldData);
                if (!IsBegin)
                {
                    CoDelegator.Coroutine(ShowInfo());
                }
            }
        }
    }
    /// <summary>
    /// Makes sure world history exists before appending, loading it through ChatReadWorldChannel
    /// first when WorldChannel is null; that call replaces chatReadWorldCallBack with this chain's
    /// next step.
    /// </summary>
    void ReceiveWorldCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (WorldChannel == null)
            {
                ChatReadWorldChannel(ReceiveWorldCallBackToAdd);
            }
            else
            {
                ReceiveWorldCallBackToAdd(true);
            }
        }
    }
    /// <summary>
    /// Entry for incoming world messages; the chain is ReceiveWorld, ReceiveWorldCallBack,
    /// ReceiveWorldCallBackToAdd, and each step waits on a server reply when the data it needs is
    /// missing.
    /// </summary>
    public void ReceiveWorld(ChatData _data)
    {
        ReceiveWorldData = _data;
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ReceiveWorldCallBack);
        }
        else
        {
            ReceiveWorldCallBack(true);
        }
    }
    ChatData ReceiveGuildData;

    /// <summary>
    /// Entry for incoming guild messages; loads the blacklist first when needed and keeps the
    /// message in the single ReceiveGuildData slot meanwhile.
    /// </summary>
    public void ReceiveGuild(ChatData _data)
    {
        ReceiveGuildData = _data;
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ReceiveGuildCallBack);
        }
        else
        {
            ReceiveGuildCallBack(true);
        }
    }
    /// <summary>
    /// Stores guild messages from senders not on the blacklist. It forwards them to the open window
    /// when a ChatWinBiz is attached, or queues them for the ticker when the window is closed.
    /// </summary>
    void ReceiveGuildCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (IsInBlackLis(ReceiveGuildData.PlayerID))
            {
                return;
            }
            bool isWindowOpened = Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin");
            GuildChannel.Add(ReceiveGuildData);
            if (isWindowOpened)
            {
                if (biz != null)
                {
                    WinMsg.SendMsg(WinMsgType.AddChatMessage, ReceiveGuildData);
                }
            }
            else
            {
                generalList.Enqueue(ReceiveGuildData);
                if (!IsBegin)
                {
                    CoDelegator.Coroutine(ShowInfo());
                }
            }
        }
    }
    /// <summary>
    /// Linear scan of FriendModel's blacklist IDs; expects BlackListIDList to be loaded, and
    /// callers reach it only after a blacklist load reported success or the list was already
    /// present.
    /// </summary>
    bool IsInBlackLis(int _playID)
    {
        for (int i = 0; i < friendData.BlackListIDList.Count; i++)
        {
            if (_playID == friendData.BlackListIDList[i])
            {
                return true;
            }
        }
        return false;
    }
    ChatData ReceivePrivateData;
    /// <summary>
    /// Stores a private message from another player under the sender's ID. It then either hands
    /// that conversation to the open window or sets the private red point and queues the message.
    /// </summary>
    void ReceivePrivateCallBack(bool _isok)
    {
        if (_isok)
        {
            if (IsInBlackLis(ReceivePrivateData.PlayerID))
            {
                return;
            }
            bool isWindowOpened = Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin");
            var playID = CharacterMgr.Instance.PlayerId.Value;
            // Own messages are not stored here, so the window is only given a list that exists
            // under that ID.
            if (ReceivePrivateData.PlayerID != playID)
            {
                var key = ReceivePrivateData.PlayerID;
                if (!PrivateChannel.ContainsKey(key))
                {
                    var list = new List<ChatData>();
                    PrivateChannel.Add(key, list);
                }
                if (!PrivateChannel[key].Contains(ReceivePrivateData))
                {
                    PrivateChannel[key].Add(ReceivePrivateData);
                }
            }

            if (isWindowOpened)
            {
                if (biz != null && PrivateChannel.ContainsKey(ReceivePrivateData.PlayerID))
                {
                    biz.ReceivePrivate(ReceivePrivateData.PlayerID, PrivateChannel[ReceivePrivateData.PlayerID]);
                }
            }
            else
            {
                privateRedpoint.Value = true;
                generalList.Enqueue(ReceivePrivateData);
                if (!IsBegin)
                {
                    CoDelegator.Coroutine(ShowInfo());
                }
            }
        }
    }
    /// <summary>
    /// Entry for pushed private messages, used by OnRecv_ChatPrivate; it follows the same
    /// single-slot pattern as ReceiveWorld.
    /// </summary>
    public void ReceivePrivate(ChatData _data)
    {
        ReceivePrivateData = _data;
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ReceivePrivateCallBack);
        }
        else
        {
            ReceivePrivateCallBack(true);
        }
    }


    /// <summary>
    /// Sends one queued message every two seconds through WinMsg until the queue is empty, and
    /// messages enqueued while it waits are picked up by the same loop. Example: three messages
    /// queued together are shown at 0, 2 and 4 seconds, and IsBegin clears at about 6.
    /// </summary>
    private IEnumerator ShowInfo()
    {
        IsBegin = true;
        while (generalList.Count > 0)
        {
            WinMsg.SendMsg(WinMsgType.ReceiveShowChat, generalList.Dequeue());
            yield return new WaitForSeconds(2f);
        }
        IsBegin = false;
    }
    #endregion
    #region 系统频道
    /// <summary>
    /// Marquee queue; GetNextSysChat takes items from the front.
    /// </summary>
    List<ChatData> sysList = new List<ChatData>();
    /// <summary>
    /// Ignores null or empty content. Guild system messages go to the front so they are shown next,
    /// and others wait at the end. A closed marquee window is opened, but only in the main or
    /// dungeon stage; otherwise the message just waits in sysList.
    /// </summary>
    public void ReceiveSysChat(ChatData _data)
    {
        if (string.IsNullOrEmpty(_data.ChatContent))
        {
            return;
        }
        if (_data.chatType == ChatType.GuildSysChat)
        {
            sysList.Insert(0, _data);
        }
        else
        {
            sysList.Add(_data);
        }
        bool isWindowOpened = Singleton<UIWindowController>.Instance.IsWindowOpened("MarqueeWin");
        // Nothing more is done when the marquee is already open; the item simply sits in sysList.
        if (isWindowOpened)
        {

        }
        else if (Singleton<StageMgr>.Instance.Stage is MainStage || Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            var view = PersistentMgr.Instance.GetInterface<IChatData>();
            var biz = new MarqueeWinBiz(view);
            Singleton<UIWindowController>.Instance.OpenWindow("MarqueeWin", biz);
        }
    }
    public List<ChatData> GetSysList()
    {
        return sysList;
    }
    /// <summary>
    /// Removes and returns the first item, or null when none is waiting.
    /// </summary>
    public ChatData GetNextSysChat()
    {
        if (sysList.Count > 0)
        {
            var _data = sysList[0];
            sysList.RemoveAt(0);
            return _data;
        }
        return null;
    }

    /// <summary>
    /// Separate FIFO of system messages for the chat window, independent of the marquee list.
    /// </summary>
    Queue<ChatData> chatWinSysList = new Queue<ChatData>();
    /// <summary>
    /// Ignores null or empty content, as ReceiveSysChat does.
    /// </summary>
    public void ReceiveChatWinSysChat(ChatData _data)
    {
        if (string.IsNullOrEmpty(_data.ChatContent))
        {
            return;
        }
        chatWinSysList.Enqueue(_data);
    }
    public ChatData GetNextChatWinSysChat()
    {
        if (chatWinSysList.Count > 0)
        {
            return chatWinSysList.Dequeue();
        }
        return null;
    }

    /// <summary>
    /// Returns the live queue; dequeuing from it consumes items GetNextChatWinSysChat would
    /// otherwise return.
    /// </summary>
    public Queue<ChatData> GetChatWinSysList()
    {
        return chatWinSysList;
    }
    #endregion
}
