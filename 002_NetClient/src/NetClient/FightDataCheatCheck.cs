/*
 * Packs a fight-data record of five fixed-width fields followed by two UTF-8 strings written with
 * WriteUtf8StringZ, and reads them back in the same order. Size sums the fixed widths, the UTF-8
 * byte counts of both strings and one extra byte per string, so it varies with the text. Pack and
 * Unpack have to list the fields identically.
 */
using System;

namespace NetClient
{
    public class FightDataCheatCheck : IProtoBody
    {
        public bool _object_from_self;
        public byte _obj_type;
        public UInt32 _object_id;
        public UInt16 _data_type;
        public UInt32 _data_value;
        public string _ext1;
        public string _ext2;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 1; // _object_from_self
                size += 1; // _obj_type
                size += 4; // _object_id
                size += 2; // _data_type
                size += 4; // _data_value
                // A null string contributes no content bytes here; the UTF-8 byte count, not the
                // character count, is added, so "é" adds 2.
                if(_ext1!=null){size += System.Text.Encoding.UTF8.GetByteCount(_ext1);} // _ext1
                if(_ext2!=null){size += System.Text.Encoding.UTF8.GetByteCount(_ext2);} // _ext2
                // Two extra bytes, one for each of the two strings. Example: _ext1 = "ab", _ext2 =
                // null gives 12 + 2 + 0 + 2 = 16.
                size += 2;// size for string writing

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_object_from_self);
            ps.WriteByte(_obj_type);
            ps.WriteUInt32(_object_id);
            ps.WriteUInt16(_data_type);
            ps.WriteUInt32(_data_value);
            ps.WriteUtf8StringZ(_ext1);
            ps.WriteUtf8StringZ(_ext2);
        }

        /// <summary>
        /// On EosException, returns false; earlier fields, possibly including _ext1, are already
        /// overwritten.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _object_from_self = ps.ReadBool();
                _obj_type = ps.ReadByte();
                _object_id = ps.ReadUInt32();
                _data_type = ps.ReadUInt16();
                _data_value = ps.ReadUInt32();
                _ext1 = ps.ReadUtf8StringZ();
                _ext2 = ps.ReadUtf8StringZ();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
