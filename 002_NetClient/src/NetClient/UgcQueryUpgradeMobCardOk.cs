/*
 * Carries _level, a UInt16 _fragments and a count-prefixed OtherItem2 list in _other_cost. Pack
 * and Unpack handle these in that order, and Size adds the fixed bytes to the items' sizes.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryUpgradeMobCardOk : IProtoBody
    {
        public Byte _level;
        public UInt16 _fragments;
        public List<OtherItem2> _other_cost = new List<OtherItem2>();

        public UgcQueryUpgradeMobCardOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _other_cost.Count; i++)
                {
                    size += _other_cost[i].Size;
                }
                // The 5 fixed bytes are 1 for _level, 2 for _fragments and 2 for the count. For
                // example, one 6-byte item gives 11.
                size += 5;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt16(_fragments);
            ps.WriteUInt16((UInt16)_other_cost.Count);
            for (int i = 0; i < _other_cost.Count; i++)
            {
                _other_cost[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _level = ps.ReadByte();
                _fragments = ps.ReadUInt16();
                UInt16 cnt;
                // The count sits after both fixed fields and gives how many OtherItem2 entries to
                // decode.
                cnt = ps.ReadUInt16();
                for (int i = 0; i < cnt; i++)
                {
                    OtherItem2 info = new OtherItem2();
                    // A failing item ends Unpack with false, keeping the fields and items already
                    // read.
                    if (!info.Unpack(ps))
                        return false;
                    _other_cost.Add(info);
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
