/*
 * Like FSCastSkillNotify, but with a target x/z point in place of the target hero fields. It
 * carries a flag, a hero id, the target x/z, the caster's x/z and rotation, skill and
 * skill-instance ids, an FSSummonHero list, a removed-hero-id list and two timestamps. Lists are
 * written as a ushort count followed by their items, summons first. Unpack reads the identical
 * sequence, and Size adds the same widths.
 */
namespace NetClient
{
public class FSCastSkillToPosNotify : IProtoBody
{
    public System.Collections.Generic.List<FSSummonHero> _summon_heros = new System.Collections.Generic.List<FSSummonHero>();
    public System.Collections.Generic.List<ushort> _remove_hero_inst_ids = new System.Collections.Generic.List<ushort>();
    public bool _raceable;
    public ushort _hero_inst_id;
    public float _target_pos_x;
    public float _target_pos_z;
    public float _x;
    public float _z;
    public float _rot;
    public uint _skill_id;
    public uint _skill_inst_id;
    public uint _timestamp;
    public uint _send_timestamp;

    public FSCastSkillToPosNotify()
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
            // Each removed id costs two bytes.
            size += _remove_hero_inst_ids.Count * 2;
            // 43 = 1 + 2 + 20 for five floats, + 4 + 4 for the ids, + 2 + 2 for the list counts, +
            // 4 + 4 for the timestamps. With no summons and one removed id the body is 45.
            size += 43;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteBool(_raceable);
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteFloat(_target_pos_x);
        ps.WriteFloat(_target_pos_z);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
        ps.WriteUInt32(_skill_id);
        ps.WriteUInt32(_skill_inst_id);
        ps.WriteUInt16((ushort)(_summon_heros.Count));
        for (int j=0; j<_summon_heros.Count;j++)
        {
            _summon_heros[j].Pack(ps);
        }
        // Written only after every summon entry, so a reader reaches this count only by consuming
        // all the summons first.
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
            _target_pos_x = ps.ReadFloat();
            _target_pos_z = ps.ReadFloat();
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
            // Plain ushorts need no per-item Unpack, so only an early end of stream can stop this
            // loop.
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
            // On false, partially filled lists and fields stay set on the object.
            return false;
        }
        return true;
    }
}
}
