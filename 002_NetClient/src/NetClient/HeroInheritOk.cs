/*
 * Reply body made of two HeroInheritInfo records, source then target, followed by a GainItemBatch;
 * Size is the sum of the three nested Sizes.
 */
namespace NetClient
{
	public class HeroInheritOk : IProtoBody
	{
		public HeroInheritInfo _herit_from_hero = new HeroInheritInfo();
		public HeroInheritInfo _herit_to_hero = new HeroInheritInfo();
		public GainItemBatch _gain = new GainItemBatch();

		public HeroInheritOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _herit_from_hero.Size; // _herit_from_hero
				size += _herit_to_hero.Size; // _herit_to_hero
				size += _gain.Size; // _gain
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			_herit_from_hero.Pack(ps);
			_herit_to_hero.Pack(ps);
			_gain.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				// Each part is unpacked in order, and the first failure returns false with the
				// later parts left unread.
				if (!_herit_from_hero.Unpack(ps))
				{
					return false;
				}
				if (!_herit_to_hero.Unpack(ps))
				{
					return false;
				}
				if (!_gain.Unpack(ps))
				{
					return false;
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
