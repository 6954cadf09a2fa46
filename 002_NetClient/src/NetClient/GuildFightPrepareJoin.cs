/*
 * Request body naming a squad and a slot as two bytes, so Size is 2. Unpack must read squad before
 * slot because Pack writes them in that order.
 */
namespace NetClient{
public class GuildFightPrepareJoin : IProtoBody {
public byte _squad_id;
public byte _slot;
public GuildFightPrepareJoin() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=1+1;//byte+byte
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteByte(_squad_id);
        ps.WriteByte(_slot);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _squad_id=ps.ReadByte();
        _slot=ps.ReadByte();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
