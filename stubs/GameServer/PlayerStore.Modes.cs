// Stand-in for the game's servers: the challenge modes' part of a role (arena rank and record,
// tower floors and stars, trial runs, boss challenge fights) and the day its daily counts belong
// to; the other roles of a server, who are a role's arena opponents and shard owners.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Role
        {
            /// <summary>The day (days since year 1, this machine's date) the daily counts below are of.</summary>
            public long ModesDay;
            public int ArenaFightsToday;
            public int ArenaBoughtToday;
            public int TowerResetsToday;
            public int BossFightsToday;
            public int BossBoughtToday;
            /// <summary>Trial runs today by trial type.</summary>
            public Dictionary<int, int> TrialRunsToday = new Dictionary<int, int>();
            /// <summary>The arena rank (1 is the best; 0: none yet), the fight begun last and its opponent.</summary>
            public uint ArenaRank;
            public uint ArenaFightId;
            public uint ArenaTarget;
            public List<ArenaRecord> ArenaRecords = new List<ArenaRecord>();
            /// <summary>The tower floors passed since the last reset (floor -> stars) and the best stars of each floor ever.</summary>
            public Dictionary<int, int> TowerStars = new Dictionary<int, int>();
            public Dictionary<int, int> TowerBestStars = new Dictionary<int, int>();
            /// <summary>The star rewards of the tower taken (by the star count they are for), and the floor of the fight begun last.</summary>
            public List<int> TowerStarRewards = new List<int>();
            public int TowerFight;
            /// <summary>The best result of each trial (kills, or stars), and the trial of the fight begun last.</summary>
            public Dictionary<int, int> TrialBest = new Dictionary<int, int>();
            public int TrialFight;
            /// <summary>Whether the role was given its start shard; the shard owner the raid list showed last.</summary>
            public bool StartShardGiven;
            public uint ShardOwnerShown;
            public List<RobbedRecord> RobbedRecords = new List<RobbedRecord>();
            /// <summary>The end of the role's protection from raids (unix seconds; 0: none).</summary>
            public long RobProtectedUntil;
            /// <summary>The boss challenge: each boss's level open to the role (boss id -> level).</summary>
            public Dictionary<int, int> BossLevels = new Dictionary<int, int>();
        }

        /// <summary>A shard another role took from this one.</summary>
        public class RobbedRecord
        {
            public string Name = string.Empty;
            /// <summary>Unix seconds.</summary>
            public long Time;
            public int ShardId;
        }

        /// <summary>An arena fight as both sides' records keep it.</summary>
        public class ArenaRecord
        {
            public string AttackerName = string.Empty;
            public string DefenderName = string.Empty;
            public int AttackerIcon;
            public int DefenderIcon;
            public int AttackerLevel;
            public int DefenderLevel;
            /// <summary>Unix seconds.</summary>
            public long Time;
            public int RankUp;
            public bool Win;
        }
    }
}
