namespace NetClient
{
/// <summary>
/// One boolean, one byte on the wire.
/// </summary>
public class Boss2SetReadyState : IProtoBody
{
	public bool _ready;

	public Boss2SetReadyState()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size++;/*code: BooleanPackType, var _ready*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteBool(_ready);/*code: BooleanStmt, writer.WriteBool, _ready*/
	}

	/// <summary>
	/// Returns false on an empty stream.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_ready = ps.ReadBool();/*code: BooleanReadStmt, _ready,    reader.ReadBool()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
