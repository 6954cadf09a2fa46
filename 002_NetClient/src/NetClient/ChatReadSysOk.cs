/*
 * Returns a counted list of ChatSysInfo entries: a UInt16 count, then each entry in its own
 * encoding.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	public class ChatReadSysOk : IProtoBody {

		public List<ChatSysInfo> _data = new List<ChatSysInfo>();



		public ChatReadSysOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				for(int i = 0; i < _data.Count; i++) {
					body_size += _data[i].Size;
				}
				// The 2 is the count prefix, so an empty list encodes as two bytes.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_data.Count);
			for(int i = 0; i < _data.Count; i++) {
				_data[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				ushort _data_count = ps.ReadUInt16();
				for(int i = 0; i < _data_count; i++) {
					ChatSysInfo val = new ChatSysInfo();
					// Returning false here leaves the entries already decoded in _data.
					if(!val.Unpack(ps)) {
						return false;
					}
					_data.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
