/*
 * Per-actor AI component: Update decides each frame whether to run the subclass's OnAITrriger, and
 * the public fields hold state that AI nodes and other code read and write, such as the current
 * action and condition nodes and the patrol, rage and retreat values. Update limits OnAITrriger to
 * one call per TrrigerInterval. It skips the call during stage show time or a team skill cast,
 * when the actor is not normal and attack-complete, and when IsDaze is set or AiEnbled is cleared.
 * Setting Nowaistatus to Skill switches Update to the AIskill combo routine until the combo ends.
 * AiNodeBehaviour holds one node reference on a GameObject.
 */
using UnityEngine;
using System;

public abstract class ActorAI : MonoBehaviour
{
    Actor actor;
    /// <summary>
    /// 是不是巡逻路线是上阵的
    /// </summary>
    public bool ugcIsForwar = false;

    //AI暂停
    [System.NonSerialized]
    public bool AiRest = false;

    [System.NonSerialized]
    public float aitime;


    //是否是走term模式
    [System.NonSerialized]
    public bool IsNonecaptain = false;

    /// <summary>
    /// Written by AIActionNode.ExecuteAction; its previous value decides whether the switch hooks
    /// run.
    /// </summary>
    [System.NonSerialized]
    public AIActionNode CurActionNode = null;

    /// <summary>
    /// Written by AIConditionNode.CheckCondition before each evaluation.
    /// </summary>
    [System.NonSerialized]
    public AIConditionNode CurConditionNode = null;


    ///////////////////
    [System.NonSerialized]
    public  int RageSkillId = 0;
    //////////////////回家
    [System.NonSerialized]
    public bool IsGotoHq = false;
    [System.NonSerialized]
    public float lasttime = 0f;

    //最近的友军
    [System.NonSerialized]
    public ActorInfo NearestMate = null;

    //巨兽AI
    [System.NonSerialized]
    public bool IsmonsterActive = false;

    [System.NonSerialized]
    public bool IsDaze;

    [System.NonSerialized]
    public bool IsTrialInit;
    [System.NonSerialized]
    public int CurTrialIndex;
    [System.NonSerialized]
    public bool IsFinish;
    [System.NonSerialized]
    public float RunAwayLastTime;
    [System.NonSerialized]
    public float RageMaxTime;

    private Aistatus AIstatus = Aistatus.Normal;

    public UnityEngine.Vector3 ugcPrevPosition = Vector3.zero;

    protected abstract void OnAITrriger(float deltaTime);

    [System.NonSerialized]
    public bool AiEnbled = true;

    /// <summary>
    /// Minimum number of seconds between OnAITrriger calls, compared strictly against Time.time.
    /// </summary>
    [System.NonSerialized]
    public float TrrigerInterval = 1f;

    [System.NonSerialized]
    public Vector3 FaromPos = Vector3.zero;

    //巡逻
    [System.NonSerialized]
    public Vector3 Trialpos = Vector3.zero;
    [System.NonSerialized]
    public float TrialDis = 6f;
    [System.NonSerialized]
    public float FinishTime = 0.4f;

    [System.NonSerialized]
    public float RunAwayTime = 5f;

    public bool RageIsRecord = true;

    private float NowSkillTime = 0f;

    /// <summary>
    /// Time of the last OnAITrriger call; only that branch of Update resets it.
    /// </summary>
    private float startTime;

    //连招技能播放的索引
    private int NowCoboindex = 1;

    private int aiButtleSkillId;
    private int aiSkillId;
    private ActorMobaSkillInfo coboinfo;
    private UnityEngine.Vector3 patrol;

    /// <summary>
    /// Caches the Actor component from the same GameObject on first access; Update and AIskill read
    /// the cached field directly, and this getter is what fills it.
    /// </summary>
    public Actor Actor
    {
        get
        {
            if (actor == null)
            {
                actor = GetComponent<Actor>();
            }
            return actor;
        }
    }

    public ActorInfo ActorData
    {
        get { return this.Actor.ActorData; }
    }

    public int AiButtleSkillId
    {
        get
        {
            return aiButtleSkillId;
        }

        set
        {
            aiButtleSkillId = value;
        }
    }

    public int AIskillId
    {
        get
        {
            return aiSkillId;
        }

        set
        {
            aiSkillId = value;
        }
    }

    public ActorMobaSkillInfo Coboinfo
    {
        get
        {
            return coboinfo;
        }

        set
        {
            coboinfo = value;
        }
    }

    public Vector3 Patrol
    {
        get
        {
            return patrol;
        }

        set
        {
            patrol = value;
        }
    }

