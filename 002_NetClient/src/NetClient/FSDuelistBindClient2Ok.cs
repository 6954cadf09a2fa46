/*
 * Serializes a map id, a _ms_left value, two flags and a count-prefixed list of
 * FSDuelistPlayerInfoForLoading entries, each carrying a name string and a nested hero list. The
 * list comes last, so Unpack reads all the scalars before building any entries.
 */
namespace NetClient
{
public class FSDuelistBindClient2Ok : IProtoBody
{
    public System.Collections.Generic.List<FSDuelistPlayerInfoForLoading> _player_hero_infos = new System.Collections.Generic.List<FSDuelistPlayerInfoForLoading>();
    public ushort _map_id;
    public uint _ms_left;
    public bool _loading_sync;
    public bool _enable_reconnect;

    public FSDuelistBindClient2Ok()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_player_hero_infos.Count; j++)
            {
                size += _player_hero_infos[j].Size;
            }
            // 10 = 2 + 4 + 1 + 1 + 2 for the list count. Each player entry adds its own variable
            // Size, which grows with its name length and hero count.
            size += 10;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_map_id);
        ps.WriteUInt32(_ms_left);
        ps.WriteBool(_loading_sync);
        ps.WriteBool(_enable_reconnect);
        ps.WriteUInt16((ushort)(_player_hero_infos.Count));
        for (int j=0; j<_player_hero_infos.Count;j++)
        {
            _player_hero_infos[j].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _map_id = ps.ReadUInt16();
            _ms_left = ps.ReadUInt32();
            _loading_sync = ps.ReadBool();
            _enable_reconnect = ps.ReadBool();
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                // Each entry is built fresh and added only if its Unpack succeeds. A failure stops
                // the whole read, and earlier entries are kept.
                FSDuelistPlayerInfoForLoading le = new FSDuelistPlayerInfoForLoading();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _player_hero_infos.Add(le);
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
