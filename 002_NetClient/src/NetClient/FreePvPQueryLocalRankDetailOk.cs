/*
 * Carries a list of HeroInfo3 records as a UInt16 count followed by each record's packed form.
 * Size, Pack and Unpack all defer to HeroInfo3 for the per-record work.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FreePvPQueryLocalRankDetailOk : IProtoBody
    {
        public List<HeroInfo3> _heros = new List<HeroInfo3>();


        /// <summary>
        /// Total is 2 plus the sum of each hero's own Size, so it depends on what HeroInfo3
        /// reports.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                for (int i = 0; i < _heros.Count; ++i)
                {
                     size += _heros[i].Size;   // _heros
                }
                size += 2;       // size for _heros.Length

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_heros.Count);
            for (int i = 0; i < _heros.Count; ++i)
            {
                _heros[i].Pack(ps);
            }
        }

        /// <summary>
        /// New items are appended to _heros without clearing it; a record whose Unpack fails is not
        /// added, but earlier ones remain, and false is returned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _heros_length = ps.ReadUInt16();
                for (int i = 0; i < _heros_length; ++i)
                {
                    HeroInfo3 _heros_item = new HeroInfo3();
                    if (!_heros_item.Unpack(ps))
                    {
                        return false;
                    }

                    _heros.Add(_heros_item);
                }
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
