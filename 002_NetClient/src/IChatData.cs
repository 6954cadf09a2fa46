/*
 * Declares the chat contract covering world and private channels, system messages and friend
 * lists. Send and query members report their outcome through an Action<bool> callback, Receive
 * members take one ChatData each, and Get members read back the held lists and queues.
 */
using System.Collections.Generic;
using System;
using UniRx;
public interface IChatData
{
    /// <summary>
    /// A UniRx ReactiveProperty, so UI can subscribe to the private-message red point;
    /// SetPrivateRedpoint is the matching writer.
    /// </summary>
    ReactiveProperty<bool> GetPrivateRedpoint();
    void SetPrivateRedpoint(bool _isOK);
    void ChatSendWorldChannel(ChatData _data, Action<bool> _callBack);
    void ChatReadWorldChannel(Action<bool> _callBack);
    void ChatReadPrivateChannel();
    void ChatSendPrivateChannel(ChatData _data, Action<bool> _callBack);
    List<ChatData> GetCurList(int _keyID);
    void ReceiveWorld(ChatData _data);
    void ReceivePrivate(ChatData _data);
    void ReceiveSysChat(ChatData _data);
    void ReceiveChatWinSysChat(ChatData _data);
    ChatData GetNextChatWinSysChat();
    Queue<ChatData> GetChatWinSysList();
    ChatType GetChatType();
    void SetChatType(ChatType _type);
    List<ChatData> GetWorldChannel();
    List<ChatFriendData> GetFriendList();
    /// <summary>
    /// 获取所有好友信息
    /// </summary>
    /// <param name="_callBack"></param>
    void QueryFriendList(Action<bool> _callBack);
    /// <summary>
    /// 获取对方好友列表
    /// </summary>
    /// <param name="_callBack"></param>
    void QueryFriendForAdd(Action<bool> _callBack);
    /// <summary>
    /// 获取对方黑名单列表
    /// </summary>
    /// <param name="_callBack"></param>
    void QueryBlacklistForAdd(Action<bool> _callBack);
    void SetAddPrivate(ChatFriendData _data);
    void SetPrivateID(int _ID);
    int GetPrivateID();
    /// <summary>
    /// Takes the target player's id along with an Action&lt;bool&gt; that receives the query's
    /// outcome.
    /// </summary>
    void QueryPlayerOnline(int _PlayID, Action<bool> _callBack);


    ChatData GetNextSysChat();
    List<ChatData> GetSysList();
}
