/// <summary>
/// The page the friend window shows; each page has its own list and buttons. FriendList is the
/// friend list page under the name the friend rows use.
/// </summary>
public enum FriendFunctionType
{
    /// <summary> 好友列表 </summary>
    ViewFriend,

    /// <summary> 好友列表(同 ViewFriend) </summary>
    FriendList = ViewFriend,

    /// <summary> 好友申请 </summary>
    ViewApplication,

    /// <summary> 黑名单 </summary>
    ViewBlack,

    /// <summary> 查找好友(推荐列表与按名查找) </summary>
    SearchFriend,

    /// <summary> 好友邀请 </summary>
    FriendInvite
}
