using System;

namespace NetClient
{
/// <summary>
/// Two 32-bit ids, leader first, then team. Fixed size of 8.
/// </summary>
public class Boss2JoinTeam : IProtoBody
{
	public UInt32 _leader_id;
	public UInt32 _team_id;

	public Boss2JoinTeam()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size += 8;/*code: IntPackType, var _leader_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_leader_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _leader_id*/
		ps.WriteUInt32(_team_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _team_id*/
	}

	/// <summary>
	/// The leader id must be read before the team id, as Pack writes them.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_leader_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _leader_id,    reader.ReadUInt32()*/
			_team_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _team_id,    reader.ReadUInt32()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
