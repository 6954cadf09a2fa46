using System;

namespace NetClient
{
/// <summary>
/// Fixed 6-byte hero record: 16-bit id plus four 1-byte stats.
/// </summary>
public class Boss2HeroInfo : IProtoBody
{
	public UInt16 _hero_id;
	public byte _level;
	public byte _star;
	public byte _rank;
	public byte _breach_level;

	public Boss2HeroInfo()
	{
	}

	/// <summary>
	/// 2 for the id plus 4 single bytes gives 6. Containing messages count 6 per hero through this
	/// property.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			size += 6;/*code: ShortPackType, var _hero_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt16(_hero_id);/*code: UnsignedShortStmt, writer.WriteUInt16, _hero_id*/
		ps.WriteByte(_level);/*code: UnsignedByteStmt, writer.WriteByte, _level*/
		ps.WriteByte(_star);/*code: UnsignedByteStmt, writer.WriteByte, _star*/
		ps.WriteByte(_rank);/*code: UnsignedByteStmt, writer.WriteByte, _rank*/
		ps.WriteByte(_breach_level);/*code: UnsignedByteStmt, writer.WriteByte, _breach_level*/
	}

	/// <summary>
	/// Fields are read in write order. Returns false if any byte is missing.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_hero_id = ps.ReadUInt16();/*code: UnsignedShortReadStmt, _hero_id,    reader.ReadUInt16()*/
			_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _level,    reader.ReadByte()*/
			_star = ps.ReadByte();/*code: UnsignedByteReadStmt, _star,    reader.ReadByte()*/
			_rank = ps.ReadByte();/*code: UnsignedByteReadStmt, _rank,    reader.ReadByte()*/
			_breach_level = ps.ReadByte();/*code: UnsignedByteReadStmt, _breach_level,    reader.ReadByte()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
