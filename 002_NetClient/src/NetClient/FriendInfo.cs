/*
 * Serializes one friend entry as a UInt32 id, a UTF-8 name via WriteUtf8StringZ, three bytes and a
 * UInt32, in that order. FriendGetAllReqOk, FriendGetForbidListOk, FriendQueryRecdListOk and
 * FriendSearchNameOk all pack and unpack it, so changing its layout changes all of them.
 */
using System;

namespace NetClient
{
    public class FriendInfo : IProtoBody
    {
        public UInt32 _id;
        public string _name;
        public byte _vip_level;
        public byte _level;
        public byte _icon;
        public UInt32 _last_logout_tm;


        /// <summary>
        /// 4 + 1 + 1 + 1 + 4 = 11 fixed bytes, plus the name's UTF-8 bytes, plus 1: "Tom" gives 15,
        /// and a null name gives 12.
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
        }

        /// <summary>
        /// Returns false on EosException; the id and any fields read before the failure stay
        /// overwritten.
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
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
