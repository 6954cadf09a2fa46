/*
 * Packs seven fixed-width fields in one order that Unpack reads back: two ids, four floats and a
 * timestamp. If EosException is thrown partway through, Unpack returns false, and the fields read
 * before the throw keep their new values.
 */
namespace NetClient
{
	public class FSSkillMove :IProtoBody
	{
		public ushort _hero_inst_id;
		public uint _skill_inst_id;
		public float _x;
		public float _z;
		public float _rot;
		public float _dir;
		public uint _timestamp;

		public FSSkillMove()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 26 bytes: ushort 2, uint 4, four floats 16, uint 4.
                length += 26;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_skill_inst_id);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
			ps.WriteFloat(_dir);
			ps.WriteUInt32(_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_skill_inst_id = ps.ReadUInt32();
				_x = ps.ReadFloat();
				_z = ps.ReadFloat();
				_rot = ps.ReadFloat();
				_dir = ps.ReadFloat();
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
