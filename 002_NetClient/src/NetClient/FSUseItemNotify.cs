/*
 * Encodes a ushort id and a byte, then two count-prefixed ushort lists, _dots before _buffs.
 * Unpack reads the dot count and all the dots first, so the buff count is only reached after every
 * dot is consumed.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSUseItemNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public byte _id;
		public List<ushort> _dots = new List<ushort>();
		public List<ushort> _buffs = new List<ushort>();

		public FSUseItemNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				length += _dots.Count * 2; // element of dots
				length += _buffs.Count * 2; // element of buffs
                // 7 fixed bytes: ushort 2, byte 1, two list counts 4. Each list entry adds 2, so
                // two dots and one buff make 7 + 6 = 13.
                length += 7;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteByte(_id);
			ps.WriteUInt16((ushort)_dots.Count);
			for (int i=0; i<_dots.Count; ++i)
				ps.WriteUInt16(_dots[i]);
			ps.WriteUInt16((ushort)_buffs.Count);
			for (int i=0; i<_buffs.Count; ++i)
				ps.WriteUInt16(_buffs[i]);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_id = ps.ReadByte();
				ushort dots_count = ps.ReadUInt16();
				for (int i=0; i<dots_count; ++i)
				{
					_dots.Add(ps.ReadUInt16());
				}
				ushort buffs_count = ps.ReadUInt16();
				for (int i=0; i<buffs_count; ++i)
				{
					_buffs.Add(ps.ReadUInt16());
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}

			return true;
		}

	}
}
