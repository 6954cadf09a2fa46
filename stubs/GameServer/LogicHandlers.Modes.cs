// Stand-in for the game's logic server: the challenge modes. DailyPlayChallengeQuery answers the
// challenge list's counts (used today, a day's allowance: Settings) and the timed modes' hours
// (Settings). The arena, tower, trial, shard raid and boss challenge requests are served from the
// role's data (PlayerStore.Modes.cs); opponents and shard owners are the server's other roles.
using System;
using System.Collections.Generic;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The daily counts start again on a new day.</summary>
        private static void ModesNewDay(PlayerStore.Role _role)
        {
            long today = DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay;
            if (_role.ModesDay == today)
            {
                return;
            }
            _role.ModesDay = today;
            _role.ArenaFightsToday = 0;
            _role.ArenaBoughtToday = 0;
            _role.TowerResetsToday = 0;
            _role.BossFightsToday = 0;
            _role.TrialRunsToday.Clear();
        }

        private static int TrialRunsTotal(PlayerStore.Role _role)
        {
            int runs = 0;
            foreach (int n in _role.TrialRunsToday.Values)
            {
                runs += n;
            }
            return runs;
        }

        /// <summary>
        /// The challenge list (DailyPlayChallengeType): "used,total" of the counted modes, and
        /// "start,end|...;double hours" in minutes of the day for the timed ones.
        /// </summary>
        [Serves(OutCodes.DailyPlayChallengeQuery)]
        private void DailyPlayChallengeQuery(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg2, null);
                return;
            }
            ModesNewDay(role);
            DailyPlayChallengeQueryOk ok = new DailyPlayChallengeQueryOk();
            Action<int, string> add = (_type, _info) => ok._challenge_info.Add(new DailyPlayChallengeInfo { _type_id = (byte)_type, _info = _info });
            add(1, role.ArenaFightsToday + "," + (settings.ArenaDailyFights + role.ArenaBoughtToday));
            add(2, role.BossFightsToday + "," + settings.BossDailyFights);
            add(3, role.TowerResetsToday + "," + settings.TowerDailyResets);
            add(4, TrialRunsTotal(role) + "," + settings.TrialDailyRuns);
            add(5, settings.DuelistHours);
            add(6, settings.WorldBossHours);
            add(7, settings.FreePvpHours);
            _c.Reply(_p, InCodes.DailyPlayChallengeQueryOk, ok);
        }
    }
}
