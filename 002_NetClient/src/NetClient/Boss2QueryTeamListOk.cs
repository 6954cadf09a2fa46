using System;
using System.Collections.Generic;

namespace NetClient
{

/// <summary>
/// A 16-bit team count followed by the team records.
/// </summary>
public class Boss2QueryTeamListOk : IProtoBody
{
	public List<Boss2TeamInfo> _teams = new List<Boss2TeamInfo>();

	public Boss2QueryTeamListOk()
	{
	}

	/// <summary>
	/// 2 bytes for the count plus each team's size. An empty list is 2 bytes.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			for (int i=0; i<_teams.Count; ++i) {
				size += _teams[i].Size;/*code: VectorScanStmt, _teams*/
			}
			size += 2;/*code: ShortPackType, var _teams*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		// The count must fit in 16 bits.
		ps.WriteUInt16((ushort)_teams.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _teams.Count*/
		for (int i=0; i<_teams.Count; ++i) {
			_teams[i].Pack(ps);/*code: VectorPackStmt, _teams[i], writer*/
		}
	}

	/// <summary>
	/// Appends to _teams. A team that fails to parse makes the whole message fail.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			var _teams_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _teams, reader*/
			for (int i=0; i<_teams_count; ++i) {/*code: VectorUnpackStmt, var _teams, reader*/
				var _teams_item = new Boss2TeamInfo();
				if (!_teams_item.Unpack(ps)) { return false; }
				_teams.Add(_teams_item);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
