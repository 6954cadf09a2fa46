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
            /// <summary>Trial runs today by trial type.</summary>
            public Dictionary<int, int> TrialRunsToday = new Dictionary<int, int>();
            /// <summary>The arena rank (1 is the best; 0: none yet), the fight begun last and its opponent.</summary>
            public uint ArenaRank;
            public uint ArenaFightId;
            public uint ArenaTarget;
            public List<ArenaRecord> ArenaRecords = new List<ArenaRecord>();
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

        /// <summary>Every role of a game server.</summary>
        public List<Role> ModesRolesOn(string _serverId)
        {
            List<Role> roles = new List<Role>();
            foreach (Account a in data.Accounts)
            {
                roles.AddRange(a.Roles.FindAll(r => r.ServerId == _serverId));
            }
            return roles;
        }
    }
}
