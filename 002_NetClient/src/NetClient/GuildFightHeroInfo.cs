/*
 * Fixed 6-byte hero record of two uint16 and two byte fields. Team and notify bodies use it as
 * their hero-list element, adding its Size per hero and calling its Pack and Unpack in turn.
 */
namespace NetClient{
public class GuildFightHeroInfo : IProtoBody {
public ushort _hero_id;
public ushort _level;
public byte _star;
public byte _rank;
public GuildFightHeroInfo() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=2+2+1+1;
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16(_hero_id);
        ps.WriteUInt16(_level);
        ps.WriteByte(_star);
        ps.WriteByte(_rank);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _hero_id=ps.ReadUInt16();
        _level=ps.ReadUInt16();
        _star=ps.ReadByte();
        _rank=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
