/*
 * Request body naming one help entry by a uint32 id. Size is a fixed 4 bytes, and a truncated
 * stream makes Unpack return false.
 */
namespace NetClient{
public class GuildDonateHeroShard : IProtoBody {
public uint _help_id;
public GuildDonateHeroShard() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=4;// uint32
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_help_id);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _help_id=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
