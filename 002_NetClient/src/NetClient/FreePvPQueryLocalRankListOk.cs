/*
 * Returns the caller's rank and score followed by a list of FreePvPRankInfo entries, packed as two
 * UInt32 values, a UInt16 count and then each entry. Unpack mirrors that order and stops at the
 * first entry that fails.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FreePvPQueryLocalRankListOk : IProtoBody
    {
        public UInt32 _my_rank;
        public UInt32 _my_score;
        public List<FreePvPRankInfo> _rank_infos = new List<FreePvPRankInfo>();


        /// <summary>
        /// The fixed part is 4 + 4 + 2 = 10; entries vary with name length. Two entries named "ab"
        /// and "abc" add 12 + 13, giving 35.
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
        /// Entries are appended to the existing _rank_infos contents; on a failure, _my_rank,
        /// _my_score and any entries already added stay set.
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
                    FreePvPRankInfo _rank_infos_item = new FreePvPRankInfo();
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
