/*
 * One match pairing: red id, icon and name, then blue id, icon and name, written and read in that
 * order. The match list reply uses this as its element type, summing its Size and calling Pack and
 * Unpack per entry.
 */
namespace NetClient{
public class GuildFightMatchInfo : IProtoBody {
public uint _red_guild_id;
public byte _red_icon;
public string _red_name;
public uint _blue_guild_id;
public byte _blue_icon;
public string _blue_name;
public GuildFightMatchInfo() {}
 internal override int Size {
    get{
        int _s=0;
        if(_red_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_red_name);
        }
        if(_blue_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_blue_name);
        }
        // Two ids (4+4), two icons (1+1) and two terminators (1+1) make 12 fixed bytes. Names
        // "Red" and "Blue" add 3+4, for 19.
        _s+=4+1+4+1+1+1;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_red_guild_id);
        ps.WriteByte(_red_icon);
        ps.WriteUtf8StringZ(_red_name);
        ps.WriteUInt32(_blue_guild_id);
        ps.WriteByte(_blue_icon);
        ps.WriteUtf8StringZ(_blue_name);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _red_guild_id=ps.ReadUInt32();
        _red_icon=ps.ReadByte();
        _red_name=ps.ReadUtf8StringZ();
        _blue_guild_id=ps.ReadUInt32();
        _blue_icon=ps.ReadByte();
        _blue_name=ps.ReadUtf8StringZ();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
