/*
 * Packs a ushort _id and then a byte _slot into a fixed 3-byte body, the same layout as
 * GuildTBTurnOnRN; Unpack reads them back in that order and returns false if the stream ends
 * early.
 */
namespace NetClient
{
	public class GuildTurnOnTB : IProtoBody
	{
		public ushort _id;
		public byte _slot;

		public GuildTurnOnTB()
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
				return false;
			}
			return true;
		}
	}
}
