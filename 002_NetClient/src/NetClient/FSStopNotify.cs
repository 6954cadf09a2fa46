/*
 * Fixed layout: a ushort id, the floats _x, _z and _rot, then _timestamp and _send_timestamp as
 * uints. Pack and Unpack must keep this order, or every later field is read from the wrong bytes.
 */
namespace NetClient
{
	public class FSStopNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public float _x;
		public float _z;
		public float _rot;
		public uint _timestamp;
		public uint _send_timestamp;

		public FSStopNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 22 bytes: 2 + 3 × 4 + 2 × 4.
                length += 22;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt32(_send_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_x = ps.ReadFloat();
				_z = ps.ReadFloat();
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
