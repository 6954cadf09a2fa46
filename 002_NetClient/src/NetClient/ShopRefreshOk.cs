/*
 * Holds a 32-bit _upgrade_tm, a one-byte _upgrade_tms, a count-prefixed Rack list and a
 * count-prefixed OtherItem2 list. Size sums every rack and item plus the fixed part. Pack writes
 * each count immediately before its entries, and Unpack reads in the same sequence, so it finds
 * the second count only after all racks are consumed.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShopRefreshOk :
		IProtoBody
	{
		public uint _upgrade_tm;
		public byte _upgrade_tms;
		public List<Rack> _racks = new List<Rack>();
		public List<OtherItem2> _need_update = new List<OtherItem2>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _racks_i = 0; _racks_i <_racks.Count; ++_racks_i)
				{
					size += _racks[_racks_i].Size;
				}
				for (int _need_update_i = 0; _need_update_i <_need_update.Count; ++_need_update_i)
				{
					size += _need_update[_need_update_i].Size;
				}
				// Nine is 4 (_upgrade_tm) + 1 (_upgrade_tms) + 2 + 2 for the two counts; with two
				// 10-byte racks and no updates, Size is 20+9 = 29.
				size += 9;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt32(_upgrade_tm);
			ps.WriteByte(_upgrade_tms);
			ps.WriteUInt16((ushort)_racks.Count);
			for (int _racks_i = 0; _racks_i <_racks.Count; ++_racks_i)
			{
				_racks[_racks_i].Pack(ps);
			}
			ps.WriteUInt16((ushort)_need_update.Count);
			for (int _need_update_i = 0; _need_update_i <_need_update.Count; ++_need_update_i)
			{
				_need_update[_need_update_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_upgrade_tm = ps.ReadUInt32();
				_upgrade_tms = ps.ReadByte();
				ushort _racks_size = ps.ReadUInt16();
				for (int _racks_i = 0; _racks_i <_racks_size; ++_racks_i)
				{
					Rack _racks_val = new Rack();
					if (!_racks_val.Unpack(ps))
					{ return false; }
					_racks.Add(_racks_val);
				}
				ushort _need_update_size = ps.ReadUInt16();
				for (int _need_update_i = 0; _need_update_i <_need_update_size; ++_need_update_i)
				{
					OtherItem2 _need_update_val = new OtherItem2();
					// If this fails, the header fields and every rack already read remain set.
					if (!_need_update_val.Unpack(ps))
					{ return false; }
					_need_update.Add(_need_update_val);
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
