/*
 * Carries a server date and time as a 16-bit year, five single-byte parts from month to second,
 * and a signed time-zone byte. Pack and Unpack handle the fields in declaration order, and Size is
 * a constant eight bytes.
 */
using UnityEngine;

namespace NetClient
{
    public class GetServerTimeOk : IProtoBody
    {
        public ushort _year;
        public byte _month;
        public byte _day;
        public byte _hour;
        public byte _minute;
        public byte _second;
        /// <summary>
        /// Signed, so unlike the other byte fields it can hold negative values down to -128.
        /// </summary>
        public sbyte _time_zone;
        public GetServerTimeOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // Two bytes for the year plus six single bytes: 2 + 6 = 8.
                size += 8;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_year);
            ps.WriteByte(_month);
            ps.WriteByte(_day);
            ps.WriteByte(_hour);
            ps.WriteByte(_minute);
            ps.WriteByte(_second);
            ps.WriteSByte(_time_zone);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _year = ps.ReadUInt16();
                _month = ps.ReadByte();
                _day = ps.ReadByte();
                _hour = ps.ReadByte();
                _minute = ps.ReadByte();
                _second = ps.ReadByte();
                _time_zone = ps.ReadSByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
