/*
 * Three-byte body of one-byte attribute id, quality and level, written and read in that order.
 * StarSoul2 uses it for both of its attribute lists, so this fixed Size of 3 feeds their totals.
 */
namespace NetClient
{
	public class StarSoulAttr
		: IProtoBody
	{
		public byte _attr_id;
		public byte _random_quality;
		public byte _level;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 3;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteByte(_attr_id);
			ps.WriteByte(_random_quality);
			ps.WriteByte(_level);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_attr_id = ps.ReadByte();
				_random_quality = ps.ReadByte();
				_level = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
