using System;

namespace NetClient
{
/// <summary>
/// Reply to a building upgrade. Wire order is the remaining time first, then the reward batch.
/// </summary>
public class BldgUpgradeOk : IProtoBody
{
	public UInt32 _remain_time;
	public GainItemBatch _income_reward = new GainItemBatch();

	public BldgUpgradeOk()
	{
	}

	/// <summary>
	/// The reward batch's own size plus 4 bytes for the time. Summing order does not matter here,
	/// but Pack and Unpack order must match.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			size += _income_reward.Size;/*code: ClassPackType, var _income_reward*/
			size += 4;/*code: IntPackType, var _remain_time*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_remain_time);/*code: UnsignedIntStmt, writer.WriteUInt32, _remain_time*/
		_income_reward.Pack(ps);/*code: ClassPackStmt, var _income_reward, writer*/
	}

	/// <summary>
	/// A false result from the nested batch is passed up, just as the end-of-stream case is.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_remain_time = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _remain_time,    reader.ReadUInt32()*/
			if (!_income_reward.Unpack(ps)) { return false; }/*code: ClassUnpackStmt, var _income_reward, reader*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
