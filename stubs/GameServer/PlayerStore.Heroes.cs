// Stand-in for the game's servers: the heroes area's part of a role (beside its heroes in
// PlayerStore.cs): the items by id and count, the equipment (in the bag or worn by a hero), the star
// souls and the head icon, as the EnterWorld snapshot returns them; and what a new role is given.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        /// <summary>The items a new role starts with, by item id: exp books.</summary>
        public static readonly Dictionary<int, int> StartItems = new Dictionary<int, int> { { 101, 5 }, { 102, 2 } };

        public class Equip
        {
            public uint InstId;
            public int ItemId;
            /// <summary>The strengthening level.</summary>
            public int Level = 1;
            public int Star;
            public int StarPhase;
            /// <summary>The hero that wears it (0: in the bag) and in which slot.</summary>
            public int HeroId;
            public int Slot;
        }

        public class StarSoul
        {
            public uint InstId;
            public int ItemId;
            public int Level = 1;
            public uint Exp;
            /// <summary>The hero it is set on (0: in the bag).</summary>
            public int HeroId;
        }

        public partial class Role
        {
            /// <summary>Item id to count (items other than currencies, equipment and star souls).</summary>
            public Dictionary<int, int> Items = new Dictionary<int, int>();
            public List<Equip> Equips = new List<Equip>();
            public List<StarSoul> StarSouls = new List<StarSoul>();
            /// <summary>The head icon (a hero id); 0: the hero chosen at role creation.</summary>
            public int Icon;
        }
    }
}
