using System;
using System.Collections.Generic;

namespace NetClient
{

/// <summary>
/// Same layout as Boss2AddTeammateNotify and Boss2TeammateInfo.
/// </summary>
public class Boss2CreateTeamOk : IProtoBody
{
	public byte _slot_idx;
	public bool _ready;
	public bool _assist;
	public UInt32 _player_id;
	public byte _level;
	public string _name;
	public UInt32 _power;
	public List<Boss2HeroInfo> _hero_infos = new List<Boss2HeroInfo>();

	public Boss2CreateTeamOk()
	{
	}

	/// <summary>
	/// 15 fixed bytes: slot, ready, assist, player 4, level, name terminator, power 4, hero count
	/// 2. Add the name's UTF-8 length and 6 per hero. Example: a 5-byte name and 1 hero give 26.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			if (_name != null) {
				size += System.Text.Encoding.UTF8.GetByteCount(_name);/*code: StringScanStmt, _name*/
			}
			for (int i=0; i<_hero_infos.Count; ++i) {
				size += _hero_infos[i].Size;/*code: VectorScanStmt, _hero_infos*/
			}
			size += 15;/*code: BytePackType, var _slot_idx*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_slot_idx);/*code: UnsignedByteStmt, writer.WriteByte, _slot_idx*/
		ps.WriteBool(_ready);/*code: BooleanStmt, writer.WriteBool, _ready*/
		ps.WriteBool(_assist);/*code: BooleanStmt, writer.WriteBool, _assist*/
		ps.WriteUInt32(_player_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _player_id*/
		ps.WriteByte(_level);/*code: UnsignedByteStmt, writer.WriteByte, _level*/
		ps.WriteUtf8StringZ(_name);/*code: Utf8StringStmt, writer.WriteUtf8StringZ, _name*/
		ps.WriteUInt32(_power);/*code: UnsignedIntStmt, writer.WriteUInt32, _power*/
		// The hero count is written as 16 bits, so at most 65535 entries.
		ps.WriteUInt16((ushort)_hero_infos.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _hero_infos.Count*/
		for (int i=0; i<_hero_infos.Count; ++i) {
			_hero_infos[i].Pack(ps);/*code: VectorPackStmt, _hero_infos[i], writer*/
		}
	}

	/// <summary>
	/// Appends to _hero_infos without clearing it. A nested hero that fails makes the whole message
	/// fail.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_slot_idx = ps.ReadByte();/*code: UnsignedByteReadStmt, _slot_idx,    reader.ReadByte()*/
			_ready = ps.ReadBool();/*code: BooleanReadStmt, _ready,    reader.ReadBool()*/
			_assist = ps.ReadBool();/*code: BooleanReadStmt, _assist,    reader.ReadBool()*/
			_player_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _player_id,    reader.ReadUInt32()*/
			_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _level,    reader.ReadByte()*/
			_name = ps.ReadUtf8StringZ();/*code: Utf8StringReadStmt, _name,    reader.ReadUtf8StringZ()*/
			_power = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _power,    reader.ReadUInt32()*/
			var _hero_infos_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _hero_infos, reader*/
			for (int i=0; i<_hero_infos_count; ++i) {/*code: VectorUnpackStmt, var _hero_infos, reader*/
				var _hero_infos_item = new Boss2HeroInfo();
				if (!_hero_infos_item.Unpack(ps)) { return false; }
				_hero_infos.Add(_hero_infos_item);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
