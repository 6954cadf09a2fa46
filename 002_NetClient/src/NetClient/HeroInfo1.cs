/*
 * Packs a short hero summary as a fixed 8-byte body: a 2-byte _hero_id, a 1-byte _level, a 4-byte
 * _exp and a 1-byte _star. The order differs from HeroInfo, where _star comes before _exp, so the
 * two layouts are not interchangeable.
 */
namespace NetClient
{
	public class HeroInfo1 : IProtoBody
	{
		public ushort _hero_id;
		public byte _level;
		public uint _exp;
		public byte _star;

		public HeroInfo1()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _hero_id
				size += 1; // _level
				size += 4; // _exp
				size += 1; // _star
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteUInt32(_exp);
			ps.WriteByte(_star);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_exp = ps.ReadUInt32();
				_star = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
