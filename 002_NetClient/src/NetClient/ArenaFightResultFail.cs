/*
 * Failure result body: a ushort-counted list of OtherItem2 rewards followed by the uint _cd_time.
 * On the wire the list comes first, unlike the field declaration order.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class ArenaFightResultFail : IProtoBody
    {
        public uint _cd_time;
        public List<OtherItem2> _reward = new List<OtherItem2>();

        internal override int Size
        {
            get
            {
                int __ret = 0;

                for (int i = 0; i < _reward.Count; ++i)
                {
                    __ret += _reward[i].Size;
                }

                // 6 is 2 for the list count plus 4 for _cd_time, before the items' own sizes are
                // added.
                __ret += 6;
                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_reward.Count);
            for (int i = 0; i < _reward.Count; ++i)
            {
                _reward[i].Pack(ps);
            }
            // Written after the list, so Unpack must read the list before _cd_time.
            ps.WriteUInt32(_cd_time);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try 
            {
                ushort _reward_size = ps.ReadUInt16();
                for (int i = 0; i < _reward_size; ++i)
                {
                    OtherItem2 _reward_item = new OtherItem2();
                    if (!_reward_item.Unpack(ps))
                    {
                        // A failing item stops unpacking with _cd_time not yet read.
                        return false;
                    }
                    _reward.Add(_reward_item);
                }
                _cd_time = ps.ReadUInt32();
            } 
            catch (ProtoBodyStream.EosException e)
            {
                return false;
            }
            return true;
        }
    }
}
