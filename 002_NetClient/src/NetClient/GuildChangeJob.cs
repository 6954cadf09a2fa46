/*
 * Message body of a uint32 player id and a job byte, 5 bytes on the wire. Unpack reads the uint32
 * before the byte, matching Pack's order. It reports a stream that ends early as false.
 */
namespace NetClient{
public class GuildChangeJob : IProtoBody {
public uint _player_id;
public byte _job;
public GuildChangeJob() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=5;//uint32+byte
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_player_id);
        ps.WriteByte(_job);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _player_id=ps.ReadUInt32();
        _job=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
