using System;

/// <summary>
/// Backs the boss invasion overview: whether the player's boss is invading (team creation) and
/// whether invitations wait. It relays the model's changes: the boss leaving, and the invitation
/// list growing (a new invitation) or shrinking (one answered or refused).
/// </summary>
public class BossInvadeOverViewBiz : CatBizBase
{
    private BossInvadeModel model;
    private int invitationCount;

    public event BIGlobalHandler BossInvadeEndEvent;
    public event BIGlobalHandler BossInvadeInviteJoinNotifyEvent;
    public event BIGlobalHandler BossInvadeRefuseInvitationEvent;

    public BossInvadeOverViewBiz()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        invitationCount = model.BossInviteJoinNotifyList.Count;
        model.BossInvadeEndEvent += OnBossInvadeEnd;
        model.BossInvadeInviteJoinEvent += OnInvitationChange;
    }

    /// <summary>
    /// Stops relaying the model's events.
    /// </summary>
    public void UnRegEvent()
    {
        model.BossInvadeEndEvent -= OnBossInvadeEnd;
        model.BossInvadeInviteJoinEvent -= OnInvitationChange;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        UnRegEvent();
    }

    /// <summary> 自己的Boss正在入侵 </summary>
    public bool BossInvading
    {
        get { return Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde; }
    }

    /// <summary> 有未处理的邀请 </summary>
    public bool HasInvitation
    {
        get { return model.BossInviteJoinNotifyList.Count > 0; }
    }

    /// <summary>
    /// Creates the team for the player's boss.
    /// </summary>
    public void CreateTeam(Action<bool> _callBack)
    {
        model.RequestCreateTeam(_callBack);
    }

    /// <summary>
    /// The invitations are kept as they arrive; the callback says whether any wait.
    /// </summary>
    public void ViewInviteNotify(Action<bool> _callBack)
    {
        if (_callBack != null)
        {
            _callBack(HasInvitation);
        }
    }

    private void OnBossInvadeEnd()
    {
        if (BossInvadeEndEvent != null)
        {
            BossInvadeEndEvent();
        }
    }

    private void OnInvitationChange()
    {
        int count = model.BossInviteJoinNotifyList.Count;
        BIGlobalHandler handler = count > invitationCount ? BossInvadeInviteJoinNotifyEvent : BossInvadeRefuseInvitationEvent;
        invitationCount = count;
        if (handler != null)
        {
            handler();
        }
    }
}
