/*
 * Returns guild log entries by delegating to a guild operation interface fetched from the
 * persistent manager at construction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildLogBiz : CatBizBase
{
    private IGuildOperation guildOperation;
    public GuildLogBiz()
    {
        guildOperation = Singleton<PersistentMgr >.Instance.GetInterface<IGuildOperation>();
    }

    public List<ClientGuildLog> QueryGuildLogList()
    {
        // Passes the operation's result straight through, with no caching or filtering here.
        return guildOperation.QueryGuildLogList();
    }
}
