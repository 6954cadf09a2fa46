/*
 * Boss2QueryGameInfo has an empty body whose Unpack always returns true without touching the
 * stream.
 */
namespace NetClient
{
public class Boss2QueryGameInfo : IProtoBody
{

	public Boss2QueryGameInfo()
	{
	}

	internal override int Size {
		get {
			return 0;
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
