// Stand-in for the game's logic server: the heroes area. Its part of the EnterWorld snapshot (the
// heroes themselves are put in by LogicHandlers.MyPlayerInfo2): the role's items, its equipment (in
// the bag, or in its hero's slots), its star souls (in the bag, or on their hero), each hero's growth
// beyond level and star, and the head icon, from the role's data (PlayerStore.Heroes.cs). The
// requests of the hero, equipment, backpack and character windows, served plainly from that data:
// each stores what is asked and answers as the client's handler reads it; what a step costs or gives
// is read from the game's own config data (002_NetClient/data: the exp a book gives, the exp a level
// needs, the shards a summon or star takes, an item's price and what using it gives, the gold a
// strengthening level takes, the diamonds a rename takes, a skill level's cost and the hero level it
// needs, a star-up's success, a glyph's and a hallow's costs and levels). Each spend or gain sends
// the item counts as UpdateOtherItemNotify and the currencies as their notifies ahead of the reply,
// since the client's reply handlers read the new counts (ItemUseBiz, ExpBookLongPress). The client
// computes the rest (properties, power, the next star and phase, rune slots). The snapshot's
// GlobalCount type 3 carries the role's free glyph rolls left.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The item ids of the currencies (diamond, gold, energy, crystal, vigour: RefUniformItem rows whose type is the currency).</summary>
        private static readonly HashSet<int> HeroCurrencies = new HashSet<int> { 1, 2, 3, 19, 20 };

        [FillsSnapshot]
        private void HeroesSnapshot(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            foreach (KeyValuePair<int, int> item in _role.Items)
            {
                _info._other_item_set.Add(new OtherItem { _item_id = (ushort)item.Key, _quantity = (ushort)item.Value });
            }
            foreach (PlayerStore.Equip equip in _role.Equips)
            {
                EquipInfo e = new EquipInfo();
                e._inst_id = equip.InstId;
                e._item_id = (ushort)equip.ItemId;
                e._level = (byte)equip.Level;
                e._star = (byte)equip.Star;
                e._star_phase = (byte)equip.StarPhase;
                e._refine_lv = (byte)equip.RefineLv;
                e._refine_exp = (ushort)equip.RefineExp;
                e._exp = equip.Exp;
                e._break_lv = (byte)equip.BreakLv;
                e._glyphs_info.AddRange(equip.Glyphs.Select(g => new GlyphsInfo { _slot = (byte)g.Slot, _unlock = g.Unlock, _glyphs_id = (ushort)g.Id, _glyphs_level = (byte)g.Level }));
                HeroInfo4 hero = _info._hero_set.Find(h => h._hero_id == equip.HeroId);
                if (hero == null)
                {
                    _info._equip_set.Add(e);
                }
                else
                {
                    hero._equips.Add(new EquipSlotInfo { _slot_idx = (byte)equip.Slot, _equip = e });
                }
            }
            foreach (PlayerStore.StarSoul soul in _role.StarSouls)
            {
                StarSoul2 s = HeroSoulInfo(soul);
                HeroInfo4 hero = _info._hero_set.Find(h => h._hero_id == soul.HeroId);
                (hero == null ? _info._star_souls : hero._star_soul_set).Add(s);
            }
            foreach (HeroInfo4 h in _info._hero_set)
            {
                PlayerStore.Hero hero = _role.Heroes.Find(x => x.Id == h._hero_id);
                h._runes = hero.Runes;
                h._skills_level = hero.Skills;
                h._breach_lv = (byte)hero.Breach;
                h._train_save_attr = hero.TrainSave;
                h._train_temp_attr = hero.TrainTemp;
                h._weapon_level = (ushort)hero.WeaponLevel;
            }
            _info._icon = (byte)ModesIcon(_role);
            _info._global_count_set.Add(new GlobalCount { _type = GlyphFreeCount, _count = (uint)_role.GlyphFreeRolls });
        }

        // ---- The hero window (HeroModule's requests) ----

        /// <summary>Summons the hero whose shard item this is, when the role holds the shards RefHeroStar asks.</summary>
        [Serves(OutCodes.HeroCompose)]
        private void HeroCompose(LogicConnection _c, Packet _p)
        {
            HeroCompose body = LogicConnection.Unpack<HeroCompose>(_p);
            Dictionary<string, string> shard = body == null ? null : HeroConfig.Row("RefCardShard", "ItemID", body._item_id);
            int heroId = shard == null ? 0 : HeroConfig.Int(shard, "ActorID");
            Dictionary<string, string> star = HeroConfig.Row("RefHeroStar", "actorID", heroId);
            PlayerStore.Role role = _c.Role;
            if (role == null || star == null || role.Heroes.Exists(h => h.Id == heroId) || !HeroSpend(role, body._item_id, HeroConfig.Int(star, "needShard")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Hero hero = new PlayerStore.Hero { Id = heroId, Star = HeroConfig.Int(star, "starLv") };
            role.Heroes.Add(hero);
            store.Save();
            GainItemBatch gain = new GainItemBatch();
            gain._hero_set.Add(new HeroInfo1 { _hero_id = (ushort)hero.Id, _level = (byte)hero.Level, _exp = hero.Exp, _star = (byte)hero.Star });
            HeroNotifyItems(_c, role, body._item_id);
            _c.Reply(_p, InCodes.GainItemBatch, gain);
        }

        /// <summary>Feeds exp books to a hero: the books' exp (RefExpBook) raises its level (RefExp) up to the team level's cap (RefPlayerExp heroLv).</summary>
        [Serves(OutCodes.HeroUpgrade)]
        private void HeroUpgrade(LogicConnection _c, Packet _p)
        {
            HeroUpgrade body = LogicConnection.Unpack<HeroUpgrade>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            Dictionary<string, string> book = body == null ? null : HeroConfig.Row("RefExpBook", "ItemID", body._item_id);
            if (hero == null || book == null || body._quantity == 0 || !HeroSpend(_c.Role, body._item_id, body._quantity))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int cap = HeroConfig.Int(HeroConfig.Row("RefPlayerExp", "Level", _c.Role.Level), "heroLv");
            long exp = hero.Exp + (long)HeroConfig.Int(book, "Exp") * body._quantity;
            while (hero.Level < cap)
            {
                int need = HeroConfig.Int(HeroConfig.Row("RefExp", "Level", hero.Level), "ActorExp");
                if (need <= 0 || exp < need)
                {
                    break;
                }
                exp -= need;
                hero.Level++;
            }
            hero.Exp = (uint)exp;
            store.Save();
            HeroNotifyItems(_c, _c.Role, body._item_id);
            _c.Reply(_p, InCodes.HeroUpgradeOk, new HeroUpgradeOk { _level = (byte)hero.Level, _exp = hero.Exp, _cost_quantity = body._quantity });
        }

        /// <summary>
        /// The next phase of the hero's star, or phase 0 of the next star after the star's last phase (the
        /// game's own rule, RefStarLevel.GetHeroMaxPhaseLevel: star n has phases to n + 1, star 6 none),
        /// for the shards RefStarLevel gives that step: the hero's own first, then the soul box's shards of
        /// its quality (items 121-124).
        /// </summary>
        [Serves(OutCodes.HeroAddStar)]
        private void HeroAddStar(LogicConnection _c, Packet _p)
        {
            HeroAddStar body = LogicConnection.Unpack<HeroAddStar>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            int maxStar = HeroConfig.GeneralInt("MaxHeroStarLevel");
            if (hero == null || hero.Star / 10 >= maxStar)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int star = hero.Star / 10;
            int phase = hero.Star % 10;
            int maxPhase = star >= 6 ? 0 : star + 1;
            int next = phase + 1 <= maxPhase ? star * 10 + phase + 1 : (star + 1) * 10;
            Dictionary<string, string> step = HeroConfig.Row("RefStarLevel", "id", hero.Id * 100 + next);
            Dictionary<string, string> heroStar = HeroConfig.Row("RefHeroStar", "actorID", hero.Id);
            int cost = step == null ? -1 : HeroConfig.Int(step, "CostShard");
            int ownShard = HeroConfig.Int(HeroConfig.Rows("RefCardShard").Find(r => HeroConfig.Int(r, "ActorID") == hero.Id), "ItemID");
            int boxShard = 120 + (heroStar == null ? 0 : HeroConfig.Int(heroStar, "quality"));
            int own = Math.Min(cost, (int)Held(_c.Role, ownShard));
            if (cost < 0 || own + (int)Held(_c.Role, boxShard) < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroSpend(_c.Role, ownShard, own);
            HeroSpend(_c.Role, boxShard, cost - own);
            hero.Star = next;
            store.Save();
            HeroNotifyItems(_c, _c.Role, ownShard, boxShard);
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// The next rank (a RefRankInfo row of it, id hero * 100 + rank), once the rune slots the
        /// rank's row asks for (RuneID) are filled; the slots start empty again.
        /// </summary>
        [Serves(OutCodes.HeroAddRank)]
        private void HeroAddRank(LogicConnection _c, Packet _p)
        {
            HeroAddRank body = LogicConnection.Unpack<HeroAddRank>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            Dictionary<string, string> rank = hero == null ? null : HeroConfig.Row("RefRankInfo", "Id", hero.Id * 100 + hero.Rank);
            int asked = HeroConfig.IntList(rank, "RuneID").Count;
            if (rank == null || HeroConfig.Row("RefRankInfo", "Id", hero.Id * 100 + hero.Rank + 1) == null || hero.Rank >= HeroConfig.GeneralInt("MaxHeroRankLevel")
                || hero.Runes.Split(',').Take(asked).Any(r => r == "0" || r == string.Empty))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            hero.Rank++;
            hero.Runes = "0,0,0,0,0,0";
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Sets a rune the role holds into a slot of the hero's rank.</summary>
        [Serves(OutCodes.HeroAddRune)]
        private void HeroAddRune(LogicConnection _c, Packet _p)
        {
            HeroAddRune body = LogicConnection.Unpack<HeroAddRune>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            string[] runes = hero == null ? null : hero.Runes.Split(',');
            if (runes == null || body._slot >= runes.Length || runes[body._slot] != "0" || !HeroSpend(_c.Role, body._item_id, 1))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            runes[body._slot] = body._item_id.ToString();
            hero.Runes = string.Join(",", runes);
            store.Save();
            HeroNotifyItems(_c, _c.Role, body._item_id);
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Fills each empty slot of the hero's rank with the rune RefRankInfo asks there, when the role holds it.</summary>
        [Serves(OutCodes.HeroAddRuneOnekey)]
        private void HeroAddRuneOnekey(LogicConnection _c, Packet _p)
        {
            HeroAddRuneOnekey body = LogicConnection.Unpack<HeroAddRuneOnekey>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            Dictionary<string, string> rank = hero == null ? null : HeroConfig.Row("RefRankInfo", "Id", hero.Id * 100 + hero.Rank);
            if (rank == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            string[] asked = HeroConfig.Text(rank, "RuneID").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] runes = hero.Runes.Split(',');
            List<int> spent = new List<int>();
            for (int i = 0; i < runes.Length && i < asked.Length; i++)
            {
                int rune;
                if (runes[i] == "0" && int.TryParse(asked[i], out rune) && HeroSpend(_c.Role, rune, 1))
                {
                    runes[i] = asked[i];
                    spent.Add(rune);
                }
            }
            hero.Runes = string.Join(",", runes);
            store.Save();
            HeroNotifyItems(_c, _c.Role, spent.ToArray());
            _c.Reply(_p, InCodes.HeroAddRuneOnekeyOk, new HeroAddRuneOnekeyOk { _rank = (ushort)hero.Rank, _runes = hero.Runes });
        }

        /// <summary>Composes one rune from the gold and materials its RefRune row asks (CostGold, CostMaterialList, CostCountList).</summary>
        [Serves(OutCodes.HeroRuneCompose)]
        private void HeroRuneCompose(LogicConnection _c, Packet _p)
        {
            HeroRuneCompose body = LogicConnection.Unpack<HeroRuneCompose>(_p);
            Dictionary<string, string> rune = body == null ? null : HeroConfig.Row("RefRune", "ItemID", body._item_id);
            List<int> items = HeroConfig.IntList(rune, "CostMaterialList");
            List<int> counts = HeroConfig.IntList(rune, "CostCountList");
            items.Add(2);
            counts.Add(HeroConfig.Int(rune, "CostGold"));
            if (_c.Role == null || rune == null || items.Count == 1 || !HeroSpendAll(_c.Role, items, counts))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Change(_c.Role, body._item_id, 1, new List<int>());
            store.Save();
            items.Add(body._item_id);
            HeroNotifyItems(_c, _c.Role, items.ToArray());
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Raises one of the hero's skills by a level (the skill's SkillCategory, 1-6; the three rage skills share one level).</summary>
        [Serves(OutCodes.HeroSkillLevelUp)]
        private void HeroSkillLevelUp(LogicConnection _c, Packet _p)
        {
            HeroSkillLevelUp body = LogicConnection.Unpack<HeroSkillLevelUp>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            int level = hero == null || body.skill_idx < 1 || body.skill_idx > 6 ? 0 : int.Parse(hero.Skills.Split(',')[body.skill_idx - 1]);
            if (level == 0 || !HeroRaiseSkill(_c, hero, body.skill_idx, level + 1))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.HeroSkillLevelUpOk, new HeroSkillLevelUpOk { _skills_level = hero.Skills });
        }

        /// <summary>Raises one of the hero's skills to the level the skill window asks.</summary>
        [Serves(OutCodes.HeroSkillLevelUpOnekey)]
        private void HeroSkillLevelUpOnekey(LogicConnection _c, Packet _p)
        {
            HeroSkillLevelUpOnekey body = LogicConnection.Unpack<HeroSkillLevelUpOnekey>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            if (hero == null || body._skill_idx < 1 || body._skill_idx > 6 || !HeroRaiseSkill(_c, hero, body._skill_idx, body._expect_level))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.HeroSkillLevelUpOnekeyOk, new HeroSkillLevelUpOnekeyOk { _skills_level = hero.Skills });
        }

        /// <summary>
        /// Sets a skill (SkillCategory 1-6: moba 1-2, rage 1-3, special; the rage skills together) to
        /// _level, when that is above its level and within the top level (RefGeneral MobaSkillLvMax,
        /// RageSkillLvMax, SpecialSkillLvMax), the hero has the level each step needs (RefSkillUnlock)
        /// and the role the items each step of each skill costs (RefSkillLvUpCost, by the skill id
        /// in RefActor % 100 and the level reached), which it takes and notifies.
        /// </summary>
        private bool HeroRaiseSkill(LogicConnection _c, PlayerStore.Hero _hero, int _category, int _level)
        {
            int[] levels = _hero.Skills.Split(',').Select(int.Parse).ToArray();
            bool rage = _category >= 3 && _category <= 5;
            string max = rage ? "RageSkillLvMax" : _category == 6 ? "SpecialSkillLvMax" : "MobaSkillLvMax";
            if (_level <= levels[_category - 1] || _level > HeroConfig.GeneralInt(max))
            {
                return false;
            }
            string[] needColumns = { "MobaNeed1", "MobaNeed2", "RageNeed1", "RageNeed2", "RageNeed3", "SpecialSkillNeed" };
            Dictionary<string, string> actor = HeroConfig.Row("RefActor", "Id", _hero.Id);
            List<int> moba = HeroConfig.IntList(actor, "mobaSkillIds");
            List<int> rages = HeroConfig.IntList(actor, "RageSkill_1_Ids");
            int[] skillIds = { moba.Count > 0 ? moba[0] : 0, moba.Count > 1 ? moba[1] : 0, rages.Count > 0 ? rages[0] : 0, rages.Count > 1 ? rages[1] : 0, rages.Count > 2 ? rages[2] : 0, HeroConfig.Int(actor, "OffsettingSkillId") };
            Dictionary<int, int> costs = new Dictionary<int, int>();
            for (int i = 0; i < levels.Length; i++)
            {
                if (i != _category - 1 && !(rage && i >= 2 && i <= 4))
                {
                    continue;
                }
                for (int level = levels[i] + 1; level <= _level; level++)
                {
                    Dictionary<string, string> unlock = HeroConfig.Row("RefSkillUnlock", "Level", level);
                    if (unlock == null || _hero.Level < HeroConfig.Int(unlock, needColumns[i]))
                    {
                        return false;
                    }
                    Dictionary<string, string> cost = HeroConfig.Row("RefSkillLvUpCost", "uid", skillIds[i] % 100 * 1000 + level);
                    List<int> ids = HeroConfig.IntList(cost, "costId");
                    List<int> nums = HeroConfig.IntList(cost, "costNum");
                    for (int k = 0; k < ids.Count; k++)
                    {
                        int had;
                        costs.TryGetValue(ids[k], out had);
                        costs[ids[k]] = had + (k < nums.Count ? nums[k] : 0);
                    }
                }
                levels[i] = _level;
            }
            List<int> items = costs.Keys.ToList();
            if (!HeroSpendAll(_c.Role, items, items.Select(id => costs[id]).ToList()))
            {
                return false;
            }
            _hero.Skills = string.Join(",", levels);
            store.Save();
            HeroNotifyItems(_c, _c.Role, items.ToArray());
            return true;
        }

        /// <summary>
        /// A training roll for the hero: the mode's training items (RefHeroTrain Normal/Senior/Prime
        /// RageId and RageCost, times the asked times) buy a gain or loss of each stat (MaxHp, PhysAtk,
        /// MagicAtk, PhysDef, MagicDef), kept within 0 and the row's limit once added to what is saved.
        /// The roll is kept until HeroTrainSave adds it.
        /// </summary>
        [Serves(OutCodes.HeroTrainRefresh)]
        private void HeroTrainRefresh(LogicConnection _c, Packet _p)
        {
            HeroTrainRefresh body = LogicConnection.Unpack<HeroTrainRefresh>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            Dictionary<string, string> row = hero == null ? null : HeroConfig.Rows("RefHeroTrain").FindLast(r => HeroConfig.Int(r, "GradeNeed") <= hero.Level);
            string[] prefix = { "Normal", "Senior", "Prime" };
            if (row == null || body._mode > 2 || body._times == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<int> items = HeroConfig.IntList(row, prefix[body._mode] + (body._mode == 2 ? "Rageid" : "RageId"));
            List<int> counts = HeroConfig.IntList(row, prefix[body._mode] + "RageCost").Select(n => n * body._times).ToList();
            if (items.Count == 0 || !HeroSpendAll(_c.Role, items, counts))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int[] saved = hero.TrainSave.Split(',').Select(int.Parse).ToArray();
            string[] limits = { "HpLimit", "PhyAtLimit", "MagAtLimit", "PhyDfLimit", "MagDfLimit" };
            int[] roll = new int[5];
            for (int i = 0; i < 5; i++)
            {
                int limit = HeroConfig.Int(row, limits[i]);
                int step = Math.Max(1, limit / 20) * body._times;
                roll[i] = Math.Max(-saved[i], Math.Min(limit - saved[i], System.Security.Cryptography.RandomNumberGenerator.GetInt32(-step / 2, step + 1)));
            }
            hero.TrainTemp = string.Join(",", roll);
            store.Save();
            HeroNotifyItems(_c, _c.Role, items.ToArray());
            _c.Reply(_p, InCodes.HeroTrainRefreshOk, new HeroTrainRefreshOk { _temp_attr = hero.TrainTemp });
        }

        /// <summary>Adds the hero's last training roll to its saved training.</summary>
        [Serves(OutCodes.HeroTrainSave)]
        private void HeroTrainSave(LogicConnection _c, Packet _p)
        {
            HeroTrainSave body = LogicConnection.Unpack<HeroTrainSave>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            if (hero == null || string.IsNullOrEmpty(hero.TrainTemp))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int[] roll = hero.TrainTemp.Split(',').Select(int.Parse).ToArray();
            hero.TrainSave = string.Join(",", hero.TrainSave.Split(',').Select(int.Parse).Select((v, i) => v + roll[i]));
            hero.TrainTemp = string.Empty;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The next break level, for the items RefHeroBreachSet asks for it.</summary>
        [Serves(OutCodes.HeroBreach)]
        private void HeroBreach(LogicConnection _c, Packet _p)
        {
            HeroBreach body = LogicConnection.Unpack<HeroBreach>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            Dictionary<string, string> step = hero == null ? null : HeroConfig.Rows("RefHeroBreachSet").Find(r => HeroConfig.Int(r, "heroId") == hero.Id && HeroConfig.Int(r, "level") == hero.Breach + 1);
            if (step == null || hero.Level < HeroConfig.Int(step, "needLv") || !HeroSpendAll(_c.Role, HeroConfig.IntList(step, "itemId"), HeroConfig.IntList(step, "itemNum")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            hero.Breach++;
            store.Save();
            HeroNotifyItems(_c, _c.Role, HeroConfig.IntList(step, "itemId").ToArray());
            _c.Reply(_p, InCodes.HeroBreachOk, new HeroBreachOk { _breach_level = (byte)hero.Breach });
        }

        /// <summary>
        /// Raises the hero's unique weapon from the level the client holds to the next (a row of it in
        /// RefUniqueWeaponConf, id hero * 100 + level), for the gold and items the current level's row
        /// asks (UniqueEquipTrainWin checks that row's levelReq and costGold).
        /// </summary>
        [Serves(OutCodes.HeroWeaponUp)]
        private void HeroWeaponUp(LogicConnection _c, Packet _p)
        {
            HeroWeaponUp body = LogicConnection.Unpack<HeroWeaponUp>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            Dictionary<string, string> next = hero == null ? null : HeroConfig.Row("RefUniqueWeaponConf", "id", hero.Id * 100 + hero.WeaponLevel);
            if (next == null || HeroConfig.Row("RefUniqueWeaponConf", "id", hero.Id * 100 + hero.WeaponLevel + 1) == null || body._level != hero.WeaponLevel || hero.Level < HeroConfig.Int(next, "levelReq"))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<int> items = HeroConfig.IntList(next, "costItemList");
            List<int> counts = HeroConfig.IntList(next, "costItemNum");
            items.Add(2);
            counts.Add(HeroConfig.Int(next, "costGold"));
            if (!HeroSpendAll(_c.Role, items, counts))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            hero.WeaponLevel++;
            store.Save();
            HeroWeaponUpOk ok = new HeroWeaponUpOk { _new_level = (ushort)hero.WeaponLevel, _update_items = new List<OtherItem2>() };
            foreach (int id in items.Where(i => !HeroCurrencies.Contains(i)))
            {
                ok._update_items.Add(new OtherItem2 { _item_id = (ushort)id, _quantity = Held(_c.Role, id) });
            }
            HeroNotifyItems(_c, _c.Role, items.ToArray());
            _c.Reply(_p, InCodes.HeroWeaponUpOk, ok);
        }

        // ---- Equipment (ItemManager's requests) ----

        /// <summary>Puts a bag equipment on a hero, in its RefEquip slot; what the hero wore there goes to the bag.</summary>
        [Serves(OutCodes.EquipWearFree)]
        private void EquipWearFree(LogicConnection _c, Packet _p)
        {
            EquipWearFree body = LogicConnection.Unpack<EquipWearFree>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id && e.HeroId == 0);
            Dictionary<string, string> row = equip == null ? null : HeroConfig.Row("RefEquip", "ItemID", equip.ItemId);
            if (row == null || HeroOf(_c, body._hero_id) == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int slot = HeroConfig.Int(row, "Slot");
            PlayerStore.Equip worn = _c.Role.Equips.Find(e => e.HeroId == body._hero_id && e.Slot == slot);
            if (worn != null)
            {
                worn.HeroId = 0;
            }
            equip.HeroId = body._hero_id;
            equip.Slot = slot;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Moves what another hero wears in a slot to this hero.</summary>
        [Serves(OutCodes.EquipWearOccupied)]
        private void EquipWearOccupied(LogicConnection _c, Packet _p)
        {
            EquipWearOccupied body = LogicConnection.Unpack<EquipWearOccupied>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.HeroId == body._old_hero_id && e.Slot == body._slot);
            if (equip == null || HeroOf(_c, body._new_hero_id) == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Equip worn = _c.Role.Equips.Find(e => e.HeroId == body._new_hero_id && e.Slot == body._slot);
            if (worn != null)
            {
                worn.HeroId = 0;
            }
            equip.HeroId = body._new_hero_id;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Takes off what the hero wears in a slot, into the bag.</summary>
        [Serves(OutCodes.EquipUnfix)]
        private void EquipUnfix(LogicConnection _c, Packet _p)
        {
            EquipUnfix body = LogicConnection.Unpack<EquipUnfix>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.HeroId == body._hero_id && e.Slot == body._slot);
            if (equip == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            equip.HeroId = 0;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Strengthens an equipment by the asked levels (up to the team level), each for the gold RefEquUp asks for its quality and the level reached.</summary>
        [Serves(OutCodes.EquipUpgrade)]
        private void EquipUpgrade(LogicConnection _c, Packet _p)
        {
            EquipUpgrade body = LogicConnection.Unpack<EquipUpgrade>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            Dictionary<string, string> item = equip == null ? null : HeroConfig.Row("RefUniformItem", "ItemID", equip.ItemId);
            if (item == null || body._times == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int quality = HeroConfig.Int(item, "Quality");
            uint cost = 0;
            int level = equip.Level;
            for (int i = 0; i < body._times && level < _c.Role.Level; i++)
            {
                // The level's row names what reaching it costs (HeroEquip.GetUpgradeNextLevelCost).
                Dictionary<string, string> step = HeroConfig.Rows("RefEquUp").Find(r => HeroConfig.Int(r, "Quality") == quality && HeroConfig.Int(r, "UpgradeLevel") == level + 1);
                if (step == null || cost + (uint)HeroConfig.Int(step, "UpgradeCostGold") > _c.Role.Gold)
                {
                    break;
                }
                cost += (uint)HeroConfig.Int(step, "UpgradeCostGold");
                level++;
            }
            if (level == equip.Level)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            equip.Level = level;
            _c.Role.Gold -= cost;
            store.Save();
            NotifyCurrencies(_c, _c.Role);
            _c.Reply(_p, InCodes.EquipUpgradeOk, new EquipUpgradeOk { _new_level = (byte)equip.Level, _cost_item = new OtherItem2 { _item_id = GoldItem, _quantity = cost } });
        }

        /// <summary>
        /// Refines an equipment: the stones its RefEqurefine row (quality, slot, refine level) asks give
        /// that row's refine exp; the row's refineExp reached, the refine level rises.
        /// </summary>
        [Serves(OutCodes.EquipRefine)]
        private void EquipRefine(LogicConnection _c, Packet _p)
        {
            EquipRefine body = LogicConnection.Unpack<EquipRefine>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            EquipRefineOk ok = new EquipRefineOk();
            List<int> stones = new List<int>();
            if (!HeroRefineOnce(_c.Role, equip, ok, stones))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, stones.ToArray());
            _c.Reply(_p, InCodes.EquipRefineOk, ok);
        }

        /// <summary>The refine window's one-key refine: refines (as EquipRefine) until the refine level rises or the stones run out; the reply counts all the stones.</summary>
        [Serves(OutCodes.EquipRefineOnekey)]
        private void EquipRefineOnekey(LogicConnection _c, Packet _p)
        {
            EquipRefineOnekey body = LogicConnection.Unpack<EquipRefineOnekey>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            EquipRefineOk ok = new EquipRefineOk();
            List<int> stones = new List<int>();
            int level = equip == null ? 0 : equip.RefineLv;
            int refines = 0;
            while ((refines == 0 || equip.RefineLv == level) && HeroRefineOnce(_c.Role, equip, ok, stones))
            {
                refines++;
            }
            if (refines == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, stones.ToArray());
            _c.Reply(_p, InCodes.EquipRefineOk, ok);
        }

        /// <summary>
        /// One refine of a piece: the stones its refine level's RefEqurefine row asks (id = quality *
        /// 1000 + slot * 100 + level; none past the last row) buy that row's exp, and the level rises
        /// when the exp reaches the row's. Adds the level, exp and stones to _ok (rate 1 a refine) and
        /// the stone ids to _stones; false, changing nothing, when it cannot be done.
        /// </summary>
        private static bool HeroRefineOnce(PlayerStore.Role _role, PlayerStore.Equip _equip, EquipRefineOk _ok, List<int> _stones)
        {
            Dictionary<string, string> equipRow = _equip == null ? null : HeroConfig.Row("RefEquip", "ItemID", _equip.ItemId);
            int quality = _equip == null ? 0 : HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", _equip.ItemId), "Quality");
            Dictionary<string, string> step = equipRow == null ? null : HeroConfig.Row("RefEqurefine", "id", quality * 1000 + HeroConfig.Int(equipRow, "Slot") * 100 + _equip.RefineLv);
            List<int> stones = HeroConfig.IntList(step, "costId");
            List<int> counts = HeroConfig.IntList(step, "costNum");
            if (step == null || stones.Count == 0 || HeroConfig.Row("RefEqurefine", "id", HeroConfig.Int(step, "id") + 1) == null || !HeroSpendAll(_role, stones, counts))
            {
                return false;
            }
            _equip.RefineExp += HeroConfig.Int(step, "getRefineExp");
            if (_equip.RefineExp >= HeroConfig.Int(step, "refineExp"))
            {
                _equip.RefineExp -= HeroConfig.Int(step, "refineExp");
                _equip.RefineLv++;
            }
            _ok._refine_level = (byte)_equip.RefineLv;
            _ok._refine_exp = (ushort)_equip.RefineExp;
            _ok._stone_cost += (ushort)(counts.Count > 0 ? counts[0] : 0);
            _ok._rate_list.Add(1);
            _stones.AddRange(stones);
            return true;
        }

        /// <summary>
        /// The smithy's combine (CombineWin): five bag pieces of one quality make a piece of the next
        /// quality for the gold RefEquipSmeltSet asks for that quality: the first RefEquip row of that
        /// quality for the slot of the first piece.
        /// </summary>
        [Serves(OutCodes.EquipSmelt)]
        private void EquipSmelt(LogicConnection _c, Packet _p)
        {
            EquipSmelt body = LogicConnection.Unpack<EquipSmelt>(_p);
            List<PlayerStore.Equip> pieces = _c.Role == null || body == null ? new List<PlayerStore.Equip>() : _c.Role.Equips.FindAll(e => e.HeroId == 0 && body._equips.Contains(e.InstId));
            List<int> qualities = pieces.Select(e => HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", e.ItemId), "Quality")).Distinct().ToList();
            Dictionary<string, string> set = qualities.Count == 1 ? HeroConfig.Row("RefEquipSmeltSet", "qualityId", qualities[0]) : null;
            int slot = pieces.Count == 0 ? 0 : HeroConfig.Int(HeroConfig.Row("RefEquip", "ItemID", pieces[0].ItemId), "Slot");
            Dictionary<string, string> made = set == null ? null : HeroConfig.Rows("RefEquip").Find(r => HeroConfig.Int(r, "Slot") == slot
                && HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", HeroConfig.Int(r, "ItemID")), "Quality") == qualities[0] + 1);
            if (pieces.Count != 5 || pieces.Count != body._equips.Count || made == null || !HeroSpend(_c.Role, GoldItem, HeroConfig.Int(set, "cost")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            pieces.ForEach(e => _c.Role.Equips.Remove(e));
            PlayerStore.Equip equip = new PlayerStore.Equip { InstId = _c.Role.NextEquipId++, ItemId = HeroConfig.Int(made, "ItemID") };
            _c.Role.Equips.Add(equip);
            store.Save();
            EquipSmeltOk ok = new EquipSmeltOk();
            ok._result._equip_set.Add(new EquipInfo1 { _inst_id = equip.InstId, _item_id = (ushort)equip.ItemId });
            NotifyCurrencies(_c, _c.Role);
            _c.Reply(_p, InCodes.EquipSmeltOk, ok);
        }

        /// <summary>
        /// The smithy's material melting: every five materials (RefMaterialsSynthesis rows that are
        /// enabled) make one of the enabled material of the same Type one quality higher (the one of
        /// most Weight), or one of the highest of the Type when there is none higher.
        /// </summary>
        [Serves(OutCodes.EquipMaterialSmelt)]
        private void EquipMaterialSmelt(LogicConnection _c, Packet _p)
        {
            EquipMaterialSmelt body = LogicConnection.Unpack<EquipMaterialSmelt>(_p);
            List<Dictionary<string, string>> rows = body == null ? new List<Dictionary<string, string>>() : body._material_set.Select(m => HeroConfig.Row("RefMaterialsSynthesis", "ItemID", m._item_id)).ToList();
            int total = body == null ? 0 : body._material_set.Sum(m => m._quantity);
            if (_c.Role == null || total < 5 || rows.Any(r => r == null || HeroConfig.Int(r, "Enable") != 1)
                || body._material_set.Any(m => Held(_c.Role, m._item_id) < m._quantity) || body._material_set.Select(m => m._item_id).Distinct().Count() != body._material_set.Count)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            // The made materials by item id; the five of each are taken in the order asked.
            Dictionary<int, int> made = new Dictionary<int, int>();
            int taken = 0;
            foreach (OtherItem m in body._material_set)
            {
                int use = Math.Min(m._quantity, (total / 5) * 5 - taken);
                HeroSpend(_c.Role, m._item_id, use);
                taken += use;
            }
            Dictionary<string, string> first = rows[0];
            int type = HeroConfig.Int(first, "Type");
            int quality = HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", HeroConfig.Int(first, "ItemID")), "Quality");
            List<Dictionary<string, string>> kin = HeroConfig.Rows("RefMaterialsSynthesis").FindAll(r => HeroConfig.Int(r, "Enable") == 1 && HeroConfig.Int(r, "Type") == type);
            Func<Dictionary<string, string>, int> qualityOf = r => HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", HeroConfig.Int(r, "ItemID")), "Quality");
            Dictionary<string, string> next = kin.Where(r => qualityOf(r) == quality + 1).OrderByDescending(r => HeroConfig.Int(r, "Weight")).FirstOrDefault()
                ?? kin.OrderByDescending(qualityOf).ThenByDescending(r => HeroConfig.Int(r, "Weight")).First();
            int madeId = HeroConfig.Int(next, "ItemID");
            Change(_c.Role, madeId, (uint)(taken / 5), new List<int>());
            store.Save();
            HeroNotifyItems(_c, _c.Role, body._material_set.Select(m => (int)m._item_id).Concat(new[] { madeId }).ToArray());
            EquipMaterialSmeltOk ok = new EquipMaterialSmeltOk();
            ok._result.Add(new OtherItem { _item_id = (ushort)madeId, _quantity = (ushort)(taken / 5) });
            _c.Reply(_p, InCodes.EquipMaterialSmeltOk, ok);
        }

        // ---- Equipment's growth: star-up, one-key strengthen, hallows, glyphs ----

        /// <summary>
        /// A star-up (EquipUpgradeWin): the stones in its slots (items 16-19) are spent, and it
        /// succeeds when a roll falls below the sum of their shares (RefEquipUpgrade SuccessRate[id -
        /// 16]) in the row of the next step; that step (ItemManager.GetNextStarorStarPhase: stars 0-2
        /// have one phase, 3-4 two, 5 three, 6-10 four, then five) is then the piece's star and phase.
        /// </summary>
        [Serves(OutCodes.EquipAddStar)]
        private void EquipAddStar(LogicConnection _c, Packet _p)
        {
            EquipAddStar body = LogicConnection.Unpack<EquipAddStar>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            int phases = equip == null ? 1 : equip.Star <= 2 ? 1 : equip.Star <= 4 ? 2 : equip.Star == 5 ? 3 : equip.Star <= 10 ? 4 : 5;
            int star = equip == null ? 0 : phases == 1 || equip.StarPhase >= phases - 1 ? equip.Star + 1 : equip.Star;
            int phase = equip == null || star != equip.Star ? 0 : equip.StarPhase + 1;
            Dictionary<string, string> row = equip == null || star > 15 ? null : HeroConfig.Row("RefEquipUpgrade", "ID", star * 10 + phase);
            List<float> rates = HeroConfig.Text(row, "SuccessRate").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => float.Parse(r, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            List<int> stones = body == null ? new List<int>() : body._star_stone.Select(s => (int)s).Distinct().ToList();
            if (row == null || body._star_stone.Count == 0 || body._star_stone.Any(s => s < 16 || s - 16 >= rates.Count)
                || !HeroSpendAll(_c.Role, stones, stones.Select(s => body._star_stone.Count(x => x == s)).ToList()))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            bool success = Random.Shared.NextDouble() < body._star_stone.Sum(s => rates[s - 16]);
            if (success)
            {
                equip.Star = star;
                equip.StarPhase = phase;
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, stones.ToArray());
            _c.Reply(_p, InCodes.EquipAddStarOk, new EquipAddStarOk { _success = success, _star = (byte)equip.Star, _star_phase = (byte)equip.StarPhase });
        }

        /// <summary>
        /// The balanced one-key strengthen: the lowest of the pieces the hero wears in slots 0-3 gets
        /// the next level (as EquipUpgrade: up to the team level, for RefEquUp's gold), again and
        /// again while the gold lasts.
        /// </summary>
        [Serves(OutCodes.HeroEquipUpOnekey)]
        private void HeroEquipUpOnekey(LogicConnection _c, Packet _p)
        {
            HeroEquipUpOnekey body = LogicConnection.Unpack<HeroEquipUpOnekey>(_p);
            List<PlayerStore.Equip> worn = _c.Role == null || body == null ? new List<PlayerStore.Equip>() : _c.Role.Equips.FindAll(e => e.HeroId == body._hero_id && e.Slot <= 3);
            HashSet<PlayerStore.Equip> raised = new HashSet<PlayerStore.Equip>();
            while (worn.Count > 0)
            {
                PlayerStore.Equip low = worn.OrderBy(e => e.Level).ThenBy(e => e.Slot).First();
                int quality = HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", low.ItemId), "Quality");
                Dictionary<string, string> step = HeroConfig.Rows("RefEquUp").Find(r => HeroConfig.Int(r, "Quality") == quality && HeroConfig.Int(r, "UpgradeLevel") == low.Level + 1);
                if (low.Level >= _c.Role.Level || step == null || !HeroSpend(_c.Role, GoldItem, HeroConfig.Int(step, "UpgradeCostGold")))
                {
                    break;
                }
                low.Level++;
                raised.Add(low);
            }
            if (raised.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            store.Save();
            NotifyCurrencies(_c, _c.Role);
            HeroEquipUpOnekeyOk ok = new HeroEquipUpOnekeyOk();
            ok._up_list.AddRange(raised.Select(e => new EquipInfo3 { _inst_id = e.InstId, _level = (ushort)e.Level }));
            _c.Reply(_p, InCodes.HeroEquipUpOnekeyOk, ok);
        }

        /// <summary>
        /// Feeds a hallow (SoulCraftStrengthWin): each exp stone gives its RefPyxExp Exp, each bag
        /// hallow fed the Exp of its own RefPyxUp row (quality * 1000 + level); the exp then buys
        /// levels at their CostExp, up to half the team level (the window's cap).
        /// </summary>
        [Serves(OutCodes.EquipHallowsUp)]
        private void EquipHallowsUp(LogicConnection _c, Packet _p)
        {
            EquipHallowsUp body = LogicConnection.Unpack<EquipHallowsUp>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            List<PlayerStore.Equip> fed = equip == null ? new List<PlayerStore.Equip>() : _c.Role.Equips.FindAll(e => e.HeroId == 0 && e != equip && body._cost_inst_ids.Contains(e.InstId));
            List<int> stones = body == null ? new List<int>() : body._cost_stone_ids.Select(s => (int)s).Distinct().ToList();
            if (equip == null || fed.Count != body._cost_inst_ids.Count || fed.Count + body._cost_stone_ids.Count == 0 || stones.Any(s => HeroConfig.Row("RefPyxExp", "ItemID", s) == null)
                || !HeroSpendAll(_c.Role, stones, stones.Select(s => body._cost_stone_ids.Count(x => x == s)).ToList()))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Func<PlayerStore.Equip, int, Dictionary<string, string>> up = (e, level) => HeroConfig.Row("RefPyxUp", "id", HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", e.ItemId), "Quality") * 1000 + level);
            equip.Exp += (uint)(body._cost_stone_ids.Sum(s => HeroConfig.Int(HeroConfig.Row("RefPyxExp", "ItemID", (int)s), "Exp")) + fed.Sum(e => HeroConfig.Int(up(e, e.Level), "Exp")));
            fed.ForEach(e => _c.Role.Equips.Remove(e));
            for (Dictionary<string, string> row = up(equip, equip.Level); row != null && up(equip, equip.Level + 1) != null && equip.Level < _c.Role.Level / 2 && equip.Exp >= HeroConfig.Int(row, "CostExp"); row = up(equip, equip.Level))
            {
                equip.Exp -= (uint)HeroConfig.Int(row, "CostExp");
                equip.Level++;
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, stones.ToArray());
            _c.Reply(_p, InCodes.EquipHallowsUpOk, new EquipHallowsUpOk { _level = (byte)equip.Level, _exp = equip.Exp });
        }

        /// <summary>
        /// A hallow's break (SoulCraftBreakWin; quality 4 and up, to break level 7): its RefPyxBreak
        /// row (quality * 100 + break level) asks the team level, costId × costNum and samePyxCost
        /// bag copies of it never broken nor fed.
        /// </summary>
        [Serves(OutCodes.EquipHallowsBreak)]
        private void EquipHallowsBreak(LogicConnection _c, Packet _p)
        {
            EquipHallowsBreak body = LogicConnection.Unpack<EquipHallowsBreak>(_p);
            PlayerStore.Equip equip = _c.Role == null || body == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            int quality = equip == null ? 0 : HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", equip.ItemId), "Quality");
            Dictionary<string, string> row = quality < 4 || equip.BreakLv >= 7 ? null : HeroConfig.Row("RefPyxBreak", "id", quality * 100 + equip.BreakLv);
            List<PlayerStore.Equip> same = row == null ? null : _c.Role.Equips.FindAll(e => e.HeroId == 0 && e != equip && e.ItemId == equip.ItemId && e.BreakLv == 0 && e.Level == 1 && body._cost_inst_ids.Contains(e.InstId));
            if (row == null || HeroConfig.Int(row, "teamLvNeed") > _c.Role.Level || same.Count != body._cost_inst_ids.Count || same.Count != HeroConfig.Int(row, "samePyxCost")
                || !HeroSpend(_c.Role, HeroConfig.Int(row, "costId"), HeroConfig.Int(row, "costNum")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            same.ForEach(e => _c.Role.Equips.Remove(e));
            equip.BreakLv++;
            store.Save();
            HeroNotifyItems(_c, _c.Role, HeroConfig.Int(row, "costId"));
            _c.Reply(_p, InCodes.EquipHallowsBreakOk, new EquipHallowsBreakOk());
        }

        /// <summary>The glyph item: shards (35), which scrapping gives and a level costs.</summary>
        private const int GlyphShard = 35;
        /// <summary>The snapshot's GlobalCount type of the free glyph rolls left (CharacterMgr.GlyphsRandom).</summary>
        private const byte GlyphFreeCount = 3;

        /// <summary>A piece's glyph place (slots 1-8, kept aside 100-102, the roll 200), made empty when first asked.</summary>
        private static PlayerStore.Glyph HeroGlyph(PlayerStore.Equip _equip, int _slot)
        {
            PlayerStore.Glyph glyph = _equip.Glyphs.Find(g => g.Slot == _slot);
            if (glyph == null)
            {
                glyph = new PlayerStore.Glyph { Slot = _slot };
                _equip.Glyphs.Add(glyph);
            }
            return glyph;
        }

        /// <summary>A glyph's RefGlyphsUp row at a level (quality * 100 + level).</summary>
        private static Dictionary<string, string> HeroGlyphUp(int _glyphId, int _level)
        {
            return HeroConfig.Row("RefGlyphsUp", "id", HeroConfig.Int(HeroConfig.Row("RefGlyphs", "id", _glyphId), "quality") * 100 + _level);
        }

        /// <summary>The shown piece of a glyph request, when it has a glyph slot unlocked (the window's gate for rolls).</summary>
        private static PlayerStore.Equip HeroGlyphPiece(LogicConnection _c, uint _instId)
        {
            PlayerStore.Equip equip = _c.Role == null ? null : _c.Role.Equips.Find(e => e.InstId == _instId);
            return equip == null || !equip.Glyphs.Any(g => g.Unlock) ? null : equip;
        }

        /// <summary>
        /// One glyph roll on a piece: a free roll while the role has one left, else a roll stone (43)
        /// when the role holds one, else the diamonds of the RefGlyphsDia row whose order range holds
        /// the role's diamond rolls so far; a random
        /// RefGlyphs row becomes the roll, and the roll before it is scrapped for its shards (its
        /// level-1 RefGlyphsUp sellShard). False, changing nothing, when it cannot be paid.
        /// </summary>
        private static bool HeroGlyphRoll(PlayerStore.Role _role, PlayerStore.Equip _equip, EquipGlyphsRandomOk _ok)
        {
            Dictionary<string, string> dia = HeroConfig.Rows("RefGlyphsDia").Find(r => HeroConfig.Int(r, "orderMin") <= _role.GlyphDiaRolls && _role.GlyphDiaRolls <= HeroConfig.Int(r, "orderMax"));
            List<Dictionary<string, string>> glyphs = HeroConfig.Rows("RefGlyphs");
            if (glyphs.Count == 0)
            {
                return false;
            }
            if (_role.GlyphFreeRolls > 0)
            {
                _role.GlyphFreeRolls--;
                _ok._free_tms++;
            }
            else if (HeroSpend(_role, 43, 1))
            {
                _ok._stone_tms++;
            }
            else if (dia != null && HeroSpend(_role, DiamondItem, HeroConfig.Int(dia, "costDia")))
            {
                _ok._dia_tms++;
                _role.GlyphDiaRolls++;
            }
            else
            {
                return false;
            }
            PlayerStore.Glyph roll = HeroGlyph(_equip, 200);
            if (roll.Id != 0)
            {
                int shards = HeroConfig.Int(HeroGlyphUp(roll.Id, 1), "sellShard");
                Change(_role, GlyphShard, (uint)shards, new List<int>());
                _ok._shard_quantity += (ushort)shards;
            }
            roll.Id = HeroConfig.Int(glyphs[Random.Shared.Next(glyphs.Count)], "id");
            roll.Level = 1;
            _ok._slot_glyphs_id = (ushort)roll.Id;
            return true;
        }

        /// <summary>Rolls a glyph (HeroGlyphRoll), or up to _times of them (the ten rolls), the last one kept.</summary>
        [Serves(OutCodes.EquipGlyphsRandom, OutCodes.EquipGlyphsQuickRandom)]
        private void EquipGlyphsRandom(LogicConnection _c, Packet _p)
        {
            uint instId = 0;
            int times = 1;
            if ((OutCodes)_p.Code == OutCodes.EquipGlyphsQuickRandom)
            {
                EquipGlyphsQuickRandom quick = LogicConnection.Unpack<EquipGlyphsQuickRandom>(_p);
                instId = quick == null ? 0 : quick._inst_id;
                times = quick == null ? 0 : quick._times;
            }
            else
            {
                EquipGlyphsRandom one = LogicConnection.Unpack<EquipGlyphsRandom>(_p);
                instId = one == null ? 0 : one._inst_id;
            }
            PlayerStore.Equip equip = HeroGlyphPiece(_c, instId);
            EquipGlyphsRandomOk ok = new EquipGlyphsRandomOk();
            int rolls = 0;
            while (equip != null && rolls < times && HeroGlyphRoll(_c.Role, equip, ok))
            {
                rolls++;
            }
            if (rolls == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, 43, GlyphShard, 1);
            _c.Reply(_p, InCodes.EquipGlyphsRandomOk, ok);
        }

        /// <summary>Scraps the roll for its shards (its level-1 RefGlyphsUp sellShard).</summary>
        [Serves(OutCodes.EquipGlyphsDelete)]
        private void EquipGlyphsDelete(LogicConnection _c, Packet _p)
        {
            EquipGlyphsDelete body = LogicConnection.Unpack<EquipGlyphsDelete>(_p);
            PlayerStore.Equip equip = body == null ? null : HeroGlyphPiece(_c, body._inst_id);
            PlayerStore.Glyph roll = equip == null ? null : HeroGlyph(equip, 200);
            if (roll == null || roll.Id == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int shards = HeroConfig.Int(HeroGlyphUp(roll.Id, 1), "sellShard");
            Change(_c.Role, GlyphShard, (uint)shards, new List<int>());
            roll.Id = 0;
            store.Save();
            HeroNotifyItems(_c, _c.Role, GlyphShard);
            _c.Reply(_p, InCodes.EquipGlyphsShardAdd, new EquipGlyphsShardAdd { _quantity = (uint)shards });
        }

        /// <summary>
        /// Keeps a glyph aside in the first free place (100-102): the roll (_slot 200) or an inlaid
        /// one, which goes there without its level and gives the shards its level's RefGlyphsUp
        /// tempShard names.
        /// </summary>
        [Serves(OutCodes.EquipGlyphsTemporary)]
        private void EquipGlyphsTemporary(LogicConnection _c, Packet _p)
        {
            EquipGlyphsTemporary body = LogicConnection.Unpack<EquipGlyphsTemporary>(_p);
            PlayerStore.Equip equip = body == null ? null : _c.Role == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            PlayerStore.Glyph from = equip == null ? null : equip.Glyphs.Find(g => g.Slot == body._slot && (g.Slot <= 8 || g.Slot == 200) && g.Id != 0);
            PlayerStore.Glyph place = from == null ? null : Enumerable.Range(100, 3).Select(s => HeroGlyph(equip, s)).FirstOrDefault(g => g.Id == 0);
            if (place == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int shards = HeroConfig.Int(HeroGlyphUp(from.Id, from.Level), "tempShard");
            Change(_c.Role, GlyphShard, (uint)shards, new List<int>());
            place.Id = from.Id;
            place.Level = 1;
            from.Id = 0;
            store.Save();
            HeroNotifyItems(_c, _c.Role, GlyphShard);
            _c.Reply(_p, InCodes.EquipGlyphsShardAdd, new EquipGlyphsShardAdd { _quantity = (uint)shards });
        }

        /// <summary>Takes a kept-aside glyph back as the roll, when there is no roll.</summary>
        [Serves(OutCodes.EquipGlyphsTakeout)]
        private void EquipGlyphsTakeout(LogicConnection _c, Packet _p)
        {
            EquipGlyphsTakeout body = LogicConnection.Unpack<EquipGlyphsTakeout>(_p);
            PlayerStore.Equip equip = body == null || body._slot < 100 || body._slot > 102 ? null : _c.Role == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            PlayerStore.Glyph place = equip == null ? null : equip.Glyphs.Find(g => g.Slot == body._slot && g.Id != 0);
            if (place == null || HeroGlyph(equip, 200).Id != 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroGlyph(equip, 200).Id = place.Id;
            place.Id = 0;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// Inlays the roll at level 1 in an unlocked slot (_on_slot): an empty one (EquipGlyphsInlay),
        /// or one whose glyph is scrapped for its level-1 sellShard (EquipGlyphsReplace).
        /// </summary>
        [Serves(OutCodes.EquipGlyphsInlay, OutCodes.EquipGlyphsReplace)]
        private void EquipGlyphsInlay(LogicConnection _c, Packet _p)
        {
            bool replace = (OutCodes)_p.Code == OutCodes.EquipGlyphsReplace;
            EquipGlyphsInlay inlay = replace ? null : LogicConnection.Unpack<EquipGlyphsInlay>(_p);
            EquipGlyphsReplace swap = replace ? LogicConnection.Unpack<EquipGlyphsReplace>(_p) : null;
            uint instId = replace ? (swap == null ? 0 : swap._inst_id) : (inlay == null ? 0 : inlay._inst_id);
            int slotId = replace ? (swap == null ? 0 : swap._on_slot) : (inlay == null ? 0 : inlay._on_slot);
            PlayerStore.Equip equip = HeroGlyphPiece(_c, instId);
            PlayerStore.Glyph slot = equip == null ? null : equip.Glyphs.Find(g => g.Slot == slotId && g.Slot <= 8 && g.Unlock);
            PlayerStore.Glyph roll = slot == null ? null : HeroGlyph(equip, 200);
            if (roll == null || roll.Id == 0 || (slot.Id != 0) != replace)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int shards = replace ? HeroConfig.Int(HeroGlyphUp(slot.Id, 1), "sellShard") : 0;
            Change(_c.Role, GlyphShard, (uint)shards, new List<int>());
            slot.Id = roll.Id;
            slot.Level = 1;
            roll.Id = 0;
            store.Save();
            if (!replace)
            {
                _c.Reply(_p, InCodes.OpOk, null);
                return;
            }
            HeroNotifyItems(_c, _c.Role, GlyphShard);
            _c.Reply(_p, InCodes.EquipGlyphsShardAdd, new EquipGlyphsShardAdd { _quantity = (uint)shards });
        }

        /// <summary>
        /// Unlocks the next glyph slot of a piece (slots open in order, 1-8) for what its
        /// RefGlyphsUnlock row (quality * 100 + slot) asks: the team level and costid × costNum.
        /// </summary>
        [Serves(OutCodes.EquipGlyphsSlotUnlock)]
        private void EquipGlyphsSlotUnlock(LogicConnection _c, Packet _p)
        {
            EquipGlyphsSlotUnlock body = LogicConnection.Unpack<EquipGlyphsSlotUnlock>(_p);
            PlayerStore.Equip equip = body == null || _c.Role == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            int quality = equip == null ? 0 : HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", equip.ItemId), "Quality");
            Dictionary<string, string> row = equip == null || body._slot != equip.Glyphs.Count(g => g.Unlock) + 1 || body._slot > 8 ? null : HeroConfig.Row("RefGlyphsUnlock", "id", quality * 100 + body._slot);
            List<int> costs = HeroConfig.IntList(row, "costid");
            if (row == null || HeroConfig.Int(row, "teamLv") > _c.Role.Level || !HeroSpendAll(_c.Role, costs, HeroConfig.IntList(row, "costNum")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroGlyph(equip, body._slot).Unlock = true;
            store.Save();
            HeroNotifyItems(_c, _c.Role, costs.ToArray());
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Raises an inlaid glyph a level (to the top level of its quality: GeneralDefine.GlyphyMaxLevel) for the shards the next level's RefGlyphsUp row costs.</summary>
        [Serves(OutCodes.EquipGlyphsUp)]
        private void EquipGlyphsUp(LogicConnection _c, Packet _p)
        {
            EquipGlyphsUp body = LogicConnection.Unpack<EquipGlyphsUp>(_p);
            PlayerStore.Equip equip = body == null || _c.Role == null ? null : _c.Role.Equips.Find(e => e.InstId == body._inst_id);
            PlayerStore.Glyph slot = equip == null ? null : equip.Glyphs.Find(g => g.Slot == body._slot && g.Slot <= 8 && g.Id != 0 && g.Id == body._glyphs_id);
            int[] top = { 20, 30, 50, 15 };
            int quality = slot == null ? 0 : HeroConfig.Int(HeroConfig.Row("RefGlyphs", "id", slot.Id), "quality");
            Dictionary<string, string> next = quality < 2 || quality > 5 || slot.Level >= top[quality - 2] ? null : HeroGlyphUp(slot.Id, slot.Level + 1);
            if (next == null || !HeroSpend(_c.Role, GlyphShard, HeroConfig.Int(next, "cost")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            slot.Level++;
            store.Save();
            HeroNotifyItems(_c, _c.Role, GlyphShard);
            _c.Reply(_p, InCodes.EquipGlyphsUpOk, new EquipGlyphsUpOk { _level = (byte)slot.Level, _cost_quantity = (uint)HeroConfig.Int(next, "cost") });
        }

        // ---- Star souls (StarSoulModel's requests) ----

        /// <summary>A star soul as the client reads it: its RefStarSoul row's base and extra stats, each at the soul's level and the plain roll (1).</summary>
        private static StarSoul2 HeroSoulInfo(PlayerStore.StarSoul _soul)
        {
            StarSoul2 s = new StarSoul2 { _inst_id = _soul.InstId, _item_id = (ushort)_soul.ItemId, _level = (byte)_soul.Level, _exp = _soul.Exp };
            Dictionary<string, string> row = HeroConfig.Row("RefStarSoul", "Id", _soul.ItemId);
            foreach (string type in HeroConfig.Text(row, "BaseAttributeType").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                s._main_attr.Add(new StarSoulAttr { _attr_id = (byte)(int)Enum.Parse(typeof(ActorPropertyType), type, true), _random_quality = 1, _level = (byte)_soul.Level });
            }
            foreach (string type in HeroConfig.Text(row, "RandomExtraAttributeType").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                s._extra_attr.Add(new StarSoulAttr { _attr_id = (byte)(int)Enum.Parse(typeof(ActorPropertyType), type, true), _random_quality = 1, _level = (byte)_soul.Level });
            }
            return s;
        }

        /// <summary>Sets a star soul on the hero, in its RefStarSoul Situation (a slot the hero's star has opened); the one there goes to the bag.</summary>
        [Serves(OutCodes.StarSoulWear)]
        private void StarSoulWear(LogicConnection _c, Packet _p)
        {
            StarSoulWear body = LogicConnection.Unpack<StarSoulWear>(_p);
            PlayerStore.Hero hero = HeroOf(_c, body == null ? 0 : body._hero_id);
            PlayerStore.StarSoul soul = hero == null ? null : _c.Role.StarSouls.Find(s => s.InstId == body._inst_id);
            int situation = soul == null ? 0 : HeroConfig.Int(HeroConfig.Row("RefStarSoul", "Id", soul.ItemId), "Situation");
            if (soul == null || situation < 1 || situation > hero.Star / 10)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            foreach (PlayerStore.StarSoul worn in _c.Role.StarSouls.FindAll(s => s.HeroId == hero.Id && HeroConfig.Int(HeroConfig.Row("RefStarSoul", "Id", s.ItemId), "Situation") == situation))
            {
                worn.HeroId = 0;
            }
            soul.HeroId = hero.Id;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Takes a star soul off its hero, into the bag.</summary>
        [Serves(OutCodes.StarSoulUnfix)]
        private void StarSoulUnfix(LogicConnection _c, Packet _p)
        {
            StarSoulUnfix body = LogicConnection.Unpack<StarSoulUnfix>(_p);
            PlayerStore.StarSoul soul = _c.Role == null || body == null ? null : _c.Role.StarSouls.Find(s => s.InstId == body._inst_id && s.HeroId == body._hero_id && s.HeroId != 0);
            if (soul == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            soul.HeroId = 0;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// Feeds bag star souls to one: each gives the exp and takes the gold of its own
        /// RefStarSoulStrengthen row (star * 100 + level: StarSoulTurnExp, UpgradeCostGold); the exp
        /// raises the soul's level by the rows' StrengthenNeedExp, up to level 15.
        /// </summary>
        [Serves(OutCodes.StarSoulUpgrade)]
        private void StarSoulUpgrade(LogicConnection _c, Packet _p)
        {
            StarSoulUpgrade body = LogicConnection.Unpack<StarSoulUpgrade>(_p);
            PlayerStore.StarSoul soul = _c.Role == null || body == null ? null : _c.Role.StarSouls.Find(s => s.InstId == body._upgrade_inst_id);
            List<PlayerStore.StarSoul> fed = soul == null ? new List<PlayerStore.StarSoul>() : _c.Role.StarSouls.FindAll(s => s.HeroId == 0 && s != soul && body._cost_inst_ids.Contains(s.InstId));
            Func<PlayerStore.StarSoul, Dictionary<string, string>> strengthen = s => HeroConfig.Row("RefStarSoulStrengthen", "id", HeroConfig.Int(HeroConfig.Row("RefStarSoul", "Id", s.ItemId), "StarLevel") * 100 + s.Level);
            int gold = fed.Sum(s => HeroConfig.Int(strengthen(s), "UpgradeCostGold"));
            if (soul == null || fed.Count == 0 || fed.Count != body._cost_inst_ids.Count || soul.Level >= 15 || !HeroSpend(_c.Role, GoldItem, gold))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            long exp = soul.Exp + fed.Sum(s => HeroConfig.Int(strengthen(s), "StarSoulTurnExp"));
            for (Dictionary<string, string> row = strengthen(soul); row != null && soul.Level < 15 && exp >= HeroConfig.Int(row, "StrengthenNeedExp"); row = strengthen(soul))
            {
                exp -= HeroConfig.Int(row, "StrengthenNeedExp");
                soul.Level++;
            }
            soul.Exp = (uint)exp;
            fed.ForEach(s => _c.Role.StarSouls.Remove(s));
            store.Save();
            NotifyCurrencies(_c, _c.Role);
            StarSoul2 info = HeroSoulInfo(soul);
            _c.Reply(_p, InCodes.StarSoulUpgradeOk, new StarSoulUpgradeOk { _level = info._level, _exp = info._exp, _main_attr = info._main_attr, _extra_attr = info._extra_attr });
        }

        // ---- Inherit (the smithy's HeroInheritWin) ----

        /// <summary>
        /// One hero's growth goes to another: the accepter takes the sender's level and exp (the
        /// share RefGeneral InheritPerfect (diamonds) or InheritNormal (gold) gives of the sender's
        /// exp counted from level 1, as levels by RefExp), rank, break, skills, training and unique
        /// weapon; the sender goes back to level 1 with none of them, its inlaid runes back in the
        /// bag. The cost is the RefHeroInherit row of the sender's star and rank.
        /// </summary>
        [Serves(OutCodes.HeroInherit2)]
        private void HeroInherit2(LogicConnection _c, Packet _p)
        {
            HeroInherit2 body = LogicConnection.Unpack<HeroInherit2>(_p);
            PlayerStore.Hero from = HeroOf(_c, body == null ? 0 : body._herit_from_id);
            PlayerStore.Hero to = HeroOf(_c, body == null ? 0 : body._herit_to_id);
            Dictionary<string, string> cost = from == null ? null : HeroConfig.Row("RefHeroInherit", "id", from.Star / 10 * 100 + from.Rank);
            bool diamond = body != null && body._type_id == 1;
            if (to == null || from == to || cost == null || !HeroSpend(_c.Role, diamond ? 1 : 2, HeroConfig.Int(cost, diamond ? "costDiamond" : "costGold")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            long exp = from.Exp;
            for (int level = 1; level < from.Level; level++)
            {
                exp += HeroConfig.Int(HeroConfig.Row("RefExp", "Level", level), "ActorExp");
            }
            exp = exp * HeroConfig.GeneralInt(diamond ? "InheritPerfect" : "InheritNormal") / 100;
            int cap = HeroConfig.Int(HeroConfig.Row("RefPlayerExp", "Level", _c.Role.Level), "heroLv");
            to.Level = 1;
            while (to.Level < cap && exp >= HeroConfig.Int(HeroConfig.Row("RefExp", "Level", to.Level), "ActorExp") && HeroConfig.Int(HeroConfig.Row("RefExp", "Level", to.Level), "ActorExp") > 0)
            {
                exp -= HeroConfig.Int(HeroConfig.Row("RefExp", "Level", to.Level), "ActorExp");
                to.Level++;
            }
            to.Exp = (uint)exp;
            to.Rank = from.Rank;
            to.Breach = from.Breach;
            to.Skills = from.Skills;
            to.TrainSave = from.TrainSave;
            to.TrainTemp = string.Empty;
            to.WeaponLevel = from.WeaponLevel;
            to.Runes = "0,0,0,0,0,0";
            HeroInheritOk ok = new HeroInheritOk();
            foreach (IGrouping<string, string> rune in from.Runes.Split(',').Where(r => r != "0" && r.Length > 0).GroupBy(r => r))
            {
                Change(_c.Role, int.Parse(rune.Key), (uint)rune.Count(), new List<int>());
                ok._gain._item_set.Add(new OtherItem2 { _item_id = ushort.Parse(rune.Key), _quantity = (uint)rune.Count() });
            }
            from.Level = 1;
            from.Exp = 0;
            from.Rank = 0;
            from.Breach = 0;
            from.Skills = "1,1,1,1,1,1";
            from.TrainSave = "0,0,0,0,0";
            from.TrainTemp = string.Empty;
            from.WeaponLevel = 0;
            from.Runes = "0,0,0,0,0,0";
            store.Save();
            HeroNotifyItems(_c, _c.Role, ok._gain._item_set.Select(i => (int)i._item_id).Concat(new[] { diamond ? 1 : 2 }).ToArray());
            ok._herit_from_hero = HeroInheritInfoOf(from);
            ok._herit_to_hero = HeroInheritInfoOf(to);
            _c.Reply(_p, InCodes.HeroInheritOk, ok);
        }

        private static HeroInheritInfo HeroInheritInfoOf(PlayerStore.Hero _hero)
        {
            return new HeroInheritInfo
            {
                _hero_id = (ushort)_hero.Id, _level = (byte)_hero.Level, _star = (byte)_hero.Star, _rank = (byte)_hero.Rank, _exp = _hero.Exp, _runes = _hero.Runes,
                _breach_lv = (byte)_hero.Breach, _train_save_attr = _hero.TrainSave, _train_temp_attr = _hero.TrainTemp, _skills_level = _hero.Skills, _weapon_level = (ushort)_hero.WeaponLevel,
            };
        }

        // ---- The backpack ----

        /// <summary>Uses items: each gives what its RefUniformItem row names (gainId, gainValue), a currency or an item.</summary>
        [Serves(OutCodes.UseItem)]
        private void UseItem(LogicConnection _c, Packet _p)
        {
            UseItem body = LogicConnection.Unpack<UseItem>(_p);
            Dictionary<string, string> row = body == null ? null : HeroConfig.Row("RefUniformItem", "ItemID", body._item_id);
            if (_c.Role == null || row == null || HeroConfig.Int(row, "Useable") != 1 || body._quantity == 0 || !HeroSpend(_c.Role, body._item_id, body._quantity))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            GainItemBatch gain = new GainItemBatch();
            int gainId = HeroConfig.Int(row, "gainId");
            uint gainCount = (uint)(HeroConfig.Int(row, "gainValue") * body._quantity);
            if (gainId != 0 && gainCount > 0)
            {
                Change(_c.Role, gainId, gainCount, new List<int>());
                gain._item_set.Add(new OtherItem2 { _item_id = (ushort)gainId, _quantity = gainCount });
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, body._item_id, gainId);
            _c.Reply(_p, InCodes.GainItemBatch, gain);
        }

        /// <summary>Sells items (type 1) or a bag equipment by instance (type 2) for their RefUniformItem Price in gold; the reply is what remains.</summary>
        [Serves(OutCodes.SellItem)]
        private void SellItem(LogicConnection _c, Packet _p)
        {
            SellItem body = LogicConnection.Unpack<SellItem>(_p);
            if (_c.Role == null || body == null || body._quantity == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int itemId = body._item_id;
            uint remaining = 0;
            if (body._type == 2)
            {
                PlayerStore.Equip equip = _c.Role.Equips.Find(e => e.InstId == body._item_id && e.HeroId == 0);
                if (equip == null)
                {
                    _c.Reply(_p, InCodes.OpNg, null);
                    return;
                }
                itemId = equip.ItemId;
                _c.Role.Equips.Remove(equip);
            }
            else if (!HeroSpend(_c.Role, itemId, body._quantity))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            else
            {
                remaining = Held(_c.Role, itemId);
            }
            _c.Role.Gold += (uint)(HeroConfig.Int(HeroConfig.Row("RefUniformItem", "ItemID", itemId), "Price") * body._quantity);
            store.Save();
            if (body._type != 2)
            {
                HeroNotifyItems(_c, _c.Role, itemId);
            }
            NotifyCurrencies(_c, _c.Role);
            _c.Reply(_p, InCodes.OtherItem2, new OtherItem2 { _item_id = body._item_id, _quantity = remaining });
        }

        // ---- The character window ----

        /// <summary>
        /// Renames the role: a name another role of the server has is AleadyExist; the first rename is
        /// free, later ones take the diamonds RefGeneral TeamReName asks.
        /// </summary>
        [Serves(OutCodes.AlterName)]
        private void AlterName(LogicConnection _c, Packet _p)
        {
            AlterName body = LogicConnection.Unpack<AlterName>(_p);
            string name = body == null ? string.Empty : (body._name ?? string.Empty).Trim();
            uint cost = _c.Role != null && _c.Role.Renamed ? (uint)HeroConfig.GeneralInt("TeamReName") : 0;
            if (_c.Role == null || name.Length == 0 || _c.Role.Diamond < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (store.NameTaken(settings.ServerId, name))
            {
                _c.Reply(_p, InCodes.AleadyExist, null);
                return;
            }
            _c.Role.Name = name;
            _c.Role.Diamond -= cost;
            _c.Role.Renamed = true;
            store.Save();
            if (cost > 0)
            {
                NotifyCurrencies(_c, _c.Role);
            }
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Keeps the head icon (a hero id), which the snapshot returns.</summary>
        [Serves(OutCodes.AlterIcon)]
        private void AlterIcon(LogicConnection _c, Packet _p)
        {
            AlterIcon body = LogicConnection.Unpack<AlterIcon>(_p);
            if (_c.Role == null || body == null || body._icon == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.Icon = body._icon;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        // ---- The role's items ----

        private static PlayerStore.Hero HeroOf(LogicConnection _c, int _heroId)
        {
            return _c.Role == null ? null : _c.Role.Heroes.Find(h => h.Id == _heroId);
        }

        /// <summary>Takes _count of an item (a currency or a held item); false, taking nothing, when the role has fewer.</summary>
        private static bool HeroSpend(PlayerStore.Role _role, int _itemId, int _count)
        {
            if (_count <= 0)
            {
                return _count == 0;
            }
            if (Held(_role, _itemId) < _count)
            {
                return false;
            }
            Change(_role, _itemId, -_count, new List<int>());
            if (Held(_role, _itemId) == 0)
            {
                _role.Items.Remove(_itemId);
            }
            return true;
        }

        private static bool HeroSpendAll(PlayerStore.Role _role, List<int> _items, List<int> _counts)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (Held(_role, _items[i]) < (i < _counts.Count ? _counts[i] : 0))
                {
                    return false;
                }
            }
            for (int i = 0; i < _items.Count; i++)
            {
                HeroSpend(_role, _items[i], i < _counts.Count ? _counts[i] : 0);
            }
            return true;
        }

        /// <summary>The held counts of these items (0 for one used up), as the client keeps its bag up to date; currencies are left to NotifyCurrencies.</summary>
        private static void HeroNotifyItems(LogicConnection _c, PlayerStore.Role _role, params int[] _itemIds)
        {
            UpdateOtherItemNotify notify = new UpdateOtherItemNotify();
            foreach (int id in _itemIds.Distinct())
            {
                if (id != 0 && !HeroCurrencies.Contains(id))
                {
                    notify._item_set.Add(new OtherItem2 { _item_id = (ushort)id, _quantity = Held(_role, id) });
                }
            }
            if (notify._item_set.Count > 0)
            {
                _c.Notify(InCodes.UpdateOtherItemNotify, notify);
            }
            if (_itemIds.Any(HeroCurrencies.Contains))
            {
                NotifyCurrencies(_c, _role);
            }
        }

        /// <summary>
        /// The game's config data as text (002_NetClient/data/config/&lt;Table&gt;.tsv and
        /// refdata/general.txt), found above the program's folder, read once.
        /// </summary>
        private static class HeroConfig
        {
            private static readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

            private static string DataFolder()
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string data = Path.Combine(dir.FullName, "002_NetClient", "data");
                    if (Directory.Exists(data))
                    {
                        return data;
                    }
                }
                return null;
            }

            /// <summary>The rows of a table by column name (lines from the one after _header on; # lines are comments).</summary>
            private static List<Dictionary<string, string>> Read(string _file, string _header)
            {
                List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
                string folder = DataFolder();
                string path = folder == null ? null : Path.Combine(folder, _file);
                if (path == null || !File.Exists(path))
                {
                    return rows;
                }
                string[] header = null;
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.Trim().Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    string[] cells = line.Split('\t');
                    if (header == null)
                    {
                        if (_header == null || cells[0] == _header)
                        {
                            header = cells;
                        }
                        continue;
                    }
                    Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < header.Length; i++)
                    {
                        row[header[i]] = i < cells.Length ? cells[i] : string.Empty;
                    }
                    rows.Add(row);
                }
                return rows;
            }

            public static List<Dictionary<string, string>> Rows(string _table)
            {
                lock (tables)
                {
                    List<Dictionary<string, string>> rows;
                    if (!tables.TryGetValue(_table, out rows))
                    {
                        rows = _table == "general" ? Read(Path.Combine("refdata", "general.txt"), "Key") : Read(Path.Combine("config", _table + ".tsv"), null);
                        tables[_table] = rows;
                    }
                    return rows;
                }
            }

            public static Dictionary<string, string> Row(string _table, string _keyColumn, int _key)
            {
                return Rows(_table).Find(r => Int(r, _keyColumn) == _key);
            }

            public static string Text(Dictionary<string, string> _row, string _column)
            {
                string text;
                return _row != null && _row.TryGetValue(_column, out text) ? text : string.Empty;
            }

            public static int Int(Dictionary<string, string> _row, string _column)
            {
                int value;
                return int.TryParse(Text(_row, _column), out value) ? value : 0;
            }

            public static List<int> IntList(Dictionary<string, string> _row, string _column)
            {
                List<int> list = new List<int>();
                foreach (string part in Text(_row, _column).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int value;
                    if (int.TryParse(part, out value))
                    {
                        list.Add(value);
                    }
                }
                return list;
            }

            public static int GeneralInt(string _key)
            {
                Dictionary<string, string> row = Rows("general").Find(r => Text(r, "Key") == _key);
                return Int(row, "Value");
            }
        }
    }
}
