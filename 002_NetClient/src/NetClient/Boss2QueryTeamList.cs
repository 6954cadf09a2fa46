namespace NetClient
{
/// <summary>
/// Boss id then range id, one byte each. Fixed size of 2.
/// </summary>
public class Boss2QueryTeamList : IProtoBody
{
	public byte _boss_id;
	public byte _range_id;

	public Boss2QueryTeamList()
	{
	}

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
		ps.WriteByte(_range_id);/*code: UnsignedByteStmt, writer.WriteByte, _range_id*/
	}

	/// <summary>
	/// Reads boss id before range id, matching Pack.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_boss_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_id,    reader.ReadByte()*/
			_range_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _range_id,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
