/*
 * Serializes one ranking row: a UInt16 rank, a UTF-8 name through WriteUtf8StringZ, a UInt16
 * level, a byte and a UInt32 score. Size depends on the name's byte length, so lists of these vary
 * in size.
 */
using System;

namespace NetClient
{
    public class FreePvPRankInfo : IProtoBody
    {
        public UInt16 _rank;
        public string _name;
        public UInt16 _level;
        public byte _icon;
        public UInt32 _score;


        /// <summary>
        /// The fixed fields total 2 + 2 + 1 + 4 = 9, plus the name's UTF-8 bytes, plus 1 extra
        /// byte. "abc" gives 9 + 3 + 1 = 13; a null name counts as 0 content bytes, giving 10.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 2; // _rank
                if(_name!=null){size += System.Text.Encoding.UTF8.GetByteCount(_name);} // _name
                size += 2; // _level
                size += 1; // _icon
                size += 4; // _score
                size += 1; // size for string writing

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_level);
            ps.WriteByte(_icon);
            ps.WriteUInt32(_score);
        }

        /// <summary>
        /// Returns false on EosException; earlier fields keep the values already read.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rank = ps.ReadUInt16();
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadUInt16();
                _icon = ps.ReadByte();
                _score = ps.ReadUInt32();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
