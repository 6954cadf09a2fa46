/*
 * Serializes a list of OtherItem2 rewards as a ushort count followed by each element's own
 * encoding, so the body is 2 bytes when the list is empty.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class HeroDecomposeOk : IProtoBody
	{
		public List<OtherItem2> _rewards = new List<OtherItem2>();

		public HeroDecomposeOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				foreach( var e in _rewards )
 					size += e.Size; // _rewards
				size += 2; // _rewards.Count
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)_rewards.Count);
			for (int i0 = 0; i0 < _rewards.Count; ++i0)
			{
				_rewards[i0].Pack(ps);
			}
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				// Each reward is read into a new OtherItem2 and appended; Unpack stops with false
				// at the first reward that fails, keeping those already added.
				ushort count0 = ps.ReadUInt16();
				for (int i0 = 0; i0 < count0; ++i0)
				{
					OtherItem2 reward = new OtherItem2();
					if (!reward.Unpack(ps))
					{
						return false;
					}
					_rewards.Add(reward);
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
