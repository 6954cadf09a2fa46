// Stand-in for the game's servers: the hero array's part of a role (HeroArrayWin): its three arrays,
// each a main hero, three vice heroes and the vice slots' levels, as HeroMagicArrayQuery returns them.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public class HeroArraySet
        {
            /// <summary>The main hero (0: none).</summary>
            public int Main;
            /// <summary>The heroes in the three vice slots (0: none).</summary>
            public int[] Vices = new int[3];
            /// <summary>The levels the vice slots were raised to (0: not raised; an open slot is level 1).</summary>
            public int[] Levels = new int[3];
        }

        public partial class Role
        {
            /// <summary>The hero arrays by slot (0-2).</summary>
            public List<HeroArraySet> HeroArrays = new List<HeroArraySet>();
        }
    }
}
