/*
 * Uses the same layout as GuildTBTurnOnRNOk without the leading cost: a GainItemBatch followed by
 * a ushort count and that many UGCCard bodies.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class GuildTurnOnTBOk : IProtoBody
	{
		public GainItemBatch _item_reward = new GainItemBatch();
		public List<UGCCard> _ugc_card = new List<UGCCard>();

		public GuildTurnOnTBOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _item_reward.Size; // _item_reward
				foreach( var e in _ugc_card )
 					size += e.Size; // _ugc_card
				// The two-byte count is written even when the list is empty, so Size is at least 2
				// plus the batch's Size.
				size += 2; // _ugc_card.Count
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			_item_reward.Pack(ps);
			ps.WriteUInt16((ushort)_ugc_card.Count);
			for (int i0 = 0; i0 < _ugc_card.Count; ++i0)
			{
				_ugc_card[i0].Pack(ps);
			}
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				if (!_item_reward.Unpack(ps))
				{
					return false;
				}
				ushort count0 = ps.ReadUInt16();
				// Cards are appended to the existing list, so unpacking into an already-filled
				// instance keeps the old entries; a card that fails to unpack ends Unpack with
				// false.
				for (int i0 = 0; i0 < count0; ++i0)
				{
					UGCCard card = new UGCCard();
					if (!card.Unpack(ps))
					{
						return false;
					}
					_ugc_card.Add(card);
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
