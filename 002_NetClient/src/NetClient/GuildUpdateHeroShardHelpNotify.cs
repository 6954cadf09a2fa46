/*
 * Holds a 4-byte _help_id and a 1-byte _quantity as a fixed 5-byte body; Unpack reads them in
 * Pack's order and returns false if the stream ends before both are read.
 */
namespace NetClient
{
	public class GuildUpdateHeroShardHelpNotify : IProtoBody
	{
		public uint _help_id;
		public byte _quantity;

		public GuildUpdateHeroShardHelpNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 4; // _help_id
				size += 1; // _quantity
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(_help_id);
			ps.WriteByte(_quantity);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_help_id = ps.ReadUInt32();
				_quantity = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
