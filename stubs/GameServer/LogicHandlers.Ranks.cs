// Stand-in for the game's logic server: the rank window's boards besides the power and duelist
// lists (those are the social and fight files'). Each board is the server's roles by the board's
// measure (CustomPass: the stars won on the stages; Tower: the top floor passed; Level; Boss: the
// hurt done to the challenge bosses; FreePvP: the melee score), then by level; the cross-server
// melee board is the same roles in pages. A row's check (*QueryRankDetail) answers the heroes of
// the role at that place of its board, the power and duelist boards' rows as well.
using System;
using System.Collections.Generic;
using System.Numerics;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The rows a local board lists.</summary>
        private const int RankRows = 50;

        /// <summary>The server's roles by a measure, best first; ties by level, then the older role.</summary>
        private List<PlayerStore.Role> Ranking(Func<PlayerStore.Role, long> _measure)
        {
            List<PlayerStore.Role> roles = store.AllRoles(settings.ServerId);
            roles.Sort((a, b) => _measure(a) != _measure(b) ? _measure(b).CompareTo(_measure(a)) : a.Level != b.Level ? b.Level.CompareTo(a.Level) : a.PlayerId.CompareTo(b.PlayerId));
            return roles;
        }

        private static long StarsWon(PlayerStore.Role _role)
        {
            long stars = 0;
            foreach (int bits in _role.StageStars.Values)
            {
                stars += BitOperations.PopCount((uint)bits);
            }
            return stars;
        }

        private static long TopFloor(PlayerStore.Role _role)
        {
            long top = 0;
            foreach (KeyValuePair<int, int> floor in _role.TowerBestStars)
            {
                top = floor.Value > 0 ? Math.Max(top, floor.Key) : top;
            }
            return top;
        }

        private static long LevelOf(PlayerStore.Role _role)
        {
            return _role.Level;
        }

        /// <summary>The stand-in's fights hurt no one (FightHandlers), so every role's boss hurt is 0.</summary>
        private static long BossHurt(PlayerStore.Role _role)
        {
            return 0;
        }

        private static long MeleeScore(PlayerStore.Role _role)
        {
            return _role.FreePvPScore;
        }

        /// <summary>A role's place on a board (0: not among the rows it lists).</summary>
        private static int PlaceOf(List<PlayerStore.Role> _ranking, PlayerStore.Role _role)
        {
            int i = _ranking.IndexOf(_role);
            return i >= 0 && i < RankRows ? i + 1 : 0;
        }

        [Serves(OutCodes.CustomPassQueryRankList)]
        private void CustomPassQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = Ranking(StarsWon);
            CustomPassQueryRankListOk ok = new CustomPassQueryRankListOk { _my_rank = (ushort)PlaceOf(ranking, _c.Role), _my_num_stars = (ushort)StarsWon(_c.Role) };
            for (int i = 0; i < ranking.Count && i < RankRows; i++)
            {
                ok._rank_infos.Add(new CustomPassRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _icon = (byte)ModesIcon(ranking[i]), _num_stars = (ushort)StarsWon(ranking[i]) });
            }
            _c.Reply(_p, InCodes.CustomPassQueryRankListOk, ok);
        }

        [Serves(OutCodes.TowerQueryRankList)]
        private void TowerQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = Ranking(TopFloor);
            TowerQueryRankListOk ok = new TowerQueryRankListOk { _my_rank = (ushort)PlaceOf(ranking, _c.Role), _my_layer = (ushort)TopFloor(_c.Role) };
            for (int i = 0; i < ranking.Count && i < RankRows; i++)
            {
                ok._rank_infos.Add(new TowerRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _icon = (byte)ModesIcon(ranking[i]), _layer = (ushort)TopFloor(ranking[i]) });
            }
            _c.Reply(_p, InCodes.TowerQueryRankListOk, ok);
        }

        [Serves(OutCodes.LevelQueryRankList)]
        private void LevelQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = Ranking(LevelOf);
            LevelQueryRankListOk ok = new LevelQueryRankListOk { _my_rank = (ushort)PlaceOf(ranking, _c.Role) };
            for (int i = 0; i < ranking.Count && i < RankRows; i++)
            {
                ok._rank_infos.Add(new LevelRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _icon = (byte)ModesIcon(ranking[i]) });
            }
            _c.Reply(_p, InCodes.LevelQueryRankListOk, ok);
        }

        [Serves(OutCodes.BossQueryRankList)]
        private void BossQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = Ranking(BossHurt);
            BossQueryRankListOk ok = new BossQueryRankListOk { _my_rank = (ushort)PlaceOf(ranking, _c.Role), _my_hurt = (uint)BossHurt(_c.Role) };
            for (int i = 0; i < ranking.Count && i < RankRows; i++)
            {
                ok._rank_infos.Add(new BossRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _icon = (byte)ModesIcon(ranking[i]), _hurt = (uint)BossHurt(ranking[i]) });
            }
            _c.Reply(_p, InCodes.BossQueryRankListOk, ok);
        }

        [Serves(OutCodes.FreePvPQueryLocalRankList)]
        private void FreePvPQueryLocalRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = Ranking(MeleeScore);
            FreePvPQueryLocalRankListOk ok = new FreePvPQueryLocalRankListOk { _my_rank = (uint)PlaceOf(ranking, _c.Role), _my_score = _c.Role.FreePvPScore };
            for (int i = 0; i < ranking.Count && i < RankRows; i++)
            {
                ok._rank_infos.Add(new FreePvPRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _icon = (byte)ModesIcon(ranking[i]), _score = ranking[i].FreePvPScore });
            }
            _c.Reply(_p, InCodes.FreePvPQueryLocalRankListOk, ok);
        }

        /// <summary>The cross-server melee board: the page asked of the melee ranking (this one server's roles).</summary>
        [Serves(OutCodes.FreePvPQueryWorldRankList)]
        private void FreePvPQueryWorldRankList(LogicConnection _c, Packet _p)
        {
            FreePvPQueryWorldRankList body = LogicConnection.Unpack<FreePvPQueryWorldRankList>(_p);
            if (_c.Role == null || body == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = Ranking(MeleeScore);
            FreePvPQueryWorldRankListOk ok = new FreePvPQueryWorldRankListOk { _my_rank = (uint)(ranking.IndexOf(_c.Role) + 1), _my_score = _c.Role.FreePvPScore };
            for (long i = (long)body._page * body._page_size; i < ranking.Count && i < (long)(body._page + 1) * body._page_size; i++)
            {
                PlayerStore.Role role = ranking[(int)i];
                ok._rank_infos.Add(new FreePvPRankInfo2 { _rank = (ushort)(i + 1), _sg_id = ServerNumber, _name = role.Name, _level = (ushort)role.Level, _icon = (byte)ModesIcon(role), _score = role.FreePvPScore });
            }
            _c.Reply(_p, InCodes.FreePvPQueryWorldRankListOk, ok);
        }

        /// <summary>The heroes of the role at a place of a board, or null (OpNg answered) when none is there.</summary>
        private static List<HeroInfo3> RankHeroes(LogicConnection _c, Packet _p, List<PlayerStore.Role> _ranking, int _rank)
        {
            if (_c.Role == null || _rank < 1 || _rank > _ranking.Count)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return null;
            }
            return _ranking[_rank - 1].Heroes.ConvertAll(h => new HeroInfo3 { _hero_id = (ushort)h.Id, _level = (byte)h.Level, _star = (byte)h.Star, _breach_level = (byte)h.Breach, _rune_level = (byte)h.Rank });
        }

        /// <summary>The power board lists the roles by level (every role's power is 0): so does its row check.</summary>
        [Serves(OutCodes.PowerQueryRankDetail)]
        private void PowerQueryRankDetail(LogicConnection _c, Packet _p)
        {
            PowerQueryRankDetail body = LogicConnection.Unpack<PowerQueryRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, Ranking(LevelOf), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.PowerQueryRankDetailOk, new PowerQueryRankDetailOk { _heros = heroes });
        }

        [Serves(OutCodes.DuelistQueryRankDetail)]
        private void DuelistQueryRankDetail(LogicConnection _c, Packet _p)
        {
            DuelistQueryRankDetail body = LogicConnection.Unpack<DuelistQueryRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, DuelistRanking(), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.DuelistQueryRankDetailOk, new DuelistQueryRankDetailOk { _heros = heroes });
        }

        [Serves(OutCodes.CustomPassQueryRankDetail)]
        private void CustomPassQueryRankDetail(LogicConnection _c, Packet _p)
        {
            CustomPassQueryRankDetail body = LogicConnection.Unpack<CustomPassQueryRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, Ranking(StarsWon), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.CustomPassQueryRankDetailOk, new CustomPassQueryRankDetailOk { _heros = heroes });
        }

        [Serves(OutCodes.TowerQueryRankDetail)]
        private void TowerQueryRankDetail(LogicConnection _c, Packet _p)
        {
            TowerQueryRankDetail body = LogicConnection.Unpack<TowerQueryRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, Ranking(TopFloor), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.TowerQueryRankDetailOk, new TowerQueryRankDetailOk { _heros = heroes });
        }

        [Serves(OutCodes.LevelQueryRankDetail)]
        private void LevelQueryRankDetail(LogicConnection _c, Packet _p)
        {
            LevelQueryRankDetail body = LogicConnection.Unpack<LevelQueryRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, Ranking(LevelOf), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.LevelQueryRankDetailOk, new LevelQueryRankDetailOk { _heros = heroes });
        }

        [Serves(OutCodes.BossQueryRankDetail)]
        private void BossQueryRankDetail(LogicConnection _c, Packet _p)
        {
            BossQueryRankDetail body = LogicConnection.Unpack<BossQueryRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, Ranking(BossHurt), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.BossQueryRankDetailOk, new BossQueryRankDetailOk { _heros = heroes });
        }

        [Serves(OutCodes.FreePvPQueryLocalRankDetail)]
        private void FreePvPQueryLocalRankDetail(LogicConnection _c, Packet _p)
        {
            FreePvPQueryLocalRankDetail body = LogicConnection.Unpack<FreePvPQueryLocalRankDetail>(_p);
            List<HeroInfo3> heroes = RankHeroes(_c, _p, Ranking(MeleeScore), body == null ? 0 : body._rank);
            if (heroes != null) _c.Reply(_p, InCodes.FreePvPQueryLocalRankDetailOk, new FreePvPQueryLocalRankDetailOk { _heros = heroes });
        }
    }
}
