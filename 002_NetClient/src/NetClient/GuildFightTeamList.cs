/*
 * Request body choosing one squad by its byte id. Size is 1, and Unpack returns false if the
 * stream has already ended.
 */
namespace NetClient{
public class GuildFightTeamList : IProtoBody {
public byte _squad_id;
public GuildFightTeamList() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=1;//byte
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_squad_id);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _squad_id=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
