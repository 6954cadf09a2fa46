using System;
using System.Collections.Generic;

namespace NetClient
{

/// <summary>
/// A 16-bit count followed by that many invitee records.
/// </summary>
public class Boss2QueryInvitationListOk : IProtoBody
{
	public List<Boss2Invitee> _invitees = new List<Boss2Invitee>();

	public Boss2QueryInvitationListOk()
	{
	}

	/// <summary>
	/// 2 bytes for the count plus each invitee's variable size. An empty list is 2 bytes.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			for (int i=0; i<_invitees.Count; ++i) {
				size += _invitees[i].Size;/*code: VectorScanStmt, _invitees*/
			}
			size += 2;/*code: ShortPackType, var _invitees*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		// The cast requires at most 65535 invitees.
		ps.WriteUInt16((ushort)_invitees.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _invitees.Count*/
		for (int i=0; i<_invitees.Count; ++i) {
			_invitees[i].Pack(ps);/*code: VectorPackStmt, _invitees[i], writer*/
		}
	}

	/// <summary>
	/// Appends to _invitees. One bad record makes the whole message fail.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			var _invitees_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _invitees, reader*/
			for (int i=0; i<_invitees_count; ++i) {/*code: VectorUnpackStmt, var _invitees, reader*/
				var _invitees_item = new Boss2Invitee();
				if (!_invitees_item.Unpack(ps)) { return false; }
				_invitees.Add(_invitees_item);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
