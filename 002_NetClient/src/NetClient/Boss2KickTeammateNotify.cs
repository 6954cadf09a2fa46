using System;

namespace NetClient
{
/// <summary>
/// Carries only a 32-bit player id, so it is 4 bytes on the wire.
/// </summary>
public class Boss2KickTeammateNotify : IProtoBody
{
	public UInt32 _player_id;

	public Boss2KickTeammateNotify()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size += 4;/*code: IntPackType, var _player_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_player_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _player_id*/
	}

	/// <summary>
	/// Returns false if fewer than 4 bytes remain.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_player_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _player_id,    reader.ReadUInt32()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
