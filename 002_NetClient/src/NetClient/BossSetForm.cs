/*
 * Sends a hero id list plus a combo index. On the wire the counted id list comes before
 * _combo_idx, unlike the field order, and Unpack follows the wire order.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	public class BossSetForm : IProtoBody {

		public byte _combo_idx;
		public List<ushort> _hero_id_set = new List<ushort>();



		public BossSetForm() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				body_size += _hero_id_set.Count * 2;
				// Each id is 2 bytes, plus 2 for the count and 1 for _combo_idx, so three heroes
				// give 6 + 3 = 9.
				body_size += 3;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_hero_id_set.Count);
			for(int i = 0; i < _hero_id_set.Count; i++) {
				ps.WriteUInt16(_hero_id_set[i]);
			}
			ps.WriteByte(_combo_idx);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				ushort _hero_id_set_count = ps.ReadUInt16();
				for(int i = 0; i < _hero_id_set_count; i++) {
					_hero_id_set.Add(ps.ReadUInt16());
				}
				_combo_idx = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
