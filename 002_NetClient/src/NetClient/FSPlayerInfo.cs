/*
 * Describes one player as an id byte, a name string and a list of FSHero bodies, encoded in that
 * order. The name is written and read by the stream's Utf8StringZ methods. The hero list is a
 * 2-byte count followed by fixed-size FSHero entries.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSPlayerInfo : IProtoBody
    {
        public byte _player_id;
        public string _name;
        public List<FSHero> _heros = new List<FSHero>();


        public FSPlayerInfo()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				if (_name != null)
				{
				size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
                for (int i = 0; i < _heros.Count; ++i)
                {
					size += _heros[i].Size;
                }
				// 4 covers the id byte, the 2-byte hero count and one more byte beyond the name's
				// UTF-8 length, and a null name adds nothing else. A 3-byte name with two heroes
				// gives 3 + 2*23 + 4 = 53.
				size += 4;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteByte(_player_id);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16((ushort)_heros.Count);
			for (int i = 0; i < _heros.Count; ++i)
			{
			_heros[i].Pack(ps);
			}
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _player_id = ps.ReadByte();
            _name = ps.ReadUtf8StringZ();
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				var x = new FSHero();
				if (!x.Unpack(ps))
				{
				return false;
                }
				_heros.Add(x);
				}
			}
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
