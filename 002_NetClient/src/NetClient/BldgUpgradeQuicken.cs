using System;

namespace NetClient
{
/// <summary>
/// Same layout as BldgUpgrade: one 16-bit building id, 2 bytes.
/// </summary>
public class BldgUpgradeQuicken : IProtoBody
{
	public UInt16 _bldg_id;

	public BldgUpgradeQuicken()
	{
	}

	internal override int Size {
		get {
			int size = 0;
			size += 2;/*code: ShortPackType, var _bldg_id*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteUInt16(_bldg_id);/*code: UnsignedShortStmt, writer.WriteUInt16, _bldg_id*/
	}

	/// <summary>
	/// A stream that ends early gives false. The id may then hold its old value.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_bldg_id = ps.ReadUInt16();/*code: UnsignedShortReadStmt, _bldg_id,    reader.ReadUInt16()*/
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}
}
} /* NetClient */
