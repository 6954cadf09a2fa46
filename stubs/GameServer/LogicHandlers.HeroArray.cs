// Stand-in for the game's logic server: the hero array (HeroArrayModel's requests), from the role's
// arrays (PlayerStore.HeroArray.cs). A vice slot opens at the team level its level-1 RefHeroArray row
// asks (id = main slot * 1000 + vice slot * 100 + level, slots from 1) and is then level 1; a level
// is raised, up to RefGeneral ArrayLevelLimit, at the team level of the next level's row, for the
// stones of the current level's row (itemID x itemNum), diamonds (RefGeneral ArrayStonePrice a
// stone) making up for the stones the role lacks, as HeroArrayBiz counts them. A hero stands in one
// place of the arrays at most: set in another, it leaves the old one.
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        private static PlayerStore.HeroArraySet HeroArrayOf(PlayerStore.Role _role, int _slot)
        {
            while (_role.HeroArrays.Count < 3)
            {
                _role.HeroArrays.Add(new PlayerStore.HeroArraySet());
            }
            return _role.HeroArrays[_slot];
        }

        /// <summary>A vice slot's level (slots from 0): the level it was raised to, else 1 once the team level opens it.</summary>
        private static int HeroArrayLevel(PlayerStore.Role _role, int _main, int _vice)
        {
            int raised = HeroArrayOf(_role, _main).Levels[_vice];
            if (raised > 0)
            {
                return raised;
            }
            System.Collections.Generic.Dictionary<string, string> open = HeroConfig.Row("RefHeroArray", "id", (_main + 1) * 1000 + (_vice + 1) * 100 + 1);
            return open != null && _role.Level >= HeroConfig.Int(open, "playerLevel") ? 1 : 0;
        }

        /// <summary>Takes the hero out of whichever place of the arrays it stands in.</summary>
        private static void HeroArrayTakeOut(PlayerStore.Role _role, int _heroId)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerStore.HeroArraySet set = HeroArrayOf(_role, i);
                if (set.Main == _heroId)
                {
                    set.Main = 0;
                }
                for (int j = 0; j < 3; j++)
                {
                    if (set.Vices[j] == _heroId)
                    {
                        set.Vices[j] = 0;
                    }
                }
            }
        }

        /// <summary>The three arrays, each with its open vice slots (the client keeps no level-0 rows of RefHeroArray for the closed ones).</summary>
        [Serves(OutCodes.HeroMagicArrayQuery)]
        private void HeroMagicArrayQuery(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroMagicArrayQueryOk ok = new HeroMagicArrayQueryOk();
            for (int i = 0; i < 3; i++)
            {
                PlayerStore.HeroArraySet set = HeroArrayOf(_c.Role, i);
                HeroMagicArray array = new HeroMagicArray { _slot = (byte)i, _hero_id = (ushort)set.Main };
                for (int j = 0; j < 3; j++)
                {
                    if (HeroArrayLevel(_c.Role, i, j) > 0)
                    {
                        array._magic_arrays.Add(new MagicArray { _slot = (byte)j, _hero_id = (ushort)set.Vices[j], _level = (byte)HeroArrayLevel(_c.Role, i, j) });
                    }
                }
                ok._infos.Add(array);
            }
            _c.Reply(_p, InCodes.HeroMagicArrayQueryOk, ok);
        }

        /// <summary>Sets an array's main hero (0 takes it off).</summary>
        [Serves(OutCodes.HeroMagicArrayMainChange)]
        private void HeroMagicArrayMainChange(LogicConnection _c, Packet _p)
        {
            HeroMagicArrayMainChange body = LogicConnection.Unpack<HeroMagicArrayMainChange>(_p);
            if (_c.Role == null || body == null || body._slot >= 3 || (body._hero_id != 0 && HeroOf(_c, body._hero_id) == null))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.HeroArraySet set = HeroArrayOf(_c.Role, body._slot);
            if (body._hero_id != 0)
            {
                HeroArrayTakeOut(_c.Role, body._hero_id);
            }
            set.Main = body._hero_id;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Sets the hero of an open vice slot (0 takes it off, as a drag out of the slot does).</summary>
        [Serves(OutCodes.HeroMagicArrayChange)]
        private void HeroMagicArrayChange(LogicConnection _c, Packet _p)
        {
            HeroMagicArrayChange body = LogicConnection.Unpack<HeroMagicArrayChange>(_p);
            if (_c.Role == null || body == null || body._main_slot >= 3 || body._slot >= 3
                || (body._hero_id != 0 && (HeroOf(_c, body._hero_id) == null || HeroArrayLevel(_c.Role, body._main_slot, body._slot) < 1)))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (body._hero_id != 0)
            {
                HeroArrayTakeOut(_c.Role, body._hero_id);
            }
            HeroArrayOf(_c.Role, body._main_slot).Vices[body._slot] = body._hero_id;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Raises an open vice slot by a level.</summary>
        [Serves(OutCodes.HeroMagicArrayUpdate)]
        private void HeroMagicArrayUpdate(LogicConnection _c, Packet _p)
        {
            HeroMagicArrayUpdate body = LogicConnection.Unpack<HeroMagicArrayUpdate>(_p);
            int level = _c.Role == null || body == null || body._main_slot >= 3 || body._slot >= 3 ? 0 : HeroArrayLevel(_c.Role, body._main_slot, body._slot);
            int id = (body == null ? 0 : (body._main_slot + 1) * 1000 + (body._slot + 1) * 100) + level;
            System.Collections.Generic.Dictionary<string, string> now = HeroConfig.Row("RefHeroArray", "id", id);
            System.Collections.Generic.Dictionary<string, string> next = HeroConfig.Row("RefHeroArray", "id", id + 1);
            if (level < 1 || level >= HeroConfig.GeneralInt("ArrayLevelLimit") || next == null || _c.Role.Level < HeroConfig.Int(next, "playerLevel"))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int stone = HeroConfig.Int(now, "itemID");
            int stones = System.Math.Min(HeroConfig.Int(now, "itemNum"), (int)Held(_c.Role, stone));
            int diamonds = (HeroConfig.Int(now, "itemNum") - stones) * HeroConfig.GeneralInt("ArrayStonePrice");
            if (_c.Role.Diamond < diamonds)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroSpend(_c.Role, stone, stones);
            HeroSpend(_c.Role, DiamondItem, diamonds);
            HeroArrayOf(_c.Role, body._main_slot).Levels[body._slot] = level + 1;
            store.Save();
            HeroNotifyItems(_c, _c.Role, stone, 1);
            _c.Reply(_p, InCodes.HeroMagicArrayUpdateOk, new HeroMagicArrayUpdateOk { _level = (byte)(level + 1) });
        }
    }
}
