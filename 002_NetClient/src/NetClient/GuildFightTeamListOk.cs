/*
 * Reply body of a uint16 count, then that many GuildFightTeamInfo entries. Each entry's Size
 * already includes its nested hero list, so the totals nest two levels deep.
 */
namespace NetClient{
public class GuildFightTeamListOk : IProtoBody {
public System.Collections.Generic.List<GuildFightTeamInfo> _list=new System.Collections.Generic.List<GuildFightTeamInfo>();
public GuildFightTeamListOk() {}
 internal override int Size {
    get{
        int _s=0;
        for(int _i=0;_i<_list.Count;_i++) {
            _s+=_list[_i].Size;
        }
        // Only the 2-byte count is fixed. Two team entries of 32 bytes each give 2+64 = 66.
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
        // Teams append to _list. A failed team returns false and keeps the teams read before it.
        ushort _size=ps.ReadUInt16();
        for(int _i=0;_i<_size;_i++) {
            GuildFightTeamInfo _o=new GuildFightTeamInfo();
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
