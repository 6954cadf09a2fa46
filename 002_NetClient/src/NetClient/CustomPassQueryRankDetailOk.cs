/*
 * Reply body carrying a list of HeroInfo3 records in _heros. It is sent as a 16-bit count followed
 * by each record's packed form.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CustomPassQueryRankDetailOk : IProtoBody
    {
        public List<HeroInfo3> _heros = new List<HeroInfo3>();
        
        public CustomPassQueryRankDetailOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _heros.Count; i++)
                    size += _heros[i].Size;
                // Two bytes for the count, with the records' own sizes summed above; an empty list
                // packs to two bytes.
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count is cast to 16 bits, so the list must hold at most 65535 heroes.
            ps.WriteUInt16((ushort)_heros.Count);
            for (int i = 0; i < _heros.Count; i++)
                _heros[i].Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                int count_of__heros = ps.ReadUInt16();
                for (int i = 0; i < count_of__heros; i++)
                {
                    HeroInfo3 object__heros = new HeroInfo3();
                    // A record that fails to decode ends Unpack with false; the records before it
                    // stay in _heros.
                    if (!object__heros.Unpack(ps))
                        return false;
                    _heros.Add(object__heros);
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
