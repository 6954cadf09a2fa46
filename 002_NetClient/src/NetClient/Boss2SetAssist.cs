namespace NetClient
{
/// <summary>
/// One boolean, one byte on the wire.
/// </summary>
public class Boss2SetAssist : IProtoBody
{
	public bool _assist;

	public Boss2SetAssist()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size++;/*code: BooleanPackType, var _assist*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteBool(_assist);/*code: BooleanStmt, writer.WriteBool, _assist*/
	}

	/// <summary>
	/// Returns false on an empty stream.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_assist = ps.ReadBool();/*code: BooleanReadStmt, _assist,    reader.ReadBool()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
