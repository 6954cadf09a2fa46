// Stand-in for the game's servers: the PvE campaign's part of a role (the stages' stars and daily
// runs, the star rewards claimed, the dungeon teams), as the logic server keeps it between logins.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Role
        {
            /// <summary>The star bits won on each stage (challenge id -> bits, one a star condition).</summary>
            public Dictionary<int, int> StageStars = new Dictionary<int, int>();
            /// <summary>Today's runs (fights won and sweeps) of each stage; StageDay is the day they count for.</summary>
            public Dictionary<int, int> StageTimes = new Dictionary<int, int>();
            /// <summary>Today's bought run resets of each stage.</summary>
            public Dictionary<int, int> StageBuyTimes = new Dictionary<int, int>();
            public string StageDay = string.Empty;
            /// <summary>The stage of the fight begun last (CustomPassResult4 names none).</summary>
            public int FightStage;
            /// <summary>Whether that fight's bonus drop (a breakable box's) was given.</summary>
            public bool FightExtraDropped;
            /// <summary>Whether team exp raised the level since the client was last told of a level-up.</summary>
            public bool LevelRisen;
            /// <summary>The dungeon teams: team id -> hero ids, in slot order.</summary>
            public Dictionary<int, List<int>> DungeonTeams = new Dictionary<int, List<int>>();
            /// <summary>The star total of the last star reward claimed (0: none yet).</summary>
            public uint StarReward;
            /// <summary>The chapter star rewards claimed: chapter id -> bits (1 normal, 2 elite).</summary>
            public Dictionary<int, int> ChapterRewards = new Dictionary<int, int>();

            /// <summary>Starts a new day's counts when the day has changed.</summary>
            public void StageDayCheck()
            {
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                if (StageDay != today)
                {
                    StageDay = today;
                    StageTimes.Clear();
                    StageBuyTimes.Clear();
                }
            }
        }
    }
}
