/*
 * Reply body holding one list of OtherItem2 entries in _drop. It is sent as a 16-bit count
 * followed by each entry's packed form.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CustomPassExtraDropOk : IProtoBody
    {
        public List<OtherItem2> _drop = new List<OtherItem2>();
        
        public CustomPassExtraDropOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _drop.Count; i++)
                    size += _drop[i].Size;
                // Two bytes for the count on top of the entry sizes; an empty _drop packs to
                // exactly two bytes.
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_drop.Count);
            for (int i = 0; i < _drop.Count; i++)
                _drop[i].Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                int count_of__drop = ps.ReadUInt16();
                for (int i = 0; i < count_of__drop; i++)
                {
                    OtherItem2 object__drop = new OtherItem2();
                    // A nested decode failure returns false immediately; the entries read before
                    // it stay in _drop.
                    if (!object__drop.Unpack(ps))
                        return false;
                    // Appended to whatever _drop already holds; the list is not cleared before
                    // decoding.
                    _drop.Add(object__drop);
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
