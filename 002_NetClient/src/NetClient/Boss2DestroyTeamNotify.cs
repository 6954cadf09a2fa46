namespace NetClient
{
/// <summary>
/// Body with no fields. Size is 0 and Pack writes nothing.
/// </summary>
public class Boss2DestroyTeamNotify : IProtoBody
{

	public Boss2DestroyTeamNotify()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
	}

	internal override bool Unpack(ProtoBodyStream ps)
	{
		return true;
	}
}
} /* NetClient */
