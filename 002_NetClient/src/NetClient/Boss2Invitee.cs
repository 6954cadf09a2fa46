using System;

namespace NetClient
{
/// <summary>
/// Entry in an invitation list: id, level, name, icon, power.
/// </summary>
public class Boss2Invitee : IProtoBody
{
	public UInt32 _player_id;
	public byte _level;
	public string _name;
	public byte _icon;
	public UInt32 _power;

	public Boss2Invitee()
	{
	}

	/// <summary>
	/// 11 fixed bytes: id 4, level 1, name terminator 1, icon 1, power 4. Add the UTF-8 bytes of
	/// the name. Example: a 4-byte name gives 15.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			if (_name != null) {
				size += System.Text.Encoding.UTF8.GetByteCount(_name);/*code: StringScanStmt, _name*/
			}
			size += 11;/*code: IntPackType, var _player_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_player_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _player_id*/
		ps.WriteByte(_level);/*code: UnsignedByteStmt, writer.WriteByte, _level*/
		ps.WriteUtf8StringZ(_name);/*code: Utf8StringStmt, writer.WriteUtf8StringZ, _name*/
		ps.WriteByte(_icon);/*code: UnsignedByteStmt, writer.WriteByte, _icon*/
		ps.WriteUInt32(_power);/*code: UnsignedIntStmt, writer.WriteUInt32, _power*/
	}

	/// <summary>
	/// Returns false when the stream ends early. Fields read before that keep their new values.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_player_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _player_id,    reader.ReadUInt32()*/
			_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _level,    reader.ReadByte()*/
			_name = ps.ReadUtf8StringZ();/*code: Utf8StringReadStmt, _name,    reader.ReadUtf8StringZ()*/
			_icon = ps.ReadByte();/*code: UnsignedByteReadStmt, _icon,    reader.ReadByte()*/
			_power = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _power,    reader.ReadUInt32()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
