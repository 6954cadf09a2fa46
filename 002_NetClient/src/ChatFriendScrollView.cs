using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The private chat contact list. It keeps the chat biz's contacts in three windows: those scrolled
/// past above (pre), those on the recycled Go_ChatFriend rows (current) and those still below
/// (rear). Past either end an empty contact (PlayerId 0) is handed out, and the row hides itself.
/// The chat window gives it its biz (InitInfo) and fills it (RefreshList).
/// </summary>
public class ChatFriendScrollView : InfiniteScrollRect
{
    private ChatWinBiz biz;

    private List<ChatFriendData> friendList = new List<ChatFriendData>();
    private List<ChatFriendData> preFriendList = new List<ChatFriendData>();
    private List<ChatFriendData> currentFriendList = new List<ChatFriendData>();
    private List<ChatFriendData> rearFriendList = new List<ChatFriendData>();

    public ChatWinBiz GetBiz()
    {
        return biz;
    }

    public void InitInfo(ChatWinBiz _biz)
    {
        biz = _biz;
    }

    /// <summary>
    /// Shows the biz's contacts from the top.
    /// </summary>
    public void RefreshList()
    {
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        friendList.Clear();
        preFriendList.Clear();
        currentFriendList.Clear();
        rearFriendList.Clear();
        List<ChatFriendData> contacts = biz.GetFriendList();
        if (contacts != null)
        {
            friendList.AddRange(contacts);
        }

        int shown = Mathf.Min(infiniteItemList.Count, friendList.Count);
        currentFriendList.AddRange(friendList.GetRange(0, shown));
        if (friendList.Count > infiniteItemList.Count)
        {
            rearFriendList.AddRange(friendList.GetRange(infiniteItemList.Count, friendList.Count - infiniteItemList.Count));
        }
        upable = rearFriendList.Count > 0;
        downable = preFriendList.Count > 0;

        float rowHeight = infiniteItemList.Count > 0 ? infiniteItemList[0].mRect.rect.height : 0f;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(rowHeight * friendList.Count - mRectTransform.rect.height, 0f, float.MaxValue);

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            Go_ChatFriend row = infiniteItemList[i] as Go_ChatFriend;
            if (i < friendList.Count)
            {
                row.gameObject.SetActive(true);
                row.InitInfo(friendList[i]);
            }
            else
            {
                row.gameObject.SetActive(false);
            }
        }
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
