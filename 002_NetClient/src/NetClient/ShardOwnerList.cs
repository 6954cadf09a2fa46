/*
 * Empty body: Size is 0, Pack writes nothing and Unpack succeeds without reading.
 */
namespace NetClient
{
	public class ShardOwnerList :
		IProtoBody
	{

		#region Body Members

		internal override int Size
		{
			get
			{
				return 0;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			return true;
		}

		#endregion
	}
}
