/*
 * Carries a ushort _anger, a count-prefixed list of FSHitResult entries and a uint
 * _send_timestamp. The list is framed the same way as in FSTrapHitNotify, but there are no other
 * ids and no float list.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSTrapHitOk :IProtoBody
	{
		public ushort _anger;
		public List<FSHitResult> _hit_results = new List<FSHitResult>();
		public uint _send_timestamp;

		public FSTrapHitOk()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				for (int i = 0; i < _hit_results.Count; i++) // element of hit_results
					length += _hit_results[i].Size;
                // 8 fixed bytes: ushort 2, list count 2, uint 4.
                length += 8;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_anger);
			ps.WriteUInt16((ushort)_hit_results.Count);
			for (int i=0; i<_hit_results.Count; ++i)
				_hit_results[i].Pack(ps);
			ps.WriteUInt32(_send_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_anger = ps.ReadUInt16();
				ushort hit_results_count = ps.ReadUInt16();
				for (int i=0; i<hit_results_count; ++i)
				{
					FSHitResult var_hit_results = new FSHitResult();
					// Stops with false at the first entry that fails to decode, so _send_timestamp
					// is left unread.
					if (!var_hit_results.Unpack(ps))
					{
						return false;
					}
					_hit_results.Add(var_hit_results);
				}
				_send_timestamp = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
