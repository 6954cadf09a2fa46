using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The private chat contact list. It keeps the chat biz's contacts in three windows: those scrolled
/// past above (pre), those on the recycled Go_ChatFriend rows (current) and those still below
/// (rear). Past either end an empty contact (PlayerId 0) is handed out, and the row hides itself.
/// </summary>
public class ChatFriendScrollView : InfiniteScrollRect
{
    private ChatWinBiz biz;

    private List<ChatFriendData> preFriendList = new List<ChatFriendData>();
    private List<ChatFriendData> currentFriendList = new List<ChatFriendData>();
    private List<ChatFriendData> rearFriendList = new List<ChatFriendData>();

    public ChatWinBiz GetBiz()
    {
        return biz;
    }

    /// <summary>
    /// Moves the window down one contact: the first rear contact joins current, current's first
    /// goes to pre. With nothing below, an empty contact is returned and nothing moves.
    /// </summary>
    public ChatFriendData GetNextItem()
    {
        ChatFriendData data = default(ChatFriendData);
        if (rearFriendList.Count > 0)
        {
            data = rearFriendList[0];
            rearFriendList.RemoveAt(0);
            currentFriendList.Add(data);
            preFriendList.Add(currentFriendList[0]);
            currentFriendList.RemoveAt(0);
        }
        upable = rearFriendList.Count > 0;
        downable = preFriendList.Count > 0;
        return data;
    }

    /// <summary>
    /// Mirror of GetNextItem: the last pre contact goes in front of current, current's last back
    /// to the front of rear.
    /// </summary>
    public ChatFriendData GetLastItem()
    {
        ChatFriendData data = default(ChatFriendData);
        if (preFriendList.Count > 0)
        {
            data = preFriendList[preFriendList.Count - 1];
            preFriendList.RemoveAt(preFriendList.Count - 1);
            currentFriendList.Insert(0, data);
            rearFriendList.Insert(0, currentFriendList[currentFriendList.Count - 1]);
            currentFriendList.RemoveAt(currentFriendList.Count - 1);
        }
        upable = rearFriendList.Count > 0;
        downable = preFriendList.Count > 0;
        return data;
    }
}
