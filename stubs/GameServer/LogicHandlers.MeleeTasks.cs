// Stand-in for the game's logic server: the melee's daily tasks (RefFreePvPTask). A task's
// progress is the role's melee fights of the day, up to the task's requireNum (the table names no
// other measure); FreePvPQueryDailyTask lists every task with its progress and whether its reward
// was taken, FreePvPDailyTaskRewards gives a met task's rewardId/rewardNum once a day. A melee
// fight that meets a task tells the role (FreePvPDailyTaskNotify: the task button's red point).
using System;
using System.Collections.Generic;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        private static int MeleeTaskProgress(PlayerStore.Role _role, Dictionary<string, string> _task)
        {
            return Math.Min(_role.MeleeFightsToday, HeroConfig.Int(_task, "requireNum"));
        }

        /// <summary>A melee fight of the role is over (callers hold store.Lock and save).</summary>
        private void MeleeTaskFought(PlayerStore.Role _role)
        {
            ModesNewDay(_role);
            _role.MeleeFightsToday++;
            if (HeroConfig.Rows("RefFreePvPTask").Exists(t => HeroConfig.Int(t, "requireNum") == _role.MeleeFightsToday))
            {
                ConnectionsOf(_role).ForEach(c => c.Notify(InCodes.FreePvPDailyTaskNotify, new FreePvPDailyTaskNotify()));
            }
        }

        [Serves(OutCodes.FreePvPQueryDailyTask)]
        private void FreePvPQueryDailyTask(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            ModesNewDay(_c.Role);
            FreePvPQueryDailyTaskOk ok = new FreePvPQueryDailyTaskOk();
            foreach (Dictionary<string, string> task in HeroConfig.Rows("RefFreePvPTask"))
            {
                int id = HeroConfig.Int(task, "id");
                ok._list.Add(new FreePvPDailyTaskInfo { _id = (byte)id, _progress = (ushort)MeleeTaskProgress(_c.Role, task), _got = _c.Role.MeleeTasksGot.Contains(id) });
            }
            _c.Reply(_p, InCodes.FreePvPQueryDailyTaskOk, ok);
        }

        [Serves(OutCodes.FreePvPDailyTaskRewards)]
        private void FreePvPDailyTaskRewards(LogicConnection _c, Packet _p)
        {
            FreePvPDailyTaskRewards body = LogicConnection.Unpack<FreePvPDailyTaskRewards>(_p);
            Dictionary<string, string> task = body == null ? null : HeroConfig.Row("RefFreePvPTask", "id", body._id);
            if (_c.Role != null)
            {
                ModesNewDay(_c.Role);
            }
            if (task == null || _c.Role == null || _c.Role.MeleeTasksGot.Contains(body._id) || MeleeTaskProgress(_c.Role, task) < HeroConfig.Int(task, "requireNum"))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.MeleeTasksGot.Add(body._id);
            FreePvPDailyTaskRewardsOk ok = new FreePvPDailyTaskRewardsOk();
            List<int> changed = new List<int>();
            GiveListed(_c.Role, task, "rewardId", "rewardNum", ok._rewards, changed);
            _c.Reply(_p, InCodes.FreePvPDailyTaskRewardsOk, ok);
            NotifyGains(_c, _c.Role, changed);
        }
    }
}
