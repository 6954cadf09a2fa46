// Stand-in for the game's servers: a role's part in the real-time modes (duelist, world boss, free
// PvP, boss challenge): the scores and counts their scene queries show, and the result of the
// role's last fight until the client asks for it (GetFightResult).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        /// <summary>All roles on a game server (opponents, rankings, the roles a request names); callers hold Lock.</summary>
        public List<Role> AllRoles(string _serverId)
        {
            List<Role> roles = new List<Role>();
            foreach (Account a in data.Accounts)
            {
                roles.AddRange(RolesOn(a, _serverId));
            }
            return roles;
        }

        public partial class Role
        {
            /// <summary>Duelist: the score, the best score reached, the duelist coins.</summary>
            public int DuelistScore;
            public int DuelistMaxScore;
            public uint DuelistCoin;
            /// <summary>World boss: the hurt done in all fights, the fights of the day (WorldBossDay, Unix days).</summary>
            public ulong WorldBossHurt;
            public int WorldBossFights;
            public long WorldBossDay;
            /// <summary>Free PvP: the score and the counts of plays, kills and deaths.</summary>
            public uint FreePvPScore;
            public uint FreePvPPlays;
            public uint FreePvPKills;
            public uint FreePvPKilled;
            /// <summary>The result of the role's last real-time fight, until GetFightResult hands it out; null when there is none.</summary>
            public FightRecord LastFight;
            /// <summary>Boss challenge: the boss and level (boss id * 100 + level, RefbossRaid's id) of the role's last fight.</summary>
            public int LastBoss;
        }

        /// <summary>How a real-time fight ended for one role.</summary>
        public class FightRecord
        {
            /// <summary>The mode (EDungeonType's number).</summary>
            public int Mode;
            public bool Win;
            public int AddScore;
            public int Score;
            /// <summary>Boss challenge: the boss and level fought (boss id * 100 + level).</summary>
            public int Boss;
            /// <summary>Each side of the fight: the player's name, role id and heroes (hero id, hurt).</summary>
            public List<FightSide> Sides = new List<FightSide>();
        }

        public class FightSide
        {
            public uint PlayerId;
            public string Name = string.Empty;
            /// <summary>The head icon (the role's own hero).</summary>
            public int Icon;
            public List<int> HeroIds = new List<int>();
        }
    }
}
