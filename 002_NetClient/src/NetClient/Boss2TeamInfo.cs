using System;
using System.Collections.Generic;

namespace NetClient
{

/// <summary>
/// Team summary: leader id, three bytes, power requirement, then brief teammates.
/// </summary>
public class Boss2TeamInfo : IProtoBody
{
	public UInt32 _player_id;
	public byte _boss_id;
	public byte _boss_level;
	public byte _reward_id;
	public UInt32 _power_require;
	public List<Boss2TeammateInfoBrief> _teammate_infos = new List<Boss2TeammateInfoBrief>();

	public Boss2TeamInfo()
	{
	}

	/// <summary>
	/// 13 fixed bytes: id 4, three bytes 3, power 4, count 2. Add 2 per brief teammate. Example: 3
	/// teammates give 19.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			for (int i=0; i<_teammate_infos.Count; ++i) {
				size += _teammate_infos[i].Size;/*code: VectorScanStmt, _teammate_infos*/
			}
			size += 13;/*code: IntPackType, var _player_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_player_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _player_id*/
		ps.WriteByte(_boss_id);/*code: UnsignedByteStmt, writer.WriteByte, _boss_id*/
		ps.WriteByte(_boss_level);/*code: UnsignedByteStmt, writer.WriteByte, _boss_level*/
		ps.WriteByte(_reward_id);/*code: UnsignedByteStmt, writer.WriteByte, _reward_id*/
		ps.WriteUInt32(_power_require);/*code: UnsignedIntStmt, writer.WriteUInt32, _power_require*/
		// The count is cast to 16 bits, so at most 65535 teammates.
		ps.WriteUInt16((ushort)_teammate_infos.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _teammate_infos.Count*/
		for (int i=0; i<_teammate_infos.Count; ++i) {
			_teammate_infos[i].Pack(ps);/*code: VectorPackStmt, _teammate_infos[i], writer*/
		}
	}

	/// <summary>
	/// Appends to _teammate_infos. The first nested failure returns false.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_player_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _player_id,    reader.ReadUInt32()*/
			_boss_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_id,    reader.ReadByte()*/
			_boss_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_level,    reader.ReadByte()*/
			_reward_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _reward_id,    reader.ReadByte()*/
			_power_require = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _power_require,    reader.ReadUInt32()*/
			var _teammate_infos_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _teammate_infos, reader*/
			for (int i=0; i<_teammate_infos_count; ++i) {/*code: VectorUnpackStmt, var _teammate_infos, reader*/
				var _teammate_infos_item = new Boss2TeammateInfoBrief();
				if (!_teammate_infos_item.Unpack(ps)) { return false; }
				_teammate_infos.Add(_teammate_infos_item);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
