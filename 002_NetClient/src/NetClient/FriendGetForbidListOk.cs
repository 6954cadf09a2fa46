/*
 * Returns a list of FriendInfo records as a UInt16 count followed by each record, using
 * FriendInfo's own Size, Pack and Unpack for every item.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FriendGetForbidListOk : IProtoBody
    {
        public List<FriendInfo> _forbid = new List<FriendInfo>();


        /// <summary>
        /// Two entries with null names cost 12 each, so the total is 2 + 24 = 26; an empty list is
        /// just the 2-byte count.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                for (int i = 0; i < _forbid.Count; ++i)
                {
                     size += _forbid[i].Size;   // _forbid
                }
                size += 2;       // size for _forbid.Length

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_forbid.Count);
            for (int i = 0; i < _forbid.Count; ++i)
            {
                _forbid[i].Pack(ps);
            }
        }

        /// <summary>
        /// New entries go onto the end of _forbid, which is not cleared first; the first failing
        /// record stops the loop with false, and earlier records remain.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _forbid_length = ps.ReadUInt16();
                for (int i = 0; i < _forbid_length; ++i)
                {
                    FriendInfo _forbid_item = new FriendInfo();
                    if (!_forbid_item.Unpack(ps))
                    {
                        return false;
                    }

                    _forbid.Add(_forbid_item);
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