    /// <summary>
    /// Casts the skill at _index in the actor's mobaSkillIds through MobaSkillManager and returns
    /// whether the cast succeeded.
    /// </summary>
    public virtual bool MainHeroSkill( int _index)
    {
        int skillID = actor.ActorData.Refdata.mobaSkillIds[_index];

        if (Singleton<MobaSkillManager>.Instance.CastMobaSkill(skillID))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Advances one combo step each time more than 0.2 s has built up, then resets the timer; at 60
    /// fps that is about every 13th call. NowCoboindex starts at 1 and each step increments it;
    /// with a Coboinfo.Count of 3, steps 1 and 2 attack and the third ends the combo and returns to
    /// Normal.
    /// </summary>
    public virtual void AIskill(int _id)
    {
        NowSkillTime += Time.deltaTime;

        if (NowSkillTime > 0.2f)
        {
            if(_id != 0)
            {
                Actor _tarActor = actor.TargetActor;

                // With no target, looks for an enemy through GetActorByMinDistance with 400 as the
                // distance argument; finding none ends the combo.
                if (actor.TargetActor == null)
                {
                    DungeonStage _stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;

                    float _minDis = 400f;

                    var accidentalgroup = _stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID);

                    ActorInfo _tarInfo = BaseBattleManager.GetActorByMinDistance(accidentalgroup, ActorData.Position, _minDis);

                    if (_tarInfo != null)
                    {
                        _tarActor = _tarInfo.Actor;
                    }
                    else
                    {
                        NowCoboindex = 1;
                        AIstatus = Aistatus.Normal;
                        return;
                    }
                }

                if (NowCoboindex < Coboinfo.Count)
                {
                    // Other actors attack with the id after the one passed in, and Update passes
                    // AIskillId back in, so ids advance on each step, e.g. 100, 101, 102. The main
                    // hero casts through MainHeroSkill instead.
                    if (actor != Singleton<PlayerMgr>.Instance.GetMainHero())
                    {
                        //获取第二个技能
                        AIskillId = _id + 1;
                        actor.PushAct(ActionCmd.Attack(_tarActor, AIskillId));
                    }
                    else
                    {
                        MainHeroSkill(AiButtleSkillId);
                    }
                    NowCoboindex++;
                }
                else
                {
                    NowCoboindex = 1;
                    AIstatus = Aistatus.Normal;
                }
            }
            NowSkillTime = 0f;
        }
    }
    public Aistatus Nowaistatus
    {
        get
        {
            return AIstatus;
        }
        set
        {
            AIstatus = value;
        }
    }

    protected void Awake()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {
    }

    protected void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Update()
    {
        if (IsDaze)
        {
            return;
        }

        if (actor == null || actor.ActorData == null)
        {
            return;
        }

        if (AiEnbled)
        {
            if (Singleton<StageMgr>.Instance.Stage != null && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value && !TeamSkillManager.Instance.IsTeamSkillCasting)
            {
                var nowtime = Time.time;

                if (nowtime - startTime > TrrigerInterval )
                {
                    if (actor.IsNormal)
                    {
                        if (actor.IsAttackComplete)
                        {
                            // Teammate-follow mode: player teammates other than the main hero walk
                            // to their gather point and stand once within 0.5 of it. This branch
                            // and the combo branch do not reset startTime, so once the interval
                            // has passed they run every frame.
                            if (Singleton<AutoFightMgr>.Instance.isteamateisfollow.Value && actor.ActorType == EActorType.Player && Singleton<PlayerMgr>.Instance.GetMainHero() != actor)
                            {
                                var _mainhero = Singleton<PlayerMgr>.Instance.GetMainHero();
                                if (_mainhero != null)
                                {
                                    if (actor.IsArrivePosition(Singleton<AutoFightMgr>.Instance.TeammategatherPos(actor), 0.5f))
                                    {
                                        actor.PushAct(ActionCmd.Stand());
                                    }
                                    else
                                    {
                                        actor.PushAct(ActionCmd.TrackingPosition(Singleton<AutoFightMgr>.Instance.TeammategatherPos(actor)));
                                    }
                                }
                            }
                            else if (AIstatus == Aistatus.Skill)
                            {
                                AIskill(AIskillId);
                            }
                            else
                            {
                                OnAITrriger(Time.deltaTime);

                                startTime = nowtime;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears the stored position, so a re-enabled component starts from zero.
    /// </summary>
    private void OnDisable()
    {
        ugcPrevPosition = Vector3.zero;
    }

    /// <summary>
    /// AI当前状态
    /// </summary>
    public enum Aistatus
    {
        Normal = 0,
        Skill = 1
    }
}
/// <summary>
/// Component that lets a GameObject carry a reference to one AI node, set through SetAiNode or the
/// property.
/// </summary>
public class AiNodeBehaviour : MonoBehaviour
{
    public BaseActorAINode aiNode { get; set; }
    public Actor actor { get; private set; }
    public void SetAiNode( BaseActorAINode _aiNode)
    {
        this.aiNode = _aiNode;
    }
}
