namespace NetClient
{
	/// <summary>
	/// Empty request body: size zero, nothing written, and unpacking always succeeds.
	/// </summary>
	public class ShardOwnerList :
		IProtoBody
	{

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				return size;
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
