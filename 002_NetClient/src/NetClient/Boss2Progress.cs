namespace NetClient
{
public class Boss2Progress : IProtoBody
{
	public byte _boss_id;
	public byte _boss_level;

	public Boss2Progress()
	{
	}

	/// <summary>
	/// Two single-byte fields, 2 bytes in total. Containing lists count 2 per entry.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			size += 2;/*code: BytePackType, var _boss_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_boss_id);/*code: UnsignedByteStmt, writer.WriteByte, _boss_id*/
		ps.WriteByte(_boss_level);/*code: UnsignedByteStmt, writer.WriteByte, _boss_level*/
	}

	/// <summary>
	/// Reads the boss id before the level, as Pack writes them.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_boss_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_id,    reader.ReadByte()*/
			_boss_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_level,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
