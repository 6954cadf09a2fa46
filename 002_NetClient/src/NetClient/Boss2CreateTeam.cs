using System;

namespace NetClient
{
/// <summary>
/// Four single bytes followed by a 32-bit power requirement.
/// </summary>
public class Boss2CreateTeam : IProtoBody
{
	public byte _range_id;
	public byte _boss_id;
	public byte _boss_level;
	public byte _reward_id;
	public UInt32 _power_require;

	public Boss2CreateTeam()
	{
	}

	/// <summary>
	/// Fixed size of 8: four 1-byte fields plus 4 bytes for _power_require. Update this number if a
	/// field is added.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			size += 8;/*code: BytePackType, var _range_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_range_id);/*code: UnsignedByteStmt, writer.WriteByte, _range_id*/
		ps.WriteByte(_boss_id);/*code: UnsignedByteStmt, writer.WriteByte, _boss_id*/
		ps.WriteByte(_boss_level);/*code: UnsignedByteStmt, writer.WriteByte, _boss_level*/
		ps.WriteByte(_reward_id);/*code: UnsignedByteStmt, writer.WriteByte, _reward_id*/
		ps.WriteUInt32(_power_require);/*code: UnsignedIntStmt, writer.WriteUInt32, _power_require*/
	}

	/// <summary>
	/// Reads in the same order Pack writes. Returns false if the stream ends early.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_range_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _range_id,    reader.ReadByte()*/
			_boss_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_id,    reader.ReadByte()*/
			_boss_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _boss_level,    reader.ReadByte()*/
			_reward_id = ps.ReadByte();/*code: UnsignedByteReadStmt, _reward_id,    reader.ReadByte()*/
			_power_require = ps.ReadUInt32();/*code: UnsignedIntReadStmt, _power_require,    reader.ReadUInt32()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
