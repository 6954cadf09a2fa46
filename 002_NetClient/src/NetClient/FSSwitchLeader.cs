/*
 * Pairs a ushort _hero_inst_id with a uint _timestamp, written and read in that order.
 */
namespace NetClient
{
	public class FSSwitchLeader :IProtoBody
	{
		public ushort _hero_inst_id;
		public uint _timestamp;

		public FSSwitchLeader()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 6 bytes: 2 + 4.
                length += 6;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_timestamp = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
