using System;

namespace NetClient
{
/// <summary>
/// Two 32-bit ids, a zero-terminated name, then four single bytes.
/// </summary>
public class Boss2InviteJoinNotify : IProtoBody
{
	public UInt32 _team_id;
	public UInt32 _inviter_player_id;
	public string _inviter_name;
	public byte _inviter_icon;
	public byte _inviter_level;
	public byte _boss_id;
	public byte _boss_level;

	public Boss2InviteJoinNotify()
	{
	}

	/// <summary>
	/// 13 fixed bytes: ids 4+4, name terminator 1, four bytes 4. Add the name's UTF-8 length.
	/// Example: the name "ab" gives 15. A null name adds 0.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			if (_inviter_name != null) {
				size += System.Text.Encoding.UTF8.GetByteCount(_inviter_name);/*code: StringScanStmt, _inviter_name*/
			}
			size += 13;/*code: IntPackType, var _team_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_team_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _team_id*/
		ps.WriteUInt32(_inviter_player_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _inviter_player_id*/
		ps.WriteUtf8StringZ(_inviter_name);/*code: Utf8StringStmt, writer.WriteUtf8StringZ, _inviter_name*/
		ps.WriteByte(_inviter_icon);/*code: UnsignedByteStmt, writer.WriteByte, _inviter_icon*/
		ps.WriteByte(_inviter_level);/*code: UnsignedByteStmt, writer.WriteByte, _inviter_level*/
		ps.WriteByte(_boss_id);/*code: UnsignedByteStmt, writer.WriteByte, _boss_id*/
		ps.WriteByte(_boss_level);/*code: UnsignedByteStmt, writer.WriteByte, _boss_level*/
	}

	/// <summary>
	/// The name is read up to its terminator before the trailing bytes, so the order must match
	/// Pack.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_team_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _team_id,    reader.ReadUInt32()*/
			_inviter_player_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _inviter_player_id,    reader.ReadUInt32()*/
			_inviter_name = ps.ReadUtf8StringZ();/*code: Utf8StringReadStmt, _inviter_name,    reader.ReadUtf8StringZ()*/
			_inviter_icon = ps.ReadByte();/*code: UnsignedByteReadStmt, _inviter_icon,    reader.ReadByte()*/
			_inviter_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _inviter_level,    reader.ReadByte()*/
			_boss_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_id,    reader.ReadByte()*/
			_boss_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_level,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
