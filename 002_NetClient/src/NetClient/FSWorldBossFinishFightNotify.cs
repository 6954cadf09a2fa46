/*
 * Carries a single count-prefixed list of FSWorldBossPlayerHeroStat entries. Each entry's bytes
 * are handled by that type's own Size, Pack and Unpack.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSWorldBossFinishFightNotify :IProtoBody
	{
		public List<FSWorldBossPlayerHeroStat> _hero_stats = new List<FSWorldBossPlayerHeroStat>();

		public FSWorldBossFinishFightNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				for (int i = 0; i < _hero_stats.Count; i++) // element of hero_stats
					length += _hero_stats[i].Size;
                // Only the 2-byte count is fixed, so an empty list packs to 2 bytes.
                length += 2;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)_hero_stats.Count);
			for (int i=0; i<_hero_stats.Count; ++i)
				_hero_stats[i].Pack(ps);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort hero_stats_count = ps.ReadUInt16();
				for (int i=0; i<hero_stats_count; ++i)
				{
					FSWorldBossPlayerHeroStat var_hero_stats = new FSWorldBossPlayerHeroStat();
					// The first entry that fails to decode ends Unpack with false, and earlier
					// entries stay in _hero_stats.
					if (!var_hero_stats.Unpack(ps))
					{
						return false;
					}
					_hero_stats.Add(var_hero_stats);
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
