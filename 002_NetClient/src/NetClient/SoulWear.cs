/*
 * Seven-byte body: soul id, hero id, a bool flag and an old hero id, where the ids are 16-bit and
 * the flag is one byte. Size is 2+2+1+2, and Pack and Unpack keep this order.
 */
namespace NetClient
{
	public class SoulWear :
		IProtoBody
	{
		public ushort _soul_id;
		public ushort _hero_id;
		public bool _weared;
		public ushort _old_hero_id;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 7;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16(_soul_id);
			ps.WriteUInt16(_hero_id);
			ps.WriteBool(_weared);
			ps.WriteUInt16(_old_hero_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_soul_id = ps.ReadUInt16();
				_hero_id = ps.ReadUInt16();
				_weared = ps.ReadBool();
				_old_hero_id = ps.ReadUInt16();
			}
			catch( ProtoBodyStream.EosException )
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
