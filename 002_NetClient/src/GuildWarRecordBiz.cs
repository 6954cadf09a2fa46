/*
 * Chooses which fight record list the record view shows. When constructed with true it uses the
 * model's cross-server list, which is emptied at construction; otherwise it uses the local guild
 * fight record list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildWarRecordBiz : CatBizBase
{
    GuildCompetitionModel competitionModel;
    /// <summary>
    /// 是否是跨服战
    /// </summary>
    bool isCrossServer;
    public GuildWarRecordBiz(bool _isCrossServer = false)
    {
        isCrossServer = _isCrossServer;
        competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        if (isCrossServer)
        {
            competitionModel.ClearUpWarGlobalFightRecordList();
        }
    }
    public List<GuildFightRecord> GetGuildFightRecord()
    {
        if (isCrossServer)
        {
            return competitionModel.WarGlobalFightRecordList;
        }
        else
        {
            return competitionModel.GuildFightRecordList;
        }
    }
}
