/*
 * Holds a count-prefixed list of ShardOpponent entries. Size adds each opponent's variable size to
 * the 2-byte count, and Unpack builds one ShardOpponent for each counted entry.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardOpponentListOk :
		IProtoBody
	{
		public List<ShardOpponent> _opponents = new List<ShardOpponent>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _opponents_i = 0; _opponents_i <_opponents.Count; ++_opponents_i)
				{
					size += _opponents[_opponents_i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16((ushort)_opponents.Count);
			for (int _opponents_i = 0; _opponents_i <_opponents.Count; ++_opponents_i)
			{
				_opponents[_opponents_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				ushort _opponents_size = ps.ReadUInt16();
				// Each entry is read into a new ShardOpponent and added only after it unpacks. A
				// failure stops at once, and earlier entries stay in the list.
				for (int _opponents_i = 0; _opponents_i <_opponents_size; ++_opponents_i)
				{
					ShardOpponent _opponents_val = new ShardOpponent();
					if (!_opponents_val.Unpack(ps))
					{ return false; }
					_opponents.Add(_opponents_val);
				}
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
