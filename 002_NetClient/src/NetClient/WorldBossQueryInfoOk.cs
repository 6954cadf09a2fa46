/*
 * Carries a rank, two 32-bit hurt fields, two record lists and two more 32-bit values as a message
 * body. Pack writes the three leading UInt32 values, then each list as a 16-bit count followed by
 * the records' own Pack output, and the two trailing UInt32 values last. Unpack reads the fields
 * in exactly that order. Size adds the variable record sizes to one fixed total that includes both
 * trailing fields, even though they come last on the wire.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class WorldBossQueryInfoOk : IProtoBody
    {
        public uint _my_rank;
        public uint _hurt_high32;
        public uint _hurt_low32;
        public uint _distance_open_time;
        public uint _world_boss_attack_times_teft;

        public List<WorldBossRankInfo> _rank_infos = new List<WorldBossRankInfo>();
        public List<BossLuckyHero> _lucky_heroes = new List<BossLuckyHero>();

        public WorldBossQueryInfoOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _rank_infos.Count; ++i)
                {
                    size += _rank_infos[i].Size;
                }
                for (int i = 0; i < _lucky_heroes.Count; ++i)
                {
                    size += _lucky_heroes[i].Size;
                }
                // 3 * 4 leading bytes + 2 * 2 count bytes + 2 * 4 trailing bytes = 24; for
                // example, one 20-byte rank record and two 6-byte lucky-hero records give 20 + 12
                // + 24 = 56.
                size += 24; // (_my_rank,_hurt_high32,_hurt_low32,_rank_infos.Count,_lucky_heroes.Count,_distance_open_time,_world_boss_attack_times_teft)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_my_rank);
            ps.WriteUInt32(_hurt_high32);
            ps.WriteUInt32(_hurt_low32);
            ps.WriteUInt16((ushort)_rank_infos.Count);
            for (int i = 0; i < _rank_infos.Count; ++i)
            {
                _rank_infos[i].Pack(ps);
            }
            // The second list starts right after the last rank record; there is no separator
            // between the lists, only this count.
            ps.WriteUInt16((ushort)_lucky_heroes.Count);
            for (int i = 0; i < _lucky_heroes.Count; ++i)
            {
                _lucky_heroes[i].Pack(ps);
            }
            // These two values follow both lists, so a reader can reach them only after it has
            // walked every record.
            ps.WriteUInt32(_distance_open_time);
            ps.WriteUInt32(_world_boss_attack_times_teft);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Both lists are appended to and never cleared here, so Unpack expects a fresh
                // instance.
                _my_rank = ps.ReadUInt32();
                _hurt_high32 = ps.ReadUInt32();
                _hurt_low32 = ps.ReadUInt32();
                ushort size_of__rank_infos = ps.ReadUInt16();
                for (int i = 0; i < size_of__rank_infos; ++i)
                {
                    WorldBossRankInfo tmp_rank_infos = new WorldBossRankInfo();
                    if (!tmp_rank_infos.Unpack(ps))
                    {
                        return false;
                    }
                    _rank_infos.Add(tmp_rank_infos);
                }
                ushort size_of__lucky_heroes = ps.ReadUInt16();
                for (int i = 0; i < size_of__lucky_heroes; ++i)
                {
                    BossLuckyHero tmp_lucky_heroes = new BossLuckyHero();
                    if (!tmp_lucky_heroes.Unpack(ps))
                    {
                        // A failed record ends the call before the trailing fields are read, so
                        // they keep their earlier values.
                        return false;
                    }
                    _lucky_heroes.Add(tmp_lucky_heroes);
                }
                _distance_open_time = ps.ReadUInt32();
                _world_boss_attack_times_teft = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
