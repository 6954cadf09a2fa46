/*
 * Reply body holding two 16-bit values, _my_rank and _my_num_stars, followed by a 16-bit count and
 * that many CustomPassRankInfo entries. Pack and Unpack both process the two values first, then
 * the list.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CustomPassQueryRankListOk : IProtoBody
    {
        public ushort _my_rank;
        public ushort _my_num_stars;
        public List<CustomPassRankInfo> _rank_infos = new List<CustomPassRankInfo>();
        
        public CustomPassQueryRankListOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _rank_infos.Count; i++)
                    size += _rank_infos[i].Size;
                // Six fixed bytes for _my_rank, _my_num_stars and the list count. Each
                // CustomPassRankInfo adds eight bytes plus the UTF-8 length of its name.
                size += 2;
                size += 2;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_my_rank);
            ps.WriteUInt16(_my_num_stars);
            // Truncated to 16 bits, so at most 65535 entries can be sent with a matching count.
            ps.WriteUInt16((ushort)_rank_infos.Count);
            for (int i = 0; i < _rank_infos.Count; i++)
                _rank_infos[i].Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _my_rank = ps.ReadUInt16();
                _my_num_stars = ps.ReadUInt16();
                int count_of__rank_infos = ps.ReadUInt16();
                for (int i = 0; i < count_of__rank_infos; i++)
                {
                    CustomPassRankInfo object__rank_infos = new CustomPassRankInfo();
                    // Stops with false at the first entry that fails; the entries appended so far
                    // are kept.
                    if (!object__rank_infos.Unpack(ps))
                        return false;
                    _rank_infos.Add(object__rank_infos);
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
