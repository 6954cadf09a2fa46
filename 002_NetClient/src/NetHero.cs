/*
 * Client-side link between a server battle hero instance and a scene Actor with its ActorInfo. It
 * turns server notifications (stop, move, path, skills, hits, dots, shields, summons) into calls
 * on a NetBehaviorObj and on the actor, and turns local input into cast requests sent through
 * ProtoSender. Init must run before the other calls: it hooks actor events, creates the behavior
 * object and sets the network role, and Clear removes the hooks again. A cast request sets a
 * pending flag that blocks further casts and input until OnResp_CastSkill arrives, while extra
 * normal-attack taps wait in a counter that OnSkillComplete drains. Summons and split clones are
 * NetHero instances made through NetBattleMgr and polled every frame until their lifetime ends,
 * and LogicDead tears a hero down together with its clones.
 */
using LitJson;
using NetClient;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//网络英雄
public class NetHero
{
    //-------------------------------------------
    private string s_playerName;
    /// <summary>
    /// Profile values below are set once by the constructor; only the player id can change later,
    /// through BindPlayer.
    /// </summary>
    private int i_playerId;
    private int i_rank;
    private int i_level;
    private int i_stars;
    private int i_power;
    private float f_coolDown;
    //---------
    private bool b_isDead;
    /// <summary>
    /// Set by SetRageMode and cleared only by Init.
    /// </summary>
    private bool b_isRageMode;

    /// <summary>
    /// Network role picked by JudgeAndSetNetObj from the mine and leader flags and pushed to the
    /// behavior object; SetMoveCmd accepts vector moves only in the Opc role.
    /// </summary>
    private ENetObj e_netObj;
    private Actor a_actor;
    private ActorInfo a_actorInfo;
    /// <summary>
    /// Server instance id of this hero; it is sent with every request and is the key used with
    /// NetBattleMgr.GetNetHero.
    /// </summary>
    private ushort i_instId;
    /// <summary>
    /// Set by Init or IsMainPlayer; CastAttack sends requests only when this is true.
    /// </summary>
    private bool b_isMyPlayer;
    private bool b_isLeader;
    private int i_groupId;
    /// <summary>
    /// Drag-back sequence number, seeded by Init and advanced by each OnDragBackNotify, wrapping
    /// from 255 back to 0.
    /// </summary>
    private byte b_dragBackSn;
    /// <summary>
    /// Created fresh in each Init; every idle, movement and cast command ends up here.
    /// </summary>
    private NetBehaviorObj n_netBehaviorObj;
    /// <summary>
    /// Clones owned by this hero: replaced by Follow split skills, commanded by the SetSplit
    /// methods and killed together with the owner in LogicDead.
    /// </summary>
    private List<NetHero> l_splitNetHeros = new List<NetHero>();
    /// <summary>
    /// Cached attack target; ushort.MaxValue means none, in which case CastAttack searches again.
    /// </summary>
    private ushort i_targetInstId;
    //------召伴
    private bool b_isSummon;
    /// <summary>
    /// LocalTime in milliseconds at which a summon dies; -1 disables the check.
    /// </summary>
    private long l_summonLifeTimeMs;
    private string s_summonEffect;
    private float i_summonEffectScale;
    private string s_disappearEffect;
    //------分裂
    private bool b_isSplit;
    /// <summary>
    /// Position of a clone within its owner's set; GetSplitNetHero searches by it.
    /// </summary>
    private byte b_splitIndex;
    /// <summary>
    /// Display delay of a clone, already multiplied by its index plus one in Init.
    /// </summary>
    private uint i_splitDelayMs;
    /// <summary>
    /// LocalTime in milliseconds at which a clone dies; -1 disables the check.
    /// </summary>
    private long l_splitLifeTimeMs;

    //--------
    private List<Vector2> l_moveAlongPossTmp = new List<Vector2>();
    /// <summary>
    /// Scratch list for shield explosion targets, emptied at the end of DoShieldExplosion.
    /// </summary>
    private List<FSSkillHitTarget> l_shieldExplosionTargets = new List<FSSkillHitTarget>();

    public Action<Actor> OnHeroDeformationAction = null;
    public Action<Actor> OnHeroResuscitateAction = null;

    //--------连击与输入锁定
    private float f_clearComboInputCountTime;
    /// <summary>
    /// Number of buffered normal attack taps, capped at 2 by CastAttack and drained by
    /// OnSkillComplete.
    /// </summary>
    private int i_castComboInputCount;
    /// <summary>
    /// True while a cast request awaits its response; it blocks new casts and both input checks.
    /// </summary>
    private bool b_reqCastSkill;
    /// <summary>
    /// Hit stop id from the last hit result; 255 keeps OnFSSkillHitStop from sending.
    /// </summary>
    private byte b_hitStopId;
    /// <summary>
    /// Set while the hero is in hit stun; f_unlockTime holds the LocalTime in milliseconds when the
    /// stun ends.
    /// </summary>
    private bool b_lockInput;
    private float f_unlockTime;

    /// <summary>
    /// Stores only profile values; the actor, role and behavior object do not exist until Init
    /// runs.
    /// </summary>
    public NetHero(int _playerId, string _playerName, ushort _instId, int _rank, int _level, int _stars, int _power
        , float _coolDown)
    {
        i_playerId = _playerId;
        s_playerName = _playerName;
        i_instId = _instId;
        i_rank = _rank;
        i_level = _level;
        i_stars = _stars;
        i_power = _power;
        f_coolDown = _coolDown;
    }
    /// <summary>
    /// Replaces the owner id after construction and logs the change.
    /// </summary>
    public void BindPlayer(int _pid)
    {
        Debug.Log("NetHero.BindPlayer " + _pid);
        i_playerId = _pid;
    }
    public int PlayerId
    {
        get { return i_playerId; }
    }
    public string PlayerName
    {
        get { return s_playerName; }
    }
    public int Rank
    {
        get { return i_rank; }
    }
    public int Level
    {
        get { return i_level; }
    }
    public int Stars
    {
        get { return i_stars; }
    }
    public int Power
    {
        get { return i_power; }
    }
    public float CoolDown
    {
        get { return f_coolDown; }
    }
    public ushort InstId
    {
        get { return i_instId; }
    }
    public bool IsDead
    {
        get { return b_isDead; }
    }
    public bool IsRageMode
    {
        get { return b_isRageMode; }
    }
    public bool IsMainPlayer
    {
        get { return b_isMyPlayer; }
        set { b_isMyPlayer = value; }
    }
    public bool IsLeader
    {
        get { return b_isLeader; }
        // Recomputes the network role at once, so a leadership change reaches the behavior object
        // without waiting for Init.
        set
        {
            b_isLeader = value;
            JudgeAndSetNetObj();
        }
    }
    /// <summary>
    /// Group passed to the NetBattleMgr target and range searches; changing it leaves the network
    /// role alone.
    /// </summary>
    public int GroupId
    {
        get { return i_groupId; }
        set { i_groupId = value; }
    }
    public byte DragBackSn
    {
        get { return b_dragBackSn; }
    }

    public bool IsSummon
    {
        get { return b_isSummon; }
    }
    public bool IsSplit
    {
        get { return b_isSplit; }
    }
    public byte SplitIndex
    {
        get { return b_splitIndex; }
    }
    public uint SplitDelayMs
    {
        get { return i_splitDelayMs; }
    }
    public long SplitLifeTimeMs
    {
        get { return l_splitLifeTimeMs; }
    }

    public ActorInfo ActorInfo
    {
        get { return a_actorInfo; }
    }

