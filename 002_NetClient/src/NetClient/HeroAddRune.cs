/*
 * Sends a hero id, an item id and a slot as a fixed 5-byte body (2 + 2 + 1). Pack writes them and
 * Unpack reads them in that order, returning false on a truncated stream.
 */
namespace NetClient
{
	public class HeroAddRune : IProtoBody
	{
		public ushort _hero_id;
		public ushort _item_id;
		public byte _slot;

		public HeroAddRune()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _hero_id
				size += 2; // _item_id
				size += 1; // _slot
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_id);
			ps.WriteUInt16(_item_id);
			ps.WriteByte(_slot);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_id = ps.ReadUInt16();
				_item_id = ps.ReadUInt16();
				_slot = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
