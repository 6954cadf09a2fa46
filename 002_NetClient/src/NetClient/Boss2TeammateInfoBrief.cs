namespace NetClient
{
/// <summary>
/// Two single bytes, level then icon. Fixed size of 2.
/// </summary>
public class Boss2TeammateInfoBrief : IProtoBody
{
	public byte _level;
	public byte _icon;

	public Boss2TeammateInfoBrief()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size += 2;/*code: BytePackType, var _level*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_level);/*code: UnsignedByteStmt, writer.WriteByte, _level*/
		ps.WriteByte(_icon);/*code: UnsignedByteStmt, writer.WriteByte, _icon*/
	}

	/// <summary>
	/// Returns false if fewer than 2 bytes remain.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _level,    reader.ReadByte()*/
			_icon = ps.ReadByte();/*code: UnsignedByteReadStmt, _icon,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
