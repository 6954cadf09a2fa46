/*
 * Extends HeroInherit's layout with a trailing one-byte _type_id, for a fixed 5-byte body. The
 * first four bytes match HeroInherit, and Unpack returns false if any of the three fields cannot
 * be read.
 */
namespace NetClient
{
	public class HeroInherit2 : IProtoBody
	{
		public ushort _herit_from_id;
		public ushort _herit_to_id;
		public byte _type_id;

		public HeroInherit2()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _herit_from_id
				size += 2; // _herit_to_id
				size += 1; // _type_id
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_herit_from_id);
			ps.WriteUInt16(_herit_to_id);
			ps.WriteByte(_type_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_herit_from_id = ps.ReadUInt16();
				_herit_to_id = ps.ReadUInt16();
				_type_id = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
