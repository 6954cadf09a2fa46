/*
 * One gift entry: a uint16 _from_type, a uint32 _from_value and a Z-terminated UTF-8 player name,
 * in that order on the wire.
 */
namespace NetClient{
public class GuildGift : IProtoBody {
public ushort _from_type;
public uint _from_value;
public string _player_name;
public GuildGift() {}
 internal override int Size {
    get{
        int _s=0;
        if(_player_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_player_name);
        }
        // 2+4 for the numbers and 1 for the name terminator make 7 fixed bytes, so a 4-byte name
        // gives 11.
        _s+=2+4+1;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16(_from_type);
        ps.WriteUInt32(_from_value);
        ps.WriteUtf8StringZ(_player_name);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _from_type=ps.ReadUInt16();
        _from_value=ps.ReadUInt32();
        _player_name=ps.ReadUtf8StringZ();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
