/*
 * Reply body that is just a uint16 count followed by that many entries, each serialised by
 * GuildFightMatchInfo.
 */
namespace NetClient{
public class GuildFightMatchListQueryOk : IProtoBody {
public System.Collections.Generic.List<GuildFightMatchInfo> _list=new System.Collections.Generic.List<GuildFightMatchInfo>();
public GuildFightMatchListQueryOk() {}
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
        // The count field is 16 bits wide, and the cast keeps only the low 16 bits of List.Count.
        ps.WriteUInt16((ushort)_list.Count);
        for(int _i=0;_i<_list.Count;_i++) {
              _list[_i].Pack(ps);
        }
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        // Entries append to _list. An entry that fails returns false immediately, keeping the
        // entries read so far.
        ushort _size=ps.ReadUInt16();
        for(int _i=0;_i<_size;_i++) {
            GuildFightMatchInfo _o=new GuildFightMatchInfo();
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
