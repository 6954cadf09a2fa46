// Stand-in for the game's servers: the heroes area's part of a role (beside its heroes in
// PlayerStore.cs): the items by id and count, the equipment (in the bag or worn by a hero), the star
// souls and the head icon, as the EnterWorld snapshot returns them; a hero's growth beyond its level
// and star (runes, skills, break, training, unique weapon); whether the role has renamed; and what a
// new role is given.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        /// <summary>
        /// The items a new role starts with, by item id: exp books (the 10000 one takes a hero to level
        /// 20, where it may break), the shards that summon hero 120 and star up hero 111, a gold pouch
        /// to use, a trinket to sell, refining stones (five more than a refine takes, to melt) and
        /// training stones, the runes of the first rank's slots (two Ember Runes to compose the third),
        /// and the equipment's growth: star-up stones (16), glyph roll stones (43), a hallow's exp
        /// stones (36) and break stones (40).
        /// </summary>
        public static readonly Dictionary<int, int> StartItems = new Dictionary<int, int> { { 101, 5 }, { 102, 2 }, { 1911, 40 }, { 1920, 30 }, { 150, 3 }, { 151, 5 }, { 160, 10 }, { 33, 5 }, { 104, 1 }, { 7001, 1 }, { 7002, 1 }, { 7004, 2 }, { 16, 4 }, { 43, 5 }, { 36, 5 }, { 40, 2 } };

        /// <summary>
        /// The equipment a new role starts with in its bag, by item id: a weapon for each hero class, a
        /// helmet, an armour and a necklace (with the sword a full set for the master window), five
        /// old daggers for the smithy to combine, and a gold (quality 4) necklace and hallow, whose
        /// glyphs and break that quality opens.
        /// </summary>
        public static readonly int[] StartEquips = { 6101, 6102, 6103, 6104, 6105, 6106, 6106, 6106, 6106, 6106, 6201, 6301 };

        /// <summary>The star souls a new role starts with in its bag, by item id: one for the first slot and two to feed it.</summary>
        public static readonly int[] StartStarSouls = { 8001, 8002, 8002 };

        public class Equip
        {
            public uint InstId;
            public int ItemId;
            /// <summary>The strengthening level.</summary>
            public int Level = 1;
            public int Star;
            public int StarPhase;
            public int RefineLv;
            public int RefineExp;
            /// <summary>A hallow's (slots 4, 5) exp toward its next level (Level) and its break level.</summary>
            public uint Exp;
            public int BreakLv;
            /// <summary>Its glyphs: slots 1-8, the kept-aside places 100-102 and the roll (200).</summary>
            public List<Glyph> Glyphs = new List<Glyph>();
            /// <summary>The hero that wears it (0: in the bag) and in which slot.</summary>
            public int HeroId;
            public int Slot;
        }

        public class Glyph
        {
            public int Slot;
            public bool Unlock;
            /// <summary>The RefGlyphs id (0: none).</summary>
            public int Id;
            public int Level;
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

        public partial class Hero
        {
            /// <summary>The rune ids in the rank's six slots, comma-separated (0: empty).</summary>
            public string Runes = "0,0,0,0,0,0";
            /// <summary>The six skill levels, comma-separated (moba 1-2, rage 1-3, special).</summary>
            public string Skills = "1,1,1,1,1,1";
            public int Breach;
            /// <summary>The saved training gains and the last unsaved roll (MaxHp, PhysAtk, MagicAtk, PhysDef, MagicDef).</summary>
            public string TrainSave = "0,0,0,0,0";
            public string TrainTemp = string.Empty;
            public int WeaponLevel;
        }

        public partial class Role
        {
            /// <summary>Whether the role has renamed once (the first rename is free).</summary>
            public bool Renamed;
            /// <summary>The instance id the next equipment gets.</summary>
            public uint NextEquipId = 1;
            /// <summary>Item id to count (items other than currencies, equipment and star souls).</summary>
            public Dictionary<int, int> Items = new Dictionary<int, int>();
            public List<Equip> Equips = new List<Equip>();
            public List<StarSoul> StarSouls = new List<StarSoul>();
            /// <summary>The head icon (a hero id); 0: the hero chosen at role creation.</summary>
            public int Icon;
            /// <summary>The glyph rolls paid with diamonds (their order picks the RefGlyphsDia row).</summary>
            public int GlyphDiaRolls;
            /// <summary>The free glyph rolls left (the client starts a role at 10 and shows them out of 10).</summary>
            public int GlyphFreeRolls = 10;
        }
    }
}
