/*
 * Message body carrying a single icon byte. Size is fixed at 1 and Pack writes that byte. Unpack
 * returns false instead of throwing when the stream ends early.
 */
namespace NetClient{
public class GuildChangeIcon : IProtoBody {
public byte _icon;
public GuildChangeIcon() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=1;//byte
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_icon);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _icon=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
