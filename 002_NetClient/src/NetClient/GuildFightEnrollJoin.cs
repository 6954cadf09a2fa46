/*
 * Body with no fields. Size is 0, Pack writes nothing and Unpack reads nothing, so Unpack always
 * returns true.
 */
namespace NetClient{
public class GuildFightEnrollJoin : IProtoBody {
public GuildFightEnrollJoin() {}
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
