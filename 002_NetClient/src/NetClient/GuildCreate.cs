/*
 * Request body of a Z-terminated UTF-8 name followed by an icon byte. Unpack reads them back in
 * the same order Pack writes them.
 */
namespace NetClient{
public class GuildCreate : IProtoBody {
public string _name;
public byte _icon;
public GuildCreate() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        // One byte for the name terminator plus one icon byte, so a name "Ab" sizes to 2+2 = 4.
        _s+=2;
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUtf8StringZ(_name);
        ps.WriteByte(_icon);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _name=ps.ReadUtf8StringZ();
        _icon=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
