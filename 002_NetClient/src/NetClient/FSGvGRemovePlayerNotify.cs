// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A one-byte message carrying a player id, with the same layout as FSFreePvPRemovePlayerNotify.
/// Unpack returns false if reading that byte raises EosException.
/// </summary>
public class FSGvGRemovePlayerNotify : IProtoBody
{
    public byte _player_id;

    public FSGvGRemovePlayerNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            size++;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteByte(_player_id);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _player_id = ps.ReadByte();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
