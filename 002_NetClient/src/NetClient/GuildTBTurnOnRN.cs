/*
 * Carries a ushort _id and a byte _slot as a fixed 3-byte body, written by Pack and read by Unpack
 * in the same order.
 */
namespace NetClient
{
	public class GuildTBTurnOnRN : IProtoBody
	{
		public ushort _id;
		public byte _slot;

		public GuildTBTurnOnRN()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _id
				size += 1; // _slot
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_id);
			ps.WriteByte(_slot);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_id = ps.ReadUInt16();
				_slot = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				// A stream that ends before both fields are read makes Unpack return false instead
				// of throwing.
				return false;
			}
			return true;
		}
	}
}
