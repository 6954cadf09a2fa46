/*
 * Notification body: player id, name, squad, slot, a uint16-counted list of GuildFightHeroInfo
 * records, then a uint32 _power. Because _power follows a variable-length list, Unpack only
 * reaches it after every hero has been read.
 */
namespace NetClient{
public class GuildFightPrepareJoinNotify : IProtoBody {
public uint _player_id;
public string _name;
public byte _squad_id;
public byte _slot;
public System.Collections.Generic.List<GuildFightHeroInfo> _heros=new System.Collections.Generic.List<GuildFightHeroInfo>();
public uint _power;
public GuildFightPrepareJoinNotify() {}
 internal override int Size {
    get{
        int _s=0;
        if(_name!=null) {
            _s+=System.Text.Encoding.UTF8.GetByteCount(_name);
        }
        for(int _i=0;_i<_heros.Count;_i++) {
            _s+=_heros[_i].Size;
        }
        // 4 id + 1 terminator + 1 squad + 1 slot + 4 power + 2 list count = 13 fixed bytes. Name
        // "Bo" with three 6-byte heroes gives 13+2+18 = 33.
        _s+=4+1+1+1+4+2;// sizeof string field
        return _s; 
    }
 }
 internal override void Pack(ProtoBodyStream ps) {
        ps.WriteUInt32(_player_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteByte(_squad_id);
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
        _squad_id=ps.ReadByte();
        _slot=ps.ReadByte();
        ushort _size=ps.ReadUInt16();
        // Heroes are appended to _heros. A failing hero returns false before _power is read,
        // leaving _power unchanged.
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
