namespace NetClient
{
/// <summary>
/// One byte, so the reward id ranges from 0 to 255.
/// </summary>
public class Boss2SetRewardId : IProtoBody
{
	public byte _reward_id;

	public Boss2SetRewardId()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size++;/*code: BytePackType, var _reward_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_reward_id);/*code: UnsignedByteStmt, writer.WriteByte, _reward_id*/
	}

	/// <summary>
	/// Returns false on an empty stream.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_reward_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _reward_id,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
