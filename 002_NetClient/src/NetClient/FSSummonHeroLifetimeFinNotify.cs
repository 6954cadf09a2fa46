/*
 * Carries only a count-prefixed list of ushort ids. Pack writes the Count as a ushort and then
 * each id, and Unpack reads the count and then that many ids.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSSummonHeroLifetimeFinNotify :IProtoBody
	{
		public List<ushort> _hero_inst_ids = new List<ushort>();

		public FSSummonHeroLifetimeFinNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				// 2 bytes per id plus the 2-byte count, so three ids give 6 + 2 = 8.
				length += _hero_inst_ids.Count * 2; // element of hero_inst_ids
                length += 2;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)_hero_inst_ids.Count);
			for (int i=0; i<_hero_inst_ids.Count; ++i)
				ps.WriteUInt16(_hero_inst_ids[i]);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort hero_inst_ids_count = ps.ReadUInt16();
				for (int i=0; i<hero_inst_ids_count; ++i)
				{
					// Appends to the existing list without clearing it.
					_hero_inst_ids.Add(ps.ReadUInt16());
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
