/*
 * One recycled row of the friend list. Init stores the list logic and the owning FriendScrollRect,
 * and SetContent fills the child FriendItemCtrl. When the base scroll logic moves this row to the
 * other end, the row pulls the next or previous friend from the scroll rect and hides itself when
 * none is left.
 */
using UnityEngine;

public class FriendInfiniteItem : InfiniteItem
{
    private FriendItemCtrl friendItemCtrl;
    private FriendScrollRect friendSorllRect;
    private FriendListBiz biz;

    public void Init(FriendListBiz _biz)
    {
        biz = _biz;
        // scrollRect must be a FriendScrollRect, or this cast throws.
        friendSorllRect = (FriendScrollRect)scrollRect;
    }

    public void SetContent(Friend _friend)
    {
        if (friendItemCtrl == null)
        {
            friendItemCtrl = transform.GetComponentInChildren<FriendItemCtrl>();
        }
        friendItemCtrl.InitCtrl(biz, _friend);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        Friend _nextFriend = friendSorllRect.GetNext();
        // Only a PlayerId above zero counts as a real friend; otherwise the row is hidden.
        if (_nextFriend.PlayerId > 0)
        {
            SetContent(_nextFriend);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        Friend _lastFriend = friendSorllRect.GetLast();
        if (_lastFriend.PlayerId > 0)
        {
            SetContent(_lastFriend);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
