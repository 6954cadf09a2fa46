/*
 * Packs a hero id and four one-byte levels into a fixed 6-byte body (2 + 1 + 1 + 1 + 1). Pack and
 * Unpack share the order _hero_id, _level, _star, _breach_level, _rune_level. Swapping any two
 * byte fields would mix up values without any error, because every level has the same width.
 */
namespace NetClient
{
	public class HeroInfo3 : IProtoBody
	{
		public ushort _hero_id;
		public byte _level;
		public byte _star;
		public byte _breach_level;
		public byte _rune_level;

		public HeroInfo3()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _hero_id
				size += 1; // _level
				size += 1; // _star
				size += 1; // _breach_level
				size += 1; // _rune_level
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteByte(_star);
			ps.WriteByte(_breach_level);
			ps.WriteByte(_rune_level);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_star = ps.ReadByte();
				_breach_level = ps.ReadByte();
				_rune_level = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
