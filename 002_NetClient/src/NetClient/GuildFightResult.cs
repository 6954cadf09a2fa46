/*
 * Fight result body: a win flag, red and blue score bytes, a camp byte, then a uint16-counted list
 * of GuildPlayerStat entries. This class only sums each entry's Size and delegates Pack and Unpack
 * per entry.
 */
namespace NetClient{
public class GuildFightResult : IProtoBody {
public bool _win;
public byte _red_score;
public byte _blue_score;
public byte _camp;
public System.Collections.Generic.List<GuildPlayerStat> _player_stats=new System.Collections.Generic.List<GuildPlayerStat>();
public GuildFightResult() {}
 internal override int Size {
    get{
        int _s=0;
        for(int _i=0;_i<_player_stats.Count;_i++) {
            _s+=_player_stats[_i].Size;
        }
        // Four single-byte fields plus the 2-byte list count make 6 fixed bytes, so an empty stats
        // list sizes to 6.
        _s+=1+1+1+1+2;//bool+byte+byte+byte+listsize_uint16
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteBool(_win);
        ps.WriteByte(_red_score);
        ps.WriteByte(_blue_score);
        ps.WriteByte(_camp);
        ps.WriteUInt16((ushort)_player_stats.Count);
        for(int _i=0;_i<_player_stats.Count;_i++) {
              _player_stats[_i].Pack(ps);
        }
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _win=ps.ReadBool();
        _red_score=ps.ReadByte();
        _blue_score=ps.ReadByte();
        _camp=ps.ReadByte();
        // The count is read only after the four leading fields. A stat that fails to unpack
        // returns false and keeps earlier stats in _player_stats.
        ushort _size=ps.ReadUInt16();
        for(int _i=0;_i<_size;_i++) {
            GuildPlayerStat _o=new GuildPlayerStat();
            if(!_o.Unpack(ps)){
                 return false;
            }
            _player_stats.Add(_o);
          }
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
