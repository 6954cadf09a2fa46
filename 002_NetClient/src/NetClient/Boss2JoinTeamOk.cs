using System;
using System.Collections.Generic;

namespace NetClient
{

/// <summary>
/// Five single-byte fields, then a 16-bit count of teammate records.
/// </summary>
public class Boss2JoinTeamOk : IProtoBody
{
	public byte _boss_id;
	public byte _boss_level;
	public byte _reward_id;
	public bool _ready;
	public bool _assist;
	public List<Boss2TeammateInfo> _player_infos = new List<Boss2TeammateInfo>();

	public Boss2JoinTeamOk()
	{
	}

	/// <summary>
	/// 7 fixed bytes: three ids 3, two bools 2, count 2. Add each teammate's own variable size.
	/// Example: no teammates gives 7.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			for (int i=0; i<_player_infos.Count; ++i) {
				size += _player_infos[i].Size;/*code: VectorScanStmt, _player_infos*/
			}
			size += 7;/*code: BytePackType, var _boss_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_boss_id);/*code: UnsignedByteStmt, writer.WriteByte, _boss_id*/
		ps.WriteByte(_boss_level);/*code: UnsignedByteStmt, writer.WriteByte, _boss_level*/
		ps.WriteByte(_reward_id);/*code: UnsignedByteStmt, writer.WriteByte, _reward_id*/
		ps.WriteBool(_ready);/*code: BooleanStmt, writer.WriteBool, _ready*/
		ps.WriteBool(_assist);/*code: BooleanStmt, writer.WriteBool, _assist*/
		// The count is cast to 16 bits, so the list must not exceed 65535 entries.
		ps.WriteUInt16((ushort)_player_infos.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _player_infos.Count*/
		for (int i=0; i<_player_infos.Count; ++i) {
			_player_infos[i].Pack(ps);/*code: VectorPackStmt, _player_infos[i], writer*/
		}
	}

	/// <summary>
	/// Appends to _player_infos. A teammate that fails to parse makes the whole message fail.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_boss_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_id,    reader.ReadByte()*/
			_boss_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_level,    reader.ReadByte()*/
			_reward_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _reward_id,    reader.ReadByte()*/
			_ready = ps.ReadBool();/*code: BooleanReadStmt, _ready,    reader.ReadBool()*/
			_assist = ps.ReadBool();/*code: BooleanReadStmt, _assist,    reader.ReadBool()*/
			var _player_infos_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _player_infos, reader*/
			for (int i=0; i<_player_infos_count; ++i) {/*code: VectorUnpackStmt, var _player_infos, reader*/
				var _player_infos_item = new Boss2TeammateInfo();
				if (!_player_infos_item.Unpack(ps)) { return false; }
				_player_infos.Add(_player_infos_item);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
