/*
 * Describes one star soul: instance id, item id, level and exp, then two count-prefixed lists of
 * StarSoulAttr, main first and extra second. Size adds each attribute's own size to the 15 fixed
 * bytes. Pack writes each list's 16-bit count before its entries, and Unpack reads the same
 * sequence, building a new StarSoulAttr for each counted entry.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class StarSoul2
		: IProtoBody
	{
		public uint _inst_id;
		public ushort _item_id;
		public byte _level;
		public uint _exp;
		public List<StarSoulAttr> _main_attr = new List<StarSoulAttr>();
		public List<StarSoulAttr> _extra_attr = new List<StarSoulAttr>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _main_attr_i = 0; _main_attr_i <_main_attr.Count; ++_main_attr_i)
				{
					size += _main_attr[_main_attr_i].Size;
				}
				for (int _extra_attr_i = 0; _extra_attr_i <_extra_attr.Count; ++_extra_attr_i)
				{
					size += _extra_attr[_extra_attr_i].Size;
				}
				// Fifteen is 4+2+1+4 for the scalar fields plus 2+2 for the two list counts; with
				// two main and one extra attribute of 3 bytes each, Size is 9+15 = 24.
				size += 15;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt32(_inst_id);
			ps.WriteUInt16(_item_id);
			ps.WriteByte(_level);
			ps.WriteUInt32(_exp);
			ps.WriteUInt16((ushort)_main_attr.Count);
			for (int _main_attr_i = 0; _main_attr_i <_main_attr.Count; ++_main_attr_i)
			{
				_main_attr[_main_attr_i].Pack(ps);
			}
			ps.WriteUInt16((ushort)_extra_attr.Count);
			for (int _extra_attr_i = 0; _extra_attr_i <_extra_attr.Count; ++_extra_attr_i)
			{
				_extra_attr[_extra_attr_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_inst_id = ps.ReadUInt32();
				_item_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_exp = ps.ReadUInt32();
				ushort _main_attr_size = ps.ReadUInt16();
				for (int _main_attr_i = 0; _main_attr_i <_main_attr_size; ++_main_attr_i)
				{
					StarSoulAttr _main_attr_val = new StarSoulAttr();
					if (!_main_attr_val.Unpack(ps))
					{ return false; }
					_main_attr.Add(_main_attr_val);
				}
				// The extra count is read only after every main attribute is consumed, so a wrong
				// main count shifts everything after it.
				ushort _extra_attr_size = ps.ReadUInt16();
				for (int _extra_attr_i = 0; _extra_attr_i <_extra_attr_size; ++_extra_attr_i)
				{
					StarSoulAttr _extra_attr_val = new StarSoulAttr();
					if (!_extra_attr_val.Unpack(ps))
					{ return false; }
					_extra_attr.Add(_extra_attr_val);
				}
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
