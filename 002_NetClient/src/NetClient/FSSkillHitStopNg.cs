/*
 * Carries three floats, _x, _z and _rot, which Pack writes and Unpack reads back in that same
 * order.
 */
namespace NetClient
{
	public class FSSkillHitStopNg :IProtoBody
	{
		public float _x;
		public float _z;
		public float _rot;

		public FSSkillHitStopNg()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 12 bytes: three floats at 4 bytes each.
                length += 12;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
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