    //-------------------------
    private uint DungeonDurationMs { get { return Singleton<NetBattleMgr>.Instance.DungeonDurationMs; } }
    /// <summary>
    /// Both clocks come from NetBattleMgr: LocalTimeMs drives lifetimes and input unlock,
    /// DungeonDurationMs is sent with every request.
    /// </summary>
    private uint LocalTime { get { return Singleton<NetBattleMgr>.Instance.LocalTimeMs; } }
    //-----------------------------------------------
    public void Init(ActorInfo _actorInfo, FSStopState _fsStop, FSMoveState _fsMove, FSMoveAlongState _fsMoveAlong
        , bool _isLeader, bool _isMyPlayer, int _groupId
        , bool _isSummon, long _summonLifeTime, string _summonEffect, float _summonEffectScale, string _disappearEffect
        , bool _isSplit, byte _splitIndex, uint _splitDelay, long _splitLifeTime
        , byte _dragBackSn)
    {

        // Death and rage state are reset because Deformate runs Clear and then Init again on this
        // same object.
        b_isDead = false;
        b_isRageMode = false;

        // _actorInfo must be non-null; its Actor becomes the scene object every later call works
        // on.
        a_actor = _actorInfo.Actor;
        a_actorInfo = _actorInfo;
        b_isMyPlayer = _isMyPlayer;
        b_isLeader = _isLeader;
        i_groupId = _groupId;
        // No target is cached after Init, so the first CastAttack searches for one.
        i_targetInstId = ushort.MaxValue;
        b_dragBackSn = _dragBackSn;

        // Handlers added here are removed in Clear; running Init again without Clear would
        // subscribe them twice.
        a_actor.SFXEventHelperCache.SkillCompleteEvent += OnSkillComplete;
        a_actor.OnBulletSummon += OnBulletSummon;
        a_actor.OnCreateBulletGroundTrap += OnCreateBulletGroundTrap;
        // Plain heroes are shown at once, including the assembled part of a CombinedActor; summons
        // start hidden and clones are shown in their own branch below.
        if (!_isSummon && !_isSplit)
        {
            a_actor.gameObject.SetActive(true);
            if (a_actor is CombinedActor)
            {
                (a_actor as CombinedActor).AssembleActor.gameObject.SetActive(true);
            }
        }
        b_isSummon = _isSummon;
        l_summonLifeTimeMs = _summonLifeTime;
        s_summonEffect = _summonEffect;
        i_summonEffectScale = _summonEffectScale;
        s_disappearEffect = _disappearEffect;
        if (b_isSummon)//设置英雄为召唤物
        {
            // Hides the model and reveals it one frame later, after the summon effect has started.
            SummonShow();
            // Polls the summon lifetime every frame until the hero dies.
            CoDelegator.Coroutine(CO_CheckAlive());
        }

        b_isSplit = _isSplit;
        b_splitIndex = _splitIndex;
        // Clones appear one after another: with a 200 ms delay, index 0 waits 200 ms, index 1
        // waits 400 ms and index 2 waits 600 ms.
        i_splitDelayMs = _splitDelay * (b_splitIndex + 1u);//设置延后显示
        l_splitLifeTimeMs = _splitLifeTime;
        if (b_isSplit)//设置英雄为分裂英雄
        {
            a_actor.gameObject.SetActive(true);
            if (a_actor is CombinedActor)
            {
                (a_actor as CombinedActor).AssembleActor.gameObject.SetActive(true);
            }
            // The lifetime watcher for clones is started here; summons start theirs in the
            // summon branch above.
            CoDelegator.Coroutine(CO_CheckAlive());
        }

        //--------
        n_netBehaviorObj = new NetBehaviorObj(this);


        //--
        JudgeAndSetNetObj();

        //--------------------------------------更新 位置 朝向 移动状态
        int _destroyCom = 0;
        // The behavior object exists and has its role by now, so the commands below reach it; each
        // of the three snapshots is optional and, when present, places the actor and issues its
        // command.
        if (_fsStop == null)
        {
            _destroyCom++;
        }
        else
        {
            // x and z come from the snapshot; y starts at 0 and is replaced by the ground height
            // if the ray below hits.
            a_actor.Position = new Vector3(_fsStop._x, 0f, _fsStop._z);
            // The ray starts 50 units above and reaches down 120 units on the ground mask: for a
            // snapshot at (10, 5) with ground at 2.3 the actor ends at (10, 2.3, 5), and on a miss
            // it stays at y 0.
            Ray _ray = new Ray(a_actor.transform.position + new Vector3(0, 50, 0), Vector3.down);
            RaycastHit _hit;
            if (Physics.Raycast(_ray, out _hit, 120.0f, Layer.GroundMask))
            {
                float _y = _hit.point.y;
                a_actor.Position = new Vector3(_fsStop._x, _y, _fsStop._z);
            }
            a_actor.FaceDirectionImmediately(_fsStop._rot);
            // Leaves the behavior object idle at the snapshot point.
            SetStopCmd(_fsStop._x, _fsStop._z);
        }
        if (_fsMove == null)
        {
            _destroyCom++;
        }
        else
        {
            // Move snapshots take the actor's GroundHeight instead of a raycast.
            a_actor.Position = new Vector3(_fsMove._x, a_actor.GroundHeight, _fsMove._z);
            // The heading is in degrees with x from sine and z from cosine, so 0 faces +z and 90
            // faces +x.
            a_actor.FaceDirectionImmediately(new Vector3(Mathf.Sin(_fsMove._dir * Mathf.Deg2Rad), 0, Mathf.Cos(_fsMove._dir * Mathf.Deg2Rad)).normalized);
            // SetMoveCmd rejects this unless the role is Opc, so only another player's leader
            // resumes a vector move here.
            SetMoveCmd(_fsMove._x, _fsMove._z, _fsMove._rot, _fsMove._dir, _fsMove._speed);
        }
        if (_fsMoveAlong == null)
        {
            _destroyCom++;
        }
        else
        {
            // Resumes a path move with the snapshot's waypoints and speed.
            SetMoveAlongCmd(_fsMoveAlong._poss, _fsMoveAlong._speed, 0.5f);
        }
    }
    /// <summary>
    /// Marks the hero dead, which ends CO_CheckAlive and keeps a pending summon reveal hidden, then
    /// clears the behavior object and removes the handlers Init added.
    /// </summary>
    public void Clear()
    {
        b_isDead = true;
        n_netBehaviorObj.Clear();

        //--
        a_actor.SFXEventHelperCache.SkillCompleteEvent -= OnSkillComplete;
        a_actor.OnBulletSummon -= OnBulletSummon;
        a_actor.OnCreateBulletGroundTrap -= OnCreateBulletGroundTrap;
    }
    public void GameBegin()
    {
    }
    /// <summary>
    /// Runs once per frame until b_isDead is set; summons and clones are checked against their own
    /// lifetime, and any other hero logs an error and stops at once.
    /// </summary>
    IEnumerator CO_CheckAlive()
    {
        while (!b_isDead)
        {
            if (b_isSummon)
            {
                CheckSummonAlive();
            }
            else if (b_isSplit)
            {
                CheckSplitAlive();
            }
            else
            {
                CatDebugger.LogError("CO_CheckAlive err");
                yield break;
            }
            yield return null;
        }
    }
    //-------表现控制部分  召唤物
    public void SummonShow()
    {
        // Hidden first so the model appears only after the summon effect has had a frame to start.
        a_actor.gameObject.SetActive(false);
        CoDelegator.Coroutine(CO_DoShowSummonModel());
    }
    IEnumerator CO_DoShowSummonModel()
    {
        // A missing actor ends the reveal without playing any effect.
        if (a_actor == null)
        {
            yield break;
        }
        // The summon effect is optional; an empty name skips it and the model still appears.
        if (!string.IsNullOrEmpty(s_summonEffect))//召唤特效
        {
            Singleton<SFXPlay>.Instance.PlayInPos(a_actor.Position, s_summonEffect, i_summonEffectScale);
        }
        // Waits one frame; a hero that died during that frame stays hidden.
        yield return null;
        if (b_isDead)
        {
            yield break;
        }
        a_actor.gameObject.SetActive(true);
        a_actor.Play("Show_5", Actor.ShowAction);
    }

    /// <summary>
    /// Acts only when _destory is true: with a disappear effect name it plays that effect at the
    /// actor's position, scaled by the actor's x scale, and destroys the actor info; without one
    /// the actor dies through DeadBySelf.
    /// </summary>
    private void DisappearSummon(bool _destory = false)
    {
        if (a_actor == null)
        {
            return;
        }
        if (_destory)
        {
            if (!string.IsNullOrEmpty(s_disappearEffect))
            {
                Singleton<SFXPlay>.Instance.PlayInPos(a_actor.Position, s_disappearEffect, a_actor.transform.localScale.x);
                a_actorInfo.Destroy();
            }
            else
            {
                a_actorInfo.DeadBySelf();
            }
        }
    }

    private void CheckSummonAlive()
    {
        // A lifetime of -1 never expires; with a lifetime of 60000 the summon dies on the first
        // frame LocalTime reaches 60000, and its model is destroyed.
        if (b_isSummon && l_summonLifeTimeMs != -1)
        {
            if (LocalTime >= l_summonLifeTimeMs)//到时消失
            {
                LogicDead(true);
            }
        }
    }

