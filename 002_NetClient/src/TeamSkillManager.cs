/*
 * Runs the team combo show. It picks an enemy target, gathers the frozen enemies around a fixed
 * stage point, and plays each living hero's team skill in turn with its own camera. Afterwards it
 * restores controls, cameras, AI and positions. CastTeamSkill checks IsTeamSkillCastable, which
 * also runs CalculateTargets, then starts DoPrepareWork; that queues hero ids and starts
 * DoTeamSkill, which chains itself through the queue. A cast is counted by
 * OnActorTeamSkillComplete or by DoTeamSkill's timeout, and whichever counts the last one starts
 * DoAfterWork, ending in ResetEnemyTeamPosition. The casting flag stays set throughout, so no
 * second show can start meanwhile.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class TeamSkillManager : MonoBehaviour
{
    /// <summary>
    /// Must run before any energy access, because TeamEnergy reads the reactive property created
    /// here; the newest instance becomes the static Instance.
    /// </summary>
    private void Awake()
    {
        s_Instance = this;
        // The prefab must contain ShowGround/Origin, since Find returns null otherwise and reading
        // position then throws; each shown target is moved to this point.
        this.m_OriginalPosition = base.transform.Find("ShowGround/Origin").position;
        CatDebugger.Log("[团队技能] => m_OriginalPosition : {0} .", new object[]
        {
            this.m_OriginalPosition
        });
        // The field is private and still null here, so the camera prefab is loaded from Resources,
        // instantiated, and kept inactive until PlayTeamSkillCameraAnimation turns it on.
        if (m_TeamSkillCameraCtrl == null)
        {
            string name = @"Camera/TeamSkillCameraAnimation/TeamSkillCamera";
            GameObject gameObject = Object.Instantiate(Resources.Load<GameObject>(name));
            if (gameObject)
            {
                m_TeamSkillCameraCtrl = gameObject.GetComponent<TeamSkillCameraCtrl>();
                radialBlur = m_TeamSkillCameraCtrl.cam.transform.GetComponent<CC_RadialBlur>();
                m_TeamSkillCameraCtrl.gameObject.SetActive(false);
            }
        }

        // Copies the level's SkyCube cube map onto this object's SkyCube, water and ground
        // renderers. Writing sharedMaterial changes the material used by every renderer that
        // shares it, not a per-renderer copy.
        GameObject skyCube = GameObject.Find("SkyCube");
        if (skyCube)
        {
            var skyCubeCache = skyCube.GetComponent<Renderer>();
            if (skyCubeCache)
            {
                Texture texture = skyCubeCache.sharedMaterial.GetTexture("_CubeMap");

                if (texture)
                {
                    Transform skycube = transform.Find("SkyCube");
                    Renderer skyrenderer = skycube.GetComponent<Renderer>();
                    if (skyrenderer)
                    {
                        skyrenderer.sharedMaterial.SetTexture("_CubeMap", texture);
                    }
                    Transform showwater = transform.Find("level_combo_Water");
                    if (showwater)
                    {
                        var showrenderer = showwater.GetComponent<Renderer>();
                        if (showrenderer)
                        {
                            showrenderer.sharedMaterial.SetTexture("_CubeMap", texture);
                        }
                    }
                    Transform showground = transform.Find("ShowGround");
                    if (showground)
                    {
                        var groundrenderer = showground.GetComponent<Renderer>();
                        if (groundrenderer)
                        {
                            groundrenderer.sharedMaterial.SetTexture("_CubeMap", texture);
                        }
                    }
                }
            }
        }
        else
        {
            CatDebugger.LogWarning("关卡{0}没有找到SkyCube资源,请美术确认level中的SkyCube是否在根层级,名称是否为SkyCube", DungeonStage.stageData.Id);
        }

        TeamEnergyObserverable = new ReactiveProperty<int>();

        // TeamEnergyUpperLimit caps stored energy in the TeamEnergy setter and m_TeamEnergyLimit
        // is the least energy needed to cast; both replace their field defaults of 100.
        TeamEnergyUpperLimit = RefGeneral.GetIntValue("MaxTeamSkillEnerge", 0);
        m_TeamEnergyLimit = RefGeneral.GetIntValue("CanUseTeamSkillEnergyLimit", 0);
        this.comboHurtM = RefGeneral.GetFloatValue("comboHurtM", 0);
    }

    /// <summary>
    /// Sets the static Instance to null unconditionally, even if a newer instance has replaced it
    /// in Awake; after this, TeamEnergy reads a null property and throws.
    /// </summary>
    private void OnDestroy()
    {
        s_Instance = null;
        m_TeamSkillCameraCtrl = null;
        m_BaseTarget = null;
        radialBlur = null;
        if (TeamEnergyObserverable != null)
        {
            TeamEnergyObserverable.Dispose();
            TeamEnergyObserverable = null;
        }
    }

    /// <summary>
    /// Handler for the cast-start message, registered only during a show; objs[0] must be the skill
    /// id as a boxed int and objs[1] the casting Actor. It subtracts the skill's
    /// CostTeamSkillEnerge through TeamEnergy, which clamps at 0: energy 100 and cost 30 leaves 70,
    /// so each hero's cast pays its own cost.
    /// </summary>
    private void OnActorTeamSkillStart(params object[] objs)
    {
        Actor actor = objs[1] as Actor;
        this.m_SingleCastFinished = false;

        int skillId = (int)objs[0];
        RefSkill ss = RefSkill.GetRefData(skillId);
        TeamEnergy -= ss.CostTeamSkillEnerge;

        CatDebugger.Log("[团队技能] => {0} 的团队技能开始 .", new object[]
        {
            actor.name
        });
    }

    /// <summary>
    /// Handler for the cast-complete message; objs[1] must be the Actor, whose InstId is read
    /// first. Casts already counted by DoTeamSkill's timeout are in m_ExceptionList and are ignored
    /// here so they are not counted twice.
    /// </summary>
    private void OnActorTeamSkillComplete(params object[] objs)
    {
        Actor actor = objs[1] as Actor;
        if (this.m_ExceptionList.Contains(actor.InstId))
        {
            CatDebugger.Log("<color=red>[团队技能] => {0} 的团队技能已经被报告为异常结束 .</color>", new object[]{actor.name});
            return;
        }

        if (actor != null)
        {
            CatDebugger.Log("[团队技能] => {0} 的团队技能已经被报告为结束 .", new object[]
            {
                actor.name
            });
        }

        // Setting the flag ends DoTeamSkill's wait loop, which restores this hero and starts the
        // next one. Example: three queued heroes give a total of 3, and the third completion
        // reaches 3 and starts DoAfterWork.
        this.m_SingleCastFinished = true;
        this.m_HadCastCount++;
        CatDebugger.Log("[团队技能] => 一共有{0}此团队技能, 已经表演了 {1} 此团队技能 .", new object[]
        {
            this.m_TotalCastCount,
            this.m_HadCastCount
        });
        if (this.m_HadCastCount == this.m_TotalCastCount)
        {
            base.StartCoroutine(this.DoAfterWork());
        }
    }

    /// <summary>
    /// Nothing happens unless every check passes; the checks also set m_BaseTarget, which
    /// DoPrepareWork relies on.
    /// </summary>
    public void CastTeamSkill()
    {
        if (!this.IsTeamSkillCastable())
        {
            return;
        }
        base.StartCoroutine("DoPrepareWork");
    }

    /// <summary>
    /// Plays one hero's team skill against the base target, waits for it to finish, returns the
    /// hero to its recorded spot and starts the next queued hero. instId must belong to an actor in
    /// the current DungeonStage's BattleMgr.
    /// </summary>
    private IEnumerator DoTeamSkill(int instId)
    {
        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        ActorInfo actorInfo = dungeonStage.BattleMgr.GetActor(instId);

        this.m_SingleCastFinished = false;
        // The target is knocked down first and given one frame before being moved back to the
        // stage point.
        this.m_BaseTarget.Actor.LieHurt_1(true);

        yield return null; // wait 1 frame.
        this.m_BaseTarget.Position = this.m_OriginalPosition;
        actorInfo.Actor.TargetActor = this.m_BaseTarget.Actor;
        // Places the hero on the target's local forward axis at the sum of both radii: with radii
        // 0.5 and 1.2 the hero stands 1.7 units in front of the target.
        actorInfo.Actor.Position = this.m_BaseTarget.Actor.transform.TransformPoint(new Vector3(0, 0, actorInfo.Actor.GetRadius() + this.m_BaseTarget.Actor.GetRadius())); 

        Vector3 sub = actorInfo.Actor.TargetActor.Position - actorInfo.Actor.Position;
        actorInfo.Actor.FaceDirectionImmediately(sub);
        actorInfo.Actor.RefreshGroundHeight();

        actorInfo.Actor.SyncSKillEffect(true);
        // The team camera takes the hero's position and rotation, so its animation plays relative
        // to the hero.
        PlayTeamSkillCameraAnimation(actorInfo.Refdata.Id, actorInfo.Actor.Position, actorInfo.Actor.transform.rotation);
        actorInfo.Actor.DoTeamSkill();

        yield return null; // wait 1 frame.

        // Waits for OnActorTeamSkillComplete to set the flag. After 5 seconds of frame time the
        // cast is counted here instead and added to m_ExceptionList so a late complete message is
        // ignored; if it was the last cast, this coroutine starts DoAfterWork itself.
        float timeOut = 5.0f;
        bool isDone = false;
        while(!m_SingleCastFinished)
        {
            timeOut -= Time.deltaTime;
            if (timeOut <= 0)
            {
                this.m_HadCastCount++;
                CatDebugger.Log("<color=red>[团队技能] => {0}的团队技能释放超过了5秒, 可能发生异常, 这里直接进行中断, 一共有{1}此团队技能, 已经表演了 {2} 此团队技能 .</color>", 
                    actorInfo.Name, this.m_TotalCastCount,this.m_HadCastCount);

                if (this.m_HadCastCount == this.m_TotalCastCount)
                {
                    isDone = true;
                }

                m_ExceptionList.Add(actorInfo.InstId);
                this.m_SingleCastFinished = true;
                break;
            }
            yield return null;
        }

        // Each queued hero had its position recorded in DoPrepareWork, so it goes back to where it
        // stood before the show.
        Vector3 pos;
        if (m_RecordPositionDict.TryGetValue(actorInfo.InstId, out pos))
        {
            actorInfo.Position = pos;
            actorInfo.Actor.RefreshGroundHeight();
        }

        // Starting the next hero only from here keeps casts strictly one after another; the last
        // hero's run finds the queue empty.
        if (this.m_CastQueue.Count > 0)
        {
            this.m_CurrentCastInstId = this.m_CastQueue.Dequeue();
            base.StartCoroutine("DoTeamSkill", this.m_CurrentCastInstId);
        }

        if (isDone)
        {
            base.StartCoroutine(DoAfterWork());
        }
    }

    // 属性 IsTeamSkillCasting.
    // 获取时候 表示是否当前有团队技能正在释放 .
    // 属性 TargetActor .
    // 表示当前在表演团队技能的目标 , 如果当前并不在释放 , 那么取到的值为 null .
    public bool IsTeamSkillCasting { get { return m_IsTeamSkillCasting; } }
    /// <summary>
    /// Returns the target chosen by the latest CalculateTargets run; it stays set after a show ends
    /// and becomes null only when a search finds nothing or on destroy.
    /// </summary>
    public ActorInfo TargetActor { get { return m_BaseTarget; } }

    // 获取 当前能量存储 .
    public ReactiveProperty<int> TeamEnergyObserverable 
    { 
        get 
        {
            return m_TeamEnergyObserverable;
        } 
        // Only Awake creates the property and only OnDestroy disposes and nulls it.
        private set 
        {
            m_TeamEnergyObserverable = value;
        }
    }

    /// <summary>
    /// True when the dungeon allows team skills and energy is at least m_TeamEnergyLimit; the other
    /// checks of IsTeamSkillCastable are not made here.
    /// </summary>
    public bool TeamSkillReady
    {
        get
        {
            return Singleton<DungeonMgr>.Instance.TeamSkillAllowable && !(TeamEnergy < m_TeamEnergyLimit);
        }
    }

    public int TeamEnergy 
    {
        get 
        {
            return TeamEnergyObserverable.Value;
        }
        // Writes are dropped while the dungeon forbids team skills, otherwise clamped into
        // 0..TeamEnergyUpperLimit: with a limit of 100, setting 130 stores 100 and -20 stores 0.
        set
        {
            if (!Singleton<DungeonMgr>.Instance.TeamSkillAllowable)
            {
                return;
            }
            TeamEnergyObserverable.Value = Mathf.Clamp(value, 0, TeamEnergyUpperLimit);
        }
    }

    [HideInInspector]
    public int TeamEnergyUpperLimit = 100;

    // 获取 单例 .
    public static TeamSkillManager Instance
    {
        // Null before the first Awake and after OnDestroy.
        get
        {
            return s_Instance;
        }
    }

    /// <summary>
    /// Checks in order that no show is running, the main hero lives, the stage is a DungeonStage,
    /// team skills are allowed, energy suffices and no show or boss intro is playing. Only then
    /// does it search for a target, so a call that gets this far also changes m_BaseTarget. It
    /// returns false with a warning at the first failure.
    /// </summary>
    private bool IsTeamSkillCastable()
    {
        if (m_IsTeamSkillCasting)
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现团队技能正在释放 , 失败! .");
            return false;
        }

        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero == null || mainHero.ActorData == null || mainHero.ActorData.IsDead())
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现主英雄已经不存在或者已经死亡 , 失败! .");
            return false;
        }

        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (dungeonStage == null)
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现当前并不在战斗场景中 , 失败! .");
            return false;
        }

        if (!Singleton<DungeonMgr>.Instance.TeamSkillAllowable)
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现当前DungeonMgr规定为不可以释放 , 失败! .");
            return false;
        }

        if (TeamEnergy < m_TeamEnergyLimit)
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现当前能量不足, 不可以释放 , 失败! .");
            return false;
        }

        if (dungeonStage.InShowTime.Value || dungeonStage.IsInBossShow)
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现正在展示动画中或者正在BossShow中 , 失败! .");
            return false;
        }

        this.CalculateTargets();

        if (m_BaseTarget == null)
        {
            CatDebugger.LogWarning("[团队技能] => 释放时发现没有找到任何目标 , 失败! .");
            // Only the no-target case shows a tip to the player; the other failures only log.
            GameMessage.TipsMessage(GameMessage.GetLang("NotUltimateSkill"), 200, 1f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Chooses among living, non-invincible actors outside the main hero's group, in its alert
    /// range on the XZ plane, comparing squared distances. The first boss in range wins and ends
    /// the loop; otherwise the nearest in range is kept. Example: range 10 gives 100; enemies at 36
    /// and 64 pick the 36 one, but a boss at 81 found later replaces it. m_BaseTarget stays null
    /// when none qualify.
    /// </summary>
    private void CalculateTargets()
    {
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        float alertRangeSqr = mainHero.AlertRange * mainHero.AlertRange;
        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> otherGroupActorList = dungeonStage.BattleMgr.GetOtherGroupActorList(mainHero.ActorData.GroupID, false);
        this.m_BaseTarget = null;
        ActorInfo activeActorInfo = null;
        float sqrDistance = 0f;
        float nearestSqrDistance = float.MaxValue;
        for (int i = 0; i < otherGroupActorList.Count; i++)
        {
            activeActorInfo = otherGroupActorList[i];
            if (!activeActorInfo.IsDead())
            {
                if (!activeActorInfo.Actor.IsInvincible())
                {
                    sqrDistance = VectorUtil.GetSqrMagnitudeFromXZ(activeActorInfo.Position, mainHero.Position);
                    if (CatMathUtil.CompareTo(alertRangeSqr, sqrDistance) >= 0)
                    {
                        if (activeActorInfo.ActorType == EActorType.Boss)
                        {
                            this.m_BaseTarget = activeActorInfo;
                            break;
                        }
                        if (sqrDistance < nearestSqrDistance)
                        {
                            this.m_BaseTarget = activeActorInfo;
                            nearestSqrDistance = sqrDistance;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Enters show time, marks casting, registers the message handlers, freezes enemies, queues the
    /// living heroes, moves the target to the stage point, then starts the first DoTeamSkill.
    /// </summary>
    private IEnumerator DoPrepareWork()
    {
        Singleton<StageMgr>.Instance.Stage.InShowTime.Value = true;
        this.m_IsTeamSkillCasting = true;

        MsgSender.RegisterMsg(SendType.ActorCastTeamSkill, new BroadcastCallBack(OnActorTeamSkillStart));
        MsgSender.RegisterMsg(SendType.ActorCaskTeamSkillComplete, new BroadcastCallBack(OnActorTeamSkillComplete));

        // Clearing keeps the previous show's data out; the position dictionary also receives hero
        // entries below, so each InstId may appear only once, since Add throws on a repeated key.
        this.m_RecordPositionDict.Clear();
        this.m_RelationPositionDict.Clear();
        this.m_ExceptionList.Clear();

        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> enemyActorList = dungeonStage.BattleMgr.GetOtherGroupActorList(1, false);

        // Only living, non-invincible group 1 enemies are recorded, lose AI control and are
        // stopped standing; ResetEnemyTeamPosition later moves back only recorded ones.
        for (int i = 0; i < enemyActorList.Count; i++)
        {
            if (enemyActorList[i].Actor.IsInvincible())
            {
                continue;
            }
            if (enemyActorList[i].IsDead())
            {
                continue;
            }
            this.m_RecordPositionDict.Add(enemyActorList[i].InstId, enemyActorList[i].Position);
            // Stored in the target's local space so the enemy can be set back relative to the
            // target.
            Vector3 relation = this.m_BaseTarget.Actor.transform.InverseTransformPoint(enemyActorList[i].Position);
            this.m_RelationPositionDict.Add(enemyActorList[i].InstId, relation);

            enemyActorList[i].Actor.EnableAIControl(false);
            enemyActorList[i].Actor.AnimatorFSM.RestartFSM();
            enemyActorList[i].Actor.PushAct(ActionCmd.Stop());
            enemyActorList[i].Actor.Stand();
            enemyActorList[i].Actor.RefreshAct();
        }

        BattleWin win = Singleton<UIWindowController>.Instance.GetWindow<BattleWin>("BattleWin");
        win.SetControlsActiveWhenTeamCombo(false);
        dungeonStage._JoyStick.Disable();
        enemyActorList.Clear();

        // The list is fetched again after the first is cleared; each recorded enemy is set to its
        // offset from the target and re-grounded.
        enemyActorList = dungeonStage.BattleMgr.GetOtherGroupActorList(1, false);
        for (int j = 0; j < enemyActorList.Count; j++)
        {
            Vector3 relation;
            if (this.m_RelationPositionDict.TryGetValue(enemyActorList[j].InstId, out relation))
            {
                enemyActorList[j].Position = this.m_BaseTarget.Actor.transform.TransformPoint(relation);
                enemyActorList[j].Actor.RefreshGroundHeight();
            }
        }

        // Queue order is main, second, third hero, skipping dead or absent ones. The main hero
        // passed the alive check in IsTeamSkillCastable in this same frame, so the queue is not
        // empty when Dequeue runs below.
        this.m_HadCastCount = 0;
        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if ((bool)mainHero && !mainHero.ActorData.IsDead())
        {
            this.m_CastQueue.Enqueue(mainHero.InstId);
            mainHero.UnderControlMgr.DellAllUnderControl();
            this.m_RecordPositionDict.Add(mainHero.InstId, mainHero.Position);
            Singleton<SFXPlay>.Instance.Play(mainHero.MountPoint.gameObject, "E_SkillStart_1");
        }
        Player secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if ((bool)secondHero && !secondHero.ActorData.IsDead())
        {
            this.m_CastQueue.Enqueue(secondHero.InstId);
            secondHero.UnderControlMgr.DellAllUnderControl();
            this.m_RecordPositionDict.Add(secondHero.InstId, secondHero.Position);
            Singleton<SFXPlay>.Instance.Play(secondHero.MountPoint.gameObject, "E_SkillStart_1");
        }
        Player thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if ((bool)thirdHero && !thirdHero.ActorData.IsDead())
        {
            this.m_CastQueue.Enqueue(thirdHero.InstId);
            thirdHero.UnderControlMgr.DellAllUnderControl();
            this.m_RecordPositionDict.Add(thirdHero.InstId, thirdHero.Position);
            Singleton<SFXPlay>.Instance.Play(thirdHero.MountPoint.gameObject, "E_SkillStart_1");
        }
        // The completion count is compared against this total.
        this.m_TotalCastCount = this.m_CastQueue.Count;

        yield return new WaitForSeconds(0.5f);  //有些怪的Idle会进行随机, 这里等待怪进入了Idle状态, 才开始进行下一步, 避免怪无缘无故的动了一下的Bug

        // The target's ground height is saved and set to the stage point's height;
        // ResetEnemyTeamPosition puts the saved value back.
        this.m_BaseTarget.Position = this.m_OriginalPosition;

        this.m_RecordGroundHeight = this.m_BaseTarget.Actor.GroundHeight;
        this.m_BaseTarget.Actor.GroundHeight = this.m_OriginalPosition.y;
        this.m_BaseTarget.PushAct(ActionCmd.Stop());
        this.m_BaseTarget.Actor.Play(this.m_BaseTarget.Actor.Idle_StateName);
        this.m_BaseTarget.Actor.RefreshAct();
        this.m_BaseTarget.Actor.SFXEventHelperCache.ForceStopParentEffectCtrl(); //强行停止父特效

        this.m_CurrentCastInstId = this.m_CastQueue.Dequeue();
        base.StartCoroutine("DoTeamSkill", this.m_CurrentCastInstId);

        Singleton<SFXPlay>.Instance.PlayUIEffect(SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.gameObject, "E_SpeedLine_1");
        // Kept in m_Music so DoAfterWork can release it.
        m_Music = FMODUnity.RuntimeManager.CreateInstance("event:/ambience/combo_amb");
        if (m_Music != null)
        {
            m_Music.start();
        }
        yield break;
    }

    /// <summary>
    /// Releases the ambience, leaves show time, unregisters the handlers, returns joystick and
    /// battle controls, stops slow time and radial blur on both cameras, hides the team camera and
    /// waits for ResetEnemyTeamPosition. Called once per show, by whichever path counts the last
    /// cast.
    /// </summary>
    private IEnumerator DoAfterWork()
    {
        if (m_Music != null)
        {
            m_Music.setParameterValue("release", 1);
            m_Music.release();
            m_Music = null;
        }
        Singleton<LocalAssetMgr>.Instance.RecyleAllEffectByName("E_SpeedLine_1");
        if (!Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
        {
            CatDebugger.Log("[团队技能] => 警告 : 结束的时候发现并不处于表演模式 .");
        }
        Singleton<StageMgr>.Instance.Stage.InShowTime.Value = false;

        // After this, start and complete messages no longer reach this manager until the next
        // DoPrepareWork.
        MsgSender.UnregisterMsg(SendType.ActorCastTeamSkill, new BroadcastCallBack(this.OnActorTeamSkillStart));
        MsgSender.UnregisterMsg(SendType.ActorCaskTeamSkillComplete, new BroadcastCallBack(this.OnActorTeamSkillComplete));

        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage()._JoyStick.Enable();
        BattleWin win = Singleton<UIWindowController>.Instance.GetWindow<BattleWin>("BattleWin");
        win.SetControlsActiveWhenTeamCombo(true);
        SingletonMonoBehaviour<PostEffect>.Instance.StopTimeSlow();
        SingletonMonoBehaviour<PostEffect>.Instance.StopRadialBlur();
        radialBlur.amount = 0;
        OrbitFollowCameraCtrl.Instance.radialBlur.amount = 0;
        this.m_TeamSkillCameraCtrl.cam.enabled = false;
        this.m_TeamSkillCameraCtrl.gameObject.SetActive(false);
        Singleton<SFXPlay>.Instance.Play(OrbitFollowCameraCtrl.Instance.cam.gameObject, "E_Baikuang_04", 1f, true);

        yield return StartCoroutine(ResetEnemyTeamPosition());
    }

    /// <summary>
    /// Moves no one: it turns AI back on for living heroes only while the stage is not completed,
    /// and for the main hero only when auto-fire is on.
    /// </summary>
    private void ResetOurTeamPosition()
    {
        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if ((bool)mainHero && !mainHero.ActorData.IsDead())
        {
            if (Singleton<AutoFightMgr>.Instance.IsAutoFire)
            {
                mainHero.EnableAIControl(!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value);
            }
        }
        Player secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if ((bool)secondHero && !secondHero.ActorData.IsDead())
        {
            secondHero.EnableAIControl(!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value);
        }
        Player thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if ((bool)thirdHero && !thirdHero.ActorData.IsDead())
        {
            thirdHero.EnableAIControl(!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value);
        }
    }

    /// <summary>
    /// Works in two steps a frame apart: it first restarts every enemy's state machine, giving
    /// living ones AI, idle and normal state and calling Dead on the rest; after one frame it puts
    /// recorded enemies and the target back.
    /// </summary>
    private IEnumerator ResetEnemyTeamPosition()
    {
        this.ResetOurTeamPosition();

        DungeonStage dungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        List<ActorInfo> enemyActorList = dungeonStage.BattleMgr.GetOtherGroupActorList(1, false);

        //有些怪暂停的时间太短 导致下面AnimatorFSM.RestartFSM();不会执行 暂时把恢复移动放到这里 避免怪永久不能移动
        for (int i = 0; i < enemyActorList.Count; i++)
        {
            Actor actor = enemyActorList[i].Actor;
            if (actor)
            {
                actor.AnimatorFSM.RestartFSM();
                if (actor.ActorData != null && !actor.ActorData.IsDead())
                {
                    actor.EnableAIControl(!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value);
                    actor.Play(enemyActorList[i].Actor.Idle_StateName);
                    actor.SetActorState(EActorBodyState.Normal, true);
                }
                else
                {
                    actor.Dead();
                }
            }
        }

        yield return null;//恢复一帧再继续处理后续逻辑

        enemyActorList = dungeonStage.BattleMgr.GetOtherGroupActorList(1, false);
        for (int i = 0; i < enemyActorList.Count; i++)
        {
            Actor actor = enemyActorList[i].Actor;
            if (actor && m_RecordPositionDict.ContainsKey(actor.InstId))
            {
                actor.Position = m_RecordPositionDict[actor.InstId];
                actor.RefreshGroundHeight();
            }
        }

        // The target returns to its recorded spot, then snaps to ground via a downward ray from 50
        // units above reaching 120 units, so ground up to 70 units below is found; with no hit the
        // recorded height stays. Its saved ground height is restored only inside this branch.
        if (m_BaseTarget != null && m_BaseTarget.Actor && m_RecordPositionDict.ContainsKey(m_BaseTarget.InstId))
        {
            m_BaseTarget.Position = m_RecordPositionDict[m_BaseTarget.InstId];
            Ray ray = new Ray(m_BaseTarget.Position + new Vector3(0, 50, 0), Vector3.down);
            RaycastHit raycastHit;   
            if (Physics.Raycast(ray, out raycastHit, 120.0f, Layer.GroundMask))
            {
                m_BaseTarget.Position = new Vector3(m_BaseTarget.Position.x, raycastHit.point.y, m_BaseTarget.Position.z);
            }
            m_BaseTarget.Actor.GroundHeight = m_RecordGroundHeight;
        }

        // Returns the view to the orbit camera following the main hero.
        OrbitFollowCameraCtrl.Instance.cam.enabled = true;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
        OrbitFollowCameraCtrl.Instance.Apply();

        // Cleared last, so IsTeamSkillCastable accepts a new cast only after everything above is
        // restored.
        m_IsTeamSkillCasting = false;
    }

    /// <summary>
    /// Hands the view from the orbit camera to the team camera, set at the given pose with unit
    /// scale, and plays the animation for actorId; DoAfterWork switches back.
    /// </summary>
    private void PlayTeamSkillCameraAnimation(int actorId, Vector3 position, Quaternion rotation)
    {
        OrbitFollowCameraCtrl.Instance.cam.enabled = false;
        m_TeamSkillCameraCtrl.transform.position = position;
        m_TeamSkillCameraCtrl.transform.rotation = rotation;
        m_TeamSkillCameraCtrl.transform.localScale = Vector3.one;
        m_TeamSkillCameraCtrl.cam.enabled = true;
        m_TeamSkillCameraCtrl.gameObject.SetActive(true);
        m_TeamSkillCameraCtrl.PlayTeamSkillCameraAnimation(actorId);
    }

    private static TeamSkillManager s_Instance;

    /// <summary>
    /// Least energy needed to cast; compared in TeamSkillReady and IsTeamSkillCastable.
    /// </summary>
    private int m_TeamEnergyLimit = 100;

    [HideInInspector]
    public float comboHurtM;

    /// <summary>
    /// Blur on the team camera, found in Awake and zeroed in DoAfterWork.
    /// </summary>
    [HideInInspector]
    public CC_RadialBlur radialBlur;

    /// <summary>
    /// True from DoPrepareWork until the end of ResetEnemyTeamPosition.
    /// </summary>
    private bool m_IsTeamSkillCasting;

    /// <summary>
    /// World position of ShowGround/Origin taken in Awake; the target is held here during the show.
    /// </summary>
    private Vector3 m_OriginalPosition;

    private ActorInfo m_BaseTarget;

    /// <summary>
    /// Number of heroes queued for this show.
    /// </summary>
    private int m_TotalCastCount;

    /// <summary>
    /// Casts counted finished so far, by the complete handler or by the timeout.
    /// </summary>
    private int m_HadCastCount;

    /// <summary>
    /// Target's ground height before DoPrepareWork changed it.
    /// </summary>
    private float m_RecordGroundHeight;

    /// <summary>
    /// Id of the hero whose cast is running, set on each Dequeue.
    /// </summary>
    private int m_CurrentCastInstId;

    /// <summary>
    /// World positions before the show, keyed by InstId, for recorded enemies and queued heroes;
    /// used to put them back.
    /// </summary>
    private Dictionary<int, Vector3> m_RecordPositionDict = new Dictionary<int, Vector3>();

    //怪物的相对BaseTarget的点 
    private Dictionary<int, Vector3> m_RelationPositionDict = new Dictionary<int, Vector3>();

    //当前播放团队技能的Actor
    private Queue<int> m_CastQueue = new Queue<int>();

    /// <summary>
    /// Cleared at each cast start, set by the complete handler or the timeout; DoTeamSkill polls it
    /// each frame.
    /// </summary>
    private bool m_SingleCastFinished;

    private TeamSkillCameraCtrl m_TeamSkillCameraCtrl;

    /// <summary>
    /// InstIds whose cast timed out in this show; cleared in DoPrepareWork.
    /// </summary>
    private List<int> m_ExceptionList = new List<int>();

    private FMOD.Studio.EventInstance m_Music;
    private ReactiveProperty<int> m_TeamEnergyObserverable;
}
