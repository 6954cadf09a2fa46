/*
 * Serializes a friend entry with the same first six fields and order as FriendInfo, followed by
 * two bools written with WriteBool. It shares no code with FriendInfo, so a change to one layout
 * is not picked up by the other; FriendQueryListOk reads its entries as this type.
 */
using System;

namespace NetClient
{
    public class FriendInfoWithFlag : IProtoBody
    {
        public UInt32 _id;
        public string _name;
        public byte _vip_level;
        public byte _level;
        public byte _icon;
        public UInt32 _last_logout_tm;
        public bool _send_flag;
        public bool _receive_flag;


        /// <summary>
        /// The 11 fixed bytes of FriendInfo plus 2 for the flags, the name's UTF-8 bytes and 1:
        /// "Tom" gives 11 + 2 + 3 + 1 = 17.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _id
                if(_name!=null){size += System.Text.Encoding.UTF8.GetByteCount(_name);} // _name
                size += 1; // _vip_level
                size += 1; // _level
                size += 1; // _icon
                size += 4; // _last_logout_tm
                size += 1; // _send_flag
                size += 1; // _receive_flag
                size += 1; // size for string writing

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteByte(_vip_level);
            ps.WriteByte(_level);
            ps.WriteByte(_icon);
            ps.WriteUInt32(_last_logout_tm);
            ps.WriteBool(_send_flag);
            ps.WriteBool(_receive_flag);
        }

        /// <summary>
        /// Returns false on EosException; fields read before the failure keep their new values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadUInt32();
                _name = ps.ReadUtf8StringZ();
                _vip_level = ps.ReadByte();
                _level = ps.ReadByte();
                _icon = ps.ReadByte();
                _last_logout_tm = ps.ReadUInt32();
                _send_flag = ps.ReadBool();
                _receive_flag = ps.ReadBool();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
