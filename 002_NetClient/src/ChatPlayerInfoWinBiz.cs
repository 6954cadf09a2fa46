/*
 * Runs the actions offered on another player from one chat message: adding them as a friend,
 * blacklisting them, querying friend and blacklist data, and opening a private chat after an
 * online check. Each request keeps the caller's callback in its own field and hands an adapter to
 * FriendModel or IChatData. A repeat request of one kind before its reply replaces the earlier
 * callback.
 */
using UnityEngine;

public class ChatPlayerInfoWinBiz : CatBizBase {

    public int playerID;
    private ChatData chatData;
    private IChatData iChatData;
    private FriendModel friendData;
    private ChatWinBiz chatWinBiz;

    public ChatPlayerInfoWinBiz(ChatData _data, IChatData _iChatData, ChatWinBiz _chatWinBiz, Transform _transform, Vector3 _offset, float _top, float _bom) {
        chatData = _data;
        chatWinBiz = _chatWinBiz;
        iChatData = _iChatData;
        friendData = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        // A self-sent message names the other party as its receiver, and a received one names them
        // as its sender. For example, a self message to player 42 gives 42.
        playerID = _data.IsSelf ? _data.ReceiveID : _data.PlayerID;
        transform = _transform;
        offset = _offset;
        top = _top;
        bom = _bom;
    }

    public Transform transform;
    public Vector3 offset;

    public float top;
    public float bom;

    public System.Collections.Generic.List<Friend> ChatGetFriend()
    {
        return friendData.FriendList;
    }
    private System.Action<bool> addFriendListCallBack;
    /// <summary>
    /// A failed add is dropped, so the caller only ever hears true.
    /// </summary>
    public void SendFriendList(bool _isOk)
    {
        if (_isOk && null != this.addFriendListCallBack)
        {
            addFriendListCallBack(true);
        }
    }
    public void SendAddFriend(System.Action<bool> _callBack)
    {
        this.addFriendListCallBack = _callBack;
        friendData.AddFriend(playerID, SendFriendList);
    }


    private System.Action<bool> queryFriendListCallBack;
    private void QueryFriendListCallBack(bool _isOk)
    {
        if (_isOk && null != this.queryFriendListCallBack)
        {
            queryFriendListCallBack(true);
        }
    }
    public void QueryFriendList(System.Action<bool> _callBack)
    {
        this.queryFriendListCallBack = _callBack;
        iChatData.QueryFriendForAdd(QueryFriendListCallBack);

    }

    private System.Action<bool> addBlacklistCallBack;
    /// <summary>
    /// Unlike the friend adapters, this passes failure through as well as success.
    /// </summary>
    public void SendBlackList(bool _isOk)
    {
        if (null != this.addBlacklistCallBack)
        {
            addBlacklistCallBack(_isOk);
        }
    }
    public void SendAddBlack(System.Action<bool> _callBack)
    {
        this.addBlacklistCallBack = _callBack;
        friendData.AddToBlackList(playerID, SendBlackList);
    }

    private System.Action<bool> queryBlacklistCallBack;
    private void QueryBlacklistCallBack(bool _isOk)
    {
        if (_isOk && null != this.queryBlacklistCallBack)
        {
            queryBlacklistCallBack(true);
        }
    }
    public void QueryBlacklistList(System.Action<bool> _callBack)
    {
        this.queryBlacklistCallBack = _callBack;
        iChatData.QueryBlacklistForAdd(QueryBlacklistCallBack);
    }

    public System.Collections.Generic.List<int> ChatGetBlacklist()
    {
        return friendData.BlackListIDList;
    }

    private System.Action<bool> queryIsOnlineSucceed;
    /// <summary>
    /// Builds the private-chat entry from the stored message, not from the queried ID. It then
    /// marks the entry's online state and copies any history IChatData already holds for that
    /// player.
    /// </summary>
    private void QueryIsOnlineCallBack(bool _isOnline)
    {
        ChatFriendData data = new ChatFriendData(chatData);
        data.IsOnline = _isOnline;
        if (null != iChatData.GetCurList(data.PlayerId))
        {
            data.FriendChat.AddRange(iChatData.GetCurList(data.PlayerId));
        }
        // Selects the conversation, which raises ChatWinBiz's friend event, before SetAddPrivate
        // adds the entry.
        chatWinBiz.SetCurPrivateID(data.PlayerId);
        iChatData.SetAddPrivate(data);
        if (null != queryIsOnlineSucceed)
        {
            // True is sent whether or not the player is online; that state lives only in
            // data.IsOnline.
            queryIsOnlineSucceed(true);
        }
    }

    public void QueryIsOnline(int _playID, System.Action<bool> _callBack)
    {
        queryIsOnlineSucceed = _callBack;
        iChatData.QueryPlayerOnline(_playID, QueryIsOnlineCallBack);
    }
}
