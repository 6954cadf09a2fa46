/*
 * Reports a player's free PvP scene state as nine fixed-width integers: a UInt16 rank, five UInt32
 * totals and three UInt16 daily counts. Pack and Unpack walk them in declaration order, and Size
 * is their summed width. Changing a width or the order in only one of Pack or Unpack shifts every
 * later field.
 */
using System;

namespace NetClient
{
    public class FreePvPQuerySceneOk : IProtoBody
    {
        /// <summary>
        /// Only two bytes on the wire, unlike the UInt32 rank fields in the rank-list replies.
        /// </summary>
        public UInt16 _my_rank;
        public UInt32 _duelist_coin;
        public UInt32 _free_pvp_score;
        public UInt32 _free_pvp_play_times;
        public UInt32 _free_pvp_kill_times;
        public UInt32 _free_pvp_killed_times;
        /// <summary>
        /// The three daily counts are UInt16, so each carries only 0 to 65535.
        /// </summary>
        public UInt16 _free_pvp_today_play_times;
        public UInt16 _free_pvp_today_kill_times;
        public UInt16 _free_pvp_today_killed_times;


        /// <summary>
        /// 2 + 5 × 4 + 3 × 2 = 28 bytes for every instance.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 2; // _my_rank
                size += 4; // _duelist_coin
                size += 4; // _free_pvp_score
                size += 4; // _free_pvp_play_times
                size += 4; // _free_pvp_kill_times
                size += 4; // _free_pvp_killed_times
                size += 2; // _free_pvp_today_play_times
                size += 2; // _free_pvp_today_kill_times
                size += 2; // _free_pvp_today_killed_times

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_my_rank);
            ps.WriteUInt32(_duelist_coin);
            ps.WriteUInt32(_free_pvp_score);
            ps.WriteUInt32(_free_pvp_play_times);
            ps.WriteUInt32(_free_pvp_kill_times);
            ps.WriteUInt32(_free_pvp_killed_times);
            ps.WriteUInt16(_free_pvp_today_play_times);
            ps.WriteUInt16(_free_pvp_today_kill_times);
            ps.WriteUInt16(_free_pvp_today_killed_times);
        }

        /// <summary>
        /// Returns false on EosException; fields read before it keep their new values while later
        /// ones keep their old values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _my_rank = ps.ReadUInt16();
                _duelist_coin = ps.ReadUInt32();
                _free_pvp_score = ps.ReadUInt32();
                _free_pvp_play_times = ps.ReadUInt32();
                _free_pvp_kill_times = ps.ReadUInt32();
                _free_pvp_killed_times = ps.ReadUInt32();
                _free_pvp_today_play_times = ps.ReadUInt16();
                _free_pvp_today_kill_times = ps.ReadUInt16();
                _free_pvp_today_killed_times = ps.ReadUInt16();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
