/*
 * Fixed layout of eight fields: the same set as FSSwitchHeroNotify without _remove_hero_inst_id
 * and _camp. Unpack reads them in Pack's order.
 */
namespace NetClient
{
	public class FSSwitchHeroOk :IProtoBody
	{
		public ushort _hero_inst_id;
		public ushort _hero_id;
		public byte _level;
		public ushort _super_armor_max;
		public uint _hp_max;
		public float _x;
		public float _z;
		public float _rot;

		public FSSwitchHeroOk()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 23 bytes: three ushorts 6, one byte 1, one uint 4, three floats 12.
                length += 23;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteUInt16(_super_armor_max);
			ps.WriteUInt32(_hp_max);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_hero_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_super_armor_max = ps.ReadUInt16();
				_hp_max = ps.ReadUInt32();
				_x = ps.ReadFloat();
				_z = ps.ReadFloat();
				_rot = ps.ReadFloat();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
