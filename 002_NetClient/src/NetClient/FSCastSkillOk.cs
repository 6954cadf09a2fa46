/*
 * Serializes a skill instance id, a target hero x/z and rotation, a count-prefixed FSSummonHero
 * list, a count-prefixed list of removed hero ids and a send timestamp. Pack and Unpack use
 * identical field order, and Size sums the same widths.
 */
namespace NetClient
{
public class FSCastSkillOk : IProtoBody
{
    public System.Collections.Generic.List<FSSummonHero> _summon_heros = new System.Collections.Generic.List<FSSummonHero>();
    public System.Collections.Generic.List<ushort> _remove_hero_inst_ids = new System.Collections.Generic.List<ushort>();
    public uint _skill_inst_id;
    public float _target_hero_x;
    public float _target_hero_z;
    public float _target_hero_rot;
    public uint _send_timestamp;

    public FSCastSkillOk()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_summon_heros.Count; j++)
            {
                size += _summon_heros[j].Size;
            }
            // Each removed id costs 2 bytes.
            size += _remove_hero_inst_ids.Count * 2;
            // 24 = 4 for the instance id, 12 for the three floats, 2 + 2 for the two list counts
            // and 4 for the timestamp. If one summon entry reports Size 10 and two ids are
            // removed, the total is 24 + 10 + 4 = 38.
            size += 24;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_skill_inst_id);
        ps.WriteFloat(_target_hero_x);
        ps.WriteFloat(_target_hero_z);
        ps.WriteFloat(_target_hero_rot);
        // The cast truncates Count to 16 bits, matching the ushort that Unpack reads.
        ps.WriteUInt16((ushort)(_summon_heros.Count));
        for (int j=0; j<_summon_heros.Count;j++)
        {
            _summon_heros[j].Pack(ps);
        }
        ps.WriteUInt16((ushort)(_remove_hero_inst_ids.Count));
        for (int j=0; j<_remove_hero_inst_ids.Count;j++)
        {
            ps.WriteUInt16(_remove_hero_inst_ids[j]);
        }
        ps.WriteUInt32(_send_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _skill_inst_id = ps.ReadUInt32();
            _target_hero_x = ps.ReadFloat();
            _target_hero_z = ps.ReadFloat();
            _target_hero_rot = ps.ReadFloat();
            // Each summon entry is created fresh and added only after its Unpack succeeds, so a
            // failed entry never reaches the list.
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSSummonHero le = new FSSummonHero();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _summon_heros.Add(le);
            }
            ushort cnt_2 = ps.ReadUInt16();
            for (int j=0; j<cnt_2; j++)
            {
                _remove_hero_inst_ids.Add(ps.ReadUInt16());
            }
            _send_timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
