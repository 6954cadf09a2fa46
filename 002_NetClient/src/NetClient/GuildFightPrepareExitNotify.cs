/*
 * Notification body of a uint32 player id, a Z-terminated name, a squad byte and a slot byte,
 * packed and unpacked in that order.
 */
namespace NetClient{
public class GuildFightPrepareExitNotify : IProtoBody {
public uint _player_id;
public string _name;
public byte _squad_id;
public byte _slot;
public GuildFightPrepareExitNotify() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        // 4 for the id, 1 for the name terminator and 1+1 for squad and slot make 7 fixed bytes,
        // so name "Kim" gives 10.
        _s+=4+1+1+1;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_player_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteByte(_squad_id);
        ps.WriteByte(_slot);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _player_id=ps.ReadUInt32();
        _name=ps.ReadUtf8StringZ();
        _squad_id=ps.ReadByte();
        _slot=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
