/*
 * Carries one hero's stats plus a 64-bit hurt value as a fixed-width body. Pack writes a UInt16,
 * four bytes and a UInt64 in declaration order, Unpack reads them back in the same order, and Size
 * reports the total width. Pack writes only raw values with no field markers, so Pack and Unpack
 * must stay in step field by field.
 */
using System;

namespace NetClient
{
    public class FSWorldBossPlayerHeroStat : IProtoBody
    {
        public UInt16 _hero_id;
        public byte _level;
        public byte _star;
        public byte _rank;
        public byte _breach_level;
        public UInt64 _hurt;


        /// <summary>
        /// 2 + 1 + 1 + 1 + 1 + 8 = 14 bytes, independent of the values.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 2; // _hero_id
                size += 1; // _level
                size += 1; // _star
                size += 1; // _rank
                size += 1; // _breach_level
                size += 8; // _hurt

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_level);
            ps.WriteByte(_star);
            ps.WriteByte(_rank);
            ps.WriteByte(_breach_level);
            ps.WriteUInt64(_hurt);
        }

        /// <summary>
        /// Any EosException turns into a false return; fields read before it keep their new values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _hero_id = ps.ReadUInt16();
                _level = ps.ReadByte();
                _star = ps.ReadByte();
                _rank = ps.ReadByte();
                _breach_level = ps.ReadByte();
                _hurt = ps.ReadUInt64();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
