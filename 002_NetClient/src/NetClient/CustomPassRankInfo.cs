/*
 * Record for one ranking row: a 16-bit _rank, the string _name, a 16-bit _level, a one-byte _icon
 * and a 16-bit _num_stars, packed and unpacked in that order.
 */
using System.Text;

namespace NetClient
{
    public class CustomPassRankInfo : IProtoBody
    {
        public ushort _rank;
        public string _name;
        public ushort _level;
        public byte _icon;
        public ushort _num_stars;
        
        public CustomPassRankInfo()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                if (_name != null) size += Encoding.UTF8.GetByteCount(_name);
                // Eight fixed bytes: two each for _rank, _level and _num_stars, one for _icon and
                // one extra for _name. A 4-byte name therefore gives 12.
                size += 2;
                size += 1;
                size += 2;
                size += 1;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
            ps.WriteUtf8StringZ(_name);
            ps.WriteUInt16(_level);
            ps.WriteByte(_icon);
            ps.WriteUInt16(_num_stars);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rank = ps.ReadUInt16();
                // The variable-length name sits between fixed fields, so the fields after it can
                // only be read once the name has been consumed.
                _name = ps.ReadUtf8StringZ();
                _level = ps.ReadUInt16();
                _icon = ps.ReadByte();
                _num_stars = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
