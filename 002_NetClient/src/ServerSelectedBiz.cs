using System;
using System.Collections.Generic;

/// <summary>
/// The server list as ServerSelectedWin shows it: the recent and recommended servers and the
/// whole list in groups of GROUP_SIZE (the window's ten rows), group 0 holding the first servers.
/// </summary>
public class ServerSelectedBiz : CatBizBase
{
    public const int GROUP_SIZE = 10;

    private List<ServerStateData> allServerList;
    private List<ServerStateData> recommendServerList;
    private List<ServerStateData> recentServerList;
    private List<ServerStateData> recentRoleServer;

    public ServerSelectedBiz(List<ServerStateData> _allServerList, List<ServerStateData> _recommendServerList, List<ServerStateData> _recentServerList, List<ServerStateData> _recentRoleServer)
    {
        allServerList = _allServerList ?? new List<ServerStateData>();
        recommendServerList = _recommendServerList ?? new List<ServerStateData>();
        recentServerList = _recentServerList ?? new List<ServerStateData>();
        recentRoleServer = _recentRoleServer ?? new List<ServerStateData>();
    }

    public int ServerCount
    {
        get { return allServerList.Count; }
    }

    public int ServerGroupCount
    {
        get { return (allServerList.Count + GROUP_SIZE - 1) / GROUP_SIZE; }
    }

    /// <summary>
    /// Servers played on this device first, then the other servers where the account has a role.
    /// </summary>
    public ServerStateData[] GetRecentLoginServer()
    {
        List<ServerStateData> result = new List<ServerStateData>(recentServerList);
        for (int i = 0; i < recentRoleServer.Count; i++)
        {
            if (!result.Exists(s => s.id == recentRoleServer[i].id))
            {
                result.Add(recentRoleServer[i]);
            }
        }
        if (result.Count > GROUP_SIZE)
        {
            result.RemoveRange(GROUP_SIZE, result.Count - GROUP_SIZE);
        }
        return result.ToArray();
    }

    public ServerStateData[] GetRecommendServer()
    {
        return recommendServerList.ToArray();
    }

    public bool HasRecomendServer()
    {
        return recommendServerList.Count > 0;
    }

    public bool IsRecommend(string _id)
    {
        return recommendServerList.Exists(s => s.id == _id);
    }

    /// <summary>
    /// The servers of group _groupIndex; an index out of range gives none.
    /// </summary>
    public ServerStateData[] GetServerGroup(int _groupIndex)
    {
        if (_groupIndex < 0 || _groupIndex >= ServerGroupCount)
        {
            return new ServerStateData[0];
        }
        int start = _groupIndex * GROUP_SIZE;
        int count = Math.Min(GROUP_SIZE, allServerList.Count - start);
        return allServerList.GetRange(start, count).ToArray();
    }

    /// <summary>
    /// The title of a group tab: its first and last server number, e.g. "11-20" plus the server
    /// tag for group 1 of 25 servers.
    /// </summary>
    public static string MaskServerGroupTitle(int _groupIndex, int _serverCount)
    {
        int first = _groupIndex * GROUP_SIZE + 1;
        int last = Math.Min((_groupIndex + 1) * GROUP_SIZE, _serverCount);
        return StringUtil.StringBuild(first, "-", last, GameMessage.GetLang("ServerTag"));
    }

    public ServerStateData GetServerData(string _id)
    {
        int index = allServerList.FindIndex(s => s.id == _id);
        return index >= 0 ? allServerList[index] : new ServerStateData() { id = string.Empty };
    }

    /// <summary>
    /// Chooses the server for the login. _retNum says why not: 0 no such server, 1 not open yet
    /// or in maintenance, 4 a state the client does not know.
    /// </summary>
    public bool SetSelectedServer(string _id, out int _retNum)
    {
        _retNum = -1;
        int index = allServerList.FindIndex(s => s.id == _id);
        if (string.IsNullOrEmpty(_id) || index < 0)
        {
            _retNum = 0;
            return false;
        }
        ServerStateData data = allServerList[index];
        if (!Enum.IsDefined(typeof(ServerState), data.lo))
        {
            _retNum = 4;
            return false;
        }
        if ((ServerState)data.lo == ServerState.Maintain || data.ot > DateTime.Now)
        {
            _retNum = 1;
            return false;
        }
        Singleton<LoginMgr>.Instance.SetSelectedServer(data);
        return true;
    }
}
