/*
 * Carries a player id, a name and a list of FSHero3 records across a ProtoBodyStream. Size, Pack
 * and Unpack must agree on the same field order and widths. Nested heroes are sized, written and
 * read by FSHero3 itself.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class FSPlayerInfo3 : IProtoBody
    {
        public byte _player_id;
        public string _name;
        public List<FSHero3> _heros = new List<FSHero3>();

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                if (null != _name)
                    bodySize += Encoding.UTF8.GetByteCount(_name);

                for (int i = 0; i < _heros.Count; ++i)
                {
                    bodySize += _heros[i].Size;
                }

                // The 4 constant: the byte id and the 16-bit count take 3 bytes, and one more
                // accompanies the name beside its UTF-8 bytes.
                bodySize += 4;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_player_id);
            ps.WriteUtf8StringZ(_name);
            // The count is cast to 16 bits, so the list must stay at or below 65535 entries for
            // the count to match the entries written after it.
            ps.WriteUInt16((UInt16)_heros.Count);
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
                UInt16 _heros_count = ps.ReadUInt16();
                for (int i = 0; i < _heros_count; ++i)
                {
                    FSHero3 value_heros = new FSHero3();
                    if (!value_heros.Unpack(ps))
                        return false;
                    _heros.Add(value_heros);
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
