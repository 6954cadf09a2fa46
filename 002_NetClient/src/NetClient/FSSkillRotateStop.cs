/*
 * Encodes a ushort id, a uint skill instance id, a float _rot and a uint timestamp in that order,
 * and Unpack reads them back in the same order.
 */
namespace NetClient
{
	public class FSSkillRotateStop :IProtoBody
	{
		public ushort _hero_inst_id;
		public uint _skill_inst_id;
		public float _rot;
		public uint _timestamp;

		public FSSkillRotateStop()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 14 bytes: 2 + 4 + 4 + 4.
                length += 14;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_skill_inst_id);
			ps.WriteFloat(_rot);
			ps.WriteUInt32(_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_skill_inst_id = ps.ReadUInt32();
				_rot = ps.ReadFloat();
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
