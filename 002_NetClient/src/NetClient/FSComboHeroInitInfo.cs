/*
 * Fixed 14-byte element carried in the combo-skill bodies' hero lists: a hero id plus x, z and
 * rotation floats.
 */
namespace NetClient
{
public class FSComboHeroInitInfo : IProtoBody
{
    public ushort _hero_inst_id;
    public float _x;
    public float _z;
    public float _rot;

    public FSComboHeroInitInfo()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 14 = 2 for the id plus three 4-byte floats. The enclosing bodies add this once per
            // list entry.
            size += 14;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
