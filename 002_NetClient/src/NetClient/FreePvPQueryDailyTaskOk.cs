/*
 * Sends a list of FreePvPDailyTaskInfo entries as a UInt16 count followed by each entry's own
 * packed bytes. Unpack reads the count first, then builds and unpacks that many entries, stopping
 * at the first failure.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FreePvPQueryDailyTaskOk : IProtoBody
    {
        public List<FreePvPDailyTaskInfo> _list = new List<FreePvPDailyTaskInfo>();


        /// <summary>
        /// Each entry is 4 bytes, so three entries give 3 × 4 + 2 = 14; an empty list still costs
        /// the 2-byte count.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                for (int i = 0; i < _list.Count; ++i)
                {
                     size += _list[i].Size;   // _list
                }
                size += 2;       // size for _list.Length

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_list.Count);
            for (int i = 0; i < _list.Count; ++i)
            {
                _list[i].Pack(ps);
            }
        }

        /// <summary>
        /// Items are appended to whatever _list already holds, and entries added before a failure
        /// stay in the list.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _list_length = ps.ReadUInt16();
                // A count of 0 reads nothing further, and Unpack then returns true.
                for (int i = 0; i < _list_length; ++i)
                {
                    FreePvPDailyTaskInfo _list_item = new FreePvPDailyTaskInfo();
                    if (!_list_item.Unpack(ps))
                    {
                        return false;
                    }

                    _list.Add(_list_item);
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
