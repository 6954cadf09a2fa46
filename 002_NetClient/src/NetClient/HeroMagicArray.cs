/*
 * Serializes a one-byte _slot, a ushort _hero_id, and then a ushort count with that many
 * MagicArray bodies. The fixed part is 5 bytes, so two arrays of Size s give 5 + 2s.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class HeroMagicArray : IProtoBody
	{
		public byte _slot;
		public ushort _hero_id;
		public List<MagicArray> _magic_arrays = new List<MagicArray>();

		public HeroMagicArray()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 1; // _slot
				size += 2; // _hero_id
				foreach( var e in _magic_arrays )
 					size += e.Size; // _magic_arrays
				size += 2; // _magic_arrays.Count
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(_slot);
			ps.WriteUInt16(_hero_id);
			ps.WriteUInt16((ushort)_magic_arrays.Count);
			for (int i0 = 0; i0 < _magic_arrays.Count; ++i0)
			{
				_magic_arrays[i0].Pack(ps);
			}
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_slot = ps.ReadByte();
				_hero_id = ps.ReadUInt16();
				// Arrays are appended to _magic_arrays without clearing it, and a MagicArray that
				// fails to unpack ends Unpack with false.
				ushort count0 = ps.ReadUInt16();
				for (int i0 = 0; i0 < count0; ++i0)
				{
					MagicArray magicArray = new MagicArray();
					if (!magicArray.Unpack(ps))
					{
						return false;
					}
					_magic_arrays.Add(magicArray);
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
