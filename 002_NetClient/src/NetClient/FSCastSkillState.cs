/*
 * Serializes a hero id, a timestamp, a target id and flag, an x/z position, a skill id, a
 * fast-move path of FSPos points with its duration, a prepare duration, and a jump duration with
 * its destination. The path list sits in the middle of the layout. Every field after it can be
 * located only by first reading the path count and all its points.
 */
namespace NetClient
{
public class FSCastSkillState : IProtoBody
{
    public System.Collections.Generic.List<FSPos> _fast_move_path = new System.Collections.Generic.List<FSPos>();
    public ushort _hero_inst_id;
    public uint _timestamp;
    public ushort _target_hero_inst_id;
    public bool _with_target_hero;
    public float _x;
    public float _z;
    public uint _skill_id;
    /// <summary>
    /// _fast_move_duration and _jump_duration are 2-byte ushorts, while _prepare_duration is a
    /// 4-byte uint. These widths must match across Size, Pack and Unpack.
    /// </summary>
    public ushort _fast_move_duration;
    public uint _prepare_duration;
    public ushort _jump_duration;
    public float _jump_dest_x;
    public float _jump_dest_z;

    public FSCastSkillState()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_fast_move_path.Count; j++)
            {
                size += _fast_move_path[j].Size;
            }
            // 39 = 2 + 4 + 2 + 1 + 4 + 4 + 4 + 2 for the path count, + 2 + 4 + 2 + 4 + 4. Each
            // path point then adds its own Size.
            size += 39;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt32(_timestamp);
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteBool(_with_target_hero);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteUInt32(_skill_id);
        // The path count goes ahead of the points and ahead of the trailing duration and jump
        // fields.
        ps.WriteUInt16((ushort)(_fast_move_path.Count));
        for (int j=0; j<_fast_move_path.Count;j++)
        {
            _fast_move_path[j].Pack(ps);
        }
        ps.WriteUInt16(_fast_move_duration);
        ps.WriteUInt32(_prepare_duration);
        ps.WriteUInt16(_jump_duration);
        ps.WriteFloat(_jump_dest_x);
        ps.WriteFloat(_jump_dest_z);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            _timestamp = ps.ReadUInt32();
            _target_hero_inst_id = ps.ReadUInt16();
            _with_target_hero = ps.ReadBool();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _skill_id = ps.ReadUInt32();
            // Unpack returns false at the first point that fails. The trailing duration and jump
            // fields are then left unread.
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSPos le = new FSPos();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _fast_move_path.Add(le);
            }
            _fast_move_duration = ps.ReadUInt16();
            _prepare_duration = ps.ReadUInt32();
            _jump_duration = ps.ReadUInt16();
            _jump_dest_x = ps.ReadFloat();
            _jump_dest_z = ps.ReadFloat();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
