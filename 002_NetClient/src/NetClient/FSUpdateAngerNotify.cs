/*
 * Two ushorts, _hero_inst_id then _final_anger, written and read in that order.
 */
namespace NetClient
{
	public class FSUpdateAngerNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public ushort _final_anger;

		public FSUpdateAngerNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
                // 4 bytes: two ushorts.
                length += 4;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt16(_final_anger);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_final_anger = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
