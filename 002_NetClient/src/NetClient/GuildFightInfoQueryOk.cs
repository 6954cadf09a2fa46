/*
 * Reply body holding one Z-terminated UTF-8 string, _data_json. Size is its UTF-8 byte count plus
 * the terminator, so a null string sizes to 1.
 */
namespace NetClient{
public class GuildFightInfoQueryOk : IProtoBody {
public string _data_json;
public GuildFightInfoQueryOk() {}
 internal override int Size {
    get{
        int _s=0;
        if(_data_json!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_data_json);
        }
        _s+=1;
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUtf8StringZ(_data_json);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _data_json=ps.ReadUtf8StringZ();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
