/*
 * Coordinates the chat window: it registers itself with ChatModel, reads channel lists from
 * ChatModel and IChatData, and pushes lists to views through events. New messages arrive as
 * AddChatMessage window messages. The open channel's full list is re-sent through
 * SendWorldChannel, and any other channel only gets a red point. Send and mark-read requests keep
 * one caller callback per request kind behind an adapter, so an overlapping request of one kind
 * replaces the earlier callback. OnDispose must run to drop the message handler registered in the
 * constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatWinBiz : CatBizBase {

    public delegate void ChatChannel(List<ChatData> _dataList);
    public delegate void ChatFreind();
    public delegate void ChatFreindRedPoint(int _playID);

    /// <summary>
    /// Raised by RefreshChannel for every channel, not just the world one, carrying the list to
    /// show.
    /// </summary>
    public event ChatChannel SendWorldChannel;
    /// <summary>
    /// Raised by RefreshPanelContent, which ignores its private ID.
    /// </summary>
    public event ChatChannel RefreshPanel;
    public event ChatFreind ChatFreindChannel;
    public event ChatFreindRedPoint FreindRedPoint;
         

    private ChatModel mode;  
    public List<ChatData> worldChannel;
    private IChatData iChatData;
    public int CurFaceID;
    public List<ChatData> CurDataList = new List<ChatData>();
    private float chatVoiceCD;
    private bool isShowTeamChannel = true;

    public ChatWinBiz(bool _isShowTeamChannel = true)
    {
        isShowTeamChannel = _isShowTeamChannel;
        mode = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
        mode.SetChatWinBiz(this);
        iChatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        // Cached once here and refetched only in SendWorldCallBack.
        worldChannel = iChatData.GetWorldChannel();
        CurFaceID = 0;
        chatVoiceCD = RefGeneral.GetFloatValue("ChatVoiceCD", 0f);
        WinMsg.RegisterMsg(WinMsgType.AddChatMessage, AddChat);
    }

    /// <summary>
    /// Reads and writes ChatModel's type, whereas SetChatType writes to IChatData.
    /// </summary>
    public ChatType CurType
    {
        get
        {
            return mode.GetChatType();
        }
        set
        {
            mode.SetChatType(value);
        }
    }

    public bool IsShowTeamChannel
    {
        get
        {
            return isShowTeamChannel;
        }
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        WinMsg.UnregisterMsg(WinMsgType.AddChatMessage, AddChat);
    }

    public void SetVoiceTime()
    {
        mode.SetVoiceTime();
    }

    public int GetVoiceTimeCd()
    {
        // Returns the model's value minus the configured cooldown, truncated toward zero.
        // ChatVoiceCtrl blocks recording at zero or below.
        return (int)(mode.GetVoiceCD() - chatVoiceCD);
    }

    public bool IsInRoom()
    {
        // True only while the boss-challenge model is in its InRoom preparation stage.
        BossChallengeModel bossModel = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        return bossModel.prepareStage == BossChallengeModel.PrepareStage.InRoom;
    }

    /// <summary>
    /// Plays the notification sound for every message, including those for hidden channels.
    /// PrivateChat messages fall through the switch untouched.
    /// </summary>
    private void AddChat(params object[] _objs)
    {
        ChatData data = (ChatData)_objs[0];
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_textNoti");
        // For example, a guild message arriving while the world tab is open sets the guild red
        // point and redraws nothing.
        switch (data.chatType)
        {
            case ChatType.RoomChat:
                if (CurType == ChatType.RoomChat)
                {   
                    RefreshChannel(this.GetRoomChannel());
                }
                else
                {
                    mode.SetRoomRedpoint(true);
                }
                break;
            case ChatType.GuildChat:
                if (CurType == ChatType.GuildChat)
                {
                    RefreshChannel(this.GetGuildChannel());
                }
                else
                {
                    mode.SetGuildRedpoint(true);
                }
                break;
            case ChatType.WorldChat:
                if (CurType == ChatType.WorldChat)
                {
                    RefreshChannel(this.GetWorldChannel());
                }
                else
                {
                    mode.SetWorldRedpoint(true);
                }
                break;
            case ChatType.TeamChat:
                if (CurType == ChatType.TeamChat)
                {
                    RefreshChannel(this.GetTeamChannel());
                }
                else
                {
                    mode.SetTeamRedpoint(true);
                }
                
                break;
        }
    }


    public void RefreshChannel(List<ChatData> _dataList)
    {
        // The null check covers the case of no subscribers. ChatScrollView reads only the last
        // entry of the list.
        if (null != SendWorldChannel)
        {
            SendWorldChannel(_dataList);
        }
    }

    /// <summary>
    /// 打开房间窗口设置已读
    /// </summary>
    public void ChatReadRoomChannel(System.Action<bool> _callBack)
    { 
        this.chatReadRoomChannelCallBack = _callBack;
        mode.ChatReadRoomChannel(ChatReadRoomChannelCallBack);
    }

    private System.Action<bool> chatReadRoomChannelCallBack;
    private void ChatReadRoomChannelCallBack(bool _isOk)
    {
        // Only success reaches the caller, and always as true.
        if (_isOk && null != this.chatReadRoomChannelCallBack)
        {
            chatReadRoomChannelCallBack(true);
        }
    }

    private System.Action<bool> chatReadGuildChannelCallBack;
    /// <summary>
    /// 打开公会窗口设置公会频道已读
    /// </summary>
    public void ChatReadGuildChannel(System.Action<bool> _callBack)
    {
        this.chatReadGuildChannelCallBack = _callBack;
        mode.ChatReadGuildChannel(ChatReadGuildChannelCallBack);
    }

    private void ChatReadGuildChannelCallBack(bool _isOk)
    {
        if (_isOk && null != this.chatReadGuildChannelCallBack)
        {
            chatReadGuildChannelCallBack(true);
        }
    }

    private System.Action<bool> guildAddChatCallBack;
    /// <summary>
    /// 发送公会聊天
    /// </summary>
    public void SendGuildChat(ChatData _chat, System.Action<bool> _callBack)
    {
        this.guildAddChatCallBack = _callBack;
        mode.GuildAddChat(_chat, GuildAddChatCallBack);
    }

    private void GuildAddChatCallBack(bool _isOK)
    {
        // Unlike the read adapters, this lets the caller see failures, and the channel refreshes
        // only after a successful send.
        if (null != guildAddChatCallBack)
        {
            guildAddChatCallBack(_isOK);
        }

        if (_isOK)
        {
            RefreshChannel(this.GetGuildChannel());
        }
        
    }

    private System.Action<bool> roomSendChatCallBack;
    /// <summary>
    /// 发送房间聊天
    /// </summary>
    public void SendRoomChat(ChatData _chat, System.Action<bool> _callBack)
    {
        this.roomSendChatCallBack = _callBack;
        mode.RoomAddChat(_chat, RoomAddChatCallBack);
    }

    private void RoomAddChatCallBack(bool _isOK)
    {
        if (null != roomSendChatCallBack)
        {
            roomSendChatCallBack(_isOK);
        }

        if (_isOK)
        {
            RefreshChannel(this.GetRoomChannel());
        }

    }

    public void SetChatType(ChatType _curType)
    {
        iChatData.SetChatType(_curType);
    }

    public List<ChatData> GetWorldChannel()
    {
       return iChatData.GetWorldChannel();
    }

    public List<ChatData> GetGuildChannel()
    {
        return mode.GetGuildChannel();        
    }

    public List<ChatData> GetTeamChannel()
    {
        return mode.GetTeamChannel();
    }

    public List<ChatData> GetRoomChannel()
    {
        return mode.GetRoomChannel();
    }

    public void ResetList()
    {
        CurDataList.Clear();
    }

    public List<ChatData> GetCurDataList()
    {
        return CurDataList;
    }

    public void RefreshPanelContent(int _privateID,List<ChatData> _dataList)
    {
        if (null != RefreshPanel)
        {
            RefreshPanel(_dataList);
        }
    }

    public void SendWorldChat(ChatData _data)
    {
        iChatData.ChatSendWorldChannel(_data, SendWorldCallBack);
    }

    /// <summary>
    /// Ignores _isOk, so a failed send still refreshes the world list or sets its red point.
    /// </summary>
    public void SendWorldCallBack(bool _isOk)
    {
        if (CurType == ChatType.WorldChat)
        {
            worldChannel = iChatData.GetWorldChannel();
            RefreshChannel(worldChannel);
        }
        else
        {
            mode.SetWorldRedpoint(true);
        }
    }

    public void SelectedSetPrivateID(int _ID) {
        iChatData.SetPrivateID(_ID);
    }

    public int GetSelectedPrivateID() {
        return iChatData.GetPrivateID();
    }


    public void ReceivePrivate(int _privateID, List<ChatData> _dataList)
    {
        // Off the private tab only the red point is set. On it, the friend entry is flagged, and
        // the view refreshes only for the open conversation.
        if (CurType == ChatType.PrivateChat)
        {
            if (null != FreindRedPoint)
            {
                FreindRedPoint(_privateID);
            }

            if (_privateID == GetSelectedPrivateID())
            {
                RefreshChannel(_dataList);
            }
        }
        else
        {
            mode.SetPrivateRedpoint(true);
        }
    }

    public void SendPrivateCallBack()
    {
        if (CurType == ChatType.PrivateChat)
        {
            // tempPrivateID holds the receiver of the last send, so a send confirmed after the
            // user switched conversations does not redraw the other one.
            if (tempPrivateID == GetSelectedPrivateID())
            {
                RefreshChannel(iChatData.GetCurList(tempPrivateID));
            }
        }
    }

    private System.Action<bool> sendPrivateChatCallBack;
    private int tempPrivateID;
    public void SendPrivateChat(ChatData _chat, System.Action<bool> _callBack)
    {
        // Only one private send is tracked; a second send before the first reply overwrites both
        // tempPrivateID and the callback.
        tempPrivateID = _chat.ReceiveID;
        this.sendPrivateChatCallBack = _callBack;
        iChatData.ChatSendPrivateChannel(_chat, SendPrivateChatCallBack);
    }

    private void SendPrivateChatCallBack(bool _isOk)
    {
        // The view refresh runs before the caller's callback.
        if (_isOk)
        {
            SendPrivateCallBack();
        }
        if (null != sendPrivateChatCallBack)
        {
            sendPrivateChatCallBack(_isOk);
        }
    }

    public void SetCurPrivateID(int _ID)
    {
        SelectedSetPrivateID(_ID);
        // CurDataList takes whatever IChatData holds for that ID before listeners are told.
        CurDataList = iChatData.GetCurList(_ID);
        if (null != ChatFreindChannel)
        {
            ChatFreindChannel();
        }
        CatDebugger.Log(GetSelectedPrivateID());
    }

    public List<ChatFriendData> GetFriendList()
    {
        return iChatData.GetFriendList();
    }

    private System.Action<bool> queryFriendListCallBack;
    private void QueryFriendListCallBack(bool _isOk)
    {
        // As with the other query adapters, failure never reaches the caller.
        if (_isOk && null != this.queryFriendListCallBack)
        {
            queryFriendListCallBack(true);
        }
    }
    public void QueryFriendList(System.Action<bool> _callBack)
    {
        this.queryFriendListCallBack = _callBack;
        iChatData.QueryFriendList(QueryFriendListCallBack);
    }

}
