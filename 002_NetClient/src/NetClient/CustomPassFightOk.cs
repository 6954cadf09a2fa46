/*
 * Reply body with two OtherItem2 lists, _spawns_reward and _bosses_reward, and a list of 32-bit
 * _store_house_ids. Each list is a 16-bit count followed by its entries. The order is fixed as
 * spawns, bosses, then store house ids, and both Pack and Unpack follow it.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CustomPassFightOk : IProtoBody
    {
        public List<OtherItem2> _spawns_reward = new List<OtherItem2>();
        public List<OtherItem2> _bosses_reward = new List<OtherItem2>();
        public List<uint> _store_house_ids = new List<uint>();
        
        public CustomPassFightOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _spawns_reward.Count; i++)
                    size += _spawns_reward[i].Size;
                for (int i = 0; i < _bosses_reward.Count; i++)
                    size += _bosses_reward[i].Size;
                // Store house ids are fixed at four bytes each, unlike the reward entries, whose
                // sizes come from their own Size.
                size += _store_house_ids.Count * 4;
                // The three 2-byte counts. With two ids and both reward lists empty, the total is
                // 2 × 4 + 6 = 14.
                size += 2;
                size += 2;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_spawns_reward.Count);
            for (int i = 0; i < _spawns_reward.Count; i++)
                _spawns_reward[i].Pack(ps);
            ps.WriteUInt16((ushort)_bosses_reward.Count);
            for (int i = 0; i < _bosses_reward.Count; i++)
                _bosses_reward[i].Pack(ps);
            // Counts are cast to 16 bits, so each list must stay within 65535 entries.
            ps.WriteUInt16((ushort)_store_house_ids.Count);
            for (int i = 0; i < _store_house_ids.Count; i++)
                ps.WriteUInt32(_store_house_ids[i]);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                int count_of__spawns_reward = ps.ReadUInt16();
                for (int i = 0; i < count_of__spawns_reward; i++)
                {
                    OtherItem2 object__spawns_reward = new OtherItem2();
                    // A reward entry that fails to decode returns false at once, leaving the lists
                    // partly filled.
                    if (!object__spawns_reward.Unpack(ps))
                        return false;
                    _spawns_reward.Add(object__spawns_reward);
                }
                int count_of__bosses_reward = ps.ReadUInt16();
                for (int i = 0; i < count_of__bosses_reward; i++)
                {
                    OtherItem2 object__bosses_reward = new OtherItem2();
                    if (!object__bosses_reward.Unpack(ps))
                        return false;
                    _bosses_reward.Add(object__bosses_reward);
                }
                int count_of__store_house_ids = ps.ReadUInt16();
                for (int i = 0; i < count_of__store_house_ids; i++)
                {
                    // Ids are read raw as 32-bit values with no nested Unpack that could fail;
                    // only running out of bytes stops this loop early.
                    _store_house_ids.Add(ps.ReadUInt32());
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
