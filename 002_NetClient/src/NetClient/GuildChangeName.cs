/*
 * Message body holding one zero-terminated UTF-8 name, packed and read through the stream's
 * Z-string helpers.
 */
namespace NetClient{
public class GuildChangeName : IProtoBody {
public string _name;
public GuildChangeName() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        // The extra byte is the terminator. A null name counts as 0 bytes, so "Guild" sizes to 5+1
        // = 6.
        _s+=1;
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUtf8StringZ(_name);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _name=ps.ReadUtf8StringZ();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
