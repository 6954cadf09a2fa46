/*
 * Carries _main_slot and _slot as single bytes and then a ushort _hero_id, a fixed 4-byte body.
 * Pack and Unpack share this order, and Unpack returns false if the stream ends first.
 */
namespace NetClient
{
	public class HeroMagicArrayChange : IProtoBody
	{
		public byte _main_slot;
		public byte _slot;
		public ushort _hero_id;

		public HeroMagicArrayChange()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 1; // _main_slot
				size += 1; // _slot
				size += 2; // _hero_id
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(_main_slot);
			ps.WriteByte(_slot);
			ps.WriteUInt16(_hero_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_main_slot = ps.ReadByte();
				_slot = ps.ReadByte();
				_hero_id = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
