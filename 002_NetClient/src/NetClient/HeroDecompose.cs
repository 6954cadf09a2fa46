/*
 * Carries an item id and a count, both ushort, as a fixed 4-byte body; Unpack fills them in Pack's
 * order and reports a truncated stream by returning false.
 */
namespace NetClient
{
	public class HeroDecompose : IProtoBody
	{
		public ushort _item_id;
		public ushort _count;

		public HeroDecompose()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _item_id
				size += 2; // _count
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_item_id);
			ps.WriteUInt16(_count);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_item_id = ps.ReadUInt16();
				_count = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