    private void CheckSplitAlive()
    {
        // Same rule for clones, but with LogicDead(false), since a clone destroys its object
        // inside LogicDead itself.
        if (b_isSplit && l_splitLifeTimeMs != -1)
        {
            if (LocalTime >= l_splitLifeTimeMs)//到时消失
            {
                LogicDead(false);
            }
        }
    }

//-----------------------------------
    public void JudgeAndSetNetObj()
    {
        // Mine and leader gives Master, not mine and leader gives Opc, and a non-leader is Npc
        // either way.
        if (b_isMyPlayer)
        {
            if (b_isLeader)
            {
                e_netObj = ENetObj.Master;
            }
            else
            {
                e_netObj = ENetObj.Npc;
            }
        }
        else
        {
            if (b_isLeader)
            {
                e_netObj = ENetObj.Opc;
            }
            else
            {
                e_netObj = ENetObj.Npc;
            }
        }
        //--
        if (n_netBehaviorObj != null)
        {
            // Pushes the role to the behavior object; the null check covers IsLeader being set
            // before Init has created it.
            n_netBehaviorObj.ChgNetObj(e_netObj);
        }
    }
    //---------行为
    public void SetMoveCmd(float _x, float _z, float _rot, float _dir, float _speed)
    {
        // Vector moves from the server apply only to the Opc role; other roles log and ignore
        // them.
        if (e_netObj != ENetObj.Opc)
        {
            CatDebugger.LogError(string.Format("矢量移动错误。 非Opc"
                , i_instId, a_actorInfo.Refdata.ModelId));
            return;
        }
        // Speeds at or below 0.00001, including zero and negative values, are refused.
        if (_speed <= 0.00001f)
        {
            CatDebugger.LogError(string.Format("矢量移动错误。速度为零，实例ID {0}，模型ID {1}"
                , i_instId, a_actorInfo.Refdata.ModelId));
            return;
        }
        // The server direction for vector moves is in degrees. Elsewhere in this class (SetSkillMove,
        // FSSkillRotateToNotify) the direction is used as radians. For example, 90 degrees gives
        // 1.5708 rad and a direction of (1, 0).
        float _angle = 3.1415927f * _dir / 180.0f;
        n_netBehaviorObj.SetMoveCmd(new Vector2(_x, _z), new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)).normalized, false);//矢量移动
    }
    /// <summary>
    /// Rejects speeds at or below 0.00001 with a log and otherwise hands the new speed to the
    /// behavior object.
    /// </summary>
    public void ChangeMoveSpeed(float _speed)
    {
        if (_speed <= 0.00001f)
        {
            CatDebugger.LogError(string.Format("改变速度错误。速度为零，实例ID {0}，模型ID {1}"
                , i_instId, a_actorInfo.Refdata.ModelId));
            return;
        }
        n_netBehaviorObj.ChgMoveSpeed(_speed);

    }
    /// <summary>
    /// Needs a speed above 0.00001 and at least two waypoints, otherwise it logs and returns; a
    /// hidden actor is activated first so the path is visible, then the waypoints are copied as x
    /// and z into the scratch list, handed to the behavior object and cleared.
    /// </summary>
    public void SetMoveAlongCmd(List<FSPos> _poss, float _speed, float _stopR)
    {
        if (_speed <= 0.00001f)
        {
            CatDebugger.LogError(string.Format("路点移动错误。速度为零，实例ID {0}，模型ID {1}"
                , i_instId, a_actorInfo.Refdata.ModelId));
            return;
        }
        if (_poss.Count < 2)
        {
            CatDebugger.LogError("路点移动 路点数量小于 2");
            return;
        }
        if (a_actor == null)
        {
            return;
        }

        if (!a_actor.gameObject.activeInHierarchy)
        {
            a_actor.gameObject.SetActive(true);
        }
        //--------------
        for (int i_p = 0; i_p < _poss.Count; i_p++)
        {
            FSPos _testPos = _poss[i_p];
            Vector2 _posTemp = new Vector2(_testPos._x, _testPos._z);
            l_moveAlongPossTmp.Add(_posTemp);
        }
        n_netBehaviorObj.SetMoveAlongCmd(l_moveAlongPossTmp, true, 0.01f, _speed, false);
        l_moveAlongPossTmp.Clear();
    }
    /// <summary>
    /// Idles the hero at (x, z) with the waiting flag off.
    /// </summary>
    public void SetStopCmd(float _x, float _z)
    {
        n_netBehaviorObj.SetIdleCmd(new Vector2(_x, _z), false);
    }
    /// <summary>
    /// The server pulled the hero back: the sequence advances (254 to 255, 255 to 0), facing and
    /// x/z snap to the server values while the height is kept, and the hero idles there.
    /// </summary>
    public void OnDragBackNotify(float _x, float _z, float _rot)
    {
        if (b_dragBackSn >= 255)
        {
            b_dragBackSn = 0;
        }
        else
        {
            b_dragBackSn++;
        }
        a_actor.FaceDirectionImmediately(_rot);
        a_actor.Position = new Vector3(_x, a_actor.Position.y, _z);
        n_netBehaviorObj.SetIdleCmd(new Vector2(_x, _z), false);
    }
    /// <summary>
    /// Local cast entry point: counts normal attack taps, picks the next combo skill when _skillId
    /// is 0, finds a target and sends a cast request whose answer goes to OnResp_CastSkill.
    /// </summary>
    public void CastAttack(uint _skillId = 0, bool _callByComplete = false, bool _specialSkill = false)
    {
        // Only heroes of the local player send casts.
        if (!b_isMyPlayer)
        {
            return;
        }
        // More than 4 seconds after the last counted tap the buffer starts over.
        if (Time.time > f_clearComboInputCountTime)
        {
            i_castComboInputCount = 0;
        }
        // Only fresh normal attack taps are counted; a replay from OnSkillComplete passes
        // _callByComplete and is not counted again. With a count of 2 a third tap is dropped.
        if (_skillId == 0 && !_callByComplete)//普通连击判断
        {
            if (i_castComboInputCount > 1)//普通是简单连击
            {
                return;
            }
            i_castComboInputCount++;
            f_clearComboInputCountTime = Time.time + 4;
        }
        //***************
        if (b_reqCastSkill)
        {
            // A request is already in flight; the tap stays counted, so OnSkillComplete can replay
            // it when a skill finishes.
            return;
        }
        // Turns a normal attack tap into a concrete skill id from the normalAttack list.
        if (_skillId == 0)//_skillId == 0 代表普通攻击
        {
            if (n_netBehaviorObj.IsCastSkill)//正在打技能，处理连击
            {
                // The current skill action cannot be cancelled yet; the tap waits in the counter.
                if (!n_netBehaviorObj.CanCastSkill)//打技能动作正在进行中，播放下个技能动作标记为假
                {
                    return;
                }
                // Steps to the skill after the one now casting and wraps at the end: with
                // normalAttack [A, B, C], casting B picks C and casting C picks A. If the current
                // skill is not in the list, _skillId stays 0.
                if (a_actor.IsComboing)//能连击
                {
                    for (int i = 0; i < a_actor.ActorData.Refdata.normalAttack.Count; i++)
                    {
                        int _comboedSkillId = a_actor.ActorData.Refdata.normalAttack[i];
                        if (n_netBehaviorObj.SkillId == _comboedSkillId)//当前攻击技能id 正在状态机启动  i代表第几个
                        {
                            if (i + 1 == a_actor.ActorData.Refdata.normalAttack.Count)//下一个动作是当前 技能集合的最后一个
                            {
                                _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[0];
                                break;
                            }
                            else//正常连击
                            {
                                _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[i + 1];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Outside the combo window the chain restarts at the first normal attack.
                    _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[0];
                }
            }
            else
            {
                // Nothing is being cast, so the chain starts at the first normal attack.
                _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[0];
            }
        }
        //**********************
        RefSkill _refSkill = RefSkill.GetRefData((int)_skillId);
        // An unknown skill id, including a 0 left by the combo search, takes back the tap count
        // and sends nothing.
        if (_refSkill == null)
        {
            if (i_castComboInputCount > 0)
            {
                i_castComboInputCount--;
            }
            return;
        }

        NetHero _targetNetHero = null;
        // Reuses the cached target while NetBattleMgr still knows its instance id.
        if (i_targetInstId != ushort.MaxValue)
        {
            _targetNetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(i_targetInstId);
        }
        // A missing or stale target triggers a fresh search, which also refreshes the cache.
        if (_targetNetHero == null)
        {
            _targetNetHero = SearchTargetNetHero();
        }
        Actor _targetActor = _targetNetHero != null ? _targetNetHero.a_actor : null;
        bool _withTarget = _targetActor != null;
        ushort _targetInstId = 0;
        if (_withTarget)
        {
            _targetInstId = (ushort)_targetActor.InstId;
            // Special skills keep the facing CastSpecialSkill already set; other skills turn the
            // hero toward the target.
            if (!_specialSkill)
            {
                a_actor.FaceDirectionImmediately((_targetActor.Position - a_actor.Position).normalized);
            }
        }
        // Read after turning, so the request carries the new facing.
        float _yAngle = a_actor.transform.eulerAngles.y;
        //*************************
        if (a_actor.ActorData.Refdata.normalAttack.Contains((int)_skillId))
        {
            // Normal attacks clear IsCommonAttackComplete; other skills clear IsAttackComplete and
            // end any common attack. An OpNg response sets the cleared flag again.
            a_actor.IsCommonAttackComplete = false;
        }
        else
        {
            a_actor.IsAttackComplete = false;
            if (!a_actor.IsCommonAttackComplete)
            {
                a_actor.IsCommonAttackComplete = true;
            }
        }
        //*************
        b_reqCastSkill = true;
        //************
        n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), true);
        // The pending flag set above blocks casts and input until the response arrives; meanwhile
        // the hero idles in place with the waiting flag on. The request carries position, facing,
        // skill and the target id, which is 0 when there is no target.
        ProtoSender.Send_FSCastSkill(i_instId, _withTarget, _targetInstId,
            a_actor.Position.x, a_actor.Position.z, _yAngle, _skillId, this.DungeonDurationMs, OnResp_CastSkill);
    }
    //*************
    public void OnResp_CastSkill(ProtoSend _protoSend, ProtoRecv _protoRecv, float _x, float _z, float _rot, uint _skillId, ushort _targetInstId, bool _withTarget)
    {
        // The pending flag is cleared for every response code, before the code is examined.
        b_reqCastSkill = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.FSCastSkillOk:
                {
                    FSCastSkillOk _recv = new FSCastSkillOk();
                    _protoRecv.UnPack(_recv);
                    // Accepted: the cast starts through SetSkill with the server's target pose and
                    // summon lists, the current LocalTime as start time, and raceable set.
                    SetSkill(_withTarget, _targetInstId, _recv._target_hero_x, _recv._target_hero_z, _recv._target_hero_rot,
                        _x, _z, _rot, _skillId, _recv._skill_inst_id,
                        _recv._summon_heros, _recv._remove_hero_inst_ids, LocalTime, true);
                }
                break;
            // Refused: buffered taps are dropped, the flag CastAttack cleared is set again, the
            // moba casting flag is reset and the hero idles where it stands. Any other code only
            // clears the pending flag.
            case InCodes.OpNg:
                if (i_castComboInputCount > 0)
                {
                    i_castComboInputCount = 0;
                }
                if (a_actor.ActorData.Refdata.normalAttack.Contains((int)_skillId))
                {
                    a_actor.IsCommonAttackComplete = true;
                }
                else
                {
                    a_actor.IsAttackComplete = true;
                }
                Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill = false;
                n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), false);
                break;
        }
    }

    /// <summary>
    /// Asks NetBattleMgr for a target within this hero's alert ranges over a full 360 degrees, and
    /// caches the result both as i_targetInstId and as the actor's TargetActor; on a miss the cache
    /// goes back to ushort.MaxValue.
    /// </summary>
    public NetHero SearchTargetNetHero()
    {
        NetHero _targetNetHero = Singleton<NetBattleMgr>.Instance.GetTargetNetHero(i_groupId, a_actor.Position
            , a_actor.Direction, a_actor.AlertRanges, 360f);
        if (_targetNetHero == null)
        {
            i_targetInstId = ushort.MaxValue;
            return null;
        }
        i_targetInstId = _targetNetHero.i_instId;
        a_actor.TargetActor = _targetNetHero.a_actor;
        return _targetNetHero;
    }

    /// <summary>
    /// Starts a cast on the behavior object; a hero that is neither summon nor clone also spawns
    /// clones, applies summons and removals, and adds caster shields.
    /// </summary>
    public void SetSkill(bool _withTarget, ushort _targetInstId, float _targetX, float _targetZ, float _targetRot,
        float _x, float _z, float _rot, uint _skillId, uint _skillInstId, List<FSSummonHero> _fsSummonHeros,
        List<ushort> _removeSummonHeroInstIds, uint _startTime, bool _raceable)
    {
        RefSkill _skillRef = RefSkill.GetRefData((int)_skillId);
        if (_skillRef == null)
        {
            // Unknown skills are ignored entirely.
            return;
        }
        Actor _target = null;
        // A target that NetBattleMgr no longer knows turns the cast into an untargeted one with
        // target id 0.
        if (_withTarget)
        {
            NetHero _targetNetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(_targetInstId);
            if (_targetNetHero == null)
            {
                _withTarget = false;
                _targetInstId = 0;
            }
            else
            {
                _target = _targetNetHero.a_actor;
            }
        }
        n_netBehaviorObj.SetCastSkillCmd(_withTarget, _targetInstId, _target, _targetX, _targetZ, _targetRot, _x, _z, _rot, _skillId, _skillInstId, _raceable);
        // These two skill ids also set the actor's IsProtecting flag.
        if (_skillId == 11521 || _skillId == 115121)//临时方案
        {
            a_actor.IsProtecting = true;
        }

        // Summons and clones stop here: they spawn no clones, summons or caster shields.
        if (b_isSummon || b_isSplit)
        {
            return;
        }
        // Follow splits replace the clone set: old clones die first, then SplitNum new ones are
        // created with indices from 0, so SplitNum 3 gives indices 0, 1 and 2; a null from
        // NetBattleMgr is skipped.
        if (_skillRef.SplitType == SplitType.Follow)
        {
            for (byte i_res = 0; i_res < l_splitNetHeros.Count; i_res++)
            {
                NetHero _res_split_netHero = l_splitNetHeros[i_res];
                _res_split_netHero.LogicDead();
            }
            l_splitNetHeros.Clear();
            for (byte i_split = 0; i_split < _skillRef.SplitNum; i_split++)
            {
                NetHero _split_netHero = Singleton<NetBattleMgr>.Instance.CreateSplitNetHero(this, _skillRef, i_split);
                if (_split_netHero==null)
                {
                    continue;
                }
                l_splitNetHeros.Add(_split_netHero);
            }
        }

        // Runs for every accepted cast of a plain hero, even with empty summon and removal lists.
        DoSummon(_skillRef, _fsSummonHeros, _removeSummonHeroInstIds);
        //添加攻击者护盾
        for (int i = 0; i < _skillRef.CasterShields.Count; i++)
        {
            // Each caster shield of the skill is added with this hero's actor info as source.
            a_actorInfo.ShieldMgr.Add(_skillRef.CasterShields[i], a_actorInfo);
        }
    }
    /// <summary>
    /// Linear search of the current clones by split index; returns null when no clone has that
    /// index.
    /// </summary>
    public NetHero GetSplitNetHero(byte _splitIndex)
    {
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero _split = l_splitNetHeros[i];
            if (_split == null)
            {
                continue;
            }
            if (_split.b_splitIndex == _splitIndex)
            {
                return _split;
            }
        }
        return null;
    }
    //-----
    public bool IsSkillWithTarget()
    {
        return n_netBehaviorObj.SkillWithTarget;
    }
    public Vector2 GetSkillTargetNetHeroPosV2()
    {
        return n_netBehaviorObj.SkillTargetNetHeroPosV2;
    }
    public float GetSkillTargetNetHeroRadius()
    {
        return n_netBehaviorObj.SkillTargetNetHeroRadius;
    }
    //-------技能动作相关 一个技能动作完成时，这里被调用
    private void OnSkillComplete()
    {
        // One skill action finished, so one buffered tap is used up, and if taps remain the next
        // combo step is cast. With two taps buffered, the first completion leaves 1 and casts
        // again; the second leaves 0 and stops.
        if (i_castComboInputCount > 0)//有输入次数
        {
            i_castComboInputCount--;
        }
        if (i_castComboInputCount > 0)//还有连击次数,继续出招
        {
            // _callByComplete keeps this replay from being counted as a new tap.
            CastAttack(0, true);
        }
    }
    //----------------------------------技能中的状态控制
    public void SetSkillMove(Vector3 _dir, float _speed)
    {
        Vector3 _pos = a_actor.Position;
        // Skill movement from a world direction: the current x/z and the direction's x/z go to the
        // behavior object.
        n_netBehaviorObj.ChgSkillMoveState(new Vector2(_pos.x, _pos.z), new Vector2(_dir.x, _dir.z), _speed, false);
    }
    /// <summary>
    /// Server skill movement: _dir is in radians here, so π/2 gives direction (1, 0), and the
    /// server position replaces the local one.
    /// </summary>
    public void SetSkillMove(float _x, float _z, float _rot, float _dir, float _speed, float _timestamp)
    {
        n_netBehaviorObj.ChgSkillMoveState(new Vector2(_x, _z), new Vector2(Mathf.Sin(_dir), Mathf.Cos(_dir)), _speed, false);
    }
    //----
    public void SetSkillMoveAlong(List<FSPos> _poss, float _speed, float _stopR)
    {
        // Same checks and scratch-list copy as SetMoveAlongCmd, used for paths inside a skill.
        if (_speed <= 0.00001f)
        {
            CatDebugger.LogError(string.Format("路点移动错误。速度为零，实例ID {0}，模型ID {1}"
                , i_instId, a_actorInfo.Refdata.ModelId));
            return;
        }
        if (_poss.Count < 2)
        {
            CatDebugger.LogError("路点移动 路点数量小于 2");
            return;
        }
        if (a_actor == null)
        {
            return;
        }

        if (!a_actor.gameObject.activeInHierarchy)
        {
            a_actor.gameObject.SetActive(true);
        }
        //--------------
        for (int i_p = 0; i_p < _poss.Count; i_p++)
        {
            FSPos _testPos = _poss[i_p];
            Vector2 _posTemp = new Vector2(_testPos._x, _testPos._z);
            l_moveAlongPossTmp.Add(_posTemp);
        }
        n_netBehaviorObj.SetMoveAlongCmd(l_moveAlongPossTmp, true, 0.01f, _speed, false);
        l_moveAlongPossTmp.Clear();
    }

    /// <summary>
    /// Outside a cast this does nothing; inside one, skill movement stops at the current position
    /// and facing with speed 0.
    /// </summary>
    public void StopSkillMove()
    {
        if (!n_netBehaviorObj.IsCastSkill)
        {
            return;
        }
        Vector3 _pos = a_actor.Position;
        Vector3 _dir = a_actor.Direction;
        n_netBehaviorObj.ChgSkillMoveState(new Vector2(_pos.x, _pos.z), new Vector2(_dir.x, _dir.z), 0, true);
    }
    //-------

    //技能的动作旋转状态下，队伍视角位置发生变化 用方向做偏向
    public void DoSkillRotateTo(Vector3 _dir)
    {
        // Rotation requests apply only during a cast and not while move input is locked.
        if (!n_netBehaviorObj.IsCastSkill)
        {
            return;
        }
        if (n_netBehaviorObj.IsLockMoveInput())
        {
            return;
        }
        n_netBehaviorObj.ChgSkillRotateState(_dir, false);
    }
    /// <summary>
    /// Works only during a cast; a zero direction with the stop flag ends rotation.
    /// </summary>
    public void StopSkillRotate()//表现层摇杆放开，停止旋转 会配合启动技能行走
    {
        if (!n_netBehaviorObj.IsCastSkill)
        {
            return;
        }
        n_netBehaviorObj.ChgSkillRotateState(Vector3.zero, true);
    }
    //dir 是弧度数
    public void FSSkillRotateToNotify(float _dir)
    {
        // _dir is in radians: 0 faces +z and π/2 faces +x.
        n_netBehaviorObj.ChgSkillRotateState(new Vector3(Mathf.Sin(_dir), 0, Mathf.Cos(_dir)), false);
    }
    /// <summary>
    /// Ends skill rotation on the server's request, with no cast check.
    /// </summary>
    public void FSSkillRotateStopNotify()
    {
        n_netBehaviorObj.ChgSkillRotateState(Vector3.zero, true);
    }
    //----------------------------------子弹 地面陷阱与召唤
    private void OnCreateBulletGroundTrap(uint _skillInstId, byte _emitId, float _x, float _z, float _rot, Action<float, float, float> _successCb)
    {
        // Asks the server to place a ground trap; if one already exists the callback gets the
        // server's position and rotation, and for any other response code it gets the requested
        // values.
        ProtoSender.Send_FSCreateBulletGroundTrap(_skillInstId, _emitId, _x, _z, _rot, this.DungeonDurationMs, (ProtoSend _protoSend, ProtoRecv _protoRecv) =>
        {
            if (_protoRecv.InCode == InCodes.FSBulletGroundTrapAlreadyExists)
            {
                FSBulletGroundTrapAlreadyExists _recv = new FSBulletGroundTrapAlreadyExists();
                _protoRecv.UnPack(_recv);
                _successCb(_recv._x, _recv._z, _recv._rot);
            }
            else
            {
                _successCb(_x, _z, _rot);
            }
        });
    }
    private void OnBulletSummon(uint _skillInstId, byte _emitId, byte _summonId, float _bulletPosX, float _bulletPosZ, float _bulletRot)
    {
        // Requests a bullet summon; only FSBulletSummonOk applies the returned summons and
        // removals, and other codes change nothing.
        ProtoSender.Send_FSBulletSummon(_skillInstId, _emitId, _summonId, _bulletPosX, _bulletPosZ, _bulletRot, this.DungeonDurationMs, (ProtoSend _protoSend, ProtoRecv _protoRecv) =>
        {
            if (_protoRecv.InCode == InCodes.FSBulletSummonOk)
            {
                FSBulletSummonOk _recv = new FSBulletSummonOk();
                _protoRecv.UnPack(_recv);
                DoSummon(null, _recv._summon_heros, _recv._remove_hero_inst_ids);
            }
        });
    }
    /// <summary>
    /// Creates each server-listed summon through NetBattleMgr, passing this actor's x scale, then
    /// kills each listed instance with model destruction; ids NetBattleMgr does not know are
    /// skipped.
    /// </summary>
    public void DoSummon(RefSkill _refSkill, List<FSSummonHero> _fsSummonHeros, List<ushort> _fsRemoveHeroInstIds)
    {
        for (int i_summon = 0; i_summon < _fsSummonHeros.Count; i_summon++)
        {
            FSSummonHero _fsSummon = _fsSummonHeros[i_summon];
            NetHero _summonNetHero = Singleton<NetBattleMgr>.Instance.CreateSummonNetHero(a_actor.transform.localScale.x, _fsSummon, null, null, null);
            if (_summonNetHero == null)
            {
                continue;
            }
            // Summons that are dead or have no live actor get no further setup.
            if (_summonNetHero.IsDead)
            {
                continue;
            }
            if (_summonNetHero.a_actor == null)
            {
                continue;
            }
            if (_summonNetHero.a_actor.IsDead)
            {
                continue;
            }
            RotateXYZ _rotate = _summonNetHero.a_actor.GetComponent<RotateXYZ>();
            if (_rotate != null)
            {
                // New summons start without spin; BeginRotateNotify sets the spin speed later.
                _rotate.YSpeed = 0f;
            }
        }
        for (int i_remove = 0; i_remove < _fsRemoveHeroInstIds.Count; i_remove++)
        {
            NetHero _removeNetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(_fsRemoveHeroInstIds[i_remove]);
            if (_removeNetHero == null)
            {
                continue;
            }
            // true destroys the model when the removed hero is a summon.
            _removeNetHero.LogicDead(true);
        }
    }
    /// <summary>
    /// Ignored for dead heroes or actors without a RotateXYZ component; otherwise it turns the
    /// actor by _rotY degrees at once and then sets the spin speed.
    /// </summary>
    public void BeginRotateNotify(float _rotY, float _angerSpeed)
    {
        if (b_isDead)
        {
            return;
        }
        RotateXYZ _rotate = a_actor.GetComponent<RotateXYZ>();
        if (_rotate == null)
        {
            return;
        }
        a_actor.transform.Rotate(0f, _rotY, 0f);
        _rotate.YSpeed = _angerSpeed;
    }
    //**************************
    public void OnFSSkillHitStop(float _x, float _z, float _rot)
    {
        // Sends a hit stop only when the actor is not waiting for hit presentation and the last
        // hit stop id is not 255; a refusal snaps x/z to the server's values and keeps the height.
        if (!a_actor.AttackedDeal.WaitForHitPresent && b_hitStopId != 255)//播放受击端 攻击端卡
        {
            ProtoSender.Send_FSSkillHitStop(i_instId, b_hitStopId, _x, _z, _rot, this.DungeonDurationMs, (ProtoSend _protoSend, ProtoRecv _protoRecv) =>
            {
                if (_protoRecv.InCode == InCodes.FSSkillHitStopNg)
                {
                    FSSkillHitStopNg _recv = new FSSkillHitStopNg();
                    _protoRecv.UnPack(_recv);
                    a_actor.Position = new Vector3(_recv._x, a_actor.Position.y, _recv._z);
                }
            });
        }
    }

    //******回血
    public void OnFSHpRecruit(uint _hp)
    {
        // A heal of 0 is ignored.
        if (_hp != 0)
        {
            a_actorInfo.HealBySelf((int)_hp);
        }
    }

    //*********单卡等等 输入等等，只管输入
    public bool JudgeSkillInput(uint _skillId)
    {
        // Checks run in order: a pending cast request, the behavior object's lock for this skill,
        // then hit stun.
        if (b_reqCastSkill)//发送施法请求中
        {
            return false;
        }
        if (n_netBehaviorObj.IsLockSkillInput(_skillId))//行为状态限制不可使用
        {
            return false;
        }
        if (b_lockInput)
        {
            // Stun expiry unlocks on the first input check after it: with an unlock time of 10500,
            // a check at LocalTime 10400 is refused, and one at 10501 idles the hero and accepts.
            if (LocalTime > f_unlockTime)
            {
                n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), false);
                b_lockInput = false;
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same checks as JudgeSkillInput, with the behavior object's move lock in place of the skill
    /// lock.
    /// </summary>
    public bool JudgeMoveInput()
    {
        if (b_reqCastSkill)//发送施法请求中
        {
            return false;
        }
        if (n_netBehaviorObj.IsLockMoveInput())//行为状态限制不可使用
        {
            return false;
        }
        if (b_lockInput)
        {
            if (LocalTime > f_unlockTime)
            {
                n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), false);
                b_lockInput = false;
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    //-----------------------
    public void SetSplitIdle(Vector2 _posV2, bool _waitingSkill)
    {
        // Forwards the idle command to every clone with the extra true argument; null entries are
        // skipped.
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero _split = l_splitNetHeros[i];
            if (_split == null)
            {
                continue;
            }
            _split.n_netBehaviorObj.SetIdleCmd(_posV2, _waitingSkill, true);
        }
    }
    /// <summary>
    /// Forwards a vector move to every clone, with true as the last argument.
    /// </summary>
    public void SetSplitMove(Vector2 _posV2, Vector2 _dirV2)
    {
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero _split = l_splitNetHeros[i];
            if (_split == null)
            {
                continue;
            }
            _split.n_netBehaviorObj.SetMoveCmd(_posV2, _dirV2, true);
        }
    }
    /// <summary>
    /// Forwards a path move with the same waypoint list to every clone.
    /// </summary>
    public void SetSplitMoveAlong(List<Vector2> _posV2s, bool _reachStand, float _stopR, float _speed)
    {
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero _split = l_splitNetHeros[i];
            if (_split == null)
            {
                continue;
            }
            _split.n_netBehaviorObj.SetMoveAlongCmd(_posV2s, _reachStand, _stopR, _speed, true);
        }
    }
    /// <summary>
    /// Starts the same cast, target and pose on every clone.
    /// </summary>
    public void SetSplitCastSkill(bool _withTarget, ushort _targetInstId, Actor _targetActor,
        float _targetPosX, float _targetPosZ, float _targetRot,
        float _x, float _z, float _rot, uint _skillId, uint _skillInstId, bool _raceable)
    {
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero _split = l_splitNetHeros[i];
            if (_split == null)
            {
                continue;
            }
            _split.n_netBehaviorObj.SetCastSkillCmd(_withTarget, _targetInstId, _targetActor, _targetPosX, _targetPosZ, _targetRot, _x, _z, _rot, _skillId, _skillInstId, _raceable);
        }
    }

    //--------------------狂暴 方案
    public void SetRageMode()//到怒气后就进入狂暴模式 没有变回去的情况，狂暴模式下，如果死亡不会影响队伍结算
    {
        // Rage mode is one-way; a second call does nothing.
        if (b_isRageMode)
        {
            return;
        }
        b_isRageMode = true;
        //--
        CombinedActor _combined = a_actor as CombinedActor;
        // A CombinedActor loses its part here; any other actor only logs, but the rage flag stays
        // set.
        if (_combined != null)
        {
            _combined.PartActorDead();
        }
        else
        {
            CatDebugger.LogError("SetRageMode err");
        }
    }
    /// <summary>
    /// Adds the HP straight to the property and then reports it through OnHeal; each buff id is
    /// added with the same fixed extra arguments as AddBuff.
    /// </summary>
    public void OnEatDropGroundItem(int _addHp, List<int> _buffIds)
    {
        if (_addHp != 0)
        {
            a_actorInfo.Properties.Hp.Value += _addHp;
            a_actorInfo.OnHeal(_addHp, true);
        }
        for (int i = 0; i < _buffIds.Count; i++)
        {
            a_actorInfo.BuffMgr.AddBuff(_buffIds[i], -1, null, 0);
        }
    }
    //---------------------****************************控制表现层位置，英雄不控制自己的位置计算
    public Vector3 Position
    {
        get
        {
           // Position belongs to the actor; this property only forwards.
           return a_actor.Position;
        }
        set
        {
            a_actor.Position=value;
        }
    }
    public Quaternion Rotation
    {
        get { return a_actor.transform.rotation; }
    }
    public void Show()
    {
        // Restarts the show animation from its beginning on layer 0.
        ActorInfo.Actor.Animator.Play("Show_5", 0, 0);
    }
    /// <summary>
    /// Moves this hero onto the actor's deformation actor. The current pose is snapshotted, stats
    /// and flags are copied across, the old actor is emptied and hidden, and matching cooldowns
    /// start on the new actor. The hero is then rebuilt with Clear and Init on the new actor info,
    /// keeping its role, group and drag-back sequence.
    /// </summary>
    public Actor Deformate(int _skillId)
    {
        // The snapshot is taken before the old actor moves to the hide position below; taken
        // later, it would place the new actor there.
        FSStopState _fsStateInfo = new FSStopState();
        _fsStateInfo._hero_inst_id = i_instId;
        _fsStateInfo._rot = Rotation.eulerAngles.y;
        _fsStateInfo._x = Position.x;
        _fsStateInfo._z = Position.z;
        //--------------
        bool _is_captain = b_isLeader;
        bool _is_mine = b_isMyPlayer;
        int _group_id = i_groupId;
        byte _drag_back_sn = b_dragBackSn;
        Actor _transformedActor = a_actor.DeformationActor;
        //-----
        _transformedActor.ActorData.IsAlive.Value = a_actorInfo.IsAlive.Value;
        _transformedActor.ActorData.Properties.Hp.Value = a_actorInfo.Properties.Hp.Value;
        _transformedActor.ActorData.Properties.MaxHp.Value = a_actorInfo.Properties.MaxHp.Value;
        _transformedActor.ActorData.Properties.SuperArmor.Value = a_actorInfo.Properties.SuperArmor.Value;
        _transformedActor.ActorData.Properties.MaxSuperArmor.Value = a_actorInfo.Properties.MaxSuperArmor.Value;
        _transformedActor.ActorData.Rage.Value = a_actorInfo.Rage.Value;
        _transformedActor.ActorData.IsCaptain.Value = _is_captain;
        _transformedActor.InitActorLayer(a_actor.ActorLayer, a_actor.EnemyLayer);
        _transformedActor.InitLifeBar(true, PlayerName);
        _transformedActor.IsProtecting = false;
        // AI control is switched off, and the new actor takes the old position and instance id.
        _transformedActor.EnableAIControl(false);
        _transformedActor.Position = Position;
        _transformedActor.InstId = i_instId;
        //------
        a_actorInfo.BuffMgr.ClearAllBuff();
        a_actorInfo.DotMgr.Clear();
        a_actorInfo.IsCaptain.Value = false;
        Position = Constant.SPECIAL_POSITION_FOR_HIDE;
        // Maps the skill onto the new actor's skill ids: with Refdata.Id 1052 and skill 10503 the
        // id is 105200 + 3 = 105203.
        int _skillActiveId = _transformedActor.ActorData.Refdata.Id * 100 + _skillId % 100;
        ActorSkillInfo activeSkill = _transformedActor.ActorData.SkillMgr.GetSkillInfo(_skillActiveId);
        if (activeSkill != null)
        {
            //释放技能设置
            if (activeSkill.GetSkillCDTime() != 0)
            {
                // A cooldown starts now only for skills that have one.
                activeSkill.SetSkillCDTime(Time.time);
            }
        }
        // Extra cooldowns start for the special, moba and rage skill slots that match.
        if (_transformedActor.ActorData.Refdata.OffsettingSkillId == _skillActiveId)
        {
            ActorSkillInfo Skill_3_Active = _transformedActor.ActorData.SkillMgr.GetSpecialSkillInfo();
            if (Skill_3_Active != null)
            {
                Skill_3_Active.SetSkillCDTime();
            }
        }
        if (_transformedActor.ActorData.Refdata.mobaSkillIds.Contains(_skillActiveId))
        {
            ActorMobaSkillInfo _skillMoba = _transformedActor.ActorData.SkillMgr.GetMobaSkillInfo(_skillActiveId);
            if (_skillMoba != null)
            {
                _skillMoba.SetMobaSkillCD(Time.time);
            }
        }
        if (_transformedActor.ActorData.Refdata.RageSkill_1_Ids.Contains(_skillId))//怒气技能 1
        {
            ActorSkillInfo _skillAnger_1 = _transformedActor.ActorData.SkillMgr.GetRageSkill_1_Info(_skillActiveId);
            if (_skillAnger_1 != null)
            {
                _skillAnger_1.SetSkillCDTime();
            }
        }
        if (_transformedActor.ActorData.Refdata.RageSkill_2_Ids.Contains(_skillActiveId))//怒气技能 2
        {
            ActorSkillInfo _skillAnger_2 = _transformedActor.ActorData.SkillMgr.GetRageSkill_2_Info(_skillActiveId);
            if (_skillAnger_2 != null)
            {
                _skillAnger_2.SetSkillCDTime();
            }
        }
        //-------
        Clear();
        // Rebinds this hero to the new actor through the stop snapshot, as a plain hero that is
        // neither summon nor clone.
        Init(_transformedActor.ActorData, _fsStateInfo, null, null, _is_captain, _is_mine
            , _group_id, false, 0, null, 0f, null, false, 0, 0, 0, _drag_back_sn);
        return _transformedActor;
    }

    public void DoRemoveShield(ushort _shieldId)
    {
        a_actorInfo.ShieldMgr.RemoveWithID(_shieldId);
    }
    public void DoAddShield(ushort _shieldId)
    {
        // Server-granted shields are added with no source actor info.
        a_actorInfo.ShieldMgr.Add(_shieldId, null);
    }

    /// <summary>
    /// Applies a combat effect by its table entry type: lifesteal heals, rage effects set rage to
    /// the value, and bleed, poison, burn and plague add the dot whose id is the value. Other types
    /// change nothing here.
    /// </summary>
    public void DoAddCombatEffect(ushort _effectId, int _effectVal)
    {
        RefStarSoulSkill _data = RefStarSoulSkill.GetRefData(_effectId);
        switch (_data.FourSuitsType)
        {
            case E_StarSoulEffect.AtkTransformLife:
                //吸血
                a_actorInfo.HealBySelf(_effectVal);
                break;
            case E_StarSoulEffect.LoseLifeAddAttack:

                break;
            case E_StarSoulEffect.AtkAddAnger:
                // Rage is replaced by _effectVal, not increased.
                a_actorInfo.Rage.Value = _effectVal;
                break;
            case E_StarSoulEffect.UnderAtkAddAnger:
                a_actorInfo.Rage.Value = _effectVal;
                break;
            case E_StarSoulEffect.AddBuffTime:
                break;
            case E_StarSoulEffect.AtkCauseBleed:
                //出血
                a_actorInfo.DotMgr.Add(_effectVal, null, 0);
                break;
            case E_StarSoulEffect.AtkCausePoison:
                //中毒
                a_actorInfo.DotMgr.Add(_effectVal, null, 0);
                break;
            case E_StarSoulEffect.AtkReduceHurt:

                break;
            case E_StarSoulEffect.AtkAddPassiveCureEffect:

                break;
            case E_StarSoulEffect.CritDmgToDebuff:

                break;
            case E_StarSoulEffect.LoseLifeAddCrit:

                break;
            case E_StarSoulEffect.AtkResetMoba:

                break;
            case E_StarSoulEffect.AtkCauseDizzy:

                break;
            case E_StarSoulEffect.AtkCauseArmDmgBonus:

                break;
            case E_StarSoulEffect.AtkCauseFiring:
                //灼烧
                a_actorInfo.DotMgr.Add(_effectVal, null, 0);
                break;
            case E_StarSoulEffect.AtkCausePlague:
                //瘟疫
                a_actorInfo.DotMgr.Add(_effectVal, null, 0);
                break;
            case E_StarSoulEffect.AtkAddCureEffect:

                break;
            case E_StarSoulEffect.AtkReboundHurt:

                break;
            case E_StarSoulEffect.AtkAddForHighLife:

                break;
            case E_StarSoulEffect.AtkAddForLowLife:

                break;
            case E_StarSoulEffect.AbsorbLifePercentHurt:

                break;
        }
    }

    public void DoResetSkill(uint _skillId)
    {
        // Resets the moba skill; for the main hero, the matching skill button in the current
        // battle window is enabled again.
        ActorMobaSkillInfo _info = a_actorInfo.SkillMgr.GetMobaSkillInfo((int)_skillId);
        if (_info != null)
        {
            _info.ReSet();
            //更新界面图标
            Player _mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
            // Compares with the main hero from PlayerMgr; other heroes get no UI update.
            if (i_instId == _mainHero.InstId)
            {
                GameObject _uiObj = null;
                // The battle window is picked by dungeon type; any other type leaves it null and
                // no button changes.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
                {
                    _uiObj = Singleton<UIWindowController>.Instance.GetWindowGameObject("DuelistBattleWin");
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
                {
                    _uiObj = Singleton<UIWindowController>.Instance.GetWindowGameObject("BossInvadeBattleWin");
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GlobalDungeon)
                {
                    _uiObj = Singleton<UIWindowController>.Instance.GetWindowGameObject("WorldWarBattleWin");
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                {
                    _uiObj = Singleton<UIWindowController>.Instance.GetWindowGameObject("GuildWar5V5BattleWin");
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss)
                {
                    _uiObj = Singleton<UIWindowController>.Instance.GetWindowGameObject("WorldBossBattleWin");
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle)
                {
                    _uiObj = Singleton<UIWindowController>.Instance.GetWindowGameObject("MeleeBattleWin");
                }
                if (_uiObj != null)
                {
                    HeroSkillControl _skillCon = _uiObj.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>();
                    if (_skillCon != null)
                    {
                        SkillCategory _category = SkillCategory.MobaSkill01;
                        // The second moba skill id maps to MobaSkill02; anything else is treated
                        // as MobaSkill01.
                        if (a_actorInfo.Refdata.mobaSkillIds[1] == _skillId)
                        {
                            _category = SkillCategory.MobaSkill02;
                        }
                        _skillCon.SetSkillEnable(_category, true);
                    }
                }
            }
        }
    }
    //-------------------------******************
    public void DoShieldExplosion(ushort _shieldId, byte _shieldExplosionInstId)
    {
        // The shield is removed before the table lookup, so it is gone even when the lookup fails.
        a_actorInfo.ShieldMgr.RemoveWithID(_shieldId);
        RefShield _refShield = RefShield.GetRefData(_shieldId);
        if (_refShield == null)
        {
            return;
        }
        List<NetHero> _hitNetHeros = new List<NetHero>();
        // Finds heroes of other groups around this actor, passing the range squared: range 3 gives
        // 9.
        Singleton<NetBattleMgr>.Instance.OtherGroupRangeNetHeros(i_groupId, _refShield.range * _refShield.range, a_actor.Position, _hitNetHeros);
        for (int i = 0; i < _hitNetHeros.Count; i++)
        {
            NetHero _item = _hitNetHeros[i];
            if (_item == null)
            {
                continue;
            }
            // Each hit is reported with the exploding hero's position, not the target's.
            FSSkillHitTarget _target = new FSSkillHitTarget();
            _target._hero_inst_id = _item.InstId;
            _target._x = a_actor.Position.x;
            _target._z = a_actor.Position.z;
            l_shieldExplosionTargets.Add(_target);
        }
        // Captured by value so the callback can find the caster again by id.
        ushort _heroInstId = i_instId;
        ProtoSender.Send_FSShieldExplosion(_heroInstId, _shieldId, _shieldExplosionInstId, l_shieldExplosionTargets, this.DungeonDurationMs, (ProtoSend _protoSend, ProtoRecv _protoRecv) =>
        {
            if (_protoRecv.InCode == InCodes.FSShieldExplosionOk)
            {
                FSShieldExplosionOk _index = new FSShieldExplosionOk();
                _protoRecv.UnPack(_index);
                // The caster is looked up again when the answer arrives, and its rage is set to
                // the server value if it still exists.
                NetHero _netHero = Singleton<NetBattleMgr>.Instance.GetNetHero(_heroInstId);
                if (_netHero != null)
                {
                    _netHero.ActorInfo.Rage.Value = _index._anger;
                }
                for (int i = 0; i < _index._hit_results.Count; i++)
                {
                    FSHitResult _item = _index._hit_results[i];
                    NetHero _targetNetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(_item._target_hero_inst_id);
                    if (_targetNetHero == null)
                    {
                        continue;
                    }
                    if (_targetNetHero.IsDead)
                    {
                        continue;
                    }
                    // The hit result is applied to the target found above, with the caster's
                    // NetHero passed for the caster death check.
                    _targetNetHero.DealShieldExplosionHitRes(_netHero, _item);
                }
            }
        });
        // Cleared after the send so the next explosion starts with an empty list.
        l_shieldExplosionTargets.Clear();
    }
    /// <summary>
    /// Runs on the hit target. The caster dies first when flagged; then the target either dies
    /// without presentation or takes the hurt value through HurtBySelf.
    /// </summary>
    public void DealShieldExplosionHitRes(NetHero _casterNetHero, FSHitResult _fsHitResult)
    {
        bool _dead = false;
        bool _casterDead = false;
        // Dead flag: 0 nobody dies, 1 the caster dies, 2 the target dies, 3 both; other values
        // count as 0.
        switch (_fsHitResult._dead_flag)
        {
            case 0:
                _dead = false;
                _casterDead = false;
                break;
            case 1:
                _dead = false;
                _casterDead = true;
                break;
            case 2:
                _dead = true;
                _casterDead = false;
                break;
            case 3:
                _dead = true;
                _casterDead = true;
                break;
        }
        //--受击双亡判断
        if (_casterDead)
        {
            // _casterNetHero must be non-null whenever the caster-dead flag is set.
            _casterNetHero.LogicDead();
            _casterNetHero.a_actorInfo.DeadBySelf();
        }
        //--受击死亡判断
        if (_dead)//受击死亡后就不需要表现效果
        {
            LogicDead();
            a_actorInfo.DeadBySelf();
            return;
        }
        else
        {
            if (_fsHitResult._hurt != 0)
            {
                // A hurt of 0 is skipped.
                a_actorInfo.HurtBySelf(_fsHitResult._hurt);
            }
        }
    }
    //--------------------受击结算
    public void DealHitRes(FSHitResult _hitResult, ushort _casterInstId, uint _skillId, byte _hidIdx)
    {
        // Builds an AttackInfo from the server hit result and pushes it to the actor's attacked
        // handler; when the caster or the hit data is missing, the hurt is only added to HP and
        // nothing is shown.
        AttackInfo _attackInfo = AttackInfo.Spawn();
        // Same dead flag meaning as in DealShieldExplosionHitRes: 1 caster, 2 target, 3 both.
        switch (_hitResult._dead_flag)
        {
            case 0:
                _attackInfo.result.dead = false;
                _attackInfo.result.casterDead = false;
                break;
            case 1:
                _attackInfo.result.dead = false;
                _attackInfo.result.casterDead = true;
                break;
            case 2:
                _attackInfo.result.dead = true;
                _attackInfo.result.casterDead = false;
                break;
            case 3:
                _attackInfo.result.dead = true;
                _attackInfo.result.casterDead = true;
                break;
        }
        // A killed target still goes through the presentation below.
        if (_attackInfo.result.dead)
        {
            LogicDead();
        }
        // Rage gained from the hit is added, not set.
        a_actorInfo.Rage.Value += _hitResult._add_anger;
        NetHero _casterNetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(_casterInstId);
        if (_attackInfo.result.casterDead && _casterNetHero != null)
        {
            _casterNetHero.LogicDead();
        }
        // Without a live caster or valid hit data, the hurt value is added straight to HP and no
        // hit presentation runs.
        if (_casterNetHero == null)
        {
            a_actorInfo.Properties.Hp.Value += _hitResult._hurt;
            return;
        }
        ActorInfo _casterInfo = _casterNetHero.a_actorInfo;
        if (_casterInfo.IsDead())
        {
            a_actorInfo.Properties.Hp.Value += _hitResult._hurt;
            return;
        }
        HitEvent _hitEvent = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo((int)_skillId);
        if (_hitEvent == null)
        {
            a_actorInfo.Properties.Hp.Value += _hitResult._hurt;
            CatDebugger.LogError(string.Format("攻击数据找不到 skillID {0} ", _skillId));
            return;
        }
        // The hit index must be inside AllHitEventList.
        if (_hidIdx >= _hitEvent.AllHitEventList.Count)
        {
            a_actorInfo.Properties.Hp.Value += _hitResult._hurt;
            CatDebugger.LogError(string.Format("_hitId err skillId {0} hidIdx {1}", _skillId, _hidIdx));
            return;
        }
        // Stored for a later OnFSSkillHitStop.
        b_hitStopId = _hitResult._hit_stop_id;
        // The hit index is mapped through AllHitEventList to an index into HitDataList: with
        // AllHitEventList [0, 2, 5] and index 1, HitDataList[2] is used.
        _hidIdx = (byte)_hitEvent.AllHitEventList[_hidIdx];
        HitData _hitData = _hitEvent.HitDataList[_hidIdx];
        _attackInfo.hitData = _hitData;
        _attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(_hitData.SkillPhaseId);
        //--硬直锁定输入
        if (_hitResult._body_state_left != 0)
        {
            b_lockInput = true;
            // The stun lasts _body_state_left milliseconds: at LocalTime 10000 with 500 left,
            // input unlocks after 10500.
            f_unlockTime = LocalTime + _hitResult._body_state_left;
        }
        // While stunned the hero is held idle where it stands; an expired lock from an earlier hit
        // is cleared.
        if (b_lockInput)
        {
            if (LocalTime > f_unlockTime)
            {
                b_lockInput = false;
            }
            else
            {
                SetStopCmd(a_actor.Position.x, a_actor.Position.z);
            }
        }
        _attackInfo.result.attackResult = EAttackResult.Normal;
        // 1 marks a critical hit; other values stay Normal.
        switch (_hitResult._hurt_flag)
        {
            case 0:
                _attackInfo.result.attackResult = EAttackResult.Normal;
                break;
            case 1:
                _attackInfo.result.attackResult = EAttackResult.Critical;
                break;
        }
        _attackInfo.result.hurt = _hitResult._hurt;
        _attackInfo.result.shieldPhyHurt = _hitResult._shield_phy_hurt;
        _attackInfo.result.shieldMagHurt = _hitResult._shield_mag_hurt;
        for (int i = 0; i < _hitResult._remove_buff_ids.Count; i++)
        {
            a_actorInfo.BuffMgr.DelBuffByBuffId(_hitResult._remove_buff_ids[i]);
        }
        int _removeDotFlag = _hitResult._remove_dot_flag;
        // Removes one dot type per hit: 1 burn, 2 bleed, 4 plague, 8 poison; any other nonzero
        // value removes bleed.
        if (_removeDotFlag != 0)
        {
            DotType _dotType = DotType.Bleed;
            switch (_removeDotFlag)
            {
                case 1:
                    _dotType = DotType.Burn;
                    break;
                case 2:
                    _dotType = DotType.Bleed;
                    break;
                case 4:
                    _dotType = DotType.Plague;
                    break;
                case 8:
                    _dotType = DotType.Poison;
                    break;
            }
            ActorDotPile _dotPile = a_actorInfo.DotMgr.GetDotPile(_dotType);
            _dotPile.Remove();
        }
        for (int i = 0; i < _hitResult._buff_ids.Count; i++)
        {
            _attackInfo.result.buffIds.Add(_hitResult._buff_ids[i]);
        }
        for (int i = 0; i < _hitResult._dot_ids.Count; i++)
        {
            _attackInfo.result.dotIds.Add(_hitResult._dot_ids[i]);
        }
        for (int i = 0; i < _hitResult._shields_ids.Count; i++)
        {
            _attackInfo.result.shieldsIds.Add(_hitResult._shields_ids[i]);
        }
        for (int i = 0; i < _hitResult._mark_ids.Count; i++)
        {
            a_actorInfo.MarksMgr.AddMark(_hitResult._mark_ids[i]);
        }
        //--霸体与受击效果
        _attackInfo.result.superArmorDamage = _hitResult._super_armor - a_actorInfo.Properties.SuperArmor.Value;
        // The hit effect applies only when the result's super armor minus the phase's
        // IgnoreSuperArmor is 0 or less: 30 against 50 gives -20 and the effect plays, while 30
        // against 10 gives 20 and it does not.
        if (_hitResult._super_armor - _attackInfo.skillPhaseInfo.IgnoreSuperArmor <= 0)
        {
            _attackInfo.result.hitEffect = _hitData.hitEffect;
        }
        // Each resistance flag on the target's table data cancels its matching hit effect.
        if (a_actor.ActorData.Refdata.StaggerResist && _hitData.hitEffect == EHitEffect.Hurt)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        if (a_actor.ActorData.Refdata.KnockBackResist && _hitData.hitEffect == EHitEffect.KnockBack)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        if (a_actor.ActorData.Refdata.KnockDownResist && _hitData.hitEffect == EHitEffect.KnockDown)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        if (a_actor.ActorData.Refdata.KnockFlyResist && _hitData.hitEffect == EHitEffect.KnockFly)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        if (a_actor.ActorData.Refdata.KnockJuggledResist && _hitData.hitEffect == EHitEffect.KnockJuggled)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        if (a_actor.ActorData.Refdata.BlackHoleResist && _hitData.hitEffect == EHitEffect.BlackHole)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        if (_hitResult._add_control_type != 0)
        {
            // The control type is cast straight from the server value.
            _attackInfo.result.underControl = (UnderControl)_hitResult._add_control_type;
        }
        // Invincible targets get neither hit effect nor control.
        if (a_actor.IsInvincible())
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
            _attackInfo.result.underControl = UnderControl.None;
        }
        // Being controlled drops buffered taps and stops the hero in place.
        if (_attackInfo.result.underControl != UnderControl.None)
        {
            i_castComboInputCount = 0;
            SetStopCmd(a_actor.Position.x, a_actor.Position.z);
        }
        if (_attackInfo.result.superArmorDamage > 0 && _hitResult._shield_super_armor)
        {
            CatDebugger.LogError("存在霸体护盾并且有霸体伤害 " + _attackInfo.result.superArmorDamage);
        }
        // A super armor shield cancels the hit effect; without one, any sArm shield is removed.
        if (_hitResult._shield_super_armor)
        {
            _attackInfo.result.hitEffect = EHitEffect.None;
        }
        else
        {
            ShieldEffect _superArmorShield = a_actorInfo.ShieldMgr.Get(ShieldType.sArm);
            if (_superArmorShield != null)
            {
                a_actorInfo.ShieldMgr.Remove(_superArmorShield);
            }
        }
        // A hit effect also drops buffered taps, stops the hero and clears every clone's behavior.
        if (_attackInfo.result.hitEffect != EHitEffect.None)
        {
            i_castComboInputCount = 0;
            SetStopCmd(a_actor.Position.x, a_actor.Position.z);
            for (int i = 0; i < l_splitNetHeros.Count; i++)
            {
                NetHero _split = l_splitNetHeros[i];
                _split.n_netBehaviorObj.ClearBehavior();
            }
        }
        // Control duration arrives in milliseconds: 1500 gives 1.5 seconds.
        _attackInfo.result.controlDurationSec = _hitResult._add_control_duration / 1000f;
        _attackInfo.result.leech = _hitResult._leech;
        _attackInfo.result.reflect = _hitResult._reflect;
        for (int i = 0; i < _hitResult._caster_buff_ids.Count; i++)
        {
            _attackInfo.result.casterBuffIds.Add(_hitResult._caster_buff_ids[i]);
        }
        for (int i = 0; i < _hitResult._caster_dot_ids.Count; i++)
        {
            _attackInfo.result.casterDotIds.Add(_hitResult._caster_dot_ids[i]);
        }
        for (int i = 0; i < _hitResult._caster_shields_ids.Count; i++)
        {
            _attackInfo.result.casterShieldsIds.Add(_hitResult._caster_shields_ids[i]);
        }
        //--攻击者信息
        _attackInfo.casterActorInfo = _casterInfo;
        // Caster data is read after the alive checks above, so _casterInfo is set here.
        _attackInfo.casterActor = _casterInfo.Actor;
        _attackInfo.hitCasterPosition = _casterInfo.Position;
        _attackInfo.hitCasterDirection = _casterInfo.Actor.Direction;
        // The actor's hit point transform is used when set, otherwise the actor position.
        if (a_actor.AttackedDeal.hitPos != null)
        {
            _attackInfo.hitPos = a_actor.AttackedDeal.hitPos.position;
        }
        else
        {
            _attackInfo.hitPos = a_actor.Position;
        }
        _attackInfo.hitEffectGenerater = _attackInfo.casterActor.transform;
        if (_skillId != 0)
        {
            _attackInfo.skillInfo = RefSkill.GetRefData((int)_skillId);
        }
        // Hands the finished AttackInfo to the actor for presentation.
        a_actor.AttackedDeal.NetPushAttacked(_attackInfo);
        // Damage is credited to the caster with the sign of the hurt value flipped.
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddDamage(_casterInfo, -_hitResult._hurt);
        // In WorldBoss dungeons a boss target has its HP set with int.MaxValue for all three
        // values after every hit.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss && a_actorInfo.Refdata.ActorType == EActorType.Boss)
        {
            a_actorInfo.Properties.Set(ActorPropertyType.Hp, int.MaxValue, int.MaxValue, int.MaxValue);
        }
    }
    //--------------------***************************
    public void LogicDead(bool _destoryModel=false)//立刻死亡
    {
        // Set first so coroutines and later calls see the hero as dead.
        b_isDead = true;//主要服务于CombinedActor
        // Summons disappear, and with _destoryModel true their model is destroyed.
        if (b_isSummon)
        {
            DisappearSummon(_destoryModel);
        }
        // Clones die with their owner; as clones, they do not report to NetBattleMgr.
        for (byte i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero _split = l_splitNetHeros[i];
            _split.LogicDead();
        }
        l_splitNetHeros.Clear();
        // A clone destroys its own object; any other hero reports its death to NetBattleMgr.
        if (b_isSplit)
        {
            a_actor.DestroyObject();
        }
        if (!b_isSplit)
        {
            Singleton<NetBattleMgr>.Instance.OnDead(i_instId);
        }
        // Clear runs last and removes the actor event handlers.
        Clear();
    }

    /// <summary>
    /// A fatal dot tick kills the hero outright; otherwise a nonzero amount goes to HurtBySelf with
    /// its sign flipped.
    /// </summary>
    public void DotHurt(int _hurt, bool _dead)
    {
        if (_dead)
        {
            LogicDead();
            a_actorInfo.DeadBySelf();
        }
        else
        {
            if (_hurt!=0)
            {
                a_actorInfo.HurtBySelf(-_hurt);
            }
        }
    }
    /// <summary>
    /// A fatal tick kills the hero; otherwise a nonzero heal goes to HealBySelf.
    /// </summary>
    public void DotHeal(int _heal, bool _dead)
    {
        if (_dead)
        {
            LogicDead();
            a_actorInfo.DeadBySelf();
        }
        else
        {
            if (_heal != 0)
            {
                a_actorInfo.HealBySelf(_heal);
            }
        }

    }
    /// <summary>
    /// Null buff entries are skipped; each buff is added with the same fixed extra arguments.
    /// </summary>
    public void AddBuff(List<FSBuff> _buffs)
    {
        for (int i = 0; i < _buffs.Count; i++)
        {
            FSBuff _buff = _buffs[i];
            if (_buff == null)
            {
                continue;
            }
            a_actorInfo.BuffMgr.AddBuff(_buff._id, -1, null, 0f);
        }
    }

    /// <summary>
    /// Same as above, for plain buff ids.
    /// </summary>
    public void AddBuff(List<ushort> _buffIds)
    {
        for (int i = 0; i < _buffIds.Count; i++)
        {
            ushort _buff = _buffIds[i];
            a_actorInfo.BuffMgr.AddBuff(_buff, -1, null, 0f);
        }
    }

    /// <summary>
    /// Each dot id is added with no source.
    /// </summary>
    public void AddDot(List<ushort> _dots)
    {
        for (int i = 0; i < _dots.Count; i++)
        {
            ushort _dot = _dots[i];
            a_actorInfo.DotMgr.Add(_dot, null, 0);
        }
    }

    /// <summary>
    /// Faces the point first, then casts the offsetting skill as a special skill so that CastAttack
    /// does not turn the hero toward its target.
    /// </summary>
    public void CastSpecialSkill(Vector3 _dir)
    {
        a_actor.FaceDirectionImmediately(_dir - a_actor.Position);
        CastAttack((uint)a_actorInfo.Refdata.OffsettingSkillId, false, true);
    }
}
