/*
 * Packs a GainItemBatch and then a count-prefixed list of raw bytes in _crit_list. Unpack reads
 * the batch first and only then the byte count.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShopBuyOk :
		IProtoBody
	{
		public GainItemBatch _result = new GainItemBatch();
		public List<byte> _crit_list = new List<byte>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _result.Size;
				// Each list entry is one byte, so Size adds the count itself plus 2 for the
				// prefix; three entries add 5.
				size += _crit_list.Count;
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			_result.Pack(ps);
			ps.WriteUInt16( (ushort)_crit_list.Count );
			for ( int _crit_list_i = 0; _crit_list_i < _crit_list.Count; ++_crit_list_i)
			{
				ps.WriteByte( _crit_list[_crit_list_i] );
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				if (!_result.Unpack(ps))
				{ return false; }
				ushort _crit_list_size = ps.ReadUInt16();
				for ( int _crit_list_i = 0; _crit_list_i < _crit_list_size; ++_crit_list_i)
				{
					_crit_list.Add(ps.ReadByte());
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
