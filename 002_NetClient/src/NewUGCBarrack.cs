/*
 * Models a defensive barrack in the user-built map mode. It owns lists of traps and turrets and an
 * optional stationed hero. It updates them every frame and destroys them when it dies. On death it
 * also removes one entry from its parent headquarters' Barracks queue. The number of barracks left
 * then picks the round time and music that follow.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewUGCBarrack : NewUGCBuilding
{
    public NewUGCBarrack(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
        : base(_baseBuildingInfo, _group)
    {
        // Stays null unless the given parent is a NewUGCDefendHq.
        parent = _parent as NewUGCDefendHq;
        // MP capacity is half the max HP, so MaxHp 1000 gives MaxMp 500; HP then starts full.
        actorInfoCache.Properties.Set(ActorPropertyType.MaxMp, actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value / 2);
        actorInfoCache.Properties.Set(ActorPropertyType.Hp, actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value);
    }

    public List<NewUGCBuilding> Turrents
    {
        get { return __turrents; }
    }

    public List<NewUGCBuilding> Traps
    {
        get { return __traps; }
    }

    public NewUGCStationHero stationHero;
    private List<NewUGCBuilding> __traps = new List<NewUGCBuilding>();
    private List<NewUGCBuilding> __turrents = new List<NewUGCBuilding>();

    public override void Update()
    {
        base.Update();
        if (stationHero != null)
        {
            // The hero icon message goes out once, on the first update after stationHero is set.
            if (!__has_create_hero_icon)
            {
                MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorDefPlayer, stationHero.ActorData);
                __has_create_hero_icon = true;
            }
            stationHero.Update();
        }
        // Iterating from the end keeps the indices valid if an entry removes itself from the list
        // during its own Update.
        for (int i = __traps.Count - 1; i >= 0; --i)
        {
            __traps[i].Update();
        }
        for (int i = __turrents.Count - 1; i >= 0; --i)
        {
            __turrents[i].Update();
        }
    }

    /// <summary>
    /// Set once the hero icon message has been sent, so it is not sent again.
    /// </summary>
    private bool __has_create_hero_icon;

    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
        actorCache.Animator.Play("Hurt_1");
    }

    protected override void OnDeadHandler()
    {
        base.OnDeadHandler();
        // int.MaxValue damage is used so every child building dies along with the barrack.
        for (int i = __traps.Count - 1; i >= 0; --i)
        {
            __traps[i].Hurt(int.MaxValue);
        }
        for (int i = __turrents.Count - 1; i >= 0; --i)
        {
            __turrents[i].Hurt(int.MaxValue);
        }
        if (stationHero != null)
        {
            stationHero.Hurt(int.MaxValue);
        }
        // Turning off the collider stops the dead barrack from taking further collisions.
        actorCache.GetComponent<CapsuleCollider>().enabled = false;
        actorCache.transform.FindChild("NewEmpty").gameObject.SetActive(false);
        Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Heikuang");
        (parent as NewUGCDefendHq).Barracks.Dequeue();
        if ((parent as NewUGCDefendHq).Barracks.Count > 0)
        {
            // The round time only changes when the next value is larger: with roundPerSecond_1 =
            // 20 and roundPerSecond_2 = 30 it becomes 30, but the music changes either way.
            if (__battle_manager.UgcConfigs.roundPerSecond_2 > __battle_manager.UgcConfigs.roundPerSecond_1)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("RoundsTips"), 200f);
                __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_2);
            }
            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_3t@@tower@@1");
        }
        else
        {
            if (__battle_manager.UgcConfigs.roundPerSecond_3 > __battle_manager.UgcConfigs.roundPerSecond_2)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("RoundsTips"), 200f);
                __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_3);
            }
            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_3t@@tower@@2");
        }
    }
}
