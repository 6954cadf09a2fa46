/*
 * Returns a list of FriendInfo records as a UInt16 count followed by each record's packed form;
 * Unpack reads the count and then that many records.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FriendGetAllReqOk : IProtoBody
    {
        public List<FriendInfo> _req = new List<FriendInfo>();


        /// <summary>
        /// 2 bytes for the count plus each FriendInfo's Size; one friend named "Tom" is 12 + 3 =
        /// 15, so the total is 17.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                for (int i = 0; i < _req.Count; ++i)
                {
                     size += _req[i].Size;   // _req
                }
                size += 2;       // size for _req.Length

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_req.Count);
            for (int i = 0; i < _req.Count; ++i)
            {
                _req[i].Pack(ps);
            }
        }

        /// <summary>
        /// Appends into _req without clearing it; returns false at the first record that fails,
        /// keeping the records added before it.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _req_length = ps.ReadUInt16();
                for (int i = 0; i < _req_length; ++i)
                {
                    FriendInfo _req_item = new FriendInfo();
                    if (!_req_item.Unpack(ps))
                    {
                        return false;
                    }

                    _req.Add(_req_item);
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
