/*
 * Encodes a ushort instance id followed by two floats, _x and _z. Unpack reads them in Pack's
 * order and returns false if the stream throws EosException.
 */
namespace NetClient
{
	public class FSSkillHitTarget :IProtoBody
	{
		public ushort _hero_inst_id;
		public float _x;
		public float _z;

		public FSSkillHitTarget()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 10 bytes: 2 for the ushort plus 4 for each float.
                length += 10;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_x = ps.ReadFloat();
				_z = ps.ReadFloat();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
