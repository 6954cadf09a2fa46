/*
 * Message holding a single ushort _team_energy. Size is 2, and Unpack returns false on
 * EosException.
 */
namespace NetClient
{
	public class FSUpdateTeamEnergyNotify :IProtoBody
	{
		public ushort _team_energy;

		public FSUpdateTeamEnergyNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                length += 2;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_team_energy);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_team_energy = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
