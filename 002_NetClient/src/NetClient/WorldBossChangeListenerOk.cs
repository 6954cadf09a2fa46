/*
 * Carries a rank, two 32-bit hurt fields and a list of WorldBossRankInfo records as a message
 * body. Pack writes the three UInt32 values, then a 16-bit count, then each record's own Pack
 * output. Unpack mirrors that order and appends the records to _rank_infos, and Size sums each
 * record's variable Size plus the fixed fields.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class WorldBossChangeListenerOk : IProtoBody
    {
        public uint _my_rank;
        public uint _hurt_high32;
        public uint _hurt_low32;

        public List<WorldBossRankInfo> _rank_infos = new List<WorldBossRankInfo>();

        public WorldBossChangeListenerOk()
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
                // The fixed part is 4 + 4 + 4 + 2 = 14; for example, two records of 20 bytes each
                // give 40 + 14 = 54.
                size += 14; // (_my_rank,_hurt_high32,_hurt_low32,_rank_infos.Count)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_my_rank);
            ps.WriteUInt32(_hurt_high32);
            ps.WriteUInt32(_hurt_low32);
            // The count goes on the wire as 16 bits, and Unpack reads back exactly that many
            // records.
            ps.WriteUInt16((ushort)_rank_infos.Count);
            for (int i = 0; i < _rank_infos.Count; ++i)
            {
                _rank_infos[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _my_rank = ps.ReadUInt32();
                _hurt_high32 = ps.ReadUInt32();
                _hurt_low32 = ps.ReadUInt32();
                // _rank_infos is appended to and never cleared here, so Unpack expects a fresh
                // instance.
                ushort size_of__rank_infos = ps.ReadUInt16();
                for (int i = 0; i < size_of__rank_infos; ++i)
                {
                    WorldBossRankInfo tmp_rank_infos = new WorldBossRankInfo();
                    if (!tmp_rank_infos.Unpack(ps))
                    {
                        // A record that fails to unpack ends the call; the scalar fields and any
                        // records already added keep their new values.
                        return false;
                    }
                    _rank_infos.Add(tmp_rank_infos);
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
