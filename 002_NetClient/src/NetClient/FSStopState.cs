/*
 * Writes _timestamp directly after the id and before the three floats, unlike the other stop
 * messages here. Unpack follows the same order.
 */
namespace NetClient
{
	public class FSStopState :IProtoBody
	{
		public ushort _hero_inst_id;
		public uint _timestamp;
		public float _x;
		public float _z;
		public float _rot;

		public FSStopState()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 18 bytes: ushort 2, uint 4, three floats 12.
                length += 18;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_timestamp);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_timestamp = ps.ReadUInt32();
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
