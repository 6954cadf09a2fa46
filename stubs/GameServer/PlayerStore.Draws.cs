// Stand-in for the game's servers: the draws' part of a role: the soul box's last draw (its chests and
// how many were doubled) and the day's star-soul draws (free and diamond ones) with the star of the next.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Role
        {
            /// <summary>The soul box the last draw opened (its day) and when (Unix seconds).</summary>
            public uint SoulBoxId;
            public long SoulBoxDrawnAt;
            /// <summary>The chests of the last soul box draw: item ids and counts, and how many were doubled (the first ones not yet doubled go next).</summary>
            public List<int> SoulBoxItems = new List<int>();
            public List<int> SoulBoxCounts = new List<int>();
            public int SoulBoxDoubled;
            /// <summary>The day (days since 0001-01-01, this machine's time) the star-soul draw counts are of.</summary>
            public long StarSoulDay;
            public int StarSoulFreeToday;
            public int StarSoulDiamondToday;
            /// <summary>The star (1-7) the next star-soul draw comes from (0: not rolled yet).</summary>
            public int StarSoulNextSlot;
        }
    }
}
