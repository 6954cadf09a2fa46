/*
 * Reply body holding one list of OtherItem2 entries in _cost. It is written as a 16-bit count
 * followed by each entry's own packed form.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CustomPassBuyTimesOk : IProtoBody
    {
        public List<OtherItem2> _cost = new List<OtherItem2>();
        
        public CustomPassBuyTimesOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _cost.Count; i++)
                    size += _cost[i].Size;
                // Two bytes for the count on top of the entries; an empty list packs to just these
                // two bytes.
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_cost.Count);
            for (int i = 0; i < _cost.Count; i++)
                _cost[i].Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                int count_of__cost = ps.ReadUInt16();
                for (int i = 0; i < count_of__cost; i++)
                {
                    OtherItem2 object__cost = new OtherItem2();
                    // Any entry that fails to decode ends Unpack with false; the entries before it
                    // remain in _cost.
                    if (!object__cost.Unpack(ps))
                        return false;
                    // Appended to the existing contents of _cost, which nothing clears first.
                    _cost.Add(object__cost);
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
