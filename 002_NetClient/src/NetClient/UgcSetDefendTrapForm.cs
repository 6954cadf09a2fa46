/*
 * Carries a hero id with its x and z bytes, then a list of UgcTrapFormInfo entries and a list of
 * UgcTerrainTile entries. Pack writes the hero fields, then each list as a 16-bit count followed
 * by its entries. Unpack reads in the same order, and Size adds each entry's Size to the fixed
 * part.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcSetDefendTrapForm: IProtoBody
    {
        public ushort _hero_id;
        public byte _hero_x;
        public byte _hero_z;
        public List<UgcTrapFormInfo> _trap_set = new List<UgcTrapFormInfo>();
        public List<UgcTerrainTile> _terrain_tile_set = new List<UgcTerrainTile>();
        public UgcSetDefendTrapForm()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                for (int i = 0; i < _trap_set.Count; ++i) {
                    sz += _trap_set[i].Size;
                }
                for (int i = 0; i < _terrain_tile_set.Count; ++i) {
                    sz += _terrain_tile_set[i].Size;
                }
                // 8 = _hero_id (2) + _hero_x and _hero_z (2) + two list counts (4). With two traps
                // at 5 bytes and one tile at 3 bytes, Size is 8 + 10 + 3 = 21.
                sz += 8;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_hero_x);
            ps.WriteByte(_hero_z);
            ps.WriteUInt16((ushort)_trap_set.Count);
            for (int i = 0; i < _trap_set.Count; ++i) {
                _trap_set[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_terrain_tile_set.Count);
            for (int i = 0; i < _terrain_tile_set.Count; ++i) {
                _terrain_tile_set[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                _hero_x = ps.ReadByte();
                _hero_z = ps.ReadByte();
                // The trap list must be fully decoded before the tile count is read, since the
                // tile count sits after the last trap entry.
                var _trap_set_size = ps.ReadUInt16();
                for (int i = 0; i < _trap_set_size; ++i) {
                    UgcTrapFormInfo trapForm = new UgcTrapFormInfo();
                    if (!trapForm.Unpack(ps)) {
                        return false;
                    }
                    _trap_set.Add(trapForm);
                }
                var _terrain_tile_set_size = ps.ReadUInt16();
                for (int i = 0; i < _terrain_tile_set_size; ++i) {
                    UgcTerrainTile terrainTile = new UgcTerrainTile();
                    if (!terrainTile.Unpack(ps)) {
                        return false;
                    }
                    _terrain_tile_set.Add(terrainTile);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}
