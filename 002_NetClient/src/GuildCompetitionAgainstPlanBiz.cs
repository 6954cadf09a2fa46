/// <summary>
/// Business object whose reconnect and dispose hooks only defer to CatBizBase.
/// </summary>
public class GuildCompetitionAgainstPlanBiz : CatBizBase
{
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
