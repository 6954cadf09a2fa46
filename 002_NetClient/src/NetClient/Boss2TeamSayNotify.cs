using System;

namespace NetClient
{
/// <summary>
/// Id and icon, a zero-terminated string, then a 32-bit value.
/// </summary>
public class Boss2TeamSayNotify : IProtoBody
{
	public UInt32 _player_id;
	public byte _icon;
	public string _content;
	public UInt32 _ts;

	public Boss2TeamSayNotify()
	{
	}

	/// <summary>
	/// 10 fixed bytes: id 4, icon 1, terminator 1, _ts 4. Add the UTF-8 length of the content.
	/// Example: 5 bytes of text give 15.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			if (_content != null) {
				size += System.Text.Encoding.UTF8.GetByteCount(_content);/*code: StringScanStmt, _content*/
			}
			size += 10;/*code: IntPackType, var _player_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_player_id);/*code: UnsignedIntStmt, writer.WriteUInt32, _player_id*/
		ps.WriteByte(_icon);/*code: UnsignedByteStmt, writer.WriteByte, _icon*/
		ps.WriteUtf8StringZ(_content);/*code: Utf8StringStmt, writer.WriteUtf8StringZ, _content*/
		ps.WriteUInt32(_ts);/*code: UnsignedIntStmt, writer.WriteUInt32, _ts*/
	}

	/// <summary>
	/// _ts follows the string, so it can only be read after the terminator.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_player_id = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _player_id,    reader.ReadUInt32()*/
			_icon = ps.ReadByte();/*code: UnsignedByteReadStmt, _icon,    reader.ReadByte()*/
			_content = ps.ReadUtf8StringZ();/*code: Utf8StringReadStmt, _content,    reader.ReadUtf8StringZ()*/
			_ts = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _ts,    reader.ReadUInt32()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
