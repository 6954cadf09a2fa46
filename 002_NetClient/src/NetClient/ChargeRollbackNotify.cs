/*
 * Fixed ten-byte body reporting a rolled-back charge: goods id, diamonds and extra diamonds lost,
 * and the resulting diamond total.
 */
namespace NetClient {
	public class ChargeRollbackNotify : IProtoBody {

		public ushort _goods_id;
		public ushort _lose_diamond;
		public ushort _lose_extra_diamond;
		public uint _final_diamond;



		public ChargeRollbackNotify() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// 10 = 2 + 2 + 2 for the UInt16 fields plus 4 for _final_diamond.
				body_size += 10;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_goods_id);
			ps.WriteUInt16(_lose_diamond);
			ps.WriteUInt16(_lose_extra_diamond);
			// _final_diamond is the only 32-bit field and is written last.
			ps.WriteUInt32(_final_diamond);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_goods_id = ps.ReadUInt16();
				_lose_diamond = ps.ReadUInt16();
				_lose_extra_diamond = ps.ReadUInt16();
				_final_diamond = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
