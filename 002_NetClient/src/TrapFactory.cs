/*
 * Spawns skill traps and dungeon traps. CreateTrap loads the hit data's effect, scales and turns
 * it, then sets it up in one of two ways. A mine is kept in a per-caster queue capped by
 * maxHitTargetNum; a chant trap is placed by its base type. CreateTraps runs CreateTrap for each
 * index in a semicolon list. CreateDungeonTrap builds a trap from its UGC table row by trigger
 * type and registers it with the current stage's battle manager, also as an actor for shooting
 * types.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapFactory : Singleton<TrapFactory>
{
    public void CreateTrap(Transform _parent, float _posX, float _posZ, float _rotY, 
        Actor _caster, HitEvent _event, HitData _data, Actor _target =null, bool _createByBullet = false, byte _emitId = 0 )
    {
        // 联机模式没有地雷
        if (_data.TrapAppearType == TrapAppearType.Mines && Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            return;
        // Only the baseTarget placement reads this; a null result falls back to the passed
        // position.
        var skillInfo = _caster.ActorData.SkillMgr.GetSkillInfo(_event.SkillId);

        EffectCtrl effectctrl = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_data.AmmoName);
        if (effectctrl == null)
            return;

        // 针对需要根据施法者scale进行scale的陷阱的额外处理 
        float scale = _caster.transform.localScale.x;
        // TryGetScale must assign its out value even when it fails, hence the reassignment;
        // without a table row the caster's x scale is used.
        if (!RefSkillRangeScale.TryGetScale(_caster.ActorData.Refdata.Id, _event.SkillId, out scale))
            scale = _caster.transform.localScale.x;
        Singleton<SFXPlay>.Instance.ScaleEffect(effectctrl, scale);

        // 根据父节点的朝向矫正特效朝向
        if (_data.BeginAdjustRotate)
        {
            if (_parent != null)
                effectctrl.transform.rotation = _parent.rotation;
            else
                effectctrl.transform.rotation = Quaternion.Euler(0f, _rotY, 0f);
        }

        // 根据陷阱类型设置
        switch (_data.TrapAppearType)
        {
            case TrapAppearType.Mines:
                List < TrapMine > queue = null;
                if (_caster.ActorData.TryGetValue<List<TrapMine>>("minesQueue", out queue)) 
                {
                    // When the caster already has maxHitTargetNum mines, the oldest is told to
                    // destroy itself before the new one is added. With a cap of 3, the fourth mine
                    // replaces the first. This method does not remove it from the list.
                    if (queue.Count >= _data.maxHitTargetNum) 
                    {
                        TrapMine mine = queue[0];
                        mine.DoDestroy();
                    }
                }
                else
                {
                    queue = new List<TrapMine>();
                    _caster.ActorData.SetValue("minesQueue", queue);
                }
                // The visibility side is the main hero's fighter type, or the caster's own when
                // there is no hero, in which case the mine is always shown.
                EFighterType targetType = _caster.ActorData.FighterType;
                Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
                if (player != null)
                {
                    targetType = player.ActorData.FighterType;
                }

                TrapMine trapMine = effectctrl.AddMissingComponent<TrapMine>();
                // Toggling enabled re-runs the component's disable and enable callbacks when its
                // object is active.
                trapMine.enabled = false;
                trapMine.enabled = true;
                // A mine not marked enemyVisible is moved to the hide position when the caster's
                // side differs from the main hero's.
                if (!_data.enemyVisible && _caster.ActorData.FighterType != targetType)
                {
                    effectctrl.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
                }
                else
                {
                    // The offset is taken in parent space, or from the passed x/z and y rotation
                    // when there is no parent, and the height is pinned to the caster's height.
                    var position = _parent != null ? _parent.TransformPoint(_data.DistanceOffset)
                        : new Vector3(_posX, 0f, _posZ) + Quaternion.Euler(0f, _rotY, 0f) * _data.DistanceOffset;
                    position.y = _caster.Position.y;
                    effectctrl.transform.position = position;
                }
                // The mine is initialized after positioning and is added to the queue last.
                trapMine.Initialize(_caster.ActorData, _event.SkillId, _data);
                effectctrl.gameObject.SetActive(true);
                queue.Add(trapMine);

                break;
            case TrapAppearType.Chant:
                var trapcontroller = effectctrl.AddMissingComponent<TrapChantController>();
                // The controller is given its shooter and Init while disabled, and it is enabled
                // only afterwards.
                trapcontroller.enabled = false;
                trapcontroller.shooter = _caster;
                trapcontroller.Init(_event.SkillId, _caster.SFXEventHelperCache.skillInstId, _data, _createByBullet, _emitId);
                trapcontroller.enabled = true;
                effectctrl.gameObject.SetActive(true);

                switch (_data.TrapBaseType)
                {
                    // followSelf copies the parent's position once; the effect is not parented.
                    case TrapBaseType.followSelf:
                        if (_parent != null)
                        {
                            effectctrl.transform.position = _parent.position;
                        }
                        break;
                    case TrapBaseType.followBone:
                        if (_parent != null && !string.IsNullOrEmpty(_data.followBonePath))
                        {
                            // The bone is looked up under _parent, so nothing is done without a
                            // parent.
                            Transform leftHands = _parent.Find(_data.followBonePath);
                            if (leftHands)
                            {
                                effectctrl.transform.SetParent(leftHands);
                                effectctrl.transform.localPosition = Vector3.zero;
                                effectctrl.transform.localRotation = Quaternion.identity;
                                effectctrl.transform.localScale = Vector3.one;
                            }
                        }
                        break;
                    // followTarget needs no placement here.
                    case TrapBaseType.followTarget:
                        break;
                    case TrapBaseType.baseTarget:
                        // With a live target and skill info the trap starts at the skill's target
                        // position; otherwise it starts at the passed x/z and the caster's height.
                        // A non-zero Distance then moves it forward along the effect's own
                        // rotation, and DistanceOffset is used only when Distance is 0.
                        if (_caster.TargetActor != null && !_caster.TargetActor.ActorData.IsDead() && skillInfo != null)
                        {
                            effectctrl.transform.position = skillInfo.GetSkillTargetPos();
                            if (_data.Distance != 0)
                                effectctrl.transform.position = effectctrl.transform.TransformPoint(0f, 0f, _data.Distance);
                            else if (_data.DistanceOffset != Vector3.zero)
                                effectctrl.transform.position = effectctrl.transform.TransformPoint(_data.DistanceOffset);
                        }
                        else
                        {
                            effectctrl.transform.position = new Vector3(_posX, _caster.Position.y, _posZ);
                            if (_data.Distance != 0)
                                effectctrl.transform.position = effectctrl.transform.TransformPoint(0f, 0f, _data.Distance);
                            else if (_data.DistanceOffset != Vector3.zero)
                                effectctrl.transform.position = effectctrl.transform.TransformPoint(_data.DistanceOffset);
                        }
                        break;
                    default:
                        effectctrl.transform.position = new Vector3(_posX, _caster.Position.y, _posZ);
                        // Here Distance is measured forward from the caster's transform, not from
                        // the passed point, while DistanceOffset is taken from the effect's own
                        // frame.
                        if (_data.Distance != 0)
                            effectctrl.transform.position = _caster.transform.TransformPoint(0f, 0f, _data.Distance);
                        else if (_data.DistanceOffset != Vector3.zero)
                            effectctrl.transform.position = effectctrl.transform.TransformPoint(_data.DistanceOffset);
                        break;
                }

                break;
        }
    }

    public void CreateTraps(Transform _parent, float _posX, float _posZ, float _rotY,
        Actor _caster, HitEvent _event, string _trap_ids, Actor _target = null, bool _createByBullet = false, byte _emitId = 0)
    {
        // Entries are indexes into the event's HitDataList: "0;;2" creates traps from entries 0
        // and 2. Empty or non-numeric parts are skipped, and each number must be a valid index.
        string[] traps_id_str = _trap_ids.Split(';');
        int trap_id = 0;
        for (int i = 0; i < traps_id_str.Length; ++i)
        {
            if (!string.IsNullOrEmpty(traps_id_str[i]))
                if (int.TryParse(traps_id_str[i], out trap_id))
                {
                    CreateTrap(_parent, _posX, _posZ, _rotY, _caster, _event, _event.HitDataList[trap_id], _target, _createByBullet, _emitId);
                }
        }
    }

    public void CreateDungeonTrap(int _trap_id, Vector3 _pos, Vector3 _dir, EFighterType _fight_type, Vector3 _scale = default(Vector3))
    {
        RefUGCTrap trap_ref = RefUGCTrap.GetRefData(_trap_id);
        DungeonTrapBase trap = null;
        // Interval and Condition share one class; any other trigger type leaves trap null and
        // nothing is registered.
        switch (trap_ref.triggerType)
        {
            case UGCTrapType.Interval:
            case UGCTrapType.Condition:
                trap = new DungeonTrapInterval(trap_ref, _pos, _dir, _fight_type, _scale);
                break;
            case UGCTrapType.Multi:
                trap = new DungeonTrapShootMulti(trap_ref, _pos, _dir, _fight_type, _scale);
                break;
            case UGCTrapType.Shoot:
                trap = new DungeonTrapShootNormal(trap_ref, _pos, _dir, _fight_type, _scale);
                break;
            case UGCTrapType.Laser:
                trap = new DungeonTrapShootLazer(trap_ref, _pos, _dir, _fight_type, _scale);
                break;
        }
        var battle_mgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
        if (trap != null)
        {
            battle_mgr.trapList.Add(trap);
            // Shooting traps are also added as actors on the side given by the fight type.
            if (trap_ref.triggerType == UGCTrapType.Laser
                || trap_ref.triggerType == UGCTrapType.Multi 
                || trap_ref.triggerType == UGCTrapType.Shoot)
            {
                battle_mgr.AddActor(trap.TrapActorInfo, (int)_fight_type, _fight_type);
            }
        }
    }
}
