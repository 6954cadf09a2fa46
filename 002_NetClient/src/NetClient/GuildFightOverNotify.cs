/*
 * Notification body of a squad byte and a win flag, 2 bytes in all. The flag goes through
 * WriteBool and comes back through ReadBool in the same position.
 */
namespace NetClient{
public class GuildFightOverNotify : IProtoBody {
public byte _squad_id;
public bool _win;
public GuildFightOverNotify() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=1+1;//byte+bool
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_squad_id);
        ps.WriteBool(_win);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _squad_id=ps.ReadByte();
        _win=ps.ReadBool();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
