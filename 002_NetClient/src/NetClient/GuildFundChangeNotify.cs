/*
 * Notification body carrying one uint32 _value. Size is fixed at 4, and Unpack returns false
 * rather than throwing when the stream ends early.
 */
namespace NetClient{
public class GuildFundChangeNotify : IProtoBody {
public uint _value;
public GuildFundChangeNotify() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=4;// uint32
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_value);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _value=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
