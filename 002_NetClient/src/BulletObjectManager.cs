/*
 * Pools bullet objects per ammo type and drives the live ones each tick. Pooled bullets sit in a
 * free list and flying bullets in an active list, both keyed by the ammo type's int value. The
 * static Shoot finds launch bones and works out a direction and rotation for each one. For each
 * bullet it fires, it takes an object from Request, calls the bullet's Initialize and registers it
 * with Add. Update, which Initialize subscribes to the game timer, ticks every active bullet and
 * passes those flagged IsNeedDestory to Recyle, which moves them back to the free list. Initialize
 * must run before Request can return anything, and Destroy unsubscribes Update and empties both
 * maps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// 子弹对象管理器
public class BulletObjectManager : Singleton<BulletObjectManager>
{
#region 属性及其方法
    /// <summary>
    /// Bullets currently in flight, keyed by (int)AmmoType. Add creates a type's list the first
    /// time that type is added, so Update checks ContainsKey before touching it.
    /// </summary>
    private Dictionary<int, List<BulletObject>> __active = new Dictionary<int, List<BulletObject>>();
    /// <summary>
    /// Idle bullets waiting for reuse. Only the keys created in Initialize exist here, and Request
    /// returns null with a warning for any other type.
    /// </summary>
    private Dictionary<int, List<BulletObject>> __free = new Dictionary<int, List<BulletObject>>();
    /// <summary>
    /// Scratch list shared by every type block in Update. It collects finished bullets so that they
    /// are removed only after the scan of that type's active list ends.
    /// </summary>
    private List<BulletObject> _deleteList = new List<BulletObject>();
    /// <summary>
    /// Read from config in Initialize and compared in Shoot with a squared caster-to-target
    /// distance, so it works as a squared length.
    /// </summary>
    private static float ShootDirLockDistance;
#endregion

    public BulletObjectManager()
    {
    }

    #region 初始化、销毁  
    /// <summary>
    /// Resets both maps, loads the lock threshold, creates one empty free list for each supported
    /// ammo type and hooks Update into the game timer.
    /// </summary>
    public void Initialize()
    {
        // The clears come first because Dictionary.Add throws on a key that is already present, so
        // a repeated Initialize would fail without them.
        __active.Clear();
        __free.Clear();
        
        ShootDirLockDistance = RefGeneral.GetFloatValue("ShootDirLockDistance");
        // 目前处理的子弹类型
        __free.Add((int)AmmoType.BulletNormal, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletFollow, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletFastBullet, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletCurveThrow, new List<BulletObject>());
        __free.Add((int)AmmoType.Boomerang, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletWaveFollow, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletLaser, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletTransmit, new List<BulletObject>());
        __free.Add((int)AmmoType.BulletTransmitLaser, new List<BulletObject>());
        // No free list is made for BulletMutil or AirTillery. Shoot fires BulletMutil volleys as
        // BulletNormal or BulletFollow objects, and AirTillery never goes through the pool.
        __free.Add((int)AmmoType.BulletFixedTrajectory, new List<BulletObject>());

        // Destroy removes this same delegate. From here on, Update runs on every timer tick.
        GameTimer.Instance.UpdateCallBack.Add(Update);
    }
    #endregion

    #region 驱动器更新
    /// <summary>
    /// Fires one hit for a caster. The AirTillery type is handled first on its own path. Otherwise
    /// it finds launch bones, works out an aim, and fires one bullet per bone, or a fan of bullets
    /// per bone for BulletMutil. It returns false on every path.
    /// </summary>
    public static bool Shoot(ActorInfo _caster, HitEvent _hitEvent, HitData _hit_data, byte _emit_id, uint _skill_inst_id, Transform _parent_effect = null, Actor _target = null)
    {
        bool effectResult = false;
        
        ActorSkillInfo _skillInfo = _caster.SkillMgr.GetSkillInfo(_hitEvent.SkillId);            
        // AirTillery loads a carrier effect and scales it to the caster. It places the effect at
        // the skill target position when BaseTarget is set and uses the carrier's bones only as
        // spawn points. These bullets are BulletCtrl components on effect objects, so the pool and
        // Update never see them.
        if (_hit_data.AmmoType == AmmoType.AirTillery)
        {
            EffectCtrl _ecAirTillery = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_hit_data.ShootEffectName);
            if(_ecAirTillery != null)
            {
                Singleton<SFXPlay>.Instance.ScaleEffect(_ecAirTillery,_caster.Refdata.ActorScale);
                _ecAirTillery.gameObject.SetActive(true);
                if(_hit_data.BaseTarget)
                {
                    _ecAirTillery.transform.position = _skillInfo.GetTargetPos();
                }
                
                List<Transform> _bone_list = _ecAirTillery.transform.SearchTransforms(_hit_data.ShootBoneName);
                if (_bone_list.Count > 1)
                {
                    CatDebugger.LogWarning("发射点数量大于1");
                }
                for (int i = 0; i < _bone_list.Count; i++)
                {
                    EffectCtrl _ec = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_hit_data.AmmoName);
                    if (_ec != null)
                    {
                        _ec.transform.position = _bone_list[i].position;
                        // Every artillery shell starts with its forward axis pointing straight
                        // down, whatever the bone's own orientation.
                        _ec.transform.rotation = Quaternion.LookRotation(Vector3.down);
                        BulletCtrl _b = _ec.AddMissingComponent<BulletCtrl>();
                        // Turning the component off for Initialize and on afterwards means any
                        // enable-time logic in BulletCtrl runs only after it has been initialized.
                        _b.enabled = false;
                        _b.Initialize(_caster.Actor,_hitEvent.SkillId, _hit_data, _emit_id, _skill_inst_id, _hitEvent);
                        _b.enabled = true;
                        _ec.gameObject.SetActive(true);
                    }
                    
                }
                // The carrier is hidden once its bone positions have been read; the spawned shells
                // stay active.
                _ecAirTillery.gameObject.SetActive(false);
            }
            return effectResult;
        }
        List<Transform> bone_list = null;
        // Model searches the caster's own hierarchy. Effect searches the supplied parent effect
        // and leaves the list null when none was passed, as does any other bone type.
        switch (_hit_data.ShootBoneType)
        {
            case ShootBoneParentType.Model:
                {
                    bone_list = _caster.Actor.transform.SearchTransforms(_hit_data.ShootBoneName);
                }
                break;
            case ShootBoneParentType.Effect:
                {
                    if (_parent_effect != null)
                    {
                        bone_list = _parent_effect.SearchTransforms(_hit_data.ShootBoneName);
                    }
                }
                break;
        }

        // With no launch bone, the method logs diagnostics and fires nothing.
        if (bone_list == null || bone_list.Count == 0)
        {
            CatDebugger.LogWarning(string.Format("无法找到发射骨骼{0}！", _hit_data.ShootBoneName));
            CatDebugger.LogWarning(string.Format("当前发射骨骼特效{0}",_parent_effect != null ? _parent_effect.name : "null"));
            CatDebugger.LogWarning(string.Format("当前骨骼寻找模式{0}",_hit_data.ShootBoneType == ShootBoneParentType.Model ? "ShootBoneParentType.Model" : " ShootBoneParentType.Effect"));
            effectResult = false;
            return effectResult;
        }
        
        Quaternion _rotation = Quaternion.identity;
        if (_skillInfo != null && _caster.Actor.TargetActor != null && !_caster.Actor.TargetActor.ActorData.IsDead() && _hit_data.BaseTarget)
        {
            _rotation *= Quaternion.FromToRotation(_caster.Actor.transform.forward, _skillInfo.GetSkillTargetPos() - _caster.Actor.Position);
        }
        BulletObject _bullet = null;

        //锁定发射位置的方向，只跟随弓箭手的位置变化，不跟随目标旋转        
        Vector3 dirvalue;
        Vector3 rotaBaseBone;
        Quaternion quavalue;

        float shootDirLockDist = 0;

        // This stays 0 without a target, so the distance lock below cannot apply then.
        if(_caster.Actor.TargetActor != null)
        {
            shootDirLockDist = Vector3.SqrMagnitude(_caster.Actor.TargetActor.Position - _caster.Position);            
        }
        
        for (int i = 0; i < bone_list.Count; i++)
        {
            var b = bone_list[i];
            // Defaults for each bone: fly along the bone's forward, rotated by the aim correction.
            dirvalue = rotaBaseBone = b.forward;
            quavalue = _rotation * b.rotation;

            // Past the lock distance, the bone is turned briefly toward the target's hit point so
            // its pitch (euler x) can be read. That pitch is then put onto the bone's own yaw and
            // roll. The result gives both the direction and the rotation, replacing the aim
            // correction. The bone's forward is restored afterwards, so the transform is left
            // facing where it did.
            if (_caster.Actor.TargetActor != null && shootDirLockDist > ShootDirLockDistance)
            {
                b.rotation = Quaternion.LookRotation(_caster.Actor.TargetActor.AttackedDeal.hitPos.position - b.position);
                Vector3 tempangle = b.eulerAngles;
                b.forward = dirvalue;
                b.eulerAngles = new Vector3(tempangle.x, b.eulerAngles.y, b.eulerAngles.z);
                rotaBaseBone = b.forward;
                quavalue = b.rotation;
                b.forward = dirvalue;
            }            

            // Every single-bullet branch follows the same steps: take an object of the same type
            // from the pool, initialize it at the bone position and register it as active. A null
            // from Request simply skips the bullet.
            if (_hit_data.AmmoType == AmmoType.BulletNormal)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletNormal);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);                
                }
            }
            //  回力镖
            else if (_hit_data.AmmoType == AmmoType.Boomerang)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.Boomerang);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }            
            else if (_hit_data.AmmoType == AmmoType.BulletFastBullet)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletFastBullet);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }          
            else if (_hit_data.AmmoType == AmmoType.BulletFollow)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletFollow);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b,  quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }

            else if (_hit_data.AmmoType == AmmoType.BulletCurveThrow)
            {
                // The curve throw uses the bone's original forward flattened onto the ground
                // plane, not the pitch-locked direction. The vector is not renormalized, so a bone
                // pitched up by 60° gives a length of 0.5.
                Vector3 flatDirection = dirvalue;
                flatDirection.y = 0;
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletCurveThrow);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, flatDirection, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }

            else if (_hit_data.AmmoType == AmmoType.BulletMutil)
            {
                // Fires count bullets per bone in a horizontal fan spaced angleSpace degrees apart
                // and centred on the bone's yaw.
                int count = _hit_data.shootCount;
                int angleSpace = _hit_data.angleSpace;
                float origiAngle = b.eulerAngles.y;

                float shootAngle = 0;

                // Example with yaw 0 and spacing 10. For count 4 (even): 0 - 1*10 - 5 = -15,
                // wrapped to 345 and shifted to 435, giving offsets -15, -5, 5 and 15. For count 3
                // (odd): 0 - 1*10 = -10, which becomes 440, giving offsets -10, 0 and 10.
                if (count % 2 == 0)
                {
                    shootAngle = origiAngle - ((int)(count * 0.5f - 1) * angleSpace) - 0.5f * angleSpace;
                }
                else
                {
                    shootAngle = origiAngle - ((int)(count * 0.5f)) * angleSpace;
                }
                if (shootAngle < 0)
                {
                    shootAngle += 360;
                }

                // The +90 matches the sin/cos mapping used below. For an angle 90+φ, the vector
                // (-cos, 0, sin) becomes (sin φ, 0, cos φ), which points along Unity yaw φ.
                shootAngle += 90;

                float angleLimit = (count + 1) * angleSpace;

                if (_hit_data.MutilBulletAttackType == MutilBulletType.Normal)
                {
                    Vector3 bulletDir;
                    for (int index = 0; index < count; index++)
                    {
                        // When locked, each bullet aims at the target's hit point and is then
                        // turned about the up axis by its fan offset. For count 3, spacing 10 and
                        // yaw 0, the turns are 440 + i*10 - 90, which is -10, 0 and 10 degrees
                        // modulo 360.
                        if (_caster.Actor.TargetActor != null && shootDirLockDist > ShootDirLockDistance)
                        {
                            dirvalue = b.forward;
                            b.rotation = Quaternion.LookRotation(_caster.Actor.TargetActor.AttackedDeal.hitPos.position - b.position);
                            b.rotation = Quaternion.AngleAxis(shootAngle + (index * angleSpace - (90+origiAngle)), Vector3.up) * b.rotation;                            
                            bulletDir = b.forward;
                            b.forward = dirvalue;
                        }
                        else
                        {
                            var randAngle = (shootAngle + (index * angleSpace)) * Mathf.PI / 180.0f;
                            var x = Mathf.Sin(randAngle);
                            var z = -Mathf.Cos(randAngle);
                            // Without the lock, the fan unit vector is added to the bone forward.
                            // When the bone is level, the sum bisects the two directions, so each
                            // offset is halved (10° becomes 5°).
                            bulletDir = new Vector3(z, 0, x) + rotaBaseBone;
                        }

                        quavalue = Quaternion.LookRotation(bulletDir);
                        // Fan bullets are pooled and ticked as BulletNormal.
                        _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletNormal);
                        if (_bullet != null)
                        {
                            _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, bulletDir, b, quavalue);
                            BulletObjectManager.Instance.Add(_bullet);
                        }
                    }
                }
                else if (_hit_data.MutilBulletAttackType == MutilBulletType.Follow)
                {
                    // Skill distance is stored scaled by 10000, so 50000 gives a search radius of
                    // 5.0. Enemies are the Enemy group for a Friend caster and the Friend group
                    // for any other caster.
                    var bndRefSkill = RefSkill.GetRefData(_hitEvent.SkillId);
                    float distance = bndRefSkill.Distance_f * 0.0001f;

                    BaseBattleManager battleMrg = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
                    int enemyGroupId = _caster.GroupID == (int)GroupID.Friend ? (int)GroupID.Enemy : (int)GroupID.Friend ;
                    var list = battleMrg.GetRangeActorInfo(enemyGroupId, _caster.Position, distance);
                    // With controlCount, the volley shrinks to the enemy count in range. An empty
                    // list then fires nothing. Without it, an empty list fires the full volley at
                    // the caster's own target.
                    if(_hit_data.controlCount && list.Count < count)
                    {
                        count = list.Count;
                    }

                    for (int index = 0; index < count; index++)
                    {
                        var randAngle = (shootAngle + (index * angleSpace)) * Mathf.PI / 180.0f;
                        var x = Mathf.Sin(randAngle);
                        var z = -Mathf.Cos(randAngle);
                        // Unlike the Normal fan, the direction here is the fan vector alone,
                        // without adding the bone's forward.
                        rotaBaseBone = new Vector3(z, 0, x) ;

                       // Before each Initialize, the caster's TargetActor is set to an in-range
                       // enemy, cycling with the modulo. With 2 enemies and 3 bullets the order is
                       // e0, e1, e0, and the caster keeps the last one assigned after Shoot
                       // returns.
                       if (list.Count > 0) _caster.Actor.TargetActor = list[index % list.Count].Actor;
                        quavalue = Quaternion.LookRotation(rotaBaseBone);
                        // Follow fans are pooled and ticked as BulletFollow.
                        _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletFollow);
                        if (_bullet != null)
                        {
                            _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                            BulletObjectManager.Instance.Add(_bullet);
                        }
                    }
                }
            }
            else if (_hit_data.AmmoType == AmmoType.BulletWaveFollow)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletWaveFollow);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }
            else if (_hit_data.AmmoType == AmmoType.BulletLaser)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletLaser);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }
            else if (_hit_data.AmmoType == AmmoType.BulletTransmit)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletTransmit);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }
            else if (_hit_data.AmmoType == AmmoType.BulletTransmitLaser)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletTransmitLaser);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }
            else if (_hit_data.AmmoType == AmmoType.BulletFixedTrajectory)
            {
                _bullet = BulletObjectManager.Instance.Request(AmmoType.BulletFixedTrajectory);
                if (_bullet != null)
                {
                    _bullet.Initialize(_caster.Actor, _hitEvent.SkillId, _hitEvent, _hit_data, _emit_id, _skill_inst_id, b.position, rotaBaseBone, b, quavalue);
                    BulletObjectManager.Instance.Add(_bullet);
                }
            }
        }
        return effectResult;
    }

    /// <summary>
    /// Runs once per timer tick. The same block repeats for all ten pooled types: call Update on
    /// each active bullet, collect those that set IsNeedDestory, then recycle them. A bullet that
    /// finishes during its update leaves the active list in that same tick.
    /// </summary>
    public void Update(float _delta)
    {
        // 更新普通发射子弹
        int key = (int)AmmoType.BulletNormal;
        if (__active.ContainsKey(key))
        {
            // The delete list is shared, so it must be emptied before each type's scan.
            _deleteList.Clear();
            // The scan runs backwards over the active list and never removes anything during the
            // loop. Removal waits until the scan is over, so every index stays valid.
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            // Recyle takes each finished bullet out of the active list and puts it on the free
            // list once the scan has ended.
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新小小范围子弹
        key = (int)AmmoType.BulletFollow;
        // This block follows the same steps for BulletFollow. The blocks run in a fixed order, so
        // types listed earlier are updated first in each tick.
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新范围子弹
        key = (int)AmmoType.BulletFastBullet;
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新回旋飞镖
        key = (int)AmmoType.Boomerang;
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新曲线类型
        key = (int)AmmoType.BulletCurveThrow;
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新雨伞攻击
        key = (int)AmmoType.BulletWaveFollow;
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新激光攻击
        key = (int)AmmoType.BulletLaser;
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新传递激光攻击
        key = (int)AmmoType.BulletTransmitLaser;
        // The two transmit types are updated in the reverse of their Initialize order. Each block
        // is independent, so the order only affects which type moves first in a tick.
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新传递型子弹
        key = (int)AmmoType.BulletTransmit;
        if (__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count - 1; i >= 0; i--)
            {
                __active[key][i].Update(_delta);
                if (__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for (int i = 0; i < _deleteList.Count; i++)
            {
                Recyle(_deleteList[i]);
            }
        }
        // 更新固定轨迹类型子弹
        key = (int)AmmoType.BulletFixedTrajectory;
        if(__active.ContainsKey(key))
        {
            _deleteList.Clear();
            for (int i = __active[key].Count-1; i >= 0; i --)
            {
                __active[key][i].Update(_delta);
                if(__active[key][i].IsNeedDestory)
                {
                    _deleteList.Add(__active[key][i]);
                }
            }
            for(int i = 0;i < _deleteList.Count; i ++)
            {
                Recyle(_deleteList[i]);
            }
        }
    }
    #endregion

    #region 核心业务
    /// <summary>
    /// Returns an idle bullet of the given type, reusing the first free one or constructing the
    /// matching subclass when the free list is empty. The object is not yet active, so callers must
    /// Initialize it and then Add it.
    /// </summary>
    public BulletObject Request(AmmoType _type)
    {
        int key = (int)_type;

        BulletObject _bullet_object = null;
        List<BulletObject> _list;
        // A type with no free list (including BulletMutil and AirTillery) logs a warning and
        // yields null.
        if (!__free.TryGetValue(key, out _list))
        {
            CatDebugger.LogWarning(string.Format("请求的子弹类型不存在,子弹类型为{0}", _type));
            return null;
        }

        if (_list.Count > 0)
        {
            // A reused object comes back as Recyle left it. Only the bullet's Initialize prepares
            // it for the new shot.
            _bullet_object = _list[0];
            _list.RemoveAt(0);
        }
        else
        {
            switch (_type)
            {
                // 普通发射子弹
                case AmmoType.BulletNormal:
                    _bullet_object = new BulletNormal();
                    break;
                // 小范围不穿透子弹
                case AmmoType.BulletFollow:
                    _bullet_object = new BulletFollow();
                    break;
                //  范围进可穿透子弹 
                case AmmoType.BulletFastBullet:
                    _bullet_object = new BulletFast();
                    break;
                // 曲线型子弹
                case AmmoType.BulletCurveThrow:
                    _bullet_object = new BulletCurveThrow();
                    break;
                // 回旋飞镖
                case AmmoType.Boomerang:
                    _bullet_object = new BulletBoomerang();
                    break;
                // 伞形子弹
                case AmmoType.BulletWaveFollow:
                    _bullet_object = new BulletWaveFollow();
                    break;
                // 激光类型
                case AmmoType.BulletLaser:
                    _bullet_object = new BulletLaser();
                    break;
                // 传递型
                case AmmoType.BulletTransmit:
                    _bullet_object = new BulletTransmit();
                    break;
                // 传递激光型
                case AmmoType.BulletTransmitLaser:
                    _bullet_object = new BulletTransmitLaser();
                    break;
                // 固定轨迹
                case AmmoType.BulletFixedTrajectory:
                    _bullet_object = new BulletFixedTrajectory();
                    break;
                default:
                    break;
            }
        }
        // The stamped type is the key that Add and Recyle use later, so it must match the pool the
        // object came from.
        _bullet_object.type = _type;
        return _bullet_object;
    }

    /// <summary>
    /// Registers a bullet for ticking under its stamped type and creates that type's active list if
    /// needed. Nothing stops the same object being added twice, and then it would be updated twice
    /// per tick.
    /// </summary>
    public void Add(BulletObject _bullet_object)
    {
        int key = (int)_bullet_object.type;
        if (!__active.ContainsKey(key))
        {
            __active.Add(key, new List<BulletObject>());
        }
        __active[key].Add(_bullet_object);
    }

    /// <summary>
    /// Moves a bullet from its active list to its free list without resetting it. Both lists must
    /// already exist for its type, or the dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public void Recyle(BulletObject _bullet_object)
    {
        int key = (int)_bullet_object.type;
        __active[key].Remove(_bullet_object);
        __free[key].Add(_bullet_object);
    }

    #endregion

    #region 销毁
    /// <summary>
    /// After this, the free map has no keys, so every Request logs a warning and returns null until
    /// Initialize runs again.
    /// </summary>
    public void Destroy()
    {
        GameTimer.Instance.UpdateCallBack.Del(Update);
        foreach (List<BulletObject> _list in __active.Values)
        {
            _list.Clear();
        }
        __active.Clear();
        foreach (List<BulletObject> _list in __free.Values)
        {
            _list.Clear();
        }
        __free.Clear();
    }
    #endregion
}
