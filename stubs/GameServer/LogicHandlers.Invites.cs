// Stand-in for the game's logic server: the friend invitations (FriendListWin's invite tab). A
// role's code is made when it is first asked for; another role enters it once (ConfirmInvitation's
// results: 0 done, 1 already invited, 2 empty, 3 unknown, 4 its own). The invitation tasks are
// RefFriendInvite's rows: a task's progress is the number of the role's invitees that meet it
// (type 0: any invitee; another type: invitees of team level requireNum or more), its tiers are
// palyerNum's counts, each giving rewardId times rewardNum's count of the tier.
using System.Collections.Generic;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        [Serves(OutCodes.GetInvitationCode)]
        private void GetInvitationCode(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            while (_c.Role.InviteCode.Length == 0 || store.AllRoles(settings.ServerId).FindAll(r => r.InviteCode == _c.Role.InviteCode).Count > 1)
            {
                _c.Role.InviteCode = PlayerStore.NewToken().Substring(0, 8).ToUpperInvariant();
            }
            store.Save();
            _c.Reply(_p, InCodes.GetInvitationCodeOk, new GetInvitationCodeOk { _code = _c.Role.InviteCode });
        }

        [Serves(OutCodes.ConfirmInvitation)]
        private void ConfirmInvitation(LogicConnection _c, Packet _p)
        {
            ConfirmInvitation body = LogicConnection.Unpack<ConfirmInvitation>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            string code = (body._code ?? string.Empty).Trim();
            PlayerStore.Role inviter = code.Length == 0 ? null : store.AllRoles(settings.ServerId).Find(r => r.InviteCode == code);
            ConfirmInvitationOk ok = new ConfirmInvitationOk { _name = string.Empty };
            if (code.Length == 0)
            {
                ok._result = 2;
            }
            else if (role.InvitedBy != 0)
            {
                ok._result = 1;
                PlayerStore.Role before = RoleOf(role.InvitedBy);
                ok._name = before == null ? string.Empty : before.Name;
            }
            else if (inviter == role)
            {
                ok._result = 4;
            }
            else if (inviter == null)
            {
                ok._result = 3;
            }
            else
            {
                role.InvitedBy = inviter.PlayerId;
                role.InviteOldLevel = role.Level;
                role.InviteOldHeroes = role.Heroes.Count;
                ok._name = inviter.Name;
                store.Save();
                Log.Info(string.Format("logic: {0} was invited by {1}", role.Name, inviter.Name));
            }
            _c.Reply(_p, InCodes.ConfirmInvitationOk, ok);
            if (ok._result == 0)
            {
                InviteBadge(inviter);
            }
        }

        /// <summary>
        /// Lights the invite badge of the inviter, when online, if a tier of one of its invitation
        /// tasks is there to take (FriendModel takes any such notice as the badge on).
        /// </summary>
        private void InviteBadge(PlayerStore.Role _inviter)
        {
            LogicConnection c = InWorld(_inviter.PlayerId);
            if (c != null && ConfigRows("RefFriendInvite").Exists(row =>
            {
                InvitationTaskProgress task = InviteTask(_inviter, row);
                List<int> players = Cells(row, "palyerNum");
                return task._gained_progress < players.Count && task._gained_progress < Cells(row, "rewardNum").Count && task._met_progress >= players[task._gained_progress];
            }))
            {
                c.Notify(InCodes.InvitationCodeRewardRedPointNotify, new InvitationCodeRewardRedPointNotify());
            }
        }

        private List<PlayerStore.Role> Invitees(PlayerStore.Role _role)
        {
            return store.AllRoles(settings.ServerId).FindAll(r => r.InvitedBy == _role.PlayerId);
        }

        [Serves(OutCodes.GetMyInvitationList)]
        private void GetMyInvitationList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            GetMyInvitationListOk ok = new GetMyInvitationListOk();
            foreach (PlayerStore.Role r in Invitees(_c.Role))
            {
                // _diamond is what the invitee recharged: the stand-in's billing takes no payment.
                ok._player_infos.Add(new InvitationInfo
                {
                    _sg_id = ServerNumber,
                    _name = r.Name,
                    _icon = (byte)ModesIcon(r),
                    _old_level = (ushort)r.InviteOldLevel,
                    _new_level = (ushort)r.Level,
                    _old_hero_num = (ushort)r.InviteOldHeroes,
                    _new_hero_num = (ushort)r.Heroes.Count,
                });
            }
            _c.Reply(_p, InCodes.GetMyInvitationListOk, ok);
        }

        /// <summary>A task's progress: the invitees that meet it.</summary>
        private InvitationTaskProgress InviteTask(PlayerStore.Role _role, Dictionary<string, string> _row)
        {
            int id = Cell(_row, "id");
            int met = Invitees(_role).FindAll(r => Cell(_row, "type") == 0 || r.Level >= Cell(_row, "requireNum")).Count;
            int gained;
            _role.InviteGained.TryGetValue(id, out gained);
            return new InvitationTaskProgress { _task_id = (ushort)id, _gained_progress = (ushort)gained, _met_progress = (ushort)met };
        }

        [Serves(OutCodes.GetInvitationTaskList)]
        private void GetInvitationTaskList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            GetInvitationTaskListOk ok = new GetInvitationTaskListOk();
            foreach (Dictionary<string, string> row in ConfigRows("RefFriendInvite"))
            {
                ok._task_list.Add(InviteTask(_c.Role, row));
            }
            _c.Reply(_p, InCodes.GetInvitationTaskListOk, ok);
        }

        /// <summary>The task's next tier, when its invitees reach it.</summary>
        [Serves(OutCodes.GetInvitationReward)]
        private void GetInvitationReward(LogicConnection _c, Packet _p)
        {
            GetInvitationReward body = LogicConnection.Unpack<GetInvitationReward>(_p);
            Dictionary<string, string> row = body == null ? null : SocialRow("RefFriendInvite", "id", body._task_id);
            if (row == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            InvitationTaskProgress task = InviteTask(_c.Role, row);
            List<int> players = Cells(row, "palyerNum");
            List<int> rewards = Cells(row, "rewardNum");
            if (task._gained_progress >= rewards.Count || task._gained_progress >= players.Count || task._met_progress < players[task._gained_progress])
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            GetInvitationRewardOk ok = new GetInvitationRewardOk { _task_id = task._task_id, _met_progress = task._met_progress };
            List<int> changed = new List<int>();
            Give(_c.Role, Cell(row, "rewardId"), (uint)rewards[task._gained_progress], ok._rewards, changed);
            _c.Role.InviteGained[task._task_id] = task._gained_progress + 1;
            ok._gained_progress = (ushort)(task._gained_progress + 1);
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.GetInvitationRewardOk, ok);
        }
    }
}
