namespace NetClient
{
/// <summary>
/// A single zero-terminated UTF-8 string.
/// </summary>
public class Boss2TeamSay : IProtoBody
{
	public string _content;

	public Boss2TeamSay()
	{
	}

	/// <summary>
	/// The UTF-8 byte count plus 1 for the terminator. Example: "hi" gives 3. A null string counts
	/// only the terminator.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			if (_content != null) {
				size += System.Text.Encoding.UTF8.GetByteCount(_content);/*code: StringScanStmt, _content*/
			}
			size++;/*code: StringPackType, var _content*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUtf8StringZ(_content);/*code: Utf8StringStmt, writer.WriteUtf8StringZ, _content*/
	}

	/// <summary>
	/// Returns false if the stream ends before the string is read.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_content = ps.ReadUtf8StringZ();/*code: Utf8StringReadStmt, _content,    reader.ReadUtf8StringZ()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
