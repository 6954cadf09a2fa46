/*
 * Carries _my_rank and _my_score followed by a count-prefixed list of DuelistRankInfo entries.
 * Pack writes the two values, the UInt16 count and then each entry, and Unpack reads them back in
 * that order.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryRankListOk : IProtoBody
    {
        public UInt16 _my_rank;
        public UInt16 _my_score;
        public List<DuelistRankInfo> _rank_infos = new List<DuelistRankInfo>();

        public UgcQueryRankListOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _rank_infos.Count; i++)
                {
                    size += _rank_infos[i].Size;
                }
                // The 6 fixed bytes are 2 each for _my_rank, _my_score and the list count. For
                // example, four entries of 8 bytes give 38.
                size += 6;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_my_rank);
            ps.WriteUInt16(_my_score);
            ps.WriteUInt16((UInt16)_rank_infos.Count);
            for (int i = 0; i < _rank_infos.Count; i++)
            {
                _rank_infos[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _my_rank = ps.ReadUInt16();
                _my_score = ps.ReadUInt16();
                UInt16 cnt;
                cnt = ps.ReadUInt16();
                for (int i = 0; i < cnt; i++)
                {
                    DuelistRankInfo info = new DuelistRankInfo();
                    // An entry that fails to decode makes Unpack return false; _my_rank, _my_score
                    // and the entries added so far stay set.
                    if (!info.Unpack(ps))
                        return false;
                    _rank_infos.Add(info);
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
