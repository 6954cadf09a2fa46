/*
 * Sends FriendInfo records as a UInt16 count followed by each record's bytes, and reads them back
 * in that order, building a new FriendInfo for each one.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FriendQueryRecdListOk : IProtoBody
    {
        public List<FriendInfo> _friend = new List<FriendInfo>();


        /// <summary>
        /// The 2-byte count plus each record's Size; one record with a null name and one named "Al"
        /// give 2 + 12 + 14 = 28.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                for (int i = 0; i < _friend.Count; ++i)
                {
                     size += _friend[i].Size;   // _friend
                }
                size += 2;       // size for _friend.Length

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_friend.Count);
            for (int i = 0; i < _friend.Count; ++i)
            {
                _friend[i].Pack(ps);
            }
        }

        /// <summary>
        /// Items are added after any already in _friend; a failing record is dropped, the loop
        /// stops with false, and earlier records stay.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _friend_length = ps.ReadUInt16();
                for (int i = 0; i < _friend_length; ++i)
                {
                    FriendInfo _friend_item = new FriendInfo();
                    if (!_friend_item.Unpack(ps))
                    {
                        return false;
                    }

                    _friend.Add(_friend_item);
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
