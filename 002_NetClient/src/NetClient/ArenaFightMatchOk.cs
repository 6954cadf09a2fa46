/*
 * Match reply body: fixed fields first, then two counted lists. Each list is written as a ushort
 * count followed by that many items, each packed by its own item type. Unpack mirrors Pack step by
 * step, gives each item its own Unpack call and stops at the first failure.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace NetClient
{
    public class ArenaFightMatchOk : IProtoBody
    {
        public uint _fight_id;
        public string _name;
        public byte _icon;
        public byte _level;
        public List<ArenaHeroData> _heros = new List<ArenaHeroData>();
        public List<StarSoulEffect> _star_soul_effects = new List<StarSoulEffect>();

        internal override int Size
        {
            get
            {
                int __ret = 0;

                if (_name != null)
                {
                    __ret += Encoding.UTF8.GetByteCount(_name);
                }
                for (int i = 0; i < _heros.Count; ++i)
                {
                    __ret += _heros[i].Size;
                }
                for (int i = 0; i < _star_soul_effects.Count; ++i)
                {
                    __ret += _star_soul_effects[i].Size;
                }

                // 11 is 4 for _fight_id, 1 for the string's extra byte, 1 each for _icon and
                // _level, and 2 for each list count. Example: name "ab" with no heroes and no
                // effects gives 13.
                __ret += 11;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_fight_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_icon);
            ps.WriteByte(_level);
            // The count is cast to ushort, so a list must stay within 65535 items for the count to
            // match the items that follow.
            ps.WriteUInt16((ushort)_heros.Count);
            for (int i = 0; i < _heros.Count; ++i)
            {
                _heros[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_star_soul_effects.Count);
            for (int i = 0; i < _star_soul_effects.Count; ++i)
            {
                _star_soul_effects[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                _fight_id = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _icon = ps.ReadByte();
                _level = ps.ReadByte();
                // The count read here decides how many items are parsed; a count of 0 adds
                // nothing.
                ushort _heros_size = ps.ReadUInt16();
                for (int i = 0; i < _heros_size; ++i)
                {
                    ArenaHeroData _heros_item = new ArenaHeroData();
                    if (!_heros_item.Unpack(ps))
                    {
                        return false;
                    }
                    // Items are appended to the list as it stands, so unpacking into an instance
                    // that already has entries keeps them.
                    _heros.Add(_heros_item);
                }
                ushort _star_soul_effects_size = ps.ReadUInt16();
                for (int i = 0; i < _star_soul_effects_size; ++i)
                {
                    StarSoulEffect _star_soul_effects_item = new StarSoulEffect();
                    if (!_star_soul_effects_item.Unpack(ps))
                    {
                        return false;
                    }
                    _star_soul_effects.Add(_star_soul_effects_item);
                }
            } 
            catch (ProtoBodyStream.EosException e)
            {
                return false;
            }
            return true;
        }
    }
}
