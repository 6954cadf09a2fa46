/*
 * One enrolled guild's entry: priority, id, name, _week_contrb, level, exp and score, serialised
 * in declaration order. The enroll reply list nests this class, summing its Size and calling its
 * Pack and Unpack once per element.
 */
namespace NetClient{
public class GuildFightEnrollInfo : IProtoBody {
public ushort _priority;
public uint _guild_id;
public string _name;
public uint _week_contrb;
public ushort _level;
public uint _exp;
public uint _score;
public GuildFightEnrollInfo() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        // The numbers take 2+4+4+2+4+4 and the name terminator takes 1, so the fixed part is 21
        // bytes. A 3-byte name gives 24.
        _s+=2+4+4+2+4+4+1;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16(_priority);
        ps.WriteUInt32(_guild_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteUInt32(_week_contrb);
        ps.WriteUInt16(_level);
        ps.WriteUInt32(_exp);
        ps.WriteUInt32(_score);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _priority=ps.ReadUInt16();
        _guild_id=ps.ReadUInt32();
        _name=ps.ReadUtf8StringZ();
        _week_contrb=ps.ReadUInt32();
        _level=ps.ReadUInt16();
        _exp=ps.ReadUInt32();
        _score=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
