/*
 * Requests rank details with a UInt16 _rank, and decodes a reply with a UInt16 count followed by
 * that many HeroInfo3 entries. The reply's Pack writes the count and then calls each entry's own
 * Pack. Unpack reverses this, stopping with false at the first entry that fails or when the stream
 * ends.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class LevelQueryRankDetail : IProtoBody
    {
		public UInt16 _rank;

        public LevelQueryRankDetail()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // Just the two bytes of _rank.
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _rank = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

	public class LevelQueryRankDetailOk : IProtoBody
    {
		public List<HeroInfo3> _heros;

        public LevelQueryRankDetailOk()
        {
            _heros = new List<HeroInfo3>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                for (int i = 0; i < _heros.Count; i++) {
                    size += _heros[i].Size;
                }
                // The 2 is the count, and the entries add their own Size.
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            // Only the low 16 bits of the count go out, so at most 65535 heroes round-trip.
            ps.WriteUInt16((UInt16)_heros.Count);
            for (int i = 0; i < _heros.Count; i++) {
                _heros[i].Pack(ps);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                UInt16 _heros_count = ps.ReadUInt16();
                for (int i = 0; i < _heros_count; i++) {
                    HeroInfo3 v = new HeroInfo3();
                    if (!v.Unpack(ps)) {
                        return false;
                    }
                    // Added to the list built in the constructor, which Unpack never clears.
                    _heros.Add(v);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
