/*
 * Serializes three lists of per-pass records as one message body: CustomPassPart1, CustomPassPart2
 * and CustomPassPart3 entries, each keyed by a 16-bit pass id. Each list goes on the wire as a
 * 16-bit count followed by its entries. The order is _star_set, _today_times_set, _today_buy_set,
 * and Pack and Unpack must share it.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CustomPassInfo : IProtoBody
    {
        public List<CustomPassPart1> _star_set = new List<CustomPassPart1>();
        public List<CustomPassPart2> _today_times_set = new List<CustomPassPart2>();
        public List<CustomPassPart3> _today_buy_set = new List<CustomPassPart3>();
        
        public CustomPassInfo()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // Entry sizes come from the nested types: three bytes per CustomPassPart1 and four
                // per CustomPassPart2 or CustomPassPart3.
                for (int i = 0; i < _star_set.Count; i++)
                    size += _star_set[i].Size;
                for (int i = 0; i < _today_times_set.Count; i++)
                    size += _today_times_set[i].Size;
                for (int i = 0; i < _today_buy_set.Count; i++)
                    size += _today_buy_set[i].Size;
                // One 2-byte count per list. Two star entries plus one entry in each of the other
                // lists give 2×3 + 4 + 4 + 6 = 20.
                size += 2;
                size += 2;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // Counts are truncated to 16 bits, so each list must hold at most 65535 entries.
            ps.WriteUInt16((ushort)_star_set.Count);
            for (int i = 0; i < _star_set.Count; i++)
                _star_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_today_times_set.Count);
            for (int i = 0; i < _today_times_set.Count; i++)
                _today_times_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_today_buy_set.Count);
            for (int i = 0; i < _today_buy_set.Count; i++)
                _today_buy_set[i].Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                int count_of__star_set = ps.ReadUInt16();
                for (int i = 0; i < count_of__star_set; i++)
                {
                    CustomPassPart1 object__star_set = new CustomPassPart1();
                    // A nested decode failure returns false right away; the lists already read
                    // keep what they received.
                    if (!object__star_set.Unpack(ps))
                        return false;
                    // Entries are appended, so a reused instance keeps its old entries ahead of
                    // the new ones.
                    _star_set.Add(object__star_set);
                }
                int count_of__today_times_set = ps.ReadUInt16();
                for (int i = 0; i < count_of__today_times_set; i++)
                {
                    CustomPassPart2 object__today_times_set = new CustomPassPart2();
                    if (!object__today_times_set.Unpack(ps))
                        return false;
                    _today_times_set.Add(object__today_times_set);
                }
                int count_of__today_buy_set = ps.ReadUInt16();
                for (int i = 0; i < count_of__today_buy_set; i++)
                {
                    CustomPassPart3 object__today_buy_set = new CustomPassPart3();
                    if (!object__today_buy_set.Unpack(ps))
                        return false;
                    _today_buy_set.Add(object__today_buy_set);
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
