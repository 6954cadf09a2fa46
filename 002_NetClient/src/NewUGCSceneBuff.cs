/*
 * Places a one-shot area buff at a point. Its start and loop effects play at once, and after a
 * one-second wait it fires when the main hero comes within the cast radius. Each chosen actor then
 * gets the configured buffs, shields and a heal scaled by max hit points. NewUGCSceneBuffManager
 * creates buffs, ticks them in its Update and drops each one once its cast is finished.
 */
using System.Collections.Generic;
using UnityEngine;
public class NewUGCSceneBuff
{
    private RefSceneBuff __ref_data_scene_buff;
    private RefBuffEffect __ref_data_buff_effect;
    private float __wait_for_start_time;
    private float __cast_radius_square;
    private float __effect_radius_square;
    private Vector3 __pos;
    private EffectCtrl __start_effect;
    private EffectCtrl __last_effect;
    private bool __is_cast_finished;
    private List<ActorInfo> __calu_actor_list = new List<ActorInfo>();
    public NewUGCSceneBuff(Vector3 _pos, int _scene_buff_id)
    {
        __pos = _pos;
        __ref_data_scene_buff = RefSceneBuff.GetRefData(_scene_buff_id);
        __ref_data_buff_effect = RefBuffEffect.GetRefData(__ref_data_scene_buff.effectId);
        // Radii are stored scaled by 10000 and kept squared so they compare with SqrMagnitude
        // without a square root; a castRadius of 30000 gives 3.0, so 9.0 squared.
        __cast_radius_square = __ref_data_scene_buff.castRadius * 0.0001f;
        __cast_radius_square *= __cast_radius_square;
        __effect_radius_square = __ref_data_scene_buff.effectRadius * 0.0001f;
        __effect_radius_square *= __effect_radius_square;
        CreateEffect();
        // One-second delay before the buff can fire, counted down only while the main hero is
        // alive.
        __wait_for_start_time = 1;
        isCastFinished = false;
    }

    public bool isCastFinished
    {
        get
        {
            return __is_cast_finished;
        }

        set
        {
            __is_cast_finished = value;
        }
    }

    public void Update()
    {
        CastLogic();
    }
    private void CreateEffect()
    {
        if (!string.IsNullOrEmpty(__ref_data_buff_effect.StartEffect))
        {
            __start_effect = Singleton<SFXPlay>.Instance.PlayInPos(__pos, __ref_data_buff_effect.StartEffect, 1);
        }
        if (!string.IsNullOrEmpty(__ref_data_buff_effect.EffectName))
        {
            __last_effect = Singleton<SFXPlay>.Instance.PlayInPos(__pos, __ref_data_buff_effect.EffectName, 1);
        }

    }

    private void CastLogic()
    {
        if (__ref_data_scene_buff == null)
        {
            return;
        }
        if (isCastFinished)
        {
            return;
        }
        // Nothing happens, the countdown included, while there is no living main hero.
        Actor owner = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (owner == null || owner.ActorData==null|| owner.ActorData.IsDead())
        {
            return;
        }
        __wait_for_start_time -= Time.deltaTime;
        if (__wait_for_start_time <= 0f)
        {
            float distanceSqrt = Vector3.SqrMagnitude(owner.Position - __pos);
            if (distanceSqrt <= __cast_radius_square)
            {
                __calu_actor_list.Clear();
                // With the self target, only the hero is buffed; otherwise the hero's group actors
                // standing within the effect radius are.
                if (__ref_data_scene_buff.target == SceneBuffEffectTarget.self)
                {
                    __calu_actor_list.Add(owner.ActorData);
                }
                else
                {
                    // When the target is not Self, the buff applies to the actors in the hero's group
                    // that stand within the effect radius of the buff.
                    __calu_actor_list.AddRange(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetGroupActorList(owner.ActorData.GroupID));
                    __calu_actor_list.RemoveAll(x => Vector3.SqrMagnitude(x.Position - __pos) > __effect_radius_square);
                }

                for (int i = 0; i < __calu_actor_list.Count; i++)
                {
                    ActorInfo info = __calu_actor_list[i];
                    
                    for (int j = 0; j < __ref_data_scene_buff.buffId.Count; j++)
                    {
                        info.BuffMgr.AddBuff(__ref_data_scene_buff.buffId[j], -1);
                    }
                    for (int j = 0; j < __ref_data_scene_buff.shieldId.Count; j++)
                    {
                        info.ShieldMgr.Add(__ref_data_scene_buff.shieldId[j], null);
                    }
                    // healPer is scaled by 10000 of max hit points, for example 2000 with 5000 max
                    // hit points heals 1000.
                    int healValue = (int)(__ref_data_scene_buff.healPer * 0.0001f * info.Properties.Get(ActorPropertyType.MaxHp).Value);
                    info.Properties.Hp.Value += healValue;
                    info.OnHeal(healValue);


                    if (__ref_data_buff_effect != null && !string.IsNullOrEmpty(__ref_data_buff_effect.EndEffect))
                    {
                        Singleton<SFXPlay>.Instance.PlayInPos(__pos, __ref_data_buff_effect.EndEffect, 1);
                    }
                    if (__start_effect != null)
                    {
                        Singleton<SFXPlay>.Instance.StopSfx(__start_effect);
                    }
                    if (__last_effect != null)
                    {
                        Singleton<SFXPlay>.Instance.StopSfx(__last_effect);
                    }
                    // The flag is set inside the loop, so every listed actor is still processed.
                    // If the list is empty, the cast stays unfinished and is retried on the next
                    // frame.
                    isCastFinished = true;
                }
            }
        }
    }
}
public class NewUGCSceneBuffManager
{
    private List<NewUGCSceneBuff> __sceneBuffList = new List<NewUGCSceneBuff>();
    public NewUGCSceneBuffManager()
    { }

    public NewUGCSceneBuff Create(Vector3 _pos, int _scene_buff_id)
    {
        NewUGCSceneBuff buff = new NewUGCSceneBuff(_pos, _scene_buff_id);
        __sceneBuffList.Add(buff);
        return buff;
    }

    public void Update()
    {
        // Iterates backwards so removing a finished buff does not skip the next one.
        for (int i = __sceneBuffList.Count - 1; i >= 0; i--)
        {
            __sceneBuffList[i].Update();
            if (__sceneBuffList[i].isCastFinished)
            {
                __sceneBuffList.RemoveAt(i);
            }
        }
    }
}
