/*
 * Reply body: a uint32 _cd_time, then a uint16 count, then that many GuildFightEnrollInfo entries.
 * Each entry serialises itself.
 */
namespace NetClient{
public class GuildFightEnrollJoinOk : IProtoBody {
public uint _cd_time;
public System.Collections.Generic.List<GuildFightEnrollInfo> _enroll_list=new System.Collections.Generic.List<GuildFightEnrollInfo>();
public GuildFightEnrollJoinOk() {}
 internal override int Size {
    get{
        int _s=0;
        for(int _i=0;_i<_enroll_list.Count;_i++) {
            _s+=_enroll_list[_i].Size;
        }
        // 4 bytes for _cd_time plus 2 for the list count. Two entries with 2-byte names give
        // 2×23+6 = 52.
        _s+=4+2;//uint32+listsize_uint16
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_cd_time);
        ps.WriteUInt16((ushort)_enroll_list.Count);
        for(int _i=0;_i<_enroll_list.Count;_i++) {
              _enroll_list[_i].Pack(ps);
        }
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _cd_time=ps.ReadUInt32();
        // Entries are appended to the existing list without clearing it. If an entry fails, Unpack
        // returns false at once and entries read before it stay in _enroll_list.
        ushort _size=ps.ReadUInt16();
        for(int _i=0;_i<_size;_i++) {
            GuildFightEnrollInfo _o=new GuildFightEnrollInfo();
            if(!_o.Unpack(ps)){
                 return false;
            }
            _enroll_list.Add(_o);
          }
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
