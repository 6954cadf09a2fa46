/*
 * Serializes three lists as one message body: HeroInfo2, EquipInfo2 and OtherItem2 entries. Each
 * list is written as a 16-bit count followed by that many nested records. The order is always
 * heroes, then equipment, then other items, and Unpack must read them in that same order. Size
 * sums the nested sizes and adds two bytes per count.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CostItemBatch : IProtoBody
    {
        public List<HeroInfo2> _hero_set = new List<HeroInfo2>();
        public List<EquipInfo2> _equip_set = new List<EquipInfo2>();
        public List<OtherItem2> _item_set = new List<OtherItem2>();
        
        public CostItemBatch()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _hero_set.Count; i++)
                    size += _hero_set[i].Size;
                for (int i = 0; i < _equip_set.Count; i++)
                    size += _equip_set[i].Size;
                for (int i = 0; i < _item_set.Count; i++)
                    size += _item_set[i].Size;
                // Three 16-bit counts, one per list, are written even when a list is empty. With
                // all three lists empty the body is six bytes.
                size += 2;
                size += 2;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // Each count is cast to 16 bits, so a list must hold at most 65535 entries for Unpack
            // to recover it intact.
            ps.WriteUInt16((ushort)_hero_set.Count);
            for (int i = 0; i < _hero_set.Count; i++)
                _hero_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_equip_set.Count);
            for (int i = 0; i < _equip_set.Count; i++)
                _equip_set[i].Pack(ps);
            ps.WriteUInt16((ushort)_item_set.Count);
            for (int i = 0; i < _item_set.Count; i++)
                _item_set[i].Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                int count_of__hero_set = ps.ReadUInt16();
                for (int i = 0; i < count_of__hero_set; i++)
                {
                    HeroInfo2 object__hero_set = new HeroInfo2();
                    // A nested failure stops decoding at once; the lists filled so far keep their
                    // entries.
                    if (!object__hero_set.Unpack(ps))
                        return false;
                    // Entries are appended to existing contents rather than replacing them, so an
                    // instance that is decoded twice accumulates both results.
                    _hero_set.Add(object__hero_set);
                }
                int count_of__equip_set = ps.ReadUInt16();
                for (int i = 0; i < count_of__equip_set; i++)
                {
                    EquipInfo2 object__equip_set = new EquipInfo2();
                    if (!object__equip_set.Unpack(ps))
                        return false;
                    _equip_set.Add(object__equip_set);
                }
                int count_of__item_set = ps.ReadUInt16();
                for (int i = 0; i < count_of__item_set; i++)
                {
                    OtherItem2 object__item_set = new OtherItem2();
                    if (!object__item_set.Unpack(ps))
                        return false;
                    _item_set.Add(object__item_set);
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
