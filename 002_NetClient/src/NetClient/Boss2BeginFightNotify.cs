/*
 * Boss2BeginFightNotify has an empty body that packs to zero bytes and never consumes stream data.
 */
namespace NetClient
{
public class Boss2BeginFightNotify : IProtoBody
{

	public Boss2BeginFightNotify()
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
