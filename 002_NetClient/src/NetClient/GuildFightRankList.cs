/*
 * Body with no fields. Size is 0, nothing is packed or read, and Unpack always returns true.
 */
namespace NetClient{
public class GuildFightRankList : IProtoBody {
public GuildFightRankList() {}
 internal override int Size {
    get{
        int _s=0;
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
