/*
 * Read-mail request carrying only a mail id string, encoded as UTF-8 through WriteUtf8StringZ.
 */
using System;

namespace NetClient {
	/// <summary>读邮件</summary>
	public class ReadMail : IProtoBody {
		public String _mail_id;
		public ReadMail() {}

		internal override int Size {
			get {
				int len = 0;
				if(_mail_id != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_mail_id);
				}
				// One byte beyond the UTF-8 length, so id "m1" gives 2 + 1 = 3; a null id gives 1.
				len += 1;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_mail_id);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_mail_id = ps.ReadUtf8StringZ();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
