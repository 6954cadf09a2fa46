/*
 * One fight record: a uint32 event id, a stage byte, then three Z-terminated UTF-8 strings for red
 * name, blue name and result. The record list reply uses this as its element type.
 */
namespace NetClient{
public class GuildFightRecord : IProtoBody {
public uint _event_id;
public byte _stage;
public string _red_name;
public string _blue_name;
public string _result;
public GuildFightRecord() {}
 internal override int Size {
    get{
        int _s=0;
        if(_red_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_red_name);
        }
        if(_blue_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_blue_name);
        }
        if(_result!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_result);
        }
        // 4 for the id, 1 for the stage, and 3 for the terminators, one per string. Strings "A",
        // "B" and "win" add 1+1+3, for 13 in total.
        _s+=4+1+3;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_event_id);
        ps.WriteByte(_stage);
        ps.WriteUtf8StringZ(_red_name);
        ps.WriteUtf8StringZ(_blue_name);
        ps.WriteUtf8StringZ(_result);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _event_id=ps.ReadUInt32();
        _stage=ps.ReadByte();
        _red_name=ps.ReadUtf8StringZ();
        _blue_name=ps.ReadUtf8StringZ();
        _result=ps.ReadUtf8StringZ();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
