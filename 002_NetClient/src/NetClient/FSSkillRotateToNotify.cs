/*
 * Fixed layout of a ushort _hero_inst_id, a float _to_rot, then two uint timestamps. Unpack reads
 * them in the order Pack writes them.
 */
namespace NetClient
{
	public class FSSkillRotateToNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public float _to_rot;
		public uint _timestamp;
		public uint _send_timestamp;

		public FSSkillRotateToNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 14 bytes: ushort 2, float 4, two uints 8.
                length += 14;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_to_rot);
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt32(_send_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_to_rot = ps.ReadFloat();
				_timestamp = ps.ReadUInt32();
				_send_timestamp = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
