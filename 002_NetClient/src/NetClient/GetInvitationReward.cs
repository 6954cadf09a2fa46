/*
 * Holds a request carrying a 16-bit task id and its reply, which echoes the task id and adds two
 * 16-bit progress values and a nested GainItemBatch of rewards. Both bodies encode their fields in
 * declaration order. The reply's Size combines its fixed six bytes with the nested batch's own
 * Size.
 */
using UnityEngine;

namespace NetClient
{
    public class GetInvitationReward : IProtoBody
    {
        public ushort _task_id;
        public GetInvitationReward()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_task_id);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _task_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Reply body; the three fixed UInt16 fields come before the reward batch on the wire, so
    /// Unpack must read them before delegating to _rewards.
    /// </summary>
    public class GetInvitationRewardOk : IProtoBody
    {
        public ushort _task_id;
        public ushort _gained_progress;
        public ushort _met_progress;
        /// <summary>
        /// Created up front, so Size, Pack and Unpack can use it without a null check.
        /// </summary>
        public GainItemBatch _rewards = new GainItemBatch ();
        public GetInvitationRewardOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += _rewards.Size;
                size += 6;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_task_id);
            ps.WriteUInt16(_gained_progress);
            ps.WriteUInt16(_met_progress);
            _rewards.Pack(ps);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _task_id = ps.ReadUInt16();
                _gained_progress = ps.ReadUInt16();
                _met_progress = ps.ReadUInt16();
                // A false from the nested batch is passed straight up, and the three progress
                // fields read before it stay set.
                if (!_rewards.Unpack(ps))
                {
                    return false;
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
