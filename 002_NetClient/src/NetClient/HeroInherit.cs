/*
 * Carries the source and target hero ids as two ushorts in a fixed 4-byte body, source first;
 * Unpack reads them in the same order and returns false if the stream ends early.
 */
namespace NetClient
{
	public class HeroInherit : IProtoBody
	{
		public ushort _herit_from_id;
		public ushort _herit_to_id;

		public HeroInherit()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _herit_from_id
				size += 2; // _herit_to_id
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_herit_from_id);
			ps.WriteUInt16(_herit_to_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_herit_from_id = ps.ReadUInt16();
				_herit_to_id = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
