/*
 * Serializes only a count-prefixed list of FSDuelistPlayerInfo entries.
 */
namespace NetClient
{
public class FSDuelistPlayerInfoNotify : IProtoBody
{
    public System.Collections.Generic.List<FSDuelistPlayerInfo> _player_infos = new System.Collections.Generic.List<FSDuelistPlayerInfo>();

    public FSDuelistPlayerInfoNotify()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_player_infos.Count; j++)
            {
                size += _player_infos[j].Size;
            }
            // 2 bytes for the count. Four players at 3 bytes each give 12 + 2 = 14.
            size += 2;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        // The cast to ushort keeps only the low 16 bits of Count.
        ps.WriteUInt16((ushort)(_player_infos.Count));
        for (int j=0; j<_player_infos.Count;j++)
        {
            _player_infos[j].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // A count of zero is a valid 2-byte body. Unpack then adds nothing and returns true.
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSDuelistPlayerInfo le = new FSDuelistPlayerInfo();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _player_infos.Add(le);
            }
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
