/*
 * Fixed ten-byte body reporting a completed charge: goods id, diamonds gained, extra diamonds and
 * a final diamond total.
 */
namespace NetClient {
	public class ChargeOkNotify : IProtoBody {

		public ushort _goods_id;
		public ushort _gain_diamond;
		public ushort _extra_diamond;
		public uint _final_diamond;



		public ChargeOkNotify() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// 10 = three UInt16 fields (6 bytes) + the UInt32 _final_diamond (4 bytes).
				body_size += 10;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_goods_id);
			// Only _final_diamond is 32-bit. The gain amounts are 16-bit, so each is at most
			// 65535.
			ps.WriteUInt16(_gain_diamond);
			ps.WriteUInt16(_extra_diamond);
			ps.WriteUInt32(_final_diamond);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_goods_id = ps.ReadUInt16();
				_gain_diamond = ps.ReadUInt16();
				_extra_diamond = ps.ReadUInt16();
				_final_diamond = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
