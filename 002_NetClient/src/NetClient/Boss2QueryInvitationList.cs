namespace NetClient
{
/// <summary>
/// Two flags, one byte each. Fixed size of 2.
/// </summary>
public class Boss2QueryInvitationList : IProtoBody
{
	public bool _from_friend;
	public bool _from_guild;

	public Boss2QueryInvitationList()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size += 2;/*code: BooleanPackType, var _from_friend*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteBool(_from_friend);/*code: BooleanStmt, writer.WriteBool, _from_friend*/
		ps.WriteBool(_from_guild);/*code: BooleanStmt, writer.WriteBool, _from_guild*/
	}

	/// <summary>
	/// Flags are read friend first, then guild.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_from_friend = ps.ReadBool();/*code: BooleanReadStmt, _from_friend,    reader.ReadBool()*/
			_from_guild = ps.ReadBool();/*code: BooleanReadStmt, _from_guild,    reader.ReadBool()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
