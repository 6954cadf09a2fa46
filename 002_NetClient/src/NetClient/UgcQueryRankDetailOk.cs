/*
 * Carries a count-prefixed list of HeroInfo3 entries. Pack writes a UInt16 count followed by each
 * hero, Unpack reads the count and decodes that many heroes, and Size adds the 2-byte count to
 * each hero's Size.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryRankDetailOk : IProtoBody
    {
        public List<HeroInfo3> _heros = new List<HeroInfo3>();

        public UgcQueryRankDetailOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _heros.Count; i++)
                {
                    size += _heros[i].Size;
                }
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_heros.Count);
            for (int i = 0; i < _heros.Count; i++)
            {
                _heros[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 cnt;
                // Unpack appends instead of replacing, so decoding into an instance that already
                // holds heroes adds to them.
                cnt = ps.ReadUInt16();
                for (int i = 0; i < cnt; i++)
                {
                    HeroInfo3 info = new HeroInfo3();
                    // At the first hero that fails to decode, Unpack returns false, and the heroes
                    // already read stay in _heros.
                    if (!info.Unpack(ps))
                        return false;
                    _heros.Add(info);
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
