/// <summary>
/// Who controls a hero in a networked fight.
/// </summary>
public enum ENetObj
{
    /// <summary>
    /// The hero this client plays.
    /// </summary>
    Master = 0,
    /// <summary>
    /// Client-predicted: moved by this client and corrected by the server. The same hero as
    /// Master: NetHero names its own leader Master, NetBehaviorObj reports that hero's moves,
    /// stops and skill moves as Cpc.
    /// </summary>
    Cpc = Master,
    /// <summary>
    /// Other player: moved only by the server's commands.
    /// </summary>
    Opc = 2,
    /// <summary>
    /// Not a player: a monster or summon run by the server.
    /// </summary>
    Npc = 3,
}
