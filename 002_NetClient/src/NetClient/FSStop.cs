/*
 * Encodes an id, two floats, a single byte _drag_back_sn and a uint timestamp. Unpack reads them
 * in Pack's order.
 */
namespace NetClient
{
	public class FSStop :IProtoBody
	{
		public ushort _hero_inst_id;
		public float _x;
		public float _z;
		public byte _drag_back_sn;
		public uint _timestamp;

		public FSStop()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 15 bytes: ushort 2, floats 8, byte 1, uint 4. The odd total comes from the
                // one-byte field.
                length += 15;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteByte(_drag_back_sn);
			ps.WriteUInt32(_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_x = ps.ReadFloat();
				_z = ps.ReadFloat();
				_drag_back_sn = ps.ReadByte();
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
