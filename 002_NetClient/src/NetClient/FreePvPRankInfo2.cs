/*
 * A ranking row with an added UInt32 between rank and name. Pack writes rank, that UInt32, the
 * UTF-8 name, level, a byte and the score, and Unpack reads the same sequence. Size grows with the
 * name's UTF-8 byte length.
 */
using System;

namespace NetClient
{
    public class FreePvPRankInfo2 : IProtoBody
    {
        public UInt16 _rank;
        public UInt32 _sg_id;
        public string _name;
        public UInt16 _level;
        public byte _icon;
        public UInt32 _score;


        /// <summary>
        /// Fixed widths 2 + 4 + 2 + 1 + 4 = 13, plus the name bytes, plus 1. "abc" gives 17; a
        /// two-character name such as "éé" counts 4 bytes, giving 18.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 2; // _rank
                size += 4; // _sg_id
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
            ps.WriteUInt32(_sg_id);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_level);
            ps.WriteByte(_icon);
            ps.WriteUInt32(_score);
        }

        /// <summary>
        /// Returns false on EosException, with the fields read so far left assigned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rank = ps.ReadUInt16();
                _sg_id = ps.ReadUInt32();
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
