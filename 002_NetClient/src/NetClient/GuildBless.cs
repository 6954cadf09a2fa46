/*
 * Holds a request carrying one bless-type byte and its reply with god experience values, god
 * level, two bless counters and a nested GainItemBatch. The reply places the item batch first on
 * the wire, before every fixed field. Pack and Unpack both start with it, and its variable length
 * shifts everything after it.
 */
using UnityEngine;

namespace NetClient
{
    public class GuildBless : IProtoBody
    {
        public byte _bless_type;
        public GuildBless()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += 1;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_bless_type);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _bless_type = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Reply body; unlike GetInvitationRewardOk, its nested batch comes before the scalar fields.
    /// </summary>
    public class GuildBlessOk : IProtoBody
    {
        public uint _god_today_exp;
        public uint _god_exp_add;
        public uint _god_exp;
        public byte _god_level;
        public uint _today_bless_times;
        public uint _my_bless_times;
        public GainItemBatch _gain_item_batch = new GainItemBatch ();
        public GuildBlessOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += _gain_item_batch.Size;
                // Five UInt32 fields at 4 bytes each plus the one-byte level give 20 + 1 = 21,
                // which is added to the batch's Size; an empty batch makes the total 6 + 21 = 27.
                size += 21;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            _gain_item_batch.Pack(ps);
            ps.WriteUInt32(_god_today_exp);
            ps.WriteUInt32(_god_exp_add);
            ps.WriteUInt32(_god_exp);
            ps.WriteByte(_god_level);
            ps.WriteUInt32(_today_bless_times);
            ps.WriteUInt32(_my_bless_times);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // If the batch fails, none of the god or bless fields are read, and they keep
                // their previous values.
                if (!_gain_item_batch.Unpack(ps))
                {
                    return false;
                }
                _god_today_exp = ps.ReadUInt32();
                _god_exp_add = ps.ReadUInt32();
                _god_exp = ps.ReadUInt32();
                _god_level = ps.ReadByte();
                _today_bless_times = ps.ReadUInt32();
                _my_bless_times = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
