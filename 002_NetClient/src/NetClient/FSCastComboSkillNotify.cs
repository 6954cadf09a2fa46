/*
 * Packs and unpacks the same leading fields and hero list as FSCastComboSkill, but with no
 * trailing timestamp: a target hero id, a validity flag, a move duration, then a count-prefixed
 * list of FSComboHeroInitInfo.
 */
namespace NetClient
{
public class FSCastComboSkillNotify : IProtoBody
{
    public System.Collections.Generic.List<FSComboHeroInitInfo> _hero_infos = new System.Collections.Generic.List<FSComboHeroInitInfo>();
    public ushort _target_hero_inst_id;
    public bool _target_valid;
    public uint _move_duration;

    public FSCastComboSkillNotify()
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
            // 9 = 2 for the target id, 1 for the flag, 4 for the duration and 2 for the list
            // count. With two 14-byte entries the body is 37 bytes.
            size += 9;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteBool(_target_valid);
        ps.WriteUInt32(_move_duration);
        ps.WriteUInt16((ushort)(_hero_infos.Count));
        for (int j=0; j<_hero_infos.Count;j++)
        {
            _hero_infos[j].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _target_hero_inst_id = ps.ReadUInt16();
            _target_valid = ps.ReadBool();
            _move_duration = ps.ReadUInt32();
            // Entries are appended to whatever the list already holds, so Unpack expects a freshly
            // constructed object. An EosException partway through the list returns false and keeps
            // the partial list.
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSComboHeroInitInfo le = new FSComboHeroInitInfo();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _hero_infos.Add(le);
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
