/*
 * New-mail notification whose whole body is one byte holding the count of new mails, so at most
 * 255 fits.
 */
using System;

namespace NetClient {
	/// <summary>新邮件通知</summary>
	public class RecvNewMailNotify : IProtoBody {
		public Byte _num_new_mails;
		public RecvNewMailNotify() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 1;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_num_new_mails);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// A missing byte yields false.
				_num_new_mails = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
