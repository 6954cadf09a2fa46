// Stand-in for the game's logic server: the PvE campaign. It keeps what the client reports (a stage
// fight begun and its result with the stars the client computed, sweeps, bought runs, star rewards
// claimed, dungeon teams) in the role's data (PlayerStore.Pve.cs) and returns it in the EnterWorld
// snapshot. A won stage and each sweep run give the stage's gold and team exp and its reward
// (RefChallenge, RefReward: the first-pass reward on the first win), the team exp raising the team
// level by RefPlayerExp; a star reward gives the currencies its config row names. What only the
// game's config tells (the stages of each chapter, a stage's energy cost, the star rewards) it
// reads from the config data the client's database is built from (002_NetClient/data/config, above
// the program).
using System;
using System.Collections.Generic;
using System.IO;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The stages (normal and elite) of each chapter, as RefChapter lists them.</summary>
        private static SortedDictionary<int, List<int>> ChapterStages()
        {
            SortedDictionary<int, List<int>> chapters = new SortedDictionary<int, List<int>>();
            foreach (Dictionary<string, string> row in ConfigRows("RefChapter"))
            {
                List<int> stages = new List<int>();
                foreach (string column in new[] { "ChallengeIds", "EliteID" })
                {
                    foreach (string id in (row.ContainsKey(column) ? row[column] : string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
                    {
                        stages.Add(int.Parse(id));
                    }
                }
                chapters[Cell(row, "ChapterId")] = stages;
            }
            return chapters;
        }

        /// <summary>The energy a run of the stage takes (RefChallenge costActivity).</summary>
        private static uint StageCost(int _stage)
        {
            Dictionary<string, string> row = ConfigRows("RefChallenge").Find(r => Cell(r, "id") == _stage);
            return row == null ? 0 : (uint)Cell(row, "costActivity");
        }

        /// <summary>Numbers of a config cell ("2;1"), none when empty.</summary>
        private static List<int> CellList(Dictionary<string, string> _row, string _column)
        {
            List<int> values = new List<int>();
            string text;
            if (_row != null && _row.TryGetValue(_column, out text))
            {
                foreach (string part in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    values.Add(int.Parse(part));
                }
            }
            return values;
        }

        /// <summary>
        /// A reward of the config (item ids and counts) given to the role: the currencies it keeps
        /// (1 diamonds, 2 gold) are added and notified; the batch tells the client what was given.
        /// </summary>
        private GainItemBatch GiveReward(LogicConnection _c, List<int> _items, List<int> _counts)
        {
            GainItemBatch batch = new GainItemBatch();
            for (int i = 0; i < _items.Count && i < _counts.Count; i++)
            {
                if (_items[i] == (int)ItemType.Diamond)
                {
                    _c.Role.Diamond += (uint)_counts[i];
                }
                else if (_items[i] == (int)ItemType.Gold)
                {
                    _c.Role.Gold += (uint)_counts[i];
                }
                else
                {
                    continue;
                }
                batch._item_set.Add(new OtherItem2 { _item_id = (ushort)_items[i], _quantity = (uint)_counts[i] });
            }
            NotifyCurrencies(_c, _c.Role);
            return batch;
        }

        /// <summary>
        /// A run's reward of a stage (RefChallenge): its gold and the items of its reward row
        /// (RefReward, each its least count), the first-pass row on the first win; its team exp.
        /// </summary>
        private GainItemBatch StageReward(PlayerStore.Role _role, int _stage, bool _first, List<int> _changed)
        {
            Dictionary<string, string> row = HeroConfig.Row("RefChallenge", "id", _stage);
            GainItemBatch batch = new GainItemBatch();
            if (HeroConfig.Int(row, "Gold") > 0)
            {
                Give(_role, GoldItem, (uint)HeroConfig.Int(row, "Gold"), batch, _changed);
            }
            Dictionary<string, string> reward = HeroConfig.Row("RefReward", "Id", HeroConfig.Int(row, _first ? "fistPassRewardId" : "rewardId"));
            GiveListed(_role, reward, "ItemList", "ItemCountMinList", batch, _changed);
            AddTeamExp(_role, HeroConfig.Int(row, "teamExp"));
            return batch;
        }

        /// <summary>
        /// Team exp within the level: the team goes up while it has the level's RefPlayerExp and a next level exists;
        /// each level reached adds its energyAdd and VigourAdd (TeamLevelUPWin shows the values before it as current less the grant).
        /// </summary>
        private static void AddTeamExp(PlayerStore.Role _role, int _exp)
        {
            _role.Exp += (uint)Math.Max(0, _exp);
            Dictionary<string, string> level = HeroConfig.Row("RefPlayerExp", "Level", _role.Level);
            while (level != null && HeroConfig.Row("RefPlayerExp", "Level", _role.Level + 1) != null && _role.Exp >= HeroConfig.Int(level, "PlayerExp"))
            {
                _role.Exp -= (uint)HeroConfig.Int(level, "PlayerExp");
                _role.Level++;
                _role.LevelRisen = true;
                level = HeroConfig.Row("RefPlayerExp", "Level", _role.Level);
                _role.Energy += (uint)Math.Max(0, HeroConfig.Int(level, "energyAdd"));
                _role.Vigour += (uint)Math.Max(0, HeroConfig.Int(level, "VigourAdd"));
            }
        }

        /// <summary>
        /// The gains of a stage's runs or a won raid: currencies, items, and the team level and exp;
        /// a risen level first as its level-up notice (the shipped data gives a level no reward: an
        /// empty batch), which the client reads as a rise only before UpdateTeamLevelNotify sets the level.
        /// </summary>
        private void NotifyStageGains(LogicConnection _c, List<int> _changed)
        {
            NotifyGains(_c, _c.Role, _changed);
            if (_c.Role.LevelRisen)
            {
                _c.Role.LevelRisen = false;
                _c.Notify(InCodes.UpdateTeamLevelUpRewardNotify, new UpdateTeamLevelUpRewardNotify { _level = (ushort)_c.Role.Level });
            }
            _c.Notify(InCodes.UpdateTeamLevelNotify, new UpdateTeamLevelNotify { _level = (ushort)_c.Role.Level, _exp = _c.Role.Exp });
        }

        /// <summary>Takes the energy of _times runs and tells the client its new energy.</summary>
        private void SpendStageEnergy(LogicConnection _c, int _stage, int _times)
        {
            uint cost = StageCost(_stage) * (uint)_times;
            _c.Role.Energy = _c.Role.Energy > cost ? _c.Role.Energy - cost : 0;
            _c.Notify(InCodes.UpdateEnergyNotify, new UpdateEnergyNotify { _value = _c.Role.Energy });
        }

        /// <summary>
        /// The campaign's part of the snapshot: the newest chapter with stars won, the stars of
        /// every stage of the chapters up to it (the client takes a stage left out there as all
        /// stars won), today's runs and bought resets, the rewards claimed, the dungeon teams.
        /// </summary>
        /// <summary>
        /// Chapter 1's area of the world map (fog 0) opens at each EnterWorld: the snapshot has no
        /// fog state, and the client puts a fog's buildings (the chapter) on the map only as it
        /// clears it, then reports it cleared (WorldFogUnlock).
        /// </summary>
        [AfterEnterWorld]
        private void PveAfterEnterWorld(LogicConnection _c, PlayerStore.Role _role)
        {
            _c.Notify(InCodes.UpdateWorldFogUnlockNotify, new UpdateWorldFogUnlockNotify { _fog_id = 0 });
        }

        [Serves(OutCodes.WorldFogUnlock)]
        private void WorldFogUnlock(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, _c.Role == null ? InCodes.OpNg : InCodes.WorldFogUnlockOk, null);
        }

        [FillsSnapshot]
        private void FillPve(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            _role.StageDayCheck();
            int newest = 0;
            List<int> reached = new List<int>();
            foreach (KeyValuePair<int, List<int>> chapter in ChapterStages())
            {
                reached.AddRange(chapter.Value);
                if (chapter.Value.Exists(s => _role.StageStars.ContainsKey(s) && _role.StageStars[s] != 0))
                {
                    newest = chapter.Key;
                    foreach (int stage in reached)
                    {
                        int star;
                        _role.StageStars.TryGetValue(stage, out star);
                        _info._custom_pass_set._star_set.Add(new CustomPassPart1 { _custom_pass_id = (ushort)stage, _star = (byte)star });
                    }
                    reached.Clear();
                }
            }
            _info._newest_chapter_id = newest.ToString();
            foreach (KeyValuePair<int, int> times in _role.StageTimes)
            {
                _info._custom_pass_set._today_times_set.Add(new CustomPassPart2 { _custom_pass_id = (ushort)times.Key, _today_times = (ushort)times.Value });
            }
            foreach (KeyValuePair<int, int> times in _role.StageBuyTimes)
            {
                _info._custom_pass_set._today_buy_set.Add(new CustomPassPart3 { _custom_pass_id = (ushort)times.Key, _buy_times = (ushort)times.Value });
            }
            foreach (KeyValuePair<int, int> reward in _role.ChapterRewards)
            {
                _info._chapter_set.Add(new CMsg_Chapter { _chapter_id = (ushort)reward.Key, _reward = (ushort)reward.Value });
            }
            _info._star_reward_receive = _role.StarReward;
            foreach (KeyValuePair<int, List<int>> team in _role.DungeonTeams)
            {
                DungeonTeam t = new DungeonTeam { _dungeon_type = (byte)team.Key };
                team.Value.ForEach(h => t._hero_id_set.Add((ushort)h));
                _info._dungeon_team_set.Add(t);
            }
        }

        /// <summary>A team the role saved (SetDungeonTeam), at most three heroes in slot order; its first three heroes while it has saved none.</summary>
        private static List<PlayerStore.Hero> SavedTeam(PlayerStore.Role _role, int _teamId)
        {
            List<int> ids;
            List<PlayerStore.Hero> team = new List<PlayerStore.Hero>();
            if (_role.DungeonTeams.TryGetValue(_teamId, out ids))
            {
                foreach (int id in ids)
                {
                    PlayerStore.Hero h = _role.Heroes.Find(x => x.Id == id);
                    if (h != null && team.Count < 3)
                    {
                        team.Add(h);
                    }
                }
            }
            return team.Count > 0 ? team : _role.Heroes.GetRange(0, Math.Min(3, _role.Heroes.Count));
        }

        /// <summary>Keeps a team (its id and heroes) as the client saves it.</summary>
        [Serves(OutCodes.SetDungeonTeam)]
        private void SetDungeonTeam(LogicConnection _c, Packet _p)
        {
            SetDungeonTeam body = LogicConnection.Unpack<SetDungeonTeam>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.DungeonTeams[body._dungeon_team._dungeon_type] = body._dungeon_team._hero_id_set.ConvertAll(h => (int)h);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            GuildWarTeamSaved(_c, body._dungeon_team._dungeon_type);
            BossTeamSaved(_c.Role, body._dungeon_team._dungeon_type);
        }

        /// <summary>A stage fight begins: the stand-in notes the stage; no drops are set.</summary>
        [Serves(OutCodes.CustomPassFight)]
        private void CustomPassFight(LogicConnection _c, Packet _p)
        {
            CustomPassFight body = LogicConnection.Unpack<CustomPassFight>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.FightStage = body._custom_pass_id;
            _c.Role.FightExtraDropped = false;
            _c.Reply(_p, InCodes.CustomPassFightOk, new CustomPassFightOk());
        }

        /// <summary>
        /// The fight's result: a win adds the stars the client computed to the stage's, counts a
        /// run and takes its energy, and is answered with those stars (CustomPassResult2Ok, which
        /// the client reads); a loss is taken as it is (OpOk: the client shows its failure window itself).
        /// </summary>
        [Serves(OutCodes.CustomPassResult4)]
        private void CustomPassResult4(LogicConnection _c, Packet _p)
        {
            CustomPassResult4 body = LogicConnection.Unpack<CustomPassResult4>(_p);
            if (body == null || _c.Role == null || _c.Role.FightStage == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int stage = _c.Role.FightStage;
            _c.Role.FightStage = 0;
            if (!body._win)
            {
                _c.Reply(_p, InCodes.OpOk, null);
                return;
            }
            int stars;
            bool first = !_c.Role.StageStars.TryGetValue(stage, out stars) || stars == 0;
            _c.Role.StageStars[stage] = stars | body._star;
            _c.Role.StageDayCheck();
            int times;
            _c.Role.StageTimes.TryGetValue(stage, out times);
            _c.Role.StageTimes[stage] = times + 1;
            SpendStageEnergy(_c, stage, 1);
            // The main-line quests count the furthest stage passed (QuestModel compares it with the quest's stage).
            Dictionary<string, string> row = ConfigRows("RefChallenge").Find(r => Cell(r, "id") == stage);
            QuestServerCountType line = row != null && row["challengeType"] == "Elite" ? QuestServerCountType.MLToughStage : QuestServerCountType.MLNormalStage;
            uint passed;
            _c.Role.QuestCounts.TryGetValue((int)line, out passed);
            if (stage > passed)
            {
                AddQuestCount(_c.Role, line, (uint)stage - passed);
            }
            List<int> changed = new List<int>();
            CustomPassResult2Ok ok = new CustomPassResult2Ok { _star = body._star };
            if (first)
            {
                ok._first_reward = StageReward(_c.Role, stage, true, changed);
            }
            else
            {
                ok._extra_reward = StageReward(_c.Role, stage, false, changed);
            }
            NotifyStageGains(_c, changed);
            Log.Info(string.Format("logic: {0} won stage {1} with star bits {2} (now {3}); energy {4}, gold {5}, team level {6} exp {7}", _c.Who, stage, body._star, _c.Role.StageStars[stage], _c.Role.Energy, _c.Role.Gold, _c.Role.Level, _c.Role.Exp));
            _c.Reply(_p, InCodes.CustomPassResult2Ok, ok);
        }

        /// <summary>
        /// A breakable box with the bonus drop broken in the stage's fight (once a fight): one of
        /// each of the stage's random drops (RefChallenge pseudorandomId), put in the bag.
        /// </summary>
        [Serves(OutCodes.CustomPassExtraDrop)]
        private void CustomPassExtraDrop(LogicConnection _c, Packet _p)
        {
            CustomPassExtraDrop body = LogicConnection.Unpack<CustomPassExtraDrop>(_p);
            if (body == null || _c.Role == null || _c.Role.FightStage != body._custom_pass_id || _c.Role.FightExtraDropped)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.FightExtraDropped = true;
            GainItemBatch batch = new GainItemBatch();
            List<int> changed = new List<int>();
            foreach (int item in HeroConfig.IntList(HeroConfig.Row("RefChallenge", "id", body._custom_pass_id), "pseudorandomId"))
            {
                Give(_c.Role, item, 1, batch, changed);
            }
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.CustomPassExtraDropOk, new CustomPassExtraDropOk { _drop = batch._item_set });
        }

        /// <summary>A sweep: one reward batch a run (the stage's reward, its gold and team exp); the runs count for today and take their energy.</summary>
        [Serves(OutCodes.CustomPassSweep)]
        private void CustomPassSweep(LogicConnection _c, Packet _p)
        {
            CustomPassSweep body = LogicConnection.Unpack<CustomPassSweep>(_p);
            if (body == null || _c.Role == null || body._times == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.StageDayCheck();
            int times;
            _c.Role.StageTimes.TryGetValue(body._custom_pass_id, out times);
            _c.Role.StageTimes[body._custom_pass_id] = times + body._times;
            SpendStageEnergy(_c, body._custom_pass_id, body._times);
            List<int> changed = new List<int>();
            CustomPassSweepOk ok = new CustomPassSweepOk();
            for (int i = 0; i < body._times; i++)
            {
                ok._rewards.Add(StageReward(_c.Role, body._custom_pass_id, false, changed));
            }
            NotifyStageGains(_c, changed);
            _c.Reply(_p, InCodes.CustomPassSweepOk, ok);
        }

        /// <summary>Bought runs: today's runs of the stage start again; the purchase is counted.</summary>
        [Serves(OutCodes.CustomPassBuyTimes)]
        private void CustomPassBuyTimes(LogicConnection _c, Packet _p)
        {
            CustomPassBuyTimes body = LogicConnection.Unpack<CustomPassBuyTimes>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.StageDayCheck();
            int bought;
            _c.Role.StageBuyTimes.TryGetValue(body._custom_pass_id, out bought);
            _c.Role.StageBuyTimes[body._custom_pass_id] = bought + 1;
            _c.Role.StageTimes.Remove(body._custom_pass_id);
            store.Save();
            _c.Reply(_p, InCodes.CustomPassBuyTimesOk, new CustomPassBuyTimesOk());
        }

        /// <summary>The star reward of a star total (RefchallengeStarReward): given and remembered as the last claimed.</summary>
        [Serves(OutCodes.CustomPassStarReward)]
        private void CustomPassStarReward(LogicConnection _c, Packet _p)
        {
            CustomPassStarReward body = LogicConnection.Unpack<CustomPassStarReward>(_p);
            if (body == null || _c.Role == null || body._star <= _c.Role.StarReward)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.StarReward = body._star;
            Dictionary<string, string> row = ConfigRows("RefchallengeStarReward").Find(r => Cell(r, "stars") == (int)body._star);
            CustomPassStarRewardOk ok = new CustomPassStarRewardOk { _reward = GiveReward(_c, CellList(row, "reward"), CellList(row, "quanlity")) };
            store.Save();
            _c.Reply(_p, InCodes.CustomPassStarRewardOk, ok);
        }

        /// <summary>A chapter's star reward, normal or elite (RefchallengeChapterStarReward): given and remembered as claimed.</summary>
        [Serves(OutCodes.ChapterStarReward)]
        private void ChapterStarReward(LogicConnection _c, Packet _p)
        {
            ChapterStarReward body = LogicConnection.Unpack<ChapterStarReward>(_p);
            int bit = body == null || body._type == 0 ? 0 : 1 << (body._type - 1);
            int claimed = 0;
            if (body == null || _c.Role == null || (_c.Role.ChapterRewards.TryGetValue(body._chapter_id, out claimed) && (claimed & bit) != 0))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.ChapterRewards[body._chapter_id] = claimed | bit;
            Dictionary<string, string> row = ConfigRows("RefchallengeChapterStarReward").Find(r => Cell(r, "chapter") == body._chapter_id);
            string kind = body._type == (byte)ChapterLevelType.Elite ? "Elite" : "normal";
            ChapterStarRewardOk ok = new ChapterStarRewardOk { _reward = GiveReward(_c, CellList(row, kind + "Reward"), CellList(row, kind + "RewardNum")) };
            store.Save();
            _c.Reply(_p, InCodes.ChapterStarRewardOk, ok);
        }
    }
}
