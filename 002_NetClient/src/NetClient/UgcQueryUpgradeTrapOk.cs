/*
 * Carries a Byte _level followed by a count-prefixed list of OtherItem2 entries in _cost. Pack
 * writes the level, the UInt16 count and each item, and Unpack reads them back in that order.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryUpgradeTrapOk : IProtoBody
    {
        public Byte _level;
        public List<OtherItem2> _cost = new List<OtherItem2>();

        public UgcQueryUpgradeTrapOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _cost.Count; i++)
                {
                    size += _cost[i].Size;
                }
                // The 3 fixed bytes are 1 for _level and 2 for the count. For example, four items
                // of 3 bytes give 15.
                size += 3;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt16((UInt16)_cost.Count);
            for (int i = 0; i < _cost.Count; i++)
            {
                _cost[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _level = ps.ReadByte();
                UInt16 cnt;
                cnt = ps.ReadUInt16();
                for (int i = 0; i < cnt; i++)
                {
                    OtherItem2 info = new OtherItem2();
                    // A failing item makes Unpack return false, with _level set and the earlier
                    // items kept in _cost.
                    if (!info.Unpack(ps))
                        return false;
                    _cost.Add(info);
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
