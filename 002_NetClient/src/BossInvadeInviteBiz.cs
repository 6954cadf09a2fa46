/*
 * Serves the boss invade invite window. It hands out the invitee list given at construction, sends
 * global invites and single invites to BossInvadeModel and friend requests to FriendModel, and
 * passes each reply on to the caller's callback. Each request kind keeps a single callback field,
 * so a new request of the same kind replaces the earlier callback. Successful single invites are
 * remembered by player id, which IsAlreadyInviteed checks.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// bossInvade 邀请
/// </summary>
public class BossInvadeInviteBiz : CatBizBase, IBossInviteBiz
{
    private Action<bool> applyForFriendCallBack;
    private Action<bool> globalInviteeCallBack;
    private Action<bool> inviteeCallBack;

    private BossInvadeModel bossInvadeModel;
    private FriendModel friendModel;
    private List<BIInviteeData> inviteeDataList;
    /// <summary>
    /// Holds the player ids whose invite reply was OK. It only grows for the life of this object,
    /// and a repeated success adds the id again.
    /// </summary>
    private List<int> alreadyInviteeList;

    public BossInvadeInviteBiz(List<BIInviteeData> _list)
    {
        this.inviteeDataList = _list;
        alreadyInviteeList = new List<int>();
        bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
    }

    public DateTime globalInviteeAllowTime
    {
        get
        {
            return bossInvadeModel.globalInviteeAllowTime;
        }
    }

    public bool IsAlreadyInviteed(int _playerId)
    {
        return alreadyInviteeList.Contains(_playerId);
    }

    /// <summary>
    /// Returns false with a null list when the object was built with null, so callers can show an
    /// empty state. An empty list still returns true.
    /// </summary>
    public bool TryGetInviteeList(out List<BIInviteeData> _list)
    {
        if (inviteeDataList == null)
        {
            _list = null;
            return false;
        }
        _list = inviteeDataList;
        return true;
    }

    public bool RequestGlobalInviteJoin(Action<bool> _callBack)
    {
        globalInviteeCallBack = _callBack;
        bossInvadeModel.RequestGlobalInviteJoin(GloalInviteeCallBack);
        return true;
    }

    public bool RequestInviteJoin(int _playerID, Action<bool> _callBack)
    {
        this.inviteeCallBack = _callBack;
        bossInvadeModel.RequestInviteJoin(_playerID, InviteeJoinCallBack);
        return true;
    }

    public bool RequestApplyForFriend(int _playerId, Action<bool> _callBack)
    {
        friendModel.AddFriend(_playerId, ApplyForFriendCallBack);
        applyForFriendCallBack = _callBack;
        return true;
    }

    void ApplyForFriendCallBack(bool _ok)
    {
        if (applyForFriendCallBack != null)
        {
            applyForFriendCallBack(_ok);
        }
    }

    void GloalInviteeCallBack(bool _ok)
    {
        if (globalInviteeCallBack != null)
        {
            globalInviteeCallBack(_ok);
        }
    }

    /// <summary>
    /// On success the player is recorded. On failure, reply codes 1 to 4 each show their own tip
    /// and any other code shows nothing. The caller's callback runs afterwards in both cases and
    /// gets only the OK flag.
    /// </summary>
    void InviteeJoinCallBack(bool _ok, int _playerId, int _value)
    {
        if (_ok)
        {
            alreadyInviteeList.Add(_playerId);
        }
        else
        {
            switch (_value)
            {
                case 1:
                    GameMessage.TipsMessage(GameMessage.GetLang("Bossraid_outline"), 200f, 1f);
                    break;
                case 2:
                    GameMessage.TipsMessage(GameMessage.GetLang("Bossraid_busy"), 200f, 1f);
                    break;
                case 3:
                    // 队伍已满
                    GameMessage.TipsMessage(GameMessage.GetLang("Bossraid_enough"), 200f, 1f);
                    break;
                case 4:
                    // 角色已在自己的队伍内
                    GameMessage.TipsMessage(GameMessage.GetLang("Bossraid_inteam"), 200f, 1f);
                    break;
                default:
                    // 未知错误
                    break;
            }
        }

        if (inviteeCallBack != null)
        {
            inviteeCallBack(_ok);
        }
    }
}
