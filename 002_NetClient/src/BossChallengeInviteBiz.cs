/*
 * Manages invitations to a boss challenge by wrapping BossChallengeModel, which is fetched from
 * PersistentMgr on every access. It sends three kinds of request: a world-wide invite, a query for
 * candidate invitees from friends and/or guild, and an invite to one player id. Each request
 * stores the caller's callback in a field and hands a private relay method to the model; the relay
 * calls the stored callback when it is set. Each kind keeps only one field, so a second request of
 * the same kind made before the first is answered replaces the callback, and both answers then
 * reach the newer caller.
 */
using System.Collections.Generic;
using System;

public class BossChallengeInviteBiz : CatBizBase, IBossInviteBiz
{
    private BossChallengeModel model { get { return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>(); } }


    private Action<bool> globalInviteeCallBack;
    private Action<bool> queryInviteeCallBack;
    private Action<bool> inviteeCallBack;

    private List<BossChallengeInvitee> inviteeDataList;
    /// <summary>
    /// Player ids that an invite has been sent to; entries are only ever added, never removed.
    /// </summary>
    private List<int> alreadyInviteList = new List<int>();

    public BossChallengeInviteBiz()
    {
        // Seeds the list from the model's current data, so TryGetInviteeList can succeed before
        // any query is made.
        inviteeDataList = model.GetAllInvitees();
    }

    public bool IsAlreadyInviteed(int _playerId)
    {
        return alreadyInviteList.Contains(_playerId);
    }

    public bool TryGetInviteeList(out List<BossChallengeInvitee> _list)
    {
        // A null list means nothing has been loaded; the out value is then null and the caller
        // gets false.
        if (inviteeDataList == null)
        {
            _list = null;
            return false;
        }
        // Hands out the field's own list reference, so a later successful query replaces what
        // later callers receive, not what earlier callers already hold.
        _list = inviteeDataList;
        return true;
    }

    /// <summary>
    /// 世界邀请
    /// </summary>
    /// <param name="_callBack"></param>
    /// <returns></returns>
    public bool RequestWorldInviteJoin(Action<bool> _callBack)
    {
        this.globalInviteeCallBack = _callBack;
        model.RequestWorldInvite(GloalInviteeCallBack);
        return true;
    }

    public void RequestQueryInviteeList(bool _fromFriend, bool _fromGuild, Action<bool> _callBack)
    {
        this.queryInviteeCallBack = _callBack;
        model.RequestInviteeList(_fromFriend, _fromGuild, QueryInviteeListCallBack);
    }

    private void QueryInviteeListCallBack(bool _ok)
    {
        // On failure the previously loaded list is kept rather than cleared.
        if (_ok)
            inviteeDataList = model.GetAllInvitees();
        if (queryInviteeCallBack != null)
            queryInviteeCallBack(_ok);
    }

    /// <summary>
    /// 邀请指定玩家
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_callBack"></param>
    /// <returns></returns>
    public bool RequestInviteJoin(int _id, Action<bool> _callBack)
    {
        this.inviteeCallBack = _callBack;
        // The id is recorded before the request goes out and stays recorded whatever the answer
        // is, so IsAlreadyInviteed returns true even after a failed invite.
        if (!alreadyInviteList.Contains(_id))
            alreadyInviteList.Add(_id);
        model.RequestInvite(_id, InviteeJoinCallBack);
        return true;
    }

    /// <summary>
    /// 世界邀请回调
    /// </summary>
    /// <param name="_ok"></param>
    private void GloalInviteeCallBack(bool _ok)
    {
        if (this.globalInviteeCallBack != null)
            globalInviteeCallBack(_ok);
    }

    /// <summary>
    /// 邀请指定玩家回调
    /// </summary>
    /// <param name="_ok"></param>
    private void InviteeJoinCallBack(bool _ok)
    {
        if (this.inviteeCallBack != null)
            this.inviteeCallBack(_ok);
    }
}
