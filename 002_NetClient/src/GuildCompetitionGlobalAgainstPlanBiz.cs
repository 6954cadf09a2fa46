/*
 * Holds no state; its reconnect and dispose hooks only call the CatBizBase versions.
 */
using UnityEngine;

public class GuildCompetitionGlobalAgainstPlanBiz : CatBizBase
{
    public GuildCompetitionGlobalAgainstPlanBiz()
    {

    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
