/*
 * Serializes a batch of gained heroes, equipment and other items as three count-prefixed lists in
 * a fixed order: heroes, then equipment, then items. Size sums each element's own Size plus two
 * bytes per count. Pack writes each 16-bit count followed by its elements, and Unpack reads them
 * back in the same order, so the three methods must change together. GetInvitationRewardOk and
 * GuildBlessOk embed this type as a nested reward block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{

    public class GainItemBatch : IProtoBody
    {
        public List<HeroInfo1> _hero_set = new List<HeroInfo1> ();
        public List<EquipInfo1> _equip_set = new List<EquipInfo1> ();
        public List<OtherItem2> _item_set = new List<OtherItem2> ();
        public GainItemBatch()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int index = 0; index < _hero_set.Count; index++)
                {
                    size += _hero_set[index].Size;
                }
                for (int index = 0; index < _equip_set.Count; index++)
                {
                    size += _equip_set[index].Size;
                }
                for (int index = 0; index < _item_set.Count; index++)
                {
                    size += _item_set[index].Size;
                }
                // Six bytes cover the three UInt16 counts; with one hero whose Size is 10 and the
                // other lists empty, the total is 10 + 6 = 16.
                size += 6;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            // The count is cast to 16 bits, so a list of 65536 entries would be written as count 0
            // while all its elements are still packed after it.
            ps.WriteUInt16((ushort)_hero_set.Count);
            for (int index = 0; index < _hero_set.Count; index++)
            {
                _hero_set[index].Pack(ps);
            }
            ps.WriteUInt16((ushort)_equip_set.Count);
            for (int index = 0; index < _equip_set.Count; index++)
            {
                _equip_set[index].Pack(ps);
            }
            ps.WriteUInt16((ushort)_item_set.Count);
            for (int index = 0; index < _item_set.Count; index++)
            {
                _item_set[index].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Elements are appended to whatever the lists already hold, and a failed nested
                // Unpack returns false at once, leaving the entries added so far in place.
                ushort _hero_set_size = ps.ReadUInt16();
                for (int index = 0; index < _hero_set_size; index++)
                {
                    var tmp_Hero_set = new HeroInfo1 ();
                    if (!tmp_Hero_set.Unpack(ps))
                    {
                        return false;
                    }
                    _hero_set.Add(tmp_Hero_set);
                }
                ushort _equip_set_size = ps.ReadUInt16();
                for (int index = 0; index < _equip_set_size; index++)
                {
                    var tmp_Equip_set = new EquipInfo1 ();
                    if (!tmp_Equip_set.Unpack(ps))
                    {
                        return false;
                    }
                    _equip_set.Add(tmp_Equip_set);
                }
                ushort _item_set_size = ps.ReadUInt16();
                for (int index = 0; index < _item_set_size; index++)
                {
                    var tmp_Item_set = new OtherItem2 ();
                    if (!tmp_Item_set.Unpack(ps))
                    {
                        return false;
                    }
                    _item_set.Add(tmp_Item_set);
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                // Running out of bytes in the middle of any list also yields false instead of
                // letting the exception escape.
                return false;
            }
            return true;
        }
    }

}
