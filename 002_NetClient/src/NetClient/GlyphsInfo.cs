/*
 * Describes one glyph slot by slot number, unlock flag, 16-bit glyph id and level byte, serialized
 * in that order with a fixed Size.
 */
using UnityEngine;

namespace NetClient
{
    public class GlyphsInfo : IProtoBody
    {
        public byte _slot;
        public bool _unlock;
        public ushort _glyphs_id;
        public byte _glyphs_level;
        public GlyphsInfo()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // 1 for the slot, 1 for the bool, 2 for the id and 1 for the level gives 5 bytes,
                // which counts the bool as a single byte.
                size += 5;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_slot);
            ps.WriteBool(_unlock);
            ps.WriteUInt16(_glyphs_id);
            ps.WriteByte(_glyphs_level);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _slot = ps.ReadByte();
                _unlock = ps.ReadBool();
                _glyphs_id = ps.ReadUInt16();
                _glyphs_level = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
