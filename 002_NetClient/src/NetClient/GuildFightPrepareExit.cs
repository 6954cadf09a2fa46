/*
 * Request body with a single uint16 _player_id, so Size is fixed at 2. Unpack returns false when
 * reading it reaches end of stream.
 */
namespace NetClient{
public class GuildFightPrepareExit : IProtoBody {
public ushort _player_id;
public GuildFightPrepareExit() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=2;// uint16
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16(_player_id);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _player_id=ps.ReadUInt16();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
