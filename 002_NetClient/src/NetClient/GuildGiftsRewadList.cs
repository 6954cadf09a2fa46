/*
 * Body of _from_type, _from_value and _fragment, followed by a nested GainItemBatch. The batch's
 * own Size, Pack and Unpack handle its bytes.
 */
namespace NetClient{
public class GuildGiftsRewadList : IProtoBody {
public ushort _from_type;
public uint _from_value;
public uint _fragment;
public GainItemBatch _gain_item_batch=new GainItemBatch();
public GuildGiftsRewadList() {}
 internal override int Size {
    get{
        int _s=0;
        _s+=_gain_item_batch.Size;
        // The three numbers take 2+4+4 = 10 fixed bytes, added to whatever size the batch reports.
        _s+=2+4+4;//uint16+uint32+uint32
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16(_from_type);
        ps.WriteUInt32(_from_value);
        ps.WriteUInt32(_fragment);
        _gain_item_batch.Pack(ps);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _from_type=ps.ReadUInt16();
        _from_value=ps.ReadUInt32();
        _fragment=ps.ReadUInt32();
         // The batch is read last, after the three numbers. If it returns false, that false is
         // passed up as this body's result.
         if(!_gain_item_batch.Unpack(ps)){
                 return false;
         }
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
