/*
 * Packs a hero target id, a validity flag, a move duration, a count-prefixed list of
 * FSComboHeroInitInfo entries and a timestamp into a ProtoBodyStream, and reads them back. Size,
 * Pack and Unpack must agree on field order and width, because Unpack reads exactly the byte
 * sequence Pack writes.
 */
namespace NetClient
{
public class FSCastComboSkill : IProtoBody
{
    public System.Collections.Generic.List<FSComboHeroInitInfo> _hero_infos = new System.Collections.Generic.List<FSComboHeroInitInfo>();
    public ushort _target_hero_inst_id;
    public bool _target_valid;
    public uint _move_duration;
    public uint _timestamp;

    public FSCastComboSkill()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_hero_infos.Count; j++)
            {
                size += _hero_infos[j].Size;
            }
            // 13 is the fixed part: 2 for the target id, 1 for the flag, 4 for the duration, 2 for
            // the list count and 4 for the timestamp. Each entry adds its own Size, so three
            // 14-byte entries give 13 + 42 = 55.
            size += 13;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteBool(_target_valid);
        ps.WriteUInt32(_move_duration);
        // The (ushort) cast keeps only the low 16 bits. The list must stay at or below 65,535
        // entries for Unpack to read back the same count.
        ps.WriteUInt16((ushort)(_hero_infos.Count));
        for (int j=0; j<_hero_infos.Count;j++)
        {
            _hero_infos[j].Pack(ps);
        }
        ps.WriteUInt32(_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _target_hero_inst_id = ps.ReadUInt16();
            _target_valid = ps.ReadBool();
            _move_duration = ps.ReadUInt32();
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSComboHeroInitInfo le = new FSComboHeroInitInfo();
                // A failed entry ends the whole read. Entries already added stay in _hero_infos,
                // and _timestamp keeps its earlier value.
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _hero_infos.Add(le);
            }
            _timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
