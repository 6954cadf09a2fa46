/*
 * Reply body of a uint16 count followed by that many fight records. GuildFightRecord's own Size,
 * Pack and Unpack handle each record.
 */
namespace NetClient{
public class GuildFightRecordListOk : IProtoBody {
public System.Collections.Generic.List<GuildFightRecord> _list=new System.Collections.Generic.List<GuildFightRecord>();
public GuildFightRecordListOk() {}
 internal override int Size {
    get{
        int _s=0;
        for(int _i=0;_i<_list.Count;_i++) {
            _s+=_list[_i].Size;
        }
        _s+=2;//listsize_uint16
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt16((ushort)_list.Count);
        for(int _i=0;_i<_list.Count;_i++) {
              _list[_i].Pack(ps);
        }
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        // Records append to _list without clearing it. If any record fails, Unpack returns false
        // with earlier records kept.
        ushort _size=ps.ReadUInt16();
        for(int _i=0;_i<_size;_i++) {
            GuildFightRecord _o=new GuildFightRecord();
            if(!_o.Unpack(ps)){
                 return false;
            }
            _list.Add(_o);
          }
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
