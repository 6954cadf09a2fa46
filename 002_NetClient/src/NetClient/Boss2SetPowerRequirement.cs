using System;

namespace NetClient
{
/// <summary>
/// A single 32-bit power value. Fixed size of 4.
/// </summary>
public class Boss2SetPowerRequirement : IProtoBody
{
	public UInt32 _power;

	public Boss2SetPowerRequirement()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size += 4;/*code: IntPackType, var _power*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt32(_power);/*code: UnsignedIntStmt, writer.WriteUInt32, _power*/
	}

	/// <summary>
	/// Returns false if fewer than 4 bytes remain.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_power = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _power,    reader.ReadUInt32()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
