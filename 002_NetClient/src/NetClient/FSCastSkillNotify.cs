/*
 * Carries caster and target hero ids, the target's x/z and rotation, the caster's x/z and
 * rotation, skill and skill-instance ids, a list of FSSummonHero entries, a list of removed hero
 * ids and two timestamps. Pack writes the scalars first, then each list as a ushort count followed
 * by its items, then the timestamps. Unpack mirrors that order, and Size totals the same bytes.
 */
namespace NetClient
{
public class FSCastSkillNotify : IProtoBody
{
    /// <summary>
    /// Items vary in size. Each contributes its own Size and is written by its own Pack.
    /// </summary>
    public System.Collections.Generic.List<FSSummonHero> _summon_heros = new System.Collections.Generic.List<FSSummonHero>();
    /// <summary>
    /// Plain ushort ids, two bytes each on the wire, with no per-item header.
    /// </summary>
    public System.Collections.Generic.List<ushort> _remove_hero_inst_ids = new System.Collections.Generic.List<ushort>();
    public bool _raceable;
    public ushort _hero_inst_id;
    public ushort _target_hero_inst_id;
    public float _target_hero_x;
    public float _target_hero_z;
    public float _target_hero_rot;
    public bool _with_target_hero;
    public float _x;
    public float _z;
    public float _rot;
    public uint _skill_id;
    public uint _skill_inst_id;
    public uint _timestamp;
    public uint _send_timestamp;

    public FSCastSkillNotify()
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
            // Each removed id is a bare 2-byte ushort, so this list adds Count * 2. Its count
            // prefix is included in the constant below.
            size += _remove_hero_inst_ids.Count * 2;
            // 50 = 1 + 2 + 2 + 12 for the target x/z/rot, + 1 + 12 for x/z/rot, + 4 + 4 for the
            // ids, + 2 + 2 for the list counts, + 4 + 4 for the timestamps. With no summons and
            // three removed ids the body is 56.
            size += 50;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteBool(_raceable);
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteFloat(_target_hero_x);
        ps.WriteFloat(_target_hero_z);
        ps.WriteFloat(_target_hero_rot);
        ps.WriteBool(_with_target_hero);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
        ps.WriteUInt32(_skill_id);
        ps.WriteUInt32(_skill_inst_id);
        // The summon list is written before the removed-id list. The counts are the only
        // boundaries between the lists, so Unpack depends on this order.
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
        ps.WriteUInt32(_timestamp);
        ps.WriteUInt32(_send_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _raceable = ps.ReadBool();
            _hero_inst_id = ps.ReadUInt16();
            _target_hero_inst_id = ps.ReadUInt16();
            _target_hero_x = ps.ReadFloat();
            _target_hero_z = ps.ReadFloat();
            _target_hero_rot = ps.ReadFloat();
            _with_target_hero = ps.ReadBool();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _skill_id = ps.ReadUInt32();
            _skill_inst_id = ps.ReadUInt32();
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
            // This count is read right after the last summon entry. A summon entry whose Unpack
            // consumes a different number of bytes than its Pack wrote would shift every later
            // field.
            ushort cnt_2 = ps.ReadUInt16();
            for (int j=0; j<cnt_2; j++)
            {
                _remove_hero_inst_ids.Add(ps.ReadUInt16());
            }
            _timestamp = ps.ReadUInt32();
            _send_timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            // An early end of stream returns false. Either list may hold partial contents at that
            // point.
            return false;
        }
        return true;
    }
}
}
