/*
 * Ties a war flag building to its HQ and to the monster card round timer. The constructor attaches
 * a flag effect chosen by team. On death the effect is recycled, one entry is popped from the
 * parent HQ's FlagStack, and the remaining count picks the configured round time that the monster
 * card manager switches to.
 */
using UnityEngine;

public class NewUGCFlag : NewUGCBuilding
{
    GameObject __effect;

    public NewUGCFlag(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group)
    {
        // parent is null when the given building is not a NewUGCHq, and OnDeadHandler depends on
        // it.
        parent = _parent as NewUGCHq;

        if ( _group == (int)EBattleCampId.PlayerTeam )
        {
            __effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(actorCache.gameObject, "E_warflag_1", actorInfoCache.Refdata.BuffVector, actorInfoCache.Refdata.BuffScale);
        }
        else
        {
            __effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(actorCache.gameObject, "E_warflag_2", actorInfoCache.Refdata.BuffVector, actorInfoCache.Refdata.BuffScale);
        }
    }

    protected override void OnDeadHandler()
    {
        base.OnDeadHandler();

        if (__effect != null)
        {
            Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect);
            __effect = null;
        }
        (parent as NewUGCHq).FlagStack.Pop();

        // Defender flags move the round time to roundPerSecond_2 while flags remain, or to
        // roundPerSecond_3 once none do, and only when the new value is larger, with a tip.
        // Attacker flags set roundPerSecond_2 or roundPerSecond_1 unconditionally.
        if (FightType == EFighterType.Defencer)
        {
            if ( (parent as NewUGCHq).FlagStack.Count > 0 )
            {
                if (__battle_manager.UgcConfigs.roundPerSecond_2 > __battle_manager.UgcConfigs.roundPerSecond_1)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("RoundsTips"), 200f);
                    __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_2);
                }
            }
            else
            {
                if (__battle_manager.UgcConfigs.roundPerSecond_3 > __battle_manager.UgcConfigs.roundPerSecond_2)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("RoundsTips"), 200f);
                    __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_3);
                }
            }
        }
        else
        {
            if ((parent as NewUGCHq).FlagStack.Count > 0)
            {
                __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_2);
            }
            else
            {
                __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_1);
            }
        }
    }

}
