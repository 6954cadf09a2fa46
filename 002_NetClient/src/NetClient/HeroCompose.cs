/*
 * Wraps a single ushort _item_id in a 2-byte body; Unpack returns false if the stream ends before
 * it is read.
 */
namespace NetClient
{
	public class HeroCompose : IProtoBody
	{
		public ushort _item_id;

		public HeroCompose()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _item_id
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_item_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_item_id = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
