/*
 * Reply body of a GainItemBatch followed by a uint32 _new_progress. On the wire the batch comes
 * first, even though its field is declared second.
 */
namespace NetClient{
public class GuildGetBlessAwardOk : IProtoBody {
public uint _new_progress;
public GainItemBatch _gain_item_batch=new GainItemBatch();
public GuildGetBlessAwardOk() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=_gain_item_batch.Size;
        _s+=4;//uint32
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        _gain_item_batch.Pack(ps);
        ps.WriteUInt32(_new_progress);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
         // The batch is unpacked into the instance created at field initialisation. If it fails,
         // _new_progress is never read.
         if(!_gain_item_batch.Unpack(ps)){
                 return false;
         }
        _new_progress=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
