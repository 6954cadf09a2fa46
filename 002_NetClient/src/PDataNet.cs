using System.Collections.Generic;

namespace DragonPlayerInfoInternalModule
{
    /// <summary>
    /// The net battle's data as NetBattleMgr.PreLoad reads it: the fight's stage and the actors
    /// already on its field.
    /// </summary>
    public class PDataNet
    {
        public static readonly PDataNet instance = new PDataNet();

        /// <summary>
        /// The stage of the fight: the id of its RefNetBattleSeting row, 0 before the fight server
        /// has told it.
        /// </summary>
        public int getStageId()
        {
            RefNetBattleSeting setting = Singleton<NetBattleMgr>.Instance.GetRefNetBattleSeting();
            return setting == null ? 0 : setting.id;
        }

        /// <summary>
        /// Adds to _ids the ids available under _key. The one kind kept is
        /// BattlePreloader.equipChipStr: the actor ids of the heroes alive on the field, whose
        /// models are loaded already.
        /// </summary>
        public void getAvailableIds(string _key, HashSet<int> _ids)
        {
            if (_key != BattlePreloader.equipChipStr)
            {
                return;
            }
            foreach (int actorId in Singleton<NetBattleMgr>.Instance.GetAliveHeroActorIds())
            {
                _ids.Add(actorId);
            }
        }
    }
}
