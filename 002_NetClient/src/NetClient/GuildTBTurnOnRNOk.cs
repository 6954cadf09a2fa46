/*
 * Serializes a reply body made of a ushort cost, a nested GainItemBatch, and then a
 * ushort-prefixed list of UGCCard entries. Size adds the fixed parts to each nested body's own
 * Size, so it agrees with Pack only while the nested types' Size matches their Pack.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class GuildTBTurnOnRNOk : IProtoBody
	{
		public ushort _cost;
		public GainItemBatch _item_reward = new GainItemBatch();
		public List<UGCCard> _ugc_card = new List<UGCCard>();

		public GuildTBTurnOnRNOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _cost
				size += _item_reward.Size; // _item_reward
				foreach( var e in _ugc_card )
 					size += e.Size; // _ugc_card
				// The count prefix costs two bytes even for an empty list, so an empty reply is 4
				// bytes plus the reward batch's Size.
				size += 2; // _ugc_card.Count
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_cost);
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
				_cost = ps.ReadUInt16();
				if (!_item_reward.Unpack(ps))
				{
					return false;
				}
				ushort count0 = ps.ReadUInt16();
				// Cards are appended without clearing _ugc_card, and a card that fails to unpack
				// ends the loop with earlier cards left in the list.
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
