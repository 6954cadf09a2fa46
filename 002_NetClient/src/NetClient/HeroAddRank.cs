/*
 * Wraps a single 2-byte _hero_id; Size is always 2, and Unpack returns false if the stream ends
 * before the id is read.
 */
namespace NetClient
{
	public class HeroAddRank : IProtoBody
	{
		public ushort _hero_id;

		public HeroAddRank()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _hero_id
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_id = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
