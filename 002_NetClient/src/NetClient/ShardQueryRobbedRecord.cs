/*
 * Empty body: nothing is written or read, Size is 0 and Unpack always returns true.
 */
namespace NetClient
{
	public class ShardQueryRobbedRecord :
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
