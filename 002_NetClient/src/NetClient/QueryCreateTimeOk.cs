/*
 * Creation-time reply split into a 16-bit year followed by five single bytes for month, day, hour,
 * minute and second, in that order.
 */
using System;

namespace NetClient {
	/// <summary>角色创建时间</summary>
	public class QueryCreateTimeOk : IProtoBody {
		public UInt16 _year;
		public Byte _month;
		public Byte _day;
		public Byte _hour;
		public Byte _minute;
		public Byte _second;
		public QueryCreateTimeOk() {}

		internal override int Size {
			get {
				int len = 0;
				
				// 2 for the year plus one byte each for the five remaining parts: 2 + 5 = 7.
				len += 7;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_year);
			ps.WriteByte(_month);
			ps.WriteByte(_day);
			ps.WriteByte(_hour);
			ps.WriteByte(_minute);
			ps.WriteByte(_second);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_year = ps.ReadUInt16();
				_month = ps.ReadByte();
				_day = ps.ReadByte();
				_hour = ps.ReadByte();
				_minute = ps.ReadByte();
				_second = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
