/// <summary>
/// Spawns passive defender monsters that stay idle until first hit and then switch to AI control.
/// When one dies, the main hero receives a random buff set from the map info.
/// NewUGCBuffMonsterManager caches the current dungeon stage and battle manager once, builds each
/// monster with them, and ticks every monster each frame. A monster's phase moves from 0 to 1
/// through its BeforeHurt callback, and its Update reads that phase.
/// </summary>
public class NewUGCBuffMonster
{
    private NewUGCBattleManager __battle_manager;

    private ActorInfo __actor_info_cache;
    private Actor __actor_cache;

    private int __phase;

    public NewUGCBuffMonster (int _actor_id, UnityEngine.Vector3 _born_pos, NewUGCDungeonStage _stage, NewUGCBattleManager _battl_manager)
    {
        // The instance id comes from the stage, so ids stay unique within the current dungeon.
        __actor_info_cache = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actor_id, true, true);
        __actor_cache = __actor_info_cache.Actor;
        __actor_info_cache.FighterType = EFighterType.Defencer;

        // These two callbacks drive the rest of the class: a hit changes the phase, and death
        // grants the buff.
        __actor_cache.ActorData.ActionCallBack_OnDead.Add(DeadCallBack);
        __actor_info_cache.ActionCallBack_BeforeHurt.Add(BeforeHurt);

        __actor_info_cache.Position = _born_pos;
        __actor_info_cache.InitBattleProperties();

        __actor_cache.SwitchMatByType(ActorMatType.UGCDefend, __actor_info_cache.Refdata.ModelId);

        _battl_manager.AddActor(__actor_info_cache, 2, EFighterType.Defencer);

        // AI starts disabled so the monster stands still until Update sees phase 1.
        __actor_cache.EnableAIControl(false);

        __battle_manager = _battl_manager;

        __phase = 0;
    }

    public void Update ()
    {
        // Phase 0 forces the model visible and the AI off on every frame. Phase 1 enables the AI
        // once, and the check keeps it from being re-enabled each frame. Nothing resets the phase
        // to 0.
        switch (__phase)
        {
            case 0:
                {
                    __actor_cache.ShowModel(true);
                    if (__actor_cache.AI.enabled)
                        __actor_cache.EnableAIControl(false);
                }
                break;
            case 1:
                {
                    if (!__actor_cache.AI.enabled)
                        __actor_cache.EnableAIControl(true);
                }
                break;
            default:
                break;
        }

    }

    private void BeforeHurt(ActorInfo _actor_info, AttackInfo _attack_info)
    {
        // Any incoming attack moves the phase to 1, before its damage applies, and later hits
        // leave it there.
        __phase = 1;
    }

    private void DeadCallBack ()
    {
        // The integer overload of Random.Range excludes its maximum, so with three entries the
        // index is 0, 1 or 2.
        int _random_buff_index = UnityEngine.Random.Range(0, __battle_manager.BaseMapInfo.randomBuff.Length);
        UGCBuildingMapInfo.RandomBuff _buff_info = __battle_manager.BaseMapInfo.randomBuff[_random_buff_index];

        Player _main_player = Singleton<PlayerMgr>.Instance.GetMainHero();
        // If the hero is missing or dead, no buff is given and no message is sent.
        if (_main_player != null && _main_player.ActorData != null && !_main_player.ActorData.IsDead())
        {
            for (int i = 0; i < _buff_info.buffIds.Length; i ++)
            {
                _main_player.ActorData.BuffMgr.AddBuff(_buff_info.buffIds[i], -1);
            }

            MsgSender.SendMsg(SendType.UGCBuffGained, _buff_info.iconId, _buff_info.descript);
        }
    }
}

public class NewUGCBuffMonsterManager
{
    private NewUGCDungeonStage __current_stage;
    private NewUGCBattleManager __battle_manager;

    private System.Collections.Generic.List<NewUGCBuffMonster> __monster_list = new System.Collections.Generic.List<NewUGCBuffMonster>();

    public NewUGCBuffMonsterManager ()
    {
        // The stage and battle manager are cached here, so a manager belongs to the dungeon that
        // was current when it was built.
        __current_stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        __battle_manager = __current_stage.BattleMgr as NewUGCBattleManager;
    }

    public void Create (int _actor_id, UnityEngine.Vector3 _pos)
    {
        NewUGCBuffMonster _new_monster = new NewUGCBuffMonster(_actor_id, _pos, __current_stage, __battle_manager);
        __monster_list.Add(_new_monster);
    }

    public void Update ()
    {
        for (int i = __monster_list.Count - 1; i >= 0; i --)
            __monster_list[i].Update();
    }

    private void OnMonsterDead (NewUGCBuffMonster _monster)
    {
        __monster_list.RemoveAt(__monster_list.IndexOf(_monster));
    }
}
