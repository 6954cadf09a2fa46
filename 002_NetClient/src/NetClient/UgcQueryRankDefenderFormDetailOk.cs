/*
 * Describes a defender layout: fixed hero fields followed by three count-prefixed lists of
 * UgcDefenderBeastTide, UgcTrapFormInfo and UgcTerrainTile entries. Pack writes the hero fields in
 * declaration order, then each list as a UInt16 count plus its elements. Unpack reads the same
 * sequence, and Size sums the element sizes plus the fixed part. The order in Pack and Unpack is
 * the wire layout, so reordering only one side breaks decoding.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryRankDefenderFormDetailOk : IProtoBody
    {
        public UInt16 _hero_id;
        public Byte _hero_star;
        public Byte _hero_level;
        public Byte _hero_rune_level;
        public Byte _hero_x;
        public Byte _hero_z;
        public List<UgcDefenderBeastTide> _beast_tide_set = new List<UgcDefenderBeastTide>();
        public List<UgcTrapFormInfo> _trap_set = new List<UgcTrapFormInfo>();
        public List<UgcTerrainTile> _terrain_tile_set = new List<UgcTerrainTile>();

        public UgcQueryRankDefenderFormDetailOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _beast_tide_set.Count; i++)
                {
                    size += _beast_tide_set[i].Size;
                }
                for (int i = 0; i < _trap_set.Count; i++)
                {
                    size += _trap_set[i].Size;
                }
                for (int i = 0; i < _terrain_tile_set.Count; i++)
                {
                    size += _terrain_tile_set[i].Size;
                }
                // The 13 fixed bytes are 2 for _hero_id, 1 for each of the five Byte fields, and 2
                // for each of the three list counts. For example, two 6-byte traps with the other
                // lists empty give 25.
                size += 13;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_hero_star);
            ps.WriteByte(_hero_level);
            ps.WriteByte(_hero_rune_level);
            ps.WriteByte(_hero_x);
            ps.WriteByte(_hero_z);
            // Each list has its own UInt16 count in front of it, so each list is limited to 65535
            // entries.
            ps.WriteUInt16((UInt16)_beast_tide_set.Count);
            for (int i = 0; i < _beast_tide_set.Count; i++)
            {
                _beast_tide_set[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_trap_set.Count);
            for (int i = 0; i < _trap_set.Count; i++)
            {
                _trap_set[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_terrain_tile_set.Count);
            for (int i = 0; i < _terrain_tile_set.Count; i++)
            {
                _terrain_tile_set[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _hero_id = ps.ReadUInt16();
                _hero_star = ps.ReadByte();
                _hero_level = ps.ReadByte();
                _hero_rune_level = ps.ReadByte();
                _hero_x = ps.ReadByte();
                _hero_z = ps.ReadByte();
                UInt16 cnt0;
                // Lists are read in the order Pack writes them: beast tides, then traps, then
                // terrain tiles.
                cnt0 = ps.ReadUInt16();
                for (int i = 0; i < cnt0; i++)
                {
                    UgcDefenderBeastTide info = new UgcDefenderBeastTide();
                    // A failing element ends Unpack at once; the hero fields and any elements
                    // decoded before it stay set on this instance.
                    if (!info.Unpack(ps))
                        return false;
                    _beast_tide_set.Add(info);
                }
                UInt16 cnt1;
                cnt1 = ps.ReadUInt16();
                for (int i = 0; i < cnt1; i++)
                {
                    UgcTrapFormInfo info = new UgcTrapFormInfo();
                    if (!info.Unpack(ps))
                        return false;
                    _trap_set.Add(info);
                }
                UInt16 cnt2;
                cnt2 = ps.ReadUInt16();
                for (int i = 0; i < cnt2; i++)
                {
                    UgcTerrainTile info = new UgcTerrainTile();
                    if (!info.Unpack(ps))
                        return false;
                    _terrain_tile_set.Add(info);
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
