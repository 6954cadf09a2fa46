// Stand-in for the game's servers: the role's main-city buildings (level, running upgrade, station)
// and its UGC castle (level, step, cards, defence and attack forms), and the world map's islands,
// as the logic server keeps them for LogicHandlers.Ugc.cs.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        public class Building
        {
            /// <summary>The building's BuildingType number.</summary>
            public int Id;
            public int Level;
            /// <summary>When the running upgrade ends (Unix seconds); 0: none runs.</summary>
            public long UpgradeEnd;
            /// <summary>The station mode (StationType number), its interior point and level.</summary>
            public int StationType;
            public int Point;
            public int PointLevel = 1;
            /// <summary>The four station slots' hero ids (0: empty).</summary>
            public int[] Heroes = new int[4];
            /// <summary>When the heroes' station ends (Unix seconds); 0: no station runs.</summary>
            public long StationEnd;
        }

        public partial class Role
        {
            /// <summary>The main city's buildings; null until the role first enters the world (then the start buildings).</summary>
            public List<Building> Buildings;
        }
    }
}
