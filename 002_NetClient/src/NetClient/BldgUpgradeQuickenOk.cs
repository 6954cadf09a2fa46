namespace NetClient
{
/// <summary>
/// Reply carrying a single byte, so the level ranges from 0 to 255.
/// </summary>
public class BldgUpgradeQuickenOk : IProtoBody
{
	public byte _level;

	public BldgUpgradeQuickenOk()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size++;/*code: BytePackType, var _level*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_level);/*code: UnsignedByteStmt, writer.WriteByte, _level*/
	}

	/// <summary>
	/// An empty stream gives false rather than an exception.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _level,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
