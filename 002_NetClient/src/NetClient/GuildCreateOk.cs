/*
 * Reply body carrying only a uint32 guild id. Size is always 4, and Unpack returns false if
 * reading it reaches end of stream.
 */
namespace NetClient{
public class GuildCreateOk : IProtoBody {
public uint _guild_id;
public GuildCreateOk() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=4;//uint32
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_guild_id);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _guild_id=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
