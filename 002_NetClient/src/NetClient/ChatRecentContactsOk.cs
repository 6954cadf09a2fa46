/*
 * Returns a counted list of ChatContact entries: a UInt16 count, then each contact in its own
 * encoding.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	public class ChatRecentContactsOk : IProtoBody {

		public List<ChatContact> _contact = new List<ChatContact>();



		public ChatRecentContactsOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				for(int i = 0; i < _contact.Count; i++) {
					body_size += _contact[i].Size;
				}
				// The 2 is the count prefix, so an empty list encodes as two bytes.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_contact.Count);
			for(int i = 0; i < _contact.Count; i++) {
				_contact[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				ushort _contact_count = ps.ReadUInt16();
				for(int i = 0; i < _contact_count; i++) {
					ChatContact val = new ChatContact();
					// Returning false here leaves the contacts already decoded in _contact.
					if(!val.Unpack(ps)) {
						return false;
					}
					_contact.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
