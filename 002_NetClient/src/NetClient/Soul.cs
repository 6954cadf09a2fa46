/*
 * Seven-byte body: a 16-bit soul id, a one-byte level and a 32-bit exp value, kept in that order
 * by Pack and Unpack; Size is 2+1+4.
 */
namespace NetClient
{
	public class Soul
		: IProtoBody
	{
		public ushort _soul_id;
		public byte _level;
		public uint _exp;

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
			ps.WriteByte(_level);
			ps.WriteUInt32(_exp);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_soul_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_exp = ps.ReadUInt32();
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
