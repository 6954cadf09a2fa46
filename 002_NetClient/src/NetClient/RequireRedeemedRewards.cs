/*
 * Redeem request sending a code string as UTF-8 via WriteUtf8StringZ and reading it back with
 * ReadUtf8StringZ.
 */
using System;

namespace NetClient {
	/// <summary>兑换奖励码</summary>
	public class RequireRedeemedRewards : IProtoBody {
		public String _redeem_code;
		public RequireRedeemedRewards() {}

		internal override int Size {
			get {
				int len = 0;
				if(_redeem_code != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_redeem_code);
				}
				// UTF-8 byte count plus one, so code "AB12" gives 4 + 1 = 5.
				len += 1;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_redeem_code);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_redeem_code = ps.ReadUtf8StringZ();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
