/*
 * Fixed 25-byte body holding a hero id, a target hero id with its flag, an x/z position, a
 * rotation, a skill id and a timestamp, written and read in one fixed order.
 */
namespace NetClient
{
public class FSCastSkill : IProtoBody
{
    public ushort _hero_inst_id;
    public ushort _target_hero_inst_id;
    /// <summary>
    /// Pack writes this flag and _target_hero_inst_id together, whatever the flag's value.
    /// </summary>
    public bool _with_target_hero;
    public float _x;
    public float _z;
    public float _rot;
    public uint _skill_id;
    public uint _timestamp;

    public FSCastSkill()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 25 = 2 + 2 + 1 for the ids and flag, plus three 4-byte floats and two 4-byte uints.
            // There are no lists, so the size never varies.
            size += 25;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteBool(_with_target_hero);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
        ps.WriteUInt32(_skill_id);
        ps.WriteUInt32(_timestamp);
    }

    /// <summary>
    /// Returns false if the stream ends early. Fields read before that point keep their new values.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            _target_hero_inst_id = ps.ReadUInt16();
            _with_target_hero = ps.ReadBool();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _skill_id = ps.ReadUInt32();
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
