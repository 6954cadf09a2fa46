using System;

namespace NetClient
{
/// <summary>
/// Request body naming one building by a 16-bit id. Fixed size of 2 bytes.
/// </summary>
public class BldgUpgrade : IProtoBody
{
	public UInt16 _bldg_id;

	public BldgUpgrade()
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
	/// Returns false instead of throwing when the stream ends before the id is read.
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
