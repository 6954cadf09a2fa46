/*
 * Guild chat message body: sender id, level, icon, name, text and a uint32 _ts, written and read
 * in that one fixed order. Size must match what Pack writes, since both walk the same field list.
 */
namespace NetClient{
public class GuildChat : IProtoBody {
public uint _player_id;
public byte _level;
public byte _icon;
public string _name;
public string _content;
public uint _ts;
public GuildChat() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        if(_content!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_content);
        }
        // The numbers take 4+1+1+4 and each string adds one terminator. For example, name "Ann"
        // and content "hi" give 3+2+12 = 17 bytes.
        _s+=4+1+1+1+1+4;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_player_id);
        ps.WriteByte(_level);
        ps.WriteByte(_icon);
        ps.WriteUtf8StringZ(_name);
        ps.WriteUtf8StringZ(_content);
        ps.WriteUInt32(_ts);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _player_id=ps.ReadUInt32();
        _level=ps.ReadByte();
        _icon=ps.ReadByte();
        _name=ps.ReadUtf8StringZ();
        _content=ps.ReadUtf8StringZ();
        _ts=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
