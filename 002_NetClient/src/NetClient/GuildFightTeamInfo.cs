/*
 * One team entry: player id, name, slot, a uint16-counted hero list, then _power, with no squad
 * byte. The team list reply uses this as its element type, so this Size must include the nested
 * heroes for the reply's total to be right.
 */
namespace NetClient{
public class GuildFightTeamInfo : IProtoBody {
public uint _player_id;
public string _name;
public byte _slot;
public System.Collections.Generic.List<GuildFightHeroInfo> _heros=new System.Collections.Generic.List<GuildFightHeroInfo>();
public uint _power;
public GuildFightTeamInfo() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        for(int _i=0;_i<_heros.Count;_i++) {
            _s+=_heros[_i].Size;
        }
        // 4 id + 1 terminator + 1 slot + 4 power + 2 count = 12 fixed bytes. Name "Bo" with three
        // heroes gives 12+2+18 = 32.
        _s+=4+1+1+4+2;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_player_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteByte(_slot);
        ps.WriteUInt16((ushort)_heros.Count);
        for(int _i=0;_i<_heros.Count;_i++) {
              _heros[_i].Pack(ps);
        }
        ps.WriteUInt32(_power);
 }
 internal override bool Unpack(ProtoBodyStream ps) {
     try {
        _player_id=ps.ReadUInt32();
        _name=ps.ReadUtf8StringZ();
        _slot=ps.ReadByte();
        // Heroes append to _heros. A failing hero returns false before _power is read.
        ushort _size=ps.ReadUInt16();
        for(int _i=0;_i<_size;_i++) {
            GuildFightHeroInfo _o=new GuildFightHeroInfo();
            if(!_o.Unpack(ps)){
                 return false;
            }
            _heros.Add(_o);
          }
        _power=ps.ReadUInt32();
     } catch(ProtoBodyStream.EosException) {
            return false;
     }
        return true;
 }
}
}
