/*
 * Same layout as the local rank reply, except that its entries are FreePvPRankInfo2 records, each
 * carrying an extra UInt32 ahead of the name. Pack writes rank, score, a UInt16 entry count and
 * then each entry; Unpack reads in that order and stops at the first entry that fails.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FreePvPQueryWorldRankListOk : IProtoBody
    {
        public UInt32 _my_rank;
        public UInt32 _my_score;
        public List<FreePvPRankInfo2> _rank_infos = new List<FreePvPRankInfo2>();


        /// <summary>
        /// 10 fixed bytes plus each entry's Size; one entry named "abc" is 14 + 3 = 17, giving 27
        /// in total.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _my_rank
                size += 4; // _my_score
                for (int i = 0; i < _rank_infos.Count; ++i)
                {
                     size += _rank_infos[i].Size;   // _rank_infos
                }
                size += 2;       // size for _rank_infos.Length

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_my_rank);
            ps.WriteUInt32(_my_score);
            ps.WriteUInt16((ushort)_rank_infos.Count);
            for (int i = 0; i < _rank_infos.Count; ++i)
            {
                _rank_infos[i].Pack(ps);
            }
        }

        /// <summary>
        /// Appends to _rank_infos rather than replacing it; partial results remain after a false
        /// return.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _my_rank = ps.ReadUInt32();
                _my_score = ps.ReadUInt32();
                UInt16 _rank_infos_length = ps.ReadUInt16();
                for (int i = 0; i < _rank_infos_length; ++i)
                {
                    FreePvPRankInfo2 _rank_infos_item = new FreePvPRankInfo2();
                    if (!_rank_infos_item.Unpack(ps))
                    {
                        return false;
                    }

                    _rank_infos.Add(_rank_infos_item);
                }
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
