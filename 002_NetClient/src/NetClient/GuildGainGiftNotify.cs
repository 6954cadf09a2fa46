/*
 * Notification body of a single _type byte, 1 byte on the wire. A stream that ends before that
 * byte makes Unpack return false.
 */
namespace NetClient{
public class GuildGainGiftNotify : IProtoBody {
public byte _type;
public GuildGainGiftNotify() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=1;//byte
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_type);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _type=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
