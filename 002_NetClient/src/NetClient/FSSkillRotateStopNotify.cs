/*
 * Encodes _hero_inst_id, _rot, _timestamp and _send_timestamp in a fixed order. Unpack mirrors
 * that order and returns false on EosException.
 */
namespace NetClient
{
	public class FSSkillRotateStopNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public float _rot;
		public uint _timestamp;
		public uint _send_timestamp;

		public FSSkillRotateStopNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 14 bytes: ushort 2, float 4 and two uints 8. This matches the FSSkillRotateStop
                // total even though the fields differ.
                length += 14;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_rot);
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt32(_send_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_rot = ps.ReadFloat();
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
