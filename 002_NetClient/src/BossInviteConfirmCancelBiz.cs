using System;

/// <summary>
/// Backs the dialog that asks whether to join a boss challenge room the player was invited to:
/// who invites and to which boss, and the join request.
/// </summary>
public class BossInviteConfirmCancelBiz : CatBizBase
{
    private BossChallengeInvitation invitation;

    public BossInviteConfirmCancelBiz(BossChallengeInvitation _invitation)
    {
        invitation = _invitation;
    }

    public int bossId { get { return invitation.bossId; } }

    public int bossLevel { get { return invitation.bossLevel; } }

    public string playerName { get { return invitation.inviterName; } }

    /// <summary>
    /// Joins the inviter's room.
    /// </summary>
    public void RequestAcceptInvite(Action<bool> _callBack)
    {
        BossChallengeModel model = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        model.RequestJoinRoom(invitation.inviterId, _callBack);
    }
}
