/// <summary>
/// Boss入侵消息处理
/// The steps of the boss invasion that several windows start: whether a boss is invading the
/// player now, and creating the team for it, which opens the team preparation window as leader.
/// </summary>
public class BossInvadeMsgProcessor : Singleton<BossInvadeMsgProcessor>
{
    private BossInvadeModel model
    {
        get { return Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>(); }
    }

    /// <summary>
    /// True while the player's own boss is invading (it has an id and its time has not run out).
    /// </summary>
    public bool HasBossInavde
    {
        get
        {
            BIData data = model.ownBIData;
            return data.BossId > 0 && data.EndTime > System.DateTime.Now;
        }
    }

    /// <summary>
    /// Creates the team for the invading boss; when it exists, every window closes and the
    /// preparation window opens with the player as leader.
    /// </summary>
    public void CreateTeam()
    {
        model.RequestCreateTeam(CreateTeamCallBack);
    }

    private void CreateTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            BITeamLeaderBiz leaderBiz = new BITeamLeaderBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", leaderBiz, null);
        }
    }
}
