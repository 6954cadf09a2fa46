/*
 * Sends a hero id and a UInt16 level in a four-byte request, and decodes a reply with a new level
 * plus a counted list of OtherItem2 entries. The reply's Pack writes the level, a UInt16 count,
 * and each entry through the entry's own Pack. Unpack reads the count first and then builds that
 * many entries, stopping at the first one that fails.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class HeroWeaponUp : IProtoBody
    {
		public UInt16 _hero_id;
		public UInt16 _level;

        public HeroWeaponUp()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // Two UInt16 fields, _hero_id then _level.
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteUInt16(_level);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                _level = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

	public class HeroWeaponUpOk : IProtoBody
    {
		public UInt16 _new_level;
		public List<OtherItem2> _update_items;

        public HeroWeaponUpOk()
        {
            // Created here so Size and Pack can loop over it without a null check.
            _update_items = new List<OtherItem2>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                for (int i = 0; i < _update_items.Count; i++) {
                    size += _update_items[i].Size;
                }
                // 2 for _new_level and 2 for the count, and the entries add their own Size.
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_new_level);
            // Only the low 16 bits of the count are written, so more than 65535 entries would not
            // round-trip.
            ps.WriteUInt16((UInt16)_update_items.Count);
            for (int i = 0; i < _update_items.Count; i++) {
                _update_items[i].Pack(ps);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _new_level = ps.ReadUInt16();
                UInt16 _update_items_count = ps.ReadUInt16();
                for (int i = 0; i < _update_items_count; i++) {
                    OtherItem2 v = new OtherItem2();
                    if (!v.Unpack(ps)) {
                        return false;
                    }
                    // Appended to the existing list, so entries from an earlier Unpack on this
                    // instance remain.
                    _update_items.Add(v);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
