/*
 * Encodes a fixed 11-byte body in this order: a 4-byte _player_id, a 2-byte _id, a 1-byte _slot
 * and a 4-byte _remain_tm. Size, Pack and Unpack must all change together if a field is added or
 * reordered.
 */
namespace NetClient
{
	public class GuildUgcBoxCDChangeNotify : IProtoBody
	{
		public uint _player_id;
		public ushort _id;
		public byte _slot;
		public uint _remain_tm;

		public GuildUgcBoxCDChangeNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 4; // _player_id
				size += 2; // _id
				size += 1; // _slot
				size += 4; // _remain_tm
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(_player_id);
			ps.WriteUInt16(_id);
			ps.WriteByte(_slot);
			ps.WriteUInt32(_remain_tm);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_player_id = ps.ReadUInt32();
				_id = ps.ReadUInt16();
				_slot = ps.ReadByte();
				_remain_tm = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
