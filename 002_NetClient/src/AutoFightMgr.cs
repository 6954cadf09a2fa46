/*
 * Drives the main hero's auto-battle. Openfire registers FindWay on the GameTimer update list and
 * Closedfire removes it. FindWay runs at most once every 0.2 seconds and picks a routine by
 * dungeon type. Each routine hands the hero to its AI while enemies are close, and otherwise
 * pushes Stand or tracking commands itself, toward the nearest enemy, the next progress trigger, a
 * protected NPC or a defended HQ. A separate polling loop, started by AutoGotoPostion and stopped
 * when every present hero arrives or by Clear, gathers the heroes around a point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class AutoFightMgr : Singleton<AutoFightMgr>
{
    /// <summary>
    /// Subtracted from the hero's AlertRange in NormalAutofight, so AI takes over only for enemies
    /// this far inside the alert radius; e.g. AlertRange 30 gives 20.
    /// </summary>
    const int UguiRange = 10;
    /// <summary>
    /// Gates the walk toward the nearest enemy in NormalAutofight; cleared once that walk is pushed
    /// and set again on the next pass outside show time.
    /// </summary>
    public bool IsMoveEnemy = false;  //目标
    /// <summary>
    /// Gates the walk toward the next progress trigger; cleared when that walk is pushed, left set
    /// when the hero already stands on the trigger.
    /// </summary>
    public bool IsMoveTrigger = false; //终点
    /// <summary>
    /// Set by Openfire only when a main hero exists; cleared at the end of NormalAutofight's first
    /// pass outside show time.
    /// </summary>
    public bool IsInitAutoFire = false; //默认挂机
    /// <summary>
    /// Holds the IsAutoFire value from just before the last Openfire or Closedfire call.
    /// </summary>
    public bool IsolderAutoFire = false; //用于保存Image状态
    private Boolean isAutoFire;//是否挂机
    public bool PVPLimitTime = false;
    /// <summary>
    /// Each set also copies the value into BattleWinMgr's IsAutoBattle reactive property when that
    /// property exists, so its listeners see every change.
    /// </summary>
    public bool IsAutoFire
    {
        get { return isAutoFire; }
        set
        {
            isAutoFire = value;
            if (Singleton<BattleWinMgr>.Instance.IsAutoBattle != null)
            {
                Singleton<BattleWinMgr>.Instance.IsAutoBattle.Value = isAutoFire;
            }
        }
    }
    /// <summary>
    /// Time.time of the last FindWay pass that was not throttled.
    /// </summary>
    private float _startime;
    /// <summary>
    /// Distance limit given to GetActorListByDistance when looking for enemies in protect mode,
    /// written as 20 * 20 in the same form as KeepRange.
    /// </summary>
    private float ProtectRange = 20 * 20f;
    /// <summary>
    /// Compared with GetSqrDistance, so it is squared: following starts once the hero is more than
    /// 8 units from the protected NPC (64 squared).
    /// </summary>
    private float KeepRange = 8 * 8f;//保护功能
    /// <summary>
    /// Scratch list reused on every pass for the enemies inside the current range; NormalAutofight
    /// clears and fills it itself, the other routines hand it to GetActorListByDistance by ref.
    /// </summary>
    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    /// <summary>
    /// Scratch list filled with every actor during show time so that all of them can be told to
    /// stand.
    /// </summary>
    List<ActorInfo> actorInfoList = new List<ActorInfo>();
    //保护NPCAI
    private bool follow = false;



    #region 战灵聚集
    /// <summary>
    /// Gather point stored by AutoGotoPostion; the second and third heroes aim at fixed offsets
    /// from it.
    /// </summary>
    private Vector3 MainHeroPos;
    private bool IsMainHeroOn = true;
    private Actor MainActor;
    private Actor Actorsecond;
    private Actor Actorthird;
    /// <summary>
    /// Second and third heroes collected by Teammategather without duplicates; only Clear empties
    /// it.
    /// </summary>
    List<Actor> teammatelist = new List<Actor>();
    public ReactiveProperty<bool> isteamateisfollow = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Set when AllHeroOnPlace sees every present hero at its gather point; AutoGotoPostion resets
    /// it.
    /// </summary>
    public bool AllOnPlace;

    #endregion
    #region 玩家自动开启3秒后挂机
    /// <summary>
    /// Starts auto-battle after a delay only when the guide manager allows auto-fight and the
    /// locally saved IsOpenAutoFire flag is set; a missing saved value counts as set.
    /// </summary>
    public void InitOpenFire()
    {
        if (Singleton<GameGuideManager>.Instance.IsOpenAotoFight())//新手引导
        {
            bool isopenaotofire = LocalSave.GetBool("IsOpenAutoFire", true);
            if (isopenaotofire)
            {
                CoDelegator.Coroutine(DelayOpen());
            }
        }
    }
    /// <summary>
    /// Runs on CoDelegator's coroutine host and waits 2.5 seconds of scaled game time before
    /// calling Openfire.
    /// </summary>
    IEnumerator DelayOpen()
    {
        yield return new WaitForSeconds(2.5f);
        Openfire();

    }
    #endregion
    #region 开启挂机

    /// <summary>
    /// Turns auto-fire on even without a main hero, but path finding, the first-pass flag and the
    /// FindWay registration happen only when one exists; without one, nothing polls.
    /// </summary>
    public void Openfire()
    {
        Actor mAct = Singleton<PlayerMgr>.Instance.GetMainHero();
        IsolderAutoFire = IsAutoFire;
        IsAutoFire = true;
        if (mAct != null)
        {
            mAct.UsePathFinding = true;
            IsInitAutoFire = true;
            GameTimer.Instance.UpdateCallBack.Add(FindWay);
        }
    }
    #endregion

    #region 关闭挂机
    /// <summary>
    /// FindWay is unregistered before the hero is touched, so no later pass turns AI back on.
    /// Queued commands are then dropped, the hero stands, and its AI goes off. The routines also
    /// call this when the main hero is gone.
    /// </summary>
    public void Closedfire()
    {
        Actor mAct = Singleton<PlayerMgr>.Instance.GetMainHero();
        IsolderAutoFire = IsAutoFire;
        IsAutoFire = false;
        GameTimer.Instance.UpdateCallBack.Del(FindWay);
        if (mAct != null)
        {
            mAct.ClearPresetActionCmdList();
            mAct.PushAct(ActionCmd.Stand());
            mAct.EnableAIControl(false);
        }

    }
    #endregion
    #region 区分关卡挂机
    /// <summary>
    /// Throttled by Time.time: a call at 10.00 runs, 10.15 is skipped, and 10.20 runs and becomes
    /// the new reference. Level challenge, tower and trial dungeons use the protect routine only
    /// when the completion type is ProtectMode; UGC mode has its own routine; other dungeon types
    /// do nothing.
    /// </summary>
    public void FindWay(float _deltaTimie)
    {
        if (Time.time - _startime < 0.2f)
            return;
        _startime = Time.time;
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            if (Singleton<DungeonMgr>.Instance.CurrenCompleteType != CompleteType.ProtectMode)
            {
                NormalAutofight();
            }
            else
            {
                ProtectModeAutofight();
            }
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            UgcAutofight();
        }

    }
    #endregion
    #region 保护 AI
    /// <summary>
    /// Keeps the hero by the protected NPC. AI fights while any enemy is inside ProtectRange;
    /// otherwise the hero walks back behind the NPC. A missing main hero ends auto-fire, and an
    /// attacking or abnormal hero skips the pass.
    /// </summary>
    private void ProtectModeAutofight()
    {
        Actor mAct = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mAct == null)
        {
            Closedfire();
            return;
        }
        if (mAct.IsAttacking || !mAct.IsNormal)
        {
            return;
        }

        DungeonStage ds = Singleton<StageMgr>.Instance.Stage as DungeonStage;

        // During show time every actor is stood and the pass ends before any AI or movement
        // change.
        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
        {
            ds.BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                ActorInfo actor = actorInfoList[i];
                actor.Actor.PushAct(ActionCmd.Stand());
            }
            return;
        }
        else
        {
            if (!mAct.AI.IsNonecaptain)
            {
                mAct.AI.IsNonecaptain = true;
            }
        }
        //判断保护物半径内是否有敌人
        List<ActorInfo> _actorinfolist = ds.BattleMgr.GetOtherGroupActorList(mAct.ActorData.GroupID);
        BaseBattleManager.GetActorListByDistance(_actorinfolist, mAct.ActorData, ref actorListwithin, ProtectRange, int.MaxValue);

        // Stand and AI enabling happen only on the switch to AI, so an AI that is already running
        // is left alone.
        if (actorListwithin.Count > 0)
        {
            if (!mAct.AI.enabled)
            {
                mAct.PushAct(ActionCmd.Stand());
                mAct.EnableAIControl(true);
            }
        }
        else
        {
            // With no enemy near, AI is turned off on every pass and leader changes are blocked
            // while the hero tends the NPC.
            mAct.EnableAIControl(false);

            Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
            if (ds.protect_npc != null)
            {
                float sqrdistance = mAct.ActorData.GetSqrDistance(ds.protect_npc.Position);

                // Example: squared distance 81 (9 units) exceeds 64, so follow latches and stays
                // set as the distance drops below 8, until the hero arrives.
                if (sqrdistance > KeepRange && !follow)
                {
                    follow = true;
                }
                if (follow)
                {
                    // TransformPoint uses the NPC's rotation, so the target is 2 units behind the
                    // NPC's own facing; arrival counts within the hero's radius plus 0.5.
                    Vector3 endpos = ds.protect_npc.Actor.transform.TransformPoint(0, 0, -2f);
                    if (!mAct.IsArrivePosition(endpos, mAct.GetRadius() + 0.5f))
                    {
                        mAct.UsePathFinding = true;
                        mAct.NormalizeSpeed = 1f;
                        mAct.PushAct(ActionCmd.TrackingPosition(endpos));
                    }
                    else
                    {
                        follow = false;
                        mAct.PushAct(ActionCmd.Stand());
                    }
                }
                else
                {
                    mAct.PushAct(ActionCmd.Stand());
                }

            }
            else
            {
                mAct.PushAct(ActionCmd.Stand());
            }
        }


    }
    #endregion
    #region UGC挂机

    /// <summary>
    /// Lets AI fight enemies inside AlertRange and otherwise walks toward the defended HQ's actor.
    /// Traps are dropped from the enemy list first, so they never switch the hero to AI.
    /// </summary>
    private void UgcAutofight()
    {

        Actor mAct = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mAct == null)
        {
            Closedfire();
            return;
        }
        if (mAct.IsAttacking || !mAct.IsNormal)
        {
            return;
        }
        float AlertRange = 10 * 10f;
        DungeonStage ds = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> _actorinfolist = ds.BattleMgr.GetOtherGroupActorList(mAct.ActorData.GroupID);

        // Walks backwards so removing an entry does not shift an unvisited one into the current
        // index.
        for (int i = _actorinfolist.Count-1 ; i >=0 ; i--)
        {
            if( _actorinfolist[i].Actor is TrapActor)
                _actorinfolist.Remove(_actorinfolist[i]);
        }
        BaseBattleManager.GetActorListByDistance(_actorinfolist, mAct.ActorData, ref actorListwithin, AlertRange, int.MaxValue);
        if (!Singleton<StageMgr>.Instance.Stage.InShowTime.Value && !mAct.IsAttacking)
        {
            if (!mAct.AI.IsNonecaptain)
            {
                mAct.AI.IsNonecaptain = true;
            }
            if (actorListwithin.Count > 0)
            {
                if (!mAct.AI.enabled)
                {
                    mAct.EnableAIControl(true);
                }

            }
            else
            {
                // AI is switched off only on the change, then path finding is turned on for the
                // walk below.
                if (mAct.AI.enabled == true)
                {
                    mAct.EnableAIControl(false);
                    mAct.UsePathFinding = true;

                }
                // The UGC battle manager supplies the defended HQ; its actor becomes TargetActor
                // on every quiet pass and is tracked to within 0.5.
                UGCModuleBattleManager tt = ds.BattleMgr as UGCModuleBattleManager;

                mAct.TargetActor = tt.defendHq.GetActor();
                if (mAct.TargetActor != null)
                {
                    mAct.NormalizeSpeed = 1f;
                    mAct.UsePathFinding = true;
                    mAct.PushAct(ActionCmd.TrackingTarget(mAct.TargetActor.transform, 0.5f));
                }
            }
        }
    }
    #endregion
    #region 普通关卡挂机
    /// <summary>
    /// Three cases for ordinary stages: enemies in range go to the AI, enemies further off are
    /// approached on foot, and with no enemies left the hero walks to the next progress trigger. A
    /// missing main hero ends auto-fire; an attacking or abnormal hero skips the pass.
    /// </summary>
    private void NormalAutofight()
    {

        Actor mAct = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mAct == null)
        {
            Closedfire();
            return;
        }
        if (mAct.IsAttacking||!mAct.IsNormal)
        {
            return;
        }
        float AlertRange = mAct.AlertRange - UguiRange;
        DungeonStage ds = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> _actorinfolist = ds.BattleMgr.GetOtherGroupActorList(mAct.ActorData.GroupID, true);
        actorListwithin.Clear();
        for (int i = 0; i < _actorinfolist.Count; i++)
        {
            // Distance is measured on XZ only, ignoring height; an enemy counts only if it is in
            // range and isCanattack allows attacking it.
            float distance = VectorUtil.GetMagnitudeFromXZ(mAct.Position, _actorinfolist[i].Position);
            if (distance <= AlertRange && BaseBattleManager.isCanattack(mAct,_actorinfolist[i].Actor))
            {
                actorListwithin.Add(_actorinfolist[i]);
            }
        }

        // Show time stands every actor; outside it both move flags are re-armed and leader changes
        // are blocked. There is no return here, but every later step is also skipped during show
        // time.
        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
        {
            ds.BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                ActorInfo actor = actorInfoList[i];
                actor.Actor.PushAct(ActionCmd.Stand());
            }
        }
        else
        {
            IsMoveEnemy = true;
            IsMoveTrigger = true;
            Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
        }
        if (!Singleton<StageMgr>.Instance.Stage.InShowTime.Value && !mAct.IsAttacking)
        {
            if (!mAct.AI.IsNonecaptain)
            {
                mAct.AI.IsNonecaptain = true;
            }
            // The full enemy list chooses between fighting and walking to triggers; the in-range
            // list only decides whether AI takes over.
            if (_actorinfolist.Count > 0)
            {

                if (IsInitAutoFire)
                {
                    IsMoveEnemy = true;
                }

              
                if (actorListwithin.Count > 0)
                {
                    if (!mAct.AI.enabled)
                    {
                        mAct.PushAct(ActionCmd.Stand());
                        mAct.EnableAIControl(true);
                    }
                }
                else
                {
                    if (mAct.AI.enabled == true)
                    {
                        IsMoveEnemy = true;
                        mAct.EnableAIControl(false);
                    }
                    // Picks the nearest enemy from the full list; the walk is pushed only if it
                    // can be attacked and IsMoveEnemy is set, and pushing it clears IsMoveEnemy.
                    ActorInfo target = BaseBattleManager.GetActorByMinDistance(_actorinfolist, mAct.Position);
                    if (target != null && BaseBattleManager.isCanattack(mAct, target.Actor) && IsMoveEnemy)
                    {
                        mAct.NormalizeSpeed = 1f;
                        mAct.UsePathFinding = true;
                        mAct.PushAct(ActionCmd.TrackingTarget(target.Actor.transform, 0.5f));
                        IsMoveEnemy = false;
                    }
                }
            }
            else
            {
                if (IsInitAutoFire)
                {
                    IsMoveTrigger = true;
                }
                if (mAct.AI.enabled == true)
                {
                    mAct.EnableAIControl(false);
                    IsMoveTrigger = true;
                    IsMoveEnemy = true;

                }
                // Trigger walking is skipped under unit tests; a null current progress manager is
                // first set up through GetFirstProgressMgr.
                if (IsMoveTrigger&&!CatGame.IsUnitTest())
                {
                    mAct.NormalizeSpeed = 1f;
                    mAct.UsePathFinding = true;
                    if (ds.CurProgressMgr == null)
                    {
                        ds.GetFirstProgressMgr();
                    }
                    // At the last progress the hero stands and the method returns before
                    // IsInitAutoFire is cleared.
                    if (ds.IsLastProgressMgr(ds.CurProgressMgr))
                    {
                        mAct.PushAct(ActionCmd.Stand());
                        return;
                    }
                    else
                    {
                        if (ds.NextProgressMgr != null)
                        {
                            // Arrival uses the hero's radius as tolerance: arriving keeps
                            // IsMoveTrigger set, while pushing the walk clears it.
                            if (mAct.IsArrivePosition(ds.NextProgressMgr.triggerData.Position,mAct.GetRadius()))
                            {
                                mAct.PushAct(ActionCmd.Stand());
                                IsMoveTrigger = true;
                            }
                            else
                            {
                                mAct.PushAct(ActionCmd.TrackingPosition(ds.NextProgressMgr.triggerData.Position));
                                IsMoveTrigger = false;
                            }
                        }
                    }
                }
            }
            // Reached after every pass outside show time except the last-progress return, so the
            // first-pass flag lasts a single pass.
            IsInitAutoFire = false;
        }

    }
    #endregion
    #region 战灵聚集自动移动
    /// <summary>
    /// Sends the main hero to _pos and the other two to points 2 units right or left and 1 unit
    /// back on z, in world axes rather than the hero's facing; e.g. _pos (10,0,10) gives (12,0,9)
    /// and (8,0,9).
    /// </summary>
    public void AutoGotoPostion(Vector3 _pos)
    {
        AllOnPlace = false;
        MainHeroPos = _pos;
        MainActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (MainActor != null)
        {
            MainActor.UsePathFinding = true;
            MainActor.PushAct(ActionCmd.TrackingPosition(_pos));
            IsMainHeroOn = false;

        }
        Actorsecond = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (Actorsecond != null)
        {
            Actorsecond.UsePathFinding = true;
            Actorsecond.PushAct(ActionCmd.TrackingPosition(_pos + new Vector3(2, 0, -1)));
            IsSecHeroOn = false;
        }
        Actorthird = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (Actorthird != null)
        {
            Actorthird.UsePathFinding = true;
            Actorthird.PushAct(ActionCmd.TrackingPosition(_pos + new Vector3(-2, 0, -1)));
            IsTherOn = false;
        }
        // Polled every update until all three are in place; a missing hero counts as in place,
        // so with fewer than three heroes it stops once the present heroes arrive.
        GameTimer.Instance.UpdateCallBack.Add(AllHeroOnPlace);

    }
    private bool IsSecHeroOn = true;
    private bool IsTherOn = true;
    /// <summary>
    /// Re-checks all three heroes on every update with the offsets AutoGotoPostion used; only when
    /// all report arrival does it set AllOnPlace and unregister itself.
    /// </summary>
    private void AllHeroOnPlace(float _time)
    {
        IsMainHeroOn = IsGetOnPlace(MainActor, MainHeroPos);
        IsSecHeroOn = IsGetOnPlace(Actorsecond, MainHeroPos + new Vector3(2, 0, -1));
        IsTherOn = IsGetOnPlace(Actorthird, MainHeroPos + new Vector3(-2, 0, -1));
        if (IsMainHeroOn && IsSecHeroOn && IsTherOn)
        {
            AllOnPlace = true;
            GameTimer.Instance.UpdateCallBack.Del(AllHeroOnPlace);
        }
    }
    /// <summary>
    /// Arrival tolerance is 0.25. An arrived hero gets Stand and a FaceTo toward the world origin
    /// as seen from the camera (origin minus camera position), pushed again on every poll until all
    /// heroes arrive. A null actor counts as arrived.
    /// </summary>
    private bool IsGetOnPlace(Actor _actor, Vector3 _pos)
    {
        if (_actor != null)
        {
            if (_actor.IsArrivePosition(_pos, 0.25f))
            {
                _actor.PushAct(ActionCmd.Stand());
                _actor.PushAct(ActionCmd.FaceTo(Vector3.zero - CameraManager.MainCamera.transform.position));
                return true;
            }
            else
            {
                return false;
            }

        }

        return true;
    }
    #endregion
    #region 当只有两个队友时聚集   
    /// <summary>
    /// Because only Clear empties teammatelist, a teammate added earlier keeps isteamateisfollow
    /// true even after later lookups return null.
    /// </summary>
    public void Teammategather()
    {
        Actor _actor = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (_actor != null)
        {
            if (!teammatelist.Contains(_actor))
            {
                teammatelist.Add(_actor);
            }
        }
        Actor _actor2 = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (_actor2 != null)
        {
            if (!teammatelist.Contains(_actor2))
            {
                teammatelist.Add(_actor2);
            }

        }
        if (teammatelist.Count == 0)
        {
            isteamateisfollow.Value = false;
        }
        else
        {
            isteamateisfollow.Value = true;
        }

    }
    /// <summary>
    /// In the main hero's local frame, the second hero gets a point 1 unit left and 2 behind and
    /// the third 1 right and 2 behind. Any other actor gets the main hero's position, and
    /// Vector3.zero comes back without a main hero. The null checks stop a null _actor from
    /// matching a missing teammate.
    /// </summary>
    public Vector3 TeammategatherPos(Actor _actor)
    {
        Actor _actorsecond = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor _actorthird = Singleton<PlayerMgr>.Instance.GetThirdHero();
        Actor curactor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_actor == _actorsecond && _actorsecond != null && curactor!=null)
        {
            return curactor.transform.TransformPoint(-1, 0, -2);
        }
        if (_actor == _actorthird && _actorthird != null && curactor != null)
        {
            return curactor.transform.TransformPoint(1, 0, -2);
        }
        if(curactor!=null)
        return curactor.transform.position;
        return Vector3.zero;
    }
    #endregion

    /// <summary>
    /// Empties the lists, drops the gathered hero references and stops the gathering poll;
    /// auto-fire state and the FindWay registration are left as they are.
    /// </summary>
    public void Clear()
    {
        actorListwithin.Clear();
        actorInfoList.Clear();
        teammatelist.Clear();
        MainActor = null;
        Actorsecond = null;
        Actorthird = null;
        GameTimer.Instance.UpdateCallBack.Del(AllHeroOnPlace);
    }
}
