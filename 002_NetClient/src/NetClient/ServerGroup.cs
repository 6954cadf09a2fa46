/*
 * Carries an id, a name and a state string as one protocol body. Pack writes them in that order,
 * Unpack reads them back in the same order, and Size predicts the packed length.
 */
using System.Text;

namespace NetClient
{
	public class ServerGroup
		: IProtoBody
	{
		public uint _id;
		public string _name;
		public string _state;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				if (_name != null)
				{
					size += Encoding.UTF8.GetByteCount(_name);
				}
				if (_state != null)
				{
					size += Encoding.UTF8.GetByteCount(_state);
				}
				// Six is the 4-byte id plus one byte for each of the two strings on top of its
				// UTF-8 bytes; for name "ab" and state "x" Size is 2+1+6 = 9.
				size += 6;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt32(_id);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUtf8StringZ(_state);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_id = ps.ReadUInt32();
				_name = ps.ReadUtf8StringZ();
				_state = ps.ReadUtf8StringZ();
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
