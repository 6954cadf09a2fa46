/*
 * Fixed 3-byte element pairing a one-byte player id with a two-byte score.
 */
namespace NetClient
{
public class FSDuelistPlayerInfo : IProtoBody
{
    public byte _player_id;
    /// <summary>
    /// A ushort, so the score stays within 0 to 65,535.
    /// </summary>
    public ushort _score;

    public FSDuelistPlayerInfo()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            size += 3;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteByte(_player_id);
        ps.WriteUInt16(_score);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _player_id = ps.ReadByte();
            _score = ps.ReadUInt16();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
