/*
 * Carries a list of card ids and a list of UgcBeastTide entries, each preceded by a 16-bit count.
 * Card ids go out as raw single bytes, while tides use their own Pack and Unpack. Size sums both
 * lists.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcSetDefendMonsterForm: IProtoBody
    {
        public List<byte> _card_ids = new List<byte>();
        public List<UgcBeastTide> _beast_tides = new List<UgcBeastTide>();
        public UgcSetDefendMonsterForm()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // Each card id is one byte, and 4 covers the two counts, so 3 ids and no tides
                // give 3 + 4 = 7.
                sz += _card_ids.Count;
                for (int i = 0; i < _beast_tides.Count; ++i) {
                    sz += _beast_tides[i].Size;
                }
                sz += 4;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_card_ids.Count);
            for (int i = 0; i < _card_ids.Count; ++i) {
                ps.WriteByte(_card_ids[i]);
            }
            ps.WriteUInt16((ushort)_beast_tides.Count);
            for (int i = 0; i < _beast_tides.Count; ++i) {
                _beast_tides[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                var _card_ids_size = ps.ReadUInt16();
                for (int i = 0; i < _card_ids_size; ++i) {
                    // Ids are appended to the existing list, so decoding into a new object leaves
                    // exactly the counted ids.
                    _card_ids.Add(ps.ReadByte());
                }
                var _beast_tides_size = ps.ReadUInt16();
                for (int i = 0; i < _beast_tides_size; ++i) {
                    UgcBeastTide beastTide = new UgcBeastTide();
                    // A failing tide returns false with the card ids already filled in.
                    if (!beastTide.Unpack(ps)) {
                        return false;
                    }
                    _beast_tides.Add(beastTide);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}
