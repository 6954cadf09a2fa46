/*
 * Role list body: a 16-bit count followed by that many brief role records, each handled by the
 * record's own Size, Pack and Unpack.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>请求角色列表</summary>
	public class PlayerRoleList : IProtoBody {
		public List<PlayerRoleBriefInfo> _roles = new List<PlayerRoleBriefInfo>();
		public PlayerRoleList() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _roles.Count; ++i) {
					len += _roles[i].Size;
				}
				// The 2 bytes of the count prefix.
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((UInt16)_roles.Count);
			for(int i = 0; i < _roles.Count; ++i) {
				_roles[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					PlayerRoleBriefInfo e = new PlayerRoleBriefInfo();
					// A record that fails to unpack aborts the whole list; records read before it
					// stay in _roles.
					if(!e.Unpack(ps)) {
						return false;
					}
					_roles.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
