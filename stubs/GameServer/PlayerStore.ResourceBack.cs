// Stand-in for the game's servers: the resource recovery's part of a role (QuestWin's redemption):
// the day it was first seen on, what it used of the day before's allowance by kind (the game's
// RetrieveType), settled at that first sight, and the kinds recovered since; kept with the rest of
// players.json.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Role
        {
            /// <summary>The day (days since year 1, this machine's date, as ModesDay) the role was first seen on.</summary>
            public long ResBackDay;
            /// <summary>The day before's use by RetrieveType (a kind left out: not known, nothing to recover).</summary>
            public Dictionary<int, int> ResBackUsed = new Dictionary<int, int>();
            /// <summary>The daily quests completed ever (QuestServerCountType.MLDailyQuest) at the first sight of ResBackDay.</summary>
            public uint ResBackQuestBase;
            /// <summary>The kinds recovered on ResBackDay.</summary>
            public List<int> ResBackDone = new List<int>();
        }
    }
}
