// Stand-in for the game's servers: the role's main-city buildings (level, running upgrade, station)
// and its UGC castle (level, step, cards, defence and attack forms, its produce collected, its UGC score), and the
// world map's islands (the castles' slots, the resource islands taken), as the logic server keeps
// them for LogicHandlers.Ugc.cs.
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

        /// <summary>Every role of every account (the castles other players see on their world map).</summary>
        public List<Role> UgcAllRoles()
        {
            List<Role> roles = new List<Role>();
            foreach (Account a in data.Accounts)
            {
                roles.AddRange(a.Roles);
            }
            return roles;
        }

        /// <summary>A resource island the role has taken: its produce, its exploitation's end and the hero stationed on it.</summary>
        public class ResIsland
        {
            /// <summary>Its base island slot (RefUGCBaseIds id) and its RefUGCResIslands row.</summary>
            public int BaseId;
            public int RefId;
            /// <summary>When it was taken and when its exploitation ends (Unix seconds).</summary>
            public long TakenAt;
            public long ExploitEnd;
            /// <summary>The produce collected so far.</summary>
            public int Collected;
            /// <summary>The hero stationed on it (0: none) and its place (x, z of the 11x11 grid).</summary>
            public int HeroId;
            public int HeroX;
            public int HeroZ;
        }

        /// <summary>A fight record of a raid on the role's castle, or the end of a resource island's exploitation, kept for its record list.</summary>
        public class UgcRecord
        {
            public uint Sn;
            /// <summary>Unix seconds.</summary>
            public long Time;
            /// <summary>Whether the attacker won (a lost castle) or lost (a defence won).</summary>
            public bool AttackerWon;
            public string AttackerServer = string.Empty;
            public string AttackerName = string.Empty;
            public int AttackerLevel;
            public bool Read;
            /// <summary>A resource island's exploitation ended (not a raid): its type, level, the produce left in it and whether that was taken.</summary>
            public bool ResIslandExpired;
            public int ResType;
            public int ResLevel;
            public int ResValue;
            public bool Got;
        }

        public partial class Role
        {
            /// <summary>The main city's buildings; null until the role first enters the world (then the start buildings).</summary>
            public List<Building> Buildings;

            /// <summary>The UGC castle: level, experience, and the prefab steps of the base and resource islands.</summary>
            public int CastleLevel = 1;
            public uint CastleExp;
            public int BaseIslandStep;
            public int ResIslandStep;
            /// <summary>The UGC cards (card id to level); null until the role first enters the world (then the start cards).</summary>
            public Dictionary<int, int> UgcCards;
            /// <summary>The defence and attack forms as the client last set them (the game's UgcDefendForm / UgcAttackForm, packed, Base64).</summary>
            public string UgcDefendForm = string.Empty;
            public string UgcAttackForm = string.Empty;
            /// <summary>The other players' castles on this role's world map: the player id in each base island slot (slot = index + 1; 0: free).</summary>
            public List<uint> UgcIslands = new List<uint>();
            public List<UgcRecord> UgcRecords = new List<UgcRecord>();
            public uint NextUgcRecordSn = 1;
            /// <summary>The resource islands the role holds.</summary>
            public List<ResIsland> ResIslands = new List<ResIsland>();
            /// <summary>Since when the castle produces (Unix seconds; 0: not yet counted) and how much of it was collected.</summary>
            public long CastleProduceFrom;
            public int CastleCollected;
            /// <summary>The UGC score (cups) the castle raids won have brought, which the UGC rank board ranks by.</summary>
            public int UgcScore;
        }
    }
}
