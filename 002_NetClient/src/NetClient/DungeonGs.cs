/*
 * DungeonTeam and DungeonTeamUpdateNotify are two message bodies with the same wire layout: a
 * dungeon type byte, a 16-bit count followed by that many 16-bit hero ids, then a combo index
 * byte. Each class works out its encoded length in Size, writes the fields in that fixed order in
 * Pack, and reads them back in the same order in Unpack. The three members must therefore change
 * together.
 */
using System;
using System.Collections.Generic;
using NetClient;

namespace NetClient
{
    public class DungeonTeam : IProtoBody
    {

        public byte _dungeon_type;
        public byte _combo_idx;
        public List<ushort> _hero_id_set = new List<ushort>();

        public DungeonTeam()
        {

        }


        /// <summary>
        /// Byte length of the packed body is 2 per hero id plus 4 for the type byte, the count
        /// field and the combo byte; three ids give 3 × 2 + 4 = 10.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _hero_id_set.Count * 2;

                size += 4;

                return size;
            }
        }

        /// <summary>
        /// The combo index is written after the id list even though it is declared before it, and
        /// Unpack depends on this order. The count is cast to 16 bits, so the list must stay within
        /// 65535 entries.
        /// </summary>
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_dungeon_type);
            ps.WriteUInt16((ushort)_hero_id_set.Count);
            for (int i = 0; i < _hero_id_set.Count; i++) {
                ps.WriteUInt16(_hero_id_set[i]);
            }
            ps.WriteByte(_combo_idx);
        }

        /// <summary>
        /// Decoded ids are appended to the existing list, so a fresh instance is expected. Returns
        /// false when a read raises EosException partway through, leaving the fields read so far
        /// set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _dungeon_type = ps.ReadByte();
                ushort _hero_id_set_count = ps.ReadUInt16();
                for (int i = 0; i < _hero_id_set_count; i++) {
                    _hero_id_set.Add(ps.ReadUInt16());
                }
                _combo_idx = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// Same layout and size rule as DungeonTeam, declared as a separate type.
    /// </summary>
    public class DungeonTeamUpdateNotify : IProtoBody
    {

        public byte _dungeon_type;
        public byte _combo_idx;
        public List<ushort> _hero_id_set = new List<ushort>();

        public DungeonTeamUpdateNotify()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                size += _hero_id_set.Count * 2;

                size += 4;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_dungeon_type);
            ps.WriteUInt16((ushort)_hero_id_set.Count);
            for (int i = 0; i < _hero_id_set.Count; i++) {
                ps.WriteUInt16(_hero_id_set[i]);
            }
            ps.WriteByte(_combo_idx);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _dungeon_type = ps.ReadByte();
                ushort _hero_id_set_count = ps.ReadUInt16();
                for (int i = 0; i < _hero_id_set_count; i++) {
                    _hero_id_set.Add(ps.ReadUInt16());
                }
                _combo_idx = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}
