/*
 * Recovery-data reply holding two counted lists in order: first 16-bit ids in _finish_set, then
 * records with three 16-bit fields each.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>资源找回数据</summary>
	public class ResourceBackQueryOk : IProtoBody {
		public List<UInt16> _finish_set = new List<UInt16>();
		public List<ResourceBackRecord> _records = new List<ResourceBackRecord>();
		public ResourceBackQueryOk() {}

		internal override int Size {
			get {
				int len = 0;
				// Plain UInt16 values are 2 bytes each, so they are multiplied rather than summed.
				len += _finish_set.Count * 2;
				for(int i = 0; i < _records.Count; ++i) {
					len += _records[i].Size;
				}
				// Two count prefixes of 2 bytes; e.g. 3 ids and 2 records give 6 + 12 + 4 = 22.
				len += 4;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((UInt16)_finish_set.Count);
			for(int i = 0; i < _finish_set.Count; ++i) {
				ps.WriteUInt16(_finish_set[i]);
			}
			ps.WriteUInt16((UInt16)_records.Count);
			for(int i = 0; i < _records.Count; ++i) {
				_records[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					_finish_set.Add(ps.ReadUInt16());
				}
				// The record count follows the last id, so the list order must match Pack.
				UInt16 m = ps.ReadUInt16();
				for(UInt16 i = 0; i < m; ++i) {
					ResourceBackRecord e = new ResourceBackRecord();
					if(!e.Unpack(ps)) {
						return false;
					}
					_records.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
