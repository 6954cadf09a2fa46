/*
 * Carries a list of WorldBossRankInfo records as a message body. Pack writes a 16-bit count
 * followed by each record's own Pack output. Unpack reads the count, then unpacks that many
 * records and appends them to _rank_infos, and Size sums the record sizes plus the count field.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class WorldBossRankInfoNotify : IProtoBody
    {
        public List<WorldBossRankInfo> _rank_infos = new List<WorldBossRankInfo>();

        public WorldBossRankInfoNotify()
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
                // Each record's Size changes with its name. For example, records with 3-byte and
                // 5-byte names give 16 + 18 + 2 = 36.
                size += 2; // _rank_infos.Count
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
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
                // _rank_infos is appended to and never cleared here, so Unpack expects a fresh
                // instance.
                ushort size_of__rank_infos = ps.ReadUInt16();
                for (int i = 0; i < size_of__rank_infos; ++i)
                {
                    WorldBossRankInfo tmp_rank_infos = new WorldBossRankInfo();
                    if (!tmp_rank_infos.Unpack(ps))
                    {
                        // A record that fails to unpack ends the call; the records already added
                        // stay in the list.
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
