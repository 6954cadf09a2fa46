/*
 * Mailbox reply: a 16-bit mail count followed by that many mail records, each sized, packed and
 * unpacked by the record type itself.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>邮箱</summary>
	public class QueryMailBoxOk : IProtoBody {
		public List<Mail2> _mails = new List<Mail2>();
		public QueryMailBoxOk() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _mails.Count; ++i) {
					len += _mails[i].Size;
				}
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			// The count is cast to UInt16, so it is written as 2 bytes ahead of the records.
			ps.WriteUInt16((UInt16)_mails.Count);
			for(int i = 0; i < _mails.Count; ++i) {
				_mails[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					Mail2 e = new Mail2();
					if(!e.Unpack(ps)) {
						return false;
					}
					_mails.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
