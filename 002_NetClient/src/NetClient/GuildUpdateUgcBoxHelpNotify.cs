/*
 * Holds a 4-byte _help_id and a 1-byte _times as a fixed 5-byte body; Unpack reads them in Pack's
 * order and returns false when the stream runs out early.
 */
namespace NetClient
{
	public class GuildUpdateUgcBoxHelpNotify : IProtoBody
	{
		public uint _help_id;
		public byte _times;

		public GuildUpdateUgcBoxHelpNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 4; // _help_id
				size += 1; // _times
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(_help_id);
			ps.WriteByte(_times);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_help_id = ps.ReadUInt32();
				_times = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
