/*
 * Message holding a single ushort _hero_inst_id. Size is 2, and Unpack returns false if
 * EosException is thrown.
 */
namespace NetClient
{
	public class FSSwitchLeaderNotify :IProtoBody
	{
		public ushort _hero_inst_id;

		public FSSwitchLeaderNotify()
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
			ps.WriteUInt16(_hero_inst_id);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
