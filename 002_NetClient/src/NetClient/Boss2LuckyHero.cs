using System;

namespace NetClient
{
/// <summary>
/// Fixed 6 bytes: a 16-bit hero id and a 4-byte float.
/// </summary>
public class Boss2LuckyHero : IProtoBody
{
	public UInt16 _hero_id;
	public float _atk_fix;

	public Boss2LuckyHero()
	{
	}

	/// <summary>
	/// 2 for the id plus 4 for the float gives 6.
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
		ps.WriteFloat(_atk_fix);/*code: FloatStmt, writer.WriteFloat, _atk_fix*/
	}

	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_hero_id = ps.ReadUInt16();/*code: UnsignedShortReadStmt, _hero_id,    reader.ReadUInt16()*/
			_atk_fix = ps.ReadFloat();/*code: FloatReadStmt, _atk_fix,    reader.ReadFloat()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
