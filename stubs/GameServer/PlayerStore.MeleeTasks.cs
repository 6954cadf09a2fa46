// Stand-in for the game's servers: a role's melee daily tasks (RefFreePvPTask): the melee fights
// of the day, which are every task's progress, and the tasks whose reward the role took that day.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public partial class Role
        {
            /// <summary>The day's counts (ModesDay is their day).</summary>
            public int MeleeFightsToday;
            public List<int> MeleeTasksGot = new List<int>();
        }
    }
}
