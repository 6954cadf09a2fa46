using System.Collections.Generic;

namespace DragonPlayerInfoInternalModule
{
    /// <summary>
    /// The player's own data as NetBattleMgr.PreLoad reads it: which actors the player already
    /// holds loaded, so their preloading can be skipped.
    /// </summary>
    public class PDataInfo
    {
        public static readonly PDataInfo instance = new PDataInfo();

        /// <summary>
        /// Adds to _ids the ids available under _key. The one kind kept is
        /// BattlePreloader.equipChipStr: the actor ids of the heroes in the player's team, whose
        /// models came with the team.
        /// </summary>
        public void getAvailableIds(string _key, HashSet<int> _ids)
        {
            if (_key != BattlePreloader.equipChipStr)
            {
                return;
            }
            foreach (TeamMateInfo teamMate in Singleton<PlayerMgr>.Instance.PlayerInfo.allRoleInfoDict.Values)
            {
                if (teamMate != null && teamMate.Refdata != null)
                {
                    _ids.Add(teamMate.Refdata.Id);
                }
            }
        }
    }
}
