using System;

/// <summary>
/// One game server of the server list: id, name (na), state (lo, a ServerState), open time (ot),
/// end of its maintenance (ct) and the switch of the click capture (ip: 1 on). The short names
/// are the keys of the server list the PHP back end sends. An empty id means no server.
/// </summary>
public struct ServerStateData
{
    public string id;
    public string na;
    public int lo;
    public DateTime ot;
    public DateTime ct;
    public int ip;
}
