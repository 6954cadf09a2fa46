/*
 * Carries gain and final amounts for gold and cloud iron, then four lists: UgcDropMobCard,
 * UgcDropMapSkill, raw byte unit ids and UgcDropOtherItem. Gain and final crystal come last. Each
 * list is written as a 16-bit count and its entries, Pack and Unpack keep this exact order, and
 * Size sums the fixed fields, the unit ids and every nested entry's Size.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcSetGuideIslandWinOk: IProtoBody
    {
        public uint _gain_gold;
        public uint _final_gold;
        public uint _gain_cloud_iron;
        public uint _final_cloud_iron;
        public List<UgcDropMobCard> _mob_cards = new List<UgcDropMobCard>();
        public List<UgcDropMapSkill> _map_skills = new List<UgcDropMapSkill>();
        public List<byte> _unit_ids = new List<byte>();
        public List<UgcDropOtherItem> _other_items = new List<UgcDropOtherItem>();
        public uint _gain_crystal;
        public uint _final_crystal;
        public UgcSetGuideIslandWinOk()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                for (int i = 0; i < _mob_cards.Count; ++i) {
                    sz += _mob_cards[i].Size;
                }
                for (int i = 0; i < _map_skills.Count; ++i) {
                    sz += _map_skills[i].Size;
                }
                // Unit ids are raw bytes, so Size adds their count directly rather than a
                // per-entry Size.
                sz += _unit_ids.Count;
                for (int i = 0; i < _other_items.Count; ++i) {
                    sz += _other_items[i].Size;
                }
                // 32 = four leading uints (16) + four list counts (8) + two crystal uints (8).
                // With all lists empty Size is 32, and 3 unit ids alone make it 35.
                sz += 32;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_gain_gold);
            ps.WriteUInt32(_final_gold);
            ps.WriteUInt32(_gain_cloud_iron);
            ps.WriteUInt32(_final_cloud_iron);
            ps.WriteUInt16((ushort)_mob_cards.Count);
            for (int i = 0; i < _mob_cards.Count; ++i) {
                _mob_cards[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_map_skills.Count);
            for (int i = 0; i < _map_skills.Count; ++i) {
                _map_skills[i].Pack(ps);
            }
            ps.WriteUInt16((ushort)_unit_ids.Count);
            for (int i = 0; i < _unit_ids.Count; ++i) {
                ps.WriteByte(_unit_ids[i]);
            }
            ps.WriteUInt16((ushort)_other_items.Count);
            for (int i = 0; i < _other_items.Count; ++i) {
                _other_items[i].Pack(ps);
            }
            // The crystal amounts come after all four lists, so their position in the stream
            // shifts with the lists' lengths.
            ps.WriteUInt32(_gain_crystal);
            ps.WriteUInt32(_final_crystal);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _gain_gold = ps.ReadUInt32();
                _final_gold = ps.ReadUInt32();
                _gain_cloud_iron = ps.ReadUInt32();
                _final_cloud_iron = ps.ReadUInt32();
                // Each count is read just before its entries. A failing entry returns false at
                // once, leaving later lists and the crystal fields undecoded.
                var _mob_cards_size = ps.ReadUInt16();
                for (int i = 0; i < _mob_cards_size; ++i) {
                    UgcDropMobCard mobCard = new UgcDropMobCard();
                    if (!mobCard.Unpack(ps)) {
                        return false;
                    }
                    _mob_cards.Add(mobCard);
                }
                var _map_skills_size = ps.ReadUInt16();
                for (int i = 0; i < _map_skills_size; ++i) {
                    UgcDropMapSkill mapSkill = new UgcDropMapSkill();
                    if (!mapSkill.Unpack(ps)) {
                        return false;
                    }
                    _map_skills.Add(mapSkill);
                }
                var _unit_ids_size = ps.ReadUInt16();
                for (int i = 0; i < _unit_ids_size; ++i) {
                    // Each unit id is read as one byte and appended.
                    _unit_ids.Add(ps.ReadByte());
                }
                var _other_items_size = ps.ReadUInt16();
                for (int i = 0; i < _other_items_size; ++i) {
                    UgcDropOtherItem otherItem = new UgcDropOtherItem();
                    if (!otherItem.Unpack(ps)) {
                        return false;
                    }
                    _other_items.Add(otherItem);
                }
                _gain_crystal = ps.ReadUInt32();
                _final_crystal = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                // An EosException at any point also yields false, and earlier fields and list
                // entries are kept.
                return false;
            }
            return true;
        }
    }
}
