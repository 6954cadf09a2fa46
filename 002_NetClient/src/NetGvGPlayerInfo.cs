/// <summary>
/// A player of a guild fight (GvG) as the fight server lists it: id, name, hero instance, camp
/// (Group), seconds until revival and level.
/// </summary>
public class NetGvGPlayerInfo
{
    public byte PlayerId { get; private set; }
    public string Name { get; private set; }
    public ushort HeroInstId { get; private set; }
    public byte Group { get; private set; }
    public ushort ReliveSecLeft { get; private set; }
    public byte Level { get; private set; }

    public NetGvGPlayerInfo(byte _playerId, string _name, ushort _heroInstId, byte _camp, ushort _reliveSecLeft, byte _level)
    {
        this.PlayerId = _playerId;
        this.Name = _name;
        this.HeroInstId = _heroInstId;
        this.Group = _camp;
        this.ReliveSecLeft = _reliveSecLeft;
        this.Level = _level;
    }
}
