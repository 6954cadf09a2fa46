/*
 * Serializes _up_list as a ushort count and then each EquipInfo3 body, so three elements of Size s
 * give a body of 2 + 3s bytes.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class HeroEquipUpOnekeyOk : IProtoBody
	{
		public List<EquipInfo3> _up_list = new List<EquipInfo3>();

		public HeroEquipUpOnekeyOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				foreach( var e in _up_list )
 					size += e.Size; // _up_list
				size += 2; // _up_list.Count
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)_up_list.Count);
			for (int i0 = 0; i0 < _up_list.Count; ++i0)
			{
				_up_list[i0].Pack(ps);
			}
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				// The count is read before any element, and Unpack appends to _up_list without
				// clearing it, so a fresh instance ends up holding exactly the elements sent.
				ushort count0 = ps.ReadUInt16();
				for (int i0 = 0; i0 < count0; ++i0)
				{
					EquipInfo3 equip = new EquipInfo3();
					if (!equip.Unpack(ps))
					{
						return false;
					}
					_up_list.Add(equip);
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
