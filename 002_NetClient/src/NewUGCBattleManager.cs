using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UniRx;

public class NewUGCBattleManager : BaseBattleManager
{
    public enum BattlePhase
    {
        StandBy,
        CountDown,
        Fight,
        Over,
        OverCountDown,
        ShowTime,
        ChangeToNext,
        Guide,
    }

    private NewUGCDungeonStage __stage = null;
    private UGCBuildingMapInfo __map_info = null;
    private UGCBuildingMapInfo __base_map_info = null;
    private NewUGCBuffMonsterManager __buff_monster_manager = null;
    [System.NonSerialized]
    public NewUGCMonsterCardManager MonsterCardManager = null;
    [System.NonSerialized]
    public NewUGCAttackHq attackHq = null;
    [System.NonSerialized]
    public NewUGCDefendHq defendHq = null;
    private NewUGCSceneBuff[] __ugc_scene_buffs = new NewUGCSceneBuff[3];
    private float __wait_for_create_time = 0;
    private int __prev_index = 0;
    [System.NonSerialized]
    public Dictionary<UGCWayType, List<NewUGCMonster>> attackWayMonsterDict = new Dictionary<UGCWayType, List<NewUGCMonster>>();
    [System.NonSerialized]
    public Dictionary<UGCWayType, List<NewUGCMonster>> defendWayMonsterDict = new Dictionary<UGCWayType, List<NewUGCMonster>>();
    [System.NonSerialized]
    public List<List<Vector2>> wayPoint = new List<List<Vector2>>();
    public List<Vector2> refreshDefendMonsterPosition = new List<Vector2>();
    public List<Vector2> refreshAttackMonsterPosition = new List<Vector2>();

    [System.NonSerialized]
    public GameObject airShip = null;
    struct ItemDropStruct
    {
        public Vector3 pos;
        public int count;
    };
    [System.NonSerialized]
    public BattlePhase battlePhase = BattlePhase.StandBy;
    public UniRx.ReactiveProperty<float> fightCountDownTime = new UniRx.ReactiveProperty<float>();
    private List<int> __heros = new List<int>();
    private List<Actor> __hero_actors = new List<Actor>();
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();
    // ActorID and Time
    public UniRx.ReactiveDictionary<int, float> actorIdToReviviTime = new UniRx.ReactiveDictionary<int, float>();
    // ActorID and CD Flag
    public UniRx.ReactiveDictionary<int, bool> actorIdToIsRevive = new UniRx.ReactiveDictionary<int, bool>();
    private float __countdown_time = 0;
    private float __began_time = 0;
    private float __began_over_count_down_time = 0;
    private float __over_count_down_time = 0;
    private NewUGCConfigs __ugc_configs = null;
    private int __select_way_count = 1;

    GameObject __life_less_20_per_warnning_effect = null;

    public UniRx.ReactiveProperty<float> attackHeadsquartsHpPerMaxHp = new UniRx.ReactiveProperty<float>(1.0f);

    public static bool IsDoingTest1 = false;
    //引导的测试
    public static bool IsDoingTest2 = false;
    //死亡部分的测试
    public static bool IsDoingTest3 = false;

    public UGCBuildingMapInfo BaseMapInfo
    {
        get
        {
            return this.__base_map_info;
        }
    }

    public NewUGCConfigs UgcConfigs
    {
        get
        {
            return this.__ugc_configs;
        }
    }

    /// <summary>
    /// The attacking front is the latest captured flag, which sits on top of the stack, or the
    /// headquarters itself when no flag has been taken.
    /// </summary>
    public Vector3 attackStrongHold
    {
        get
        {
	        if (attackHq.FlagStack.Count > 0)
	        {
		        return attackHq.FlagStack.Peek().BornPosition;
	        }
	        return attackHq.Position;
        }
    }

    /// <summary>
    /// The defending front is the barracks at the head of the queue, or the headquarters once every
    /// barracks has fallen.
    /// </summary>
    public Vector3 defendStrongHold
    {
        get
        {
            if (defendHq.Barracks.Count > 0)
            {
                return defendHq.Barracks.Peek().Position;
            }
            return defendHq.Position;
        }
    }

    /// <summary>
    /// Despite the name, this is the plain distance between the two fronts, not its square.
    /// </summary>
    public float BattleLineSquareDist
    {
        get
        {
	        return Vector3.Distance(defendStrongHold, attackStrongHold);
        }
    }

    public override void Start()
    {
        this.__stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        if (CatGame.IsUnitTest() == false)
            this.__base_map_info = Singleton<UGCMapInfoManager>.Instance.Load(Singleton<UGCCastleEditMgr>.Instance.MapId);
        else
            this.__base_map_info = Singleton<UGCMapInfoManager>.Instance.Load(1);

        m_UGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

		mi_CurrentGuidePhase = 0;

		m_UGCScoreTeamLevelFactor = RefGeneral.GetFloatValue ("UGCScoreTeamLevelFactor");
    }

    public void Initialize()
    {
        this.__ugc_configs = Singleton<LocalAssetMgr>.Instance.Load_UGCConfigs();
        // The error is only logged; the next line dereferences the config and throws if it is
        // null.
        if (this.__ugc_configs == null)
        {
            CatDebugger.LogError("__ugc_configs is Null. ");
        }
        // One second is added so the countdown window outlasts the stand-by time shown to the
        // player.
        this.__countdown_time = this.__ugc_configs.standByTime + 1;
        // limitTime is in minutes; for example, 3 gives a 180-second fight clock.
        this.fightCountDownTime.Value = this.__ugc_configs.limitTime * 60;
        this.__over_count_down_time = 3f;
        // Every lane must have a list before the per-lane loops and OnMonsterDead index into these
        // dictionaries. Initialize therefore runs once only, since Add throws on a duplicate key.
        this.attackWayMonsterDict.Add(UGCWayType.Top, new List<NewUGCMonster>());
        this.attackWayMonsterDict.Add(UGCWayType.Middle, new List<NewUGCMonster>());
        this.attackWayMonsterDict.Add(UGCWayType.Bottom, new List<NewUGCMonster>());
        this.defendWayMonsterDict.Add(UGCWayType.Top, new List<NewUGCMonster>());
        this.defendWayMonsterDict.Add(UGCWayType.Middle, new List<NewUGCMonster>());
        this.defendWayMonsterDict.Add(UGCWayType.Bottom, new List<NewUGCMonster>());
        this.battlePhase = BattlePhase.StandBy;
        this.__heros.Clear();
        this.actorIdToReviviTime.Clear();
        this.actorIdToIsRevive.Clear();
    }

    public static float m_UGCScoreTeamLevelFactor = 0.0f;

    /// <summary>
    /// World size of one map cell, which lane waypoints are counted in: the UGC tile size.
    /// </summary>
    public static float m_NodeSize3d
    {
        get { return UGCModuleDungeon.TILE_SIZE; }
    }
	//倒计时开始
	public void BeganFight()
    {
        this.MonsterCardManager.Initialize();
        this.MonsterCardManager.Start();
        this.__began_time = Time.time;
        this.battlePhase = BattlePhase.Fight;
		
		// The hp subscription is kept so SetCaptainActor and OnDestroy can dispose of it; it
		// drives the low-health screen effect.
		__main_hero_hp_subject = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties.Hp.Subscribe( x =>OnMainHeroHpChanged(x));
		
        MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorAtkPlayer, Singleton<PlayerMgr>.Instance.GetMainHero().ActorData);

		mb_StartFight = true;
		m_RecoverEffect = Singleton<SFXPlay>.Instance.PlayInPos(attackStrongHold, "E_UGC_Spring_01");
    }

    System.IDisposable __main_hero_hp_subject =null;
    private void OnMainHeroHpChanged(int _hp)
    {
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The cast to float keeps integer division from turning every value under max hp into 0.
        float hp_per = (float)player.ActorData.Properties.Hp.Value / player.ActorData.Properties.MaxHp.Value;
        // Below 20% of max hp a single red-frame effect is started, and only if none is showing.
        // At 20% or above it is stopped and the reference cleared.
        if (hp_per < 0.2f)
        {
            if (__life_less_20_per_warnning_effect == null)
            {
                __life_less_20_per_warnning_effect = Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Hongkuang");
            }
        }
        else
        {
            if (__life_less_20_per_warnning_effect!=null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
                __life_less_20_per_warnning_effect = null;
            }
        }
    }


     bool mb_StartFight;
    GameObject m_RecoverEffect;
    UGCMapModel m_UGCMapModel;

	 private float ChangeToNextTime;
    public override void Update()
    {
		//倒计时开始
		if (mb_StartFight == false)
		{
			return;
		}
		//更新引导
		UpdateGuide();
        switch (this.battlePhase)
        {
            case BattlePhase.StandBy:
                break;
            case BattlePhase.CountDown:
                break;
            case BattlePhase.Fight:
                {
					//时间
					if(m_UGCMapModel.IsGuideFinished)
						fightCountDownTime.Value -= Time.deltaTime;
					
                    // When time runs out the battle enters OverCountDown for
                    // __over_count_down_time seconds (3) before the attackers are made to lose.
                    if (fightCountDownTime.Value <= 0)
                    {
                        fightCountDownTime.Value = 0;
						__began_over_count_down_time = Time.time;
						battlePhase = BattlePhase.OverCountDown;
                        MsgSender.SendMsg(SendType.UGCTimesUp, true);
						if (__life_less_20_per_warnning_effect != null)
						{
							Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
							__life_less_20_per_warnning_effect = null;
						}
                        break;
                    }
                    else
                    {
                        // The countdown window stays open for standByTime + 1 seconds after each
                        // fight start or restart, then closes.
                        if (Time.time - this.__began_time > __countdown_time)
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("CountDownWin");
                        }
                    }
                    //英雄预置体 开始
                    for (int i = 0; i < this.__heros.Count; i++)
                    {
                        // A hero flagged as cooling down counts its timer down by real frame time;
                        // at zero or below the flag clears and switching is allowed again.
                        if (this.actorIdToIsRevive[this.__heros[i]])
                        {
                            this.actorIdToReviviTime[this.__heros[i]] -= Time.deltaTime;
							if (this.actorIdToReviviTime[this.__heros[i]] <= 0)
                            {
                                this.actorIdToIsRevive[this.__heros[i]] = false;
                            }
                        }
                    }
                    //英雄预置体 结束
                    this.__buff_monster_manager.Update();
                    this.attackHq.Update();
                    this.defendHq.Update();
                    Singleton<UGCGlobalSkillMgr>.Instance.Update();
                    this.MonsterCardManager.Update();

                    // Lanes are walked from the highest UGCWayType down to None, and each lane
                    // list from its end, because a monster's Update can remove it from its list
                    // through OnMonsterDead.
                    for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
                    {
                        List<NewUGCMonster> list = this.attackWayMonsterDict[(UGCWayType)i];
                        // Walking backwards keeps the loop valid when list[j] removes itself: the
                        // entries still to visit keep their indices.
                        for (int j = list.Count - 1; j >= 0; j--)
                        {
                            list[j].Update();
                        }
                    }
                    for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
                    {
                        List<NewUGCMonster> list = this.defendWayMonsterDict[(UGCWayType)i];
                        for (int j = list.Count - 1; j >= 0; j--)
                        {
                            list[j].Update();
                        }
                    }
                }
                break;
            case BattlePhase.Over:
                {
                    break;
                }
            case BattlePhase.OverCountDown:
                {
                    // After the grace delay the attacking headquarters takes int.MaxValue damage,
                    // which triggers the loss handling in OnBuildingDead for TYPE_ATTACK_HQ.
                    if (Time.time - this.__began_over_count_down_time > __over_count_down_time)
                    {
                        battlePhase = BattlePhase.Over;
                        attackHq.Hurt(int.MaxValue);
                        MsgSender.SendMsg(SendType.UGCTimesUp, false);
                    }
                }
                break;

            case BattlePhase.ShowTime:
                {
                    Player mainHero =  Singleton<PlayerMgr>.Instance.GetMainHero();

                    // ShowTime waits 3 seconds after a barracks falls, then walks the hero by
                    // pathfinding to 10 units along z past the new stronghold.
                    if (Time.time - ChangeToNextTime > 3)
                    {
                        mainHero.UsePathFinding = true;
                        mainHero.NormalizeSpeed = 7f;
                        mainHero.PushAct(ActionCmd.TrackingPosition(attackStrongHold+new Vector3(0,0,10)));
                        battlePhase = BattlePhase.ChangeToNext;
                        ChangeToNextTime = Time.time;
                    }
                    break;
                }
            case BattlePhase.ChangeToNext:
                {
                    Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
                    // Two seconds after the walk starts the fight resumes: the countdown window
                    // reopens and joystick control returns.
                    if (Time.time - ChangeToNextTime > 2)
                    {
                        battlePhase = BattlePhase.Fight;
                        __began_time = Time.time;
                        Singleton<UIWindowController>.Instance.OpenWindow("CountDownWin", null);

                        // Unity objects compare to false once destroyed, so the recover effect is
                        // only moved while it still exists.
                        if (m_RecoverEffect)
                            m_RecoverEffect.transform.position = attackStrongHold;

                        this.__stage.SetWindowHideOrShow(false);
                        this.__stage._JoyStick.Enable();

                        player.UsePathFinding = false;
                        player.PushAct(ActionCmd.Stand());
                    }
                    break;
                }
        }
    }

    public void InitializeHeroRevive(ActorInfo _actor_info)
    {
        this.__heros.Add(_actor_info.Refdata.Id);
        this.actorIdToReviviTime.Add(_actor_info.Refdata.Id, 0);
        this.actorIdToIsRevive.Add(_actor_info.Refdata.Id, false);
        this.__hero_actors.Add(_actor_info.Actor);
    }

    /// <summary>
    /// A switch is refused outside the Fight phase, while any hero is still cooling down, or while
    /// the main hero is in any animator state other than NormalState.
    /// </summary>
    public bool IsHeroSwitchEnable()
    {
        if (this.battlePhase != BattlePhase.Fight)
        {
            return false;
        }

        for (int i = 0; i < this.__heros.Count; i++)
        {
            if (this.actorIdToIsRevive[this.__heros[i]])
            {
                GameMessage.TipsMessage(GameMessage.GetLang("SwitchHeroIsCDing"));
                return false;
            }
        }
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if ((player.GetCurrentAnimatorState() is NormalState) == false)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroIsUnderAttack"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// The new hero takes the old one's place and is shown first. If the old hero is dead, the rest
    /// is skipped so no cooldown starts.
    /// </summary>
    public void SwitchHero(Actor _prev, Actor _new, bool _isClicked = true)
    {
		
        _new.Position = _prev.Position;
        _new.ShowModel(true, false);
        _new.PushAct(ActionCmd.Show());
        this.actorIdToIsRevive[_new.ActorData.Refdata.Id] = false;
        if (_prev == null || _prev.ActorData == null || _prev.ActorData.IsDead())
        {
            return;
        }

        // Control effects, buffs, damage over time and shields are cleared so nothing carries over
        // while the hero is benched.
        _prev.UnderControlMgr.DellAllUnderControl();
        _prev.ActorData.BuffMgr.Clear();
        _prev.ActorData.DotMgr.Clear();
        _prev.ActorData.ShieldMgr.Clear();

        // The benched hero is parked far off the map instead of being destroyed, so it can be
        // switched back in later.
        _prev.Position = new Vector3(-1000, -1000, -1000);

        // Only a switch the player chose puts the other heroes on cooldown; the new hero's own id
        // is skipped so it stays usable.
        if (_isClicked)
        {
            for (int i = this.__heros.Count - 1; i >= 0; i--)
            {
                if (_new.ActorData.Refdata.Id == this.__heros[i])
                {
                    continue;
                }
                this.actorIdToReviviTime[this.__heros[i]] = this.__ugc_configs.heroSwitchCoundDown;
                this.actorIdToIsRevive[this.__heros[i]] = true;
            }
        }
    }

    public override bool OnActorDead(ActorInfo _info)
    {
        if (_info != null && this.HasActor(_info.InstId))
        {
            this.DelActor(_info.InstId);
            if (_info.ActorType == EActorType.Player)
            {
                if (_info.FighterType == EFighterType.Attacker)
                {
                    // The hero actor is removed at the index its id holds in the id list, so both
                    // lists must stay in the same order; if the id is absent, IndexOf returns -1
                    // and RemoveAt throws.
                    this.__hero_actors.RemoveAt(this.__heros.IndexOf(_info.Refdata.Id));
                    // The id list and the actor list are trimmed together, but the revive flag for
                    // this id is left in actorIdToIsRevive.
                    this.__heros.Remove(_info.Refdata.Id);
                    this.actorIdToReviviTime.Remove(_info.Refdata.Id);
                    // Losing the last hero ends the battle: the attacking headquarters takes
                    // int.MaxValue damage so that it dies through the normal building-death path.
                    if (this.__hero_actors.Count == 0)
                    {
                        this.battlePhase = BattlePhase.Over;
                        this.attackHq.Hurt(int.MaxValue);
                    }
                }
                else
                {
                    // Other actors are destroyed only after their death sequence has finished.
                    _info.Actor.OnDeadProcessEndCallBack.Add(() => { this.DoDestory(_info); });
                }
            }
            else
            {
                _info.Actor.OnDeadProcessEndCallBack.Add(() => { this.DoDestory(_info); });
            }
        }
        return true;
    }

    //对象销毁
    public void DoDestory(ActorInfo _info)
    {
        if (_info.Actor != null)
        {
            CoDelegator.Coroutine(this.CO_DoDestory(_info));
        }
    }

    public IEnumerator CO_DoDestory(ActorInfo _info)
    {
        // Destruction waits until DeadGroundHeight turns false, so the corpse is not removed
        // during its fall.
        while (_info.Actor.DeadGroundHeight)
        {
            yield return null;
        }
        // Ids 804 and 800 move the camera: 804 returns it to the main hero, 800 clears the camera
        // target.
        if (_info.Refdata.Id == 804)
        {
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, true);
        }
        else if (_info.Refdata.Id == 800)
        {
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(null, true);
        }
        _info.Destroy();
    }

    /// <summary>
    /// Monsters with any other FightType are never in a lane list, so nothing is removed for them.
    /// </summary>
    public void OnMonsterDead(NewUGCMonster _monster)
    {
        if (_monster.FightType == EFighterType.Attacker)
        {
            this.attackWayMonsterDict[_monster.wayType].Remove(_monster);
        }
        else if (_monster.FightType == EFighterType.Defencer)
        {
            this.defendWayMonsterDict[_monster.wayType].Remove(_monster);
        }
    }

    public void OnBuildingDead(NewUGCBuilding _building)
    {
        switch (_building.Type)
        {
            case UGC_BUILDING_TYPE.TYPE_ATTACK_FLAG:
            case UGC_BUILDING_TYPE.TYPE_DEFEND_FLAG:
                {
					// A captured defender flag becomes an attacker flag at the same cell and is
					// pushed on top of FlagStack. This moves attackStrongHold forward.
					if (_building.FightType == EFighterType.Attacker) //攻击方
                    {
                    }
                    else //防守方
                    {
                        UGCBuildingMapInfo.UGCBuildingBase hq_info = new UGCBuildingMapInfo.UGCBuildingBase();
                        hq_info.id = 2201;
                        hq_info.type = UGC_BUILDING_TYPE.TYPE_ATTACK_FLAG;
                        hq_info.mapPosition.x = _building.Columnn;
                        hq_info.mapPosition.y = _building.Row;
                        // The cell index is row-major: with mapColumns 10, row 3 and column 4 give
                        // 3*10 + 4 = 34.
                        hq_info.index = _building.Row * this.__map_info.mapColumns + _building.Columnn;
                        this.attackHq.FlagStack.Push(new NewUGCFlag(hq_info, (int)EFighterType.Attacker, this.attackHq));
                    }
                    // The attacking headquarters stays invincible while any flag is held. With
                    // none left it becomes vulnerable and the airship moves back to the
                    // headquarters.
                    if (this.attackHq.FlagStack.Count > 0)
                    {
                        this.attackHq.SetIsInvincible(true);
                        this.AirShipMoveTo(this.attackStrongHold, Vector3.right);
                    }
                    else
                    {
                        this.attackHq.SetIsInvincible(false);
                        this.AirShipMoveTo(new Vector3(6, this.attackHq.Position.y, 2), Vector3.forward);
                    }
                }
                break;

            case UGC_BUILDING_TYPE.TYPE_BARRACK:
                {
                    //attackHq 移动到下个兵营 转舵动画
                    this.attackHq.MoveTo(_building.Position, Vector3.zero);
                    this.AirShipMoveTo(this.attackStrongHold, Vector3.right);

                    // Each lane is emptied with a backward loop and then cleared, so a death
                    // callback that removes a monster during the loop does no harm.
                    for (int i = this.attackWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
                    {
                        this.attackWayMonsterDict[UGCWayType.Top][i].ActorData.DeadBySelf();
                    }
                    this.attackWayMonsterDict[UGCWayType.Top].Clear();
                    for (int i = this.attackWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
                    {
                        this.attackWayMonsterDict[UGCWayType.Middle][i].ActorData.DeadBySelf();
                    }
                    this.attackWayMonsterDict[UGCWayType.Middle].Clear();
                    for (int i = this.attackWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
                    {
                        this.attackWayMonsterDict[UGCWayType.Bottom][i].ActorData.DeadBySelf();
                    }
                    this.attackWayMonsterDict[UGCWayType.Bottom].Clear();
                    for (int i = this.defendWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
                    {
                        this.defendWayMonsterDict[UGCWayType.Top][i].ActorData.DeadBySelf();
                    }
                    this.defendWayMonsterDict[UGCWayType.Top].Clear();
                    for (int i = this.defendWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
                    {
                        this.defendWayMonsterDict[UGCWayType.Middle][i].ActorData.DeadBySelf();
                    }
                    this.defendWayMonsterDict[UGCWayType.Middle].Clear();
                    for (int i = this.defendWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
                    {
                        this.defendWayMonsterDict[UGCWayType.Bottom][i].ActorData.DeadBySelf();
                    }
                    this.defendWayMonsterDict[UGCWayType.Bottom].Clear();

                    // returnHomeTime is in seconds and the control call takes milliseconds, hence
                    // the factor of 1000.
                    Singleton<PlayerMgr>.Instance.GetMainHero().UnderControlMgr.AddUnderControl(UnderControl.ReturnHome, this.__ugc_configs.returnHomeTime * 1000, null);

                    // The card phase follows how many barracks are left, 0 to 2; any other count
                    // leaves the phase unchanged.
                    switch (this.defendHq.Barracks.Count)
                    {
                        case 0:
                            this.MonsterCardManager.SetBattlePhase(0);
                            break;
                        case 1:
                            this.MonsterCardManager.SetBattlePhase(1);
                            break;
                        case 2:
                            this.MonsterCardManager.SetBattlePhase(2);
                            break;
                    }

					// ShowTime measures its 3-second pause from this timestamp, so it must be set
					// before the phase changes.
					ChangeToNextTime = Time.time;
					__stage._JoyStick.Disable();

					__stage.SetWindowHideOrShow(true);

                    Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stop());
                    Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());

                    SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(0.5f, 0.01f);
                    GameMessage.TipsMessage(GameMessage.GetLang("EnemyStrongHoldIsDamaged"), 200, 1);

					DropCoins(_building.Position, 15);
					
					battlePhase = BattlePhase.ShowTime;
					break;
                }

            case UGC_BUILDING_TYPE.TYPE_ATTACK_HQ:
                {
					// HandleGameOver freezes every actor and empties the lanes before the result
					// request goes out.
					HandleGameOver();
					
                    this.battlePhase = BattlePhase.Over;
					ProtoSender.Send_UGCAttackOpponentLose (m_UGCMapModel.GetAtkOppStrZ (), OnRecv_UGCAttackOpponentLose);
					
					if (__life_less_20_per_warnning_effect != null)
					{
						Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
						__life_less_20_per_warnning_effect = null;
					}
                    break;
                }

            case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
                {
					HandleGameOver();

					battlePhase = BattlePhase.Over;

					// A tutorial win reports the next guide step instead of an opponent win, so
					// the reward path differs.
					if(m_UGCMapModel.IsGuideFinished)
					{
						ProtoSender.Send_UGCAttackOpponentWin (m_UGCMapModel.GetAtkOppStrZ (), OnRecv_UGCAttackOpponentWin);
					}
					else
					{
						ProtoSender.Send_UgcSetGuideIslandWin ((byte)(m_UGCMapModel.CurrentGuideStep + 1), OnRecv_UgcSetGuideIslandWin);
					}

					//Battle end ,close it
					if (__life_less_20_per_warnning_effect != null)
					{
						Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
						__life_less_20_per_warnning_effect = null;
					}
                    break;
                }
            case UGC_BUILDING_TYPE.TYPE_TURRENT:
                {
                    //这里也可能会出现一个炮塔通过两种方式关联到兵营上去
                    //虽然这样做代码也不会出错
                    if (this.defendHq.Barracks.Count > 0)
                    {
                        NewUGCBarrack cur_barrack = this.defendHq.Barracks.Peek() as NewUGCBarrack;
                        if (cur_barrack.Turrents.Contains(_building))
                        {
                            cur_barrack.Turrents.Remove(_building);
                            if (cur_barrack.Turrents.Count == 0)
                            {
                                cur_barrack.SetIsInvincible(false);
                            }
                        }
                    }
                    if (this.defendHq.Turrents.Contains(_building))
                    {
                        this.defendHq.Turrents.Remove(_building);
                        if (this.defendHq.Turrents.Count == 0)
                        {
                            this.defendHq.SetIsInvincible(false);
                        }
                    }
                    break;
                }
            case UGC_BUILDING_TYPE.TYPE_TRAP:
                {
                    // The trap's actor is destroyed after its death animation ends; it is also
                    // taken out of whichever trap list still holds it.
                    _building.ActorCache.OnDeadProcessEnd += () => { this.DoDestory(_building.ActorCache.ActorData); };
                    if (this.defendHq.Barracks.Count > 0)
                    {
                        NewUGCBarrack cur_barrack = this.defendHq.Barracks.Peek() as NewUGCBarrack;
                        if (cur_barrack.Traps.Contains(_building))
                            cur_barrack.Traps.Remove(_building);
                    }
                    if (this.defendHq.Traps.Contains(_building))
                        this.defendHq.Traps.Remove(_building);
                    break;
                }
        }
    }

	/// <summary>
	/// The UI camera is opened and all input and AI are stopped first, so nothing moves while the
	/// result windows load.
	/// </summary>
	void HandleGameOver()
	{
		//Close ugc camera focus
		CameraManager.OpenUICamera ();

		// 游戏结束停止摇杆
		__stage._JoyStick.Disable();

		// 禁止移动
		Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
		Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
		//停止怪物移动
		GetAllActorList(actorInfoList);
		for (int i = 0; i < actorInfoList.Count; i++)
		{
			ActorInfo info = actorInfoList[i];
			// Pathfinding is only stopped for actors that have it and are using it; Stand only
			// runs where an Animator exists.
			if (info.Actor.PathFindingAI != null && info.Actor.UsePathFinding)
				info.Actor.PathFindingAI.Stop();
			if (info.Actor.Animator)
				info.Actor.Stand();
			info.Actor.EnableAIControl(false);
			
		}

		for (int i = this.attackWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
		{
			this.attackWayMonsterDict[UGCWayType.Top][i].ActorData.DeadBySelf();
		}
		this.attackWayMonsterDict[UGCWayType.Top].Clear();
		for (int i = this.attackWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
		{
			this.attackWayMonsterDict[UGCWayType.Middle][i].ActorData.DeadBySelf();
		}
		this.attackWayMonsterDict[UGCWayType.Middle].Clear();
		for (int i = this.attackWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
		{
			this.attackWayMonsterDict[UGCWayType.Bottom][i].ActorData.DeadBySelf();
		}
		this.attackWayMonsterDict[UGCWayType.Bottom].Clear();
		for (int i = this.defendWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
		{
			this.defendWayMonsterDict[UGCWayType.Top][i].ActorData.DeadBySelf();
		}
		this.defendWayMonsterDict[UGCWayType.Top].Clear();
		for (int i = this.defendWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
		{
			this.defendWayMonsterDict[UGCWayType.Middle][i].ActorData.DeadBySelf();
		}
		this.defendWayMonsterDict[UGCWayType.Middle].Clear();
		for (int i = this.defendWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
		{
			this.defendWayMonsterDict[UGCWayType.Bottom][i].ActorData.DeadBySelf();
		}
		this.defendWayMonsterDict[UGCWayType.Bottom].Clear();

        Singleton<UIWindowController>.Instance.CloseWindow("UGCBattleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
		
	}

	void OnRecv_UgcSetGuideIslandWin(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.UgcSetGuideIslandWinOk:
		{
			NetClient.UgcSetGuideIslandWinOk ok = new NetClient.UgcSetGuideIslandWinOk();
			_protoRecv.UnPack(ok);
			NewUGCBattleResBiz biz = new NewUGCBattleResBiz();
			
			//不管胜利还是失败都取本地的
			biz.MyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
			biz.MyIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
			
			biz.EnemyName = Singleton<UGCCastleEditMgr>.Instance.EnemyName;
			// When the enemy icon is 0, icon 111 is shown instead.
			biz.EnemyIcon = Singleton<UGCCastleEditMgr>.Instance.EnemyIcon != 0 ? Singleton<UGCCastleEditMgr>.Instance.EnemyIcon : 111;
			
			
			// A tutorial win changes no cup score.
			biz.CupNum = 0;
			
			// The server sends final totals, which overwrite the local currency instead of adding
			// to it.
			Singleton<CurrencyMgr>.Instance.GoldCount.Value = (int) ok._final_gold;
			Singleton<CurrencyMgr>.Instance.CloudIron.Value = (int) ok._final_cloud_iron;
			Singleton<CurrencyMgr>.Instance.CrystalCount.Value = (int) ok._final_crystal;
			
			biz.GainIron = (int) ok._gain_cloud_iron;
			biz.Gold = (int) ok._gain_gold;
			biz.boxId = 0;
			Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleWinWin", biz);
			
			CatDebugger.Log(string.Format("获得的黄金 : {0} , 最终的黄金 : {1}", ok._gain_gold, ok._final_gold));
			CatDebugger.Log(string.Format("获得的水晶 : {0} , 最终的水晶 : {1}", ok._gain_crystal, ok._final_crystal));
			CatDebugger.Log(string.Format("获得的云铁 : {0} , 最终的云铁 : {1}", ok._gain_cloud_iron, ok._final_cloud_iron));
			
			
			List<NetClient.UgcDropMobCard> monstercards = ok._mob_cards;
			List<NetClient.UgcDropMapSkill> skillitems = ok._map_skills;
			List<NetClient.UgcDropOtherItem> otherItems = ok._other_items;
			List<byte> unitIds =  ok._unit_ids;
			
			List<NetClient.UGCCard> dropUgcCards = new List<NetClient.UGCCard>();
			
			//加载得到的奖励
			for (int i = 0; i < monstercards.Count; i++)
			{
				NetClient.UGCCard card = new NetClient.UGCCard();
				card._type = 1;
				card._id = monstercards[i]._card_id;
				card._quility = monstercards[i]._quantity;
				dropUgcCards.Add(card);
			}
			for (int i = 0; i < skillitems.Count; i++)
			{
				NetClient.UGCCard card = new NetClient.UGCCard();
				card._type = 0;
				card._id = skillitems[i]._skill_id;
				card._quility = skillitems[i]._quantity;
				dropUgcCards.Add(card);
			}
			
			List<NetClient.OtherItem2> dropGoods = new List<NetClient.OtherItem2>();
			
			for (int i = 0; i < otherItems.Count; i++)
			{
				NetClient.OtherItem2 item = new NetClient.OtherItem2();
				item._item_id = otherItems[i]._item_id;
				item._quantity = otherItems[i]._quantity;
				dropGoods.Add(item);
			}
			
			m_UgcCardReceiveBiz = new UGCCardReceiveBiz(dropUgcCards.FindAll(c => c._type == 1).ConvertAll(c => (int)c._id), null);
			// When both item and card rewards exist, the item window opens first and the card
			// window follows when it closes; with cards only, the card window opens at once.
			if (dropGoods.Count > 0)
			{
				AwardReceiveBiz __biz = new AwardReceiveBiz(null, null, dropGoods);
				__biz.AfterCloseWindownEvent += new AwardReceiveBiz.AfterCloseWindownHandler(OpenCardAwardWindown);
				
				Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", __biz);
			}
			else if (dropUgcCards.Count > 0)
			{
				OpenCardAwardWindown();
			}
			
			
			//修改物品数量
			for (int i = 0; i < unitIds.Count; i++)
			{				
				UGCItemTrap item = m_UGCMapModel.GetBoUGCItem (BoUGCItemType.ME).GetTrapById (unitIds [i]);
				
				if (item.IsActive () == false)
					item.AddFragment (1);
			}
			
			for (int i = 0; i < dropGoods.Count; i++)
			{
				Singleton<ItemManager>.Instance.SetOneItem(dropGoods[i]._item_id, (int)dropGoods[i]._quantity);
			}
			
			for (int i = 0; i < dropUgcCards.Count; i++)
			{
				if(dropUgcCards[i]._type == 1)
					m_UGCMapModel.GetBoUGCItem (BoUGCItemType.ME).AddUGCItemCard (dropUgcCards[i]._id, (int) dropUgcCards[i]._quility);
				else
					m_UGCMapModel.GetBoUGCItem (BoUGCItemType.ME).AddUGCItemGlobalSkill (dropUgcCards[i]._id, (int) dropUgcCards[i]._quility);
			}
			break;
		}
		
			
		}
			
	}
	
	private void OpenCardAwardWindown()
	{
		Singleton<UIWindowController>.Instance.OpenWindow("UGCCardReceiveWin", m_UgcCardReceiveBiz);
	}
	
	void OnRecv_UGCAttackOpponentWin(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.UgcAttackOpponentWinOk:
		{
			NetClient.UgcAttackOpponentWinOk ok = new NetClient.UgcAttackOpponentWinOk ();
			_protoRecv.UnPack(ok);
			
			m_UGCMapModel.DoUGCAttackOpponentWin (ok._score , ok._gain_iron , ok._final_iron);
			
			// A box id of 0 means no chest was won.
			if(ok._box_id != 0)
			{
				m_UGCMapModel.AddUGCChest(ok._box_id);
			}
			// 更新数据
			NewUGCBattleResBiz biz = new NewUGCBattleResBiz();
			
			//不管胜利还是失败都取本地的
			biz.MyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
			biz.MyIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
			
			biz.EnemyName = Singleton<UGCCastleEditMgr>.Instance.EnemyName;
			biz.EnemyIcon = Singleton<UGCCastleEditMgr>.Instance.EnemyIcon != 0 ? Singleton<UGCCastleEditMgr>.Instance.EnemyIcon : 111;
			
			
			
			
			// The cup change is the new score minus the cached one, so it must be read before
			// UgcScore is overwritten.
			biz.CupNum = ok._score - Singleton<CharacterMgr>.Instance.UgcScore.Value;
			
			Singleton<CharacterMgr>.Instance.UgcScore.Value = ok._score;
			Singleton<CurrencyMgr>.Instance.GoldCount.Value = (int)ok._final_gold;
			
			biz.GainIron = ok._gain_iron;
			biz.Gold = ok._gain_gold;
			biz.boxId = ok._box_id;
			
			Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleWinWin", biz);
			break;
		}
		case NetClient.InCodes.OpNg:
			CatDebugger.Log ("服务端返回失败NG");
			break;
			}
			
	}
		
	void OnRecv_UGCAttackOpponentLose(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.UgcAttackOpponentLoseOk:
		{
			NetClient.UgcAttackOpponentLoseOk ok = new NetClient.UgcAttackOpponentLoseOk ();
			_protoRecv.UnPack(ok);
			
			NewUGCBattleResBiz biz = new NewUGCBattleResBiz();
			
			biz.Gold = ok._gain_gold;
			
			
			
			//不管胜利还是失败都取本地的
			biz.MyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
			biz.MyIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
			
			biz.EnemyName = Singleton<UGCCastleEditMgr>.Instance.EnemyName;
			biz.EnemyIcon = Singleton<UGCCastleEditMgr>.Instance.EnemyIcon != 0 ? Singleton<UGCCastleEditMgr>.Instance.EnemyIcon : 111;
			
			Singleton<CurrencyMgr>.Instance.GoldCount.Value = (int)ok._final_gold;
			
			Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleFailureWin", biz);
			break;
		}
		case NetClient.InCodes.OpNg:
			CatDebugger.Log ("服务端返回失败NG");
			break;
		}
			
	}
		
	/// <summary>
	/// Both coroutines are restarted by name, so a new target replaces a move already under way.
	/// </summary>
	public void AirShipMoveTo(Vector3 _position, Vector3 _director)
	{
		this.StopCoroutine("DoAirShipMoveTo");
		this.StartCoroutine("DoAirShipMoveTo", _position);
		this.StopCoroutine("DoAirShipFaceTo");
		this.StartCoroutine("DoAirShipFaceTo", _director);
	}
		
	Vector3 __current_velocity = Vector3.zero;
	private IEnumerator DoAirShipMoveTo(Vector3 _position)
	{
		do
		{
			// SmoothDamp over about one second. The loop ends once the airship is within 0.1 units
			// (squared distance 0.01).
			this.airShip.transform.position = Vector3.SmoothDamp(this.airShip.transform.position, _position, ref __current_velocity, 1f);
			yield return null;
		} while ((this.airShip.transform.position - _position).sqrMagnitude >= 0.01f);
	}
		
	private IEnumerator DoAirShipFaceTo(Vector3 _direction)
	{
		// Only the horizontal part of the direction is used; a vertical or zero direction leaves
		// the rotation unchanged.
		_direction.y = 0;
		if (_direction == Vector3.zero)
		{
			yield break;
		}
		Quaternion target_rotation = Quaternion.LookRotation(_direction);
		do
		{
			this.airShip.transform.rotation = Quaternion.Lerp(this.airShip.transform.rotation, target_rotation, Time.deltaTime);
			// This stops once the angle is under 0.01 radians. The dot product assumes a unit
			// vector: a direction longer than 1 can give NaN from Acos, and NaN >= 0.01 is false.
			yield return null;
		} while (Mathf.Acos(Vector3.Dot(_direction, this.airShip.transform.forward)) >= 0.01f);
	}
		
	public IEnumerator DoParseMapInfo(Stage.OnProgress _on_process)
	{
		if (IsDoingTest1 || CatGame.IsUnitTest())
		{
			this.__map_info = Singleton<UGCMapInfoManager>.Instance.ClientRobot;
		}
		else if (m_UGCMapModel.IsGuideFinished)
		{
			if (Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == UGCCampAttr.me) //我的家园
			{
				this.__map_info = m_UGCMapModel.GetMyBattleMapInfo();
			}
			else
			{
				this.__map_info = m_UGCMapModel.GetCurOpponentBattleMapInfo();
			}
		}
		else
		{ 
			if (Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == UGCCampAttr.me) //我的家园
			{
				this.__map_info = m_UGCMapModel.GetMyBattleMapInfo();
			}
			else
			{
				this.__map_info = m_UGCMapModel.GetCurOpponentBattleMapInfo();
			}
		}
		
		// A monster card manager is only built against an enemy camp or in unit tests; BeganFight
		// calls it, so other camps must supply one elsewhere.
		if (Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == UGCCampAttr.enemy || CatGame.IsUnitTest())
			this.MonsterCardManager = new NewUGCMonsterCardManager(m_UGCMapModel);
		
		_on_process.Invoke(91);
		yield return null;

		// The index of each waypoint list matches the lane: 0 is top, 1 is middle and 2 is bottom.
		this.wayPoint.Clear();
		this.wayPoint.Add(new List<Vector2>());
		this.wayPoint.Add(new List<Vector2>());
		this.wayPoint.Add(new List<Vector2>());
        for (int i = 0; i < this.__map_info.topWaypoints.Count; i++)
        {
            this.wayPoint[0].Add(this.__map_info.topWaypoints[i]);
        }
        for (int i = 0; i < this.__map_info.middleWaypoints.Count; i++)
        {
            this.wayPoint[1].Add(this.__map_info.middleWaypoints[i]);
        }
        for (int i = 0; i < this.__map_info.bottomWaypoints.Count; i++)
        {
            this.wayPoint[2].Add(this.__map_info.bottomWaypoints[i]);
        }

		_on_process.Invoke(92);
		yield return null;
		
		float pos_offset = RefGeneral.GetFloatValue("UGCRefreshOffset");
		// These are 3x3 grid offsets scaled by UGCRefreshOffset. i=0 gives (-1,-1) and i=8 gives
		// (1,1); defenders fill in reverse order, so their grid is the attackers' grid mirrored
		// through the centre.
		for (int i = 8; i >= 0; i--)
		{
			Vector2 vec = new Vector2(i % 3 - 1, i / 3 - 1);
			vec *= pos_offset;
			this.refreshDefendMonsterPosition.Add(vec);
		}
		for (int i = 0; i < 9; i++)
		{
			Vector2 vec = new Vector2(i % 3 - 1, i / 3 - 1);
			vec *= pos_offset;
			this.refreshAttackMonsterPosition.Add(vec);
		}

		_on_process.Invoke(93);

    }
		
	public IEnumerator DoLoadBuilding(Stage.OnProgress _on_process)
	{
		this.attackHq = new NewUGCAttackHq(this.__map_info.attackHeadquarters, (int)EFighterType.Attacker);
		GameObject go = new GameObject();
		BoxCollider box_collider = go.AddComponent<BoxCollider>();
		go.name = "Collider_Wall";
		go.layer = Layer.WallLayer;
		// An invisible wall 20x20x4 units sits 4 units behind the attacking headquarters on the
		// wall layer and is parented to it.
		go.transform.position = attackHq.Position - new Vector3(0, 0, 4);
		go.transform.forward = attackHq.ActorCache.Direction;
		go.transform.SetParent(this.attackHq.ActorCache.transform);
		box_collider.size = new Vector3(20, 20, 4);
		
		this.defendHq = new NewUGCDefendHq(this.__map_info.defendHeadquarters, (int)EFighterType.Defencer);
		
		_on_process.Invoke(94);
		yield return null;
		
        for (int i = 0; i < this.__map_info.defendHeadquarters.barracks.Count; i++)
        {
            NewUGCBarrack barrack = new NewUGCBarrack(this.__map_info.defendHeadquarters.barracks[i], (int)EFighterType.Defencer, this.defendHq);
            this.defendHq.Barracks.Enqueue(barrack);

			
			// A station hero of 0 means none; when present it stands 4 units in front of its
			// building on the negative z side.
			if (this.__map_info.defendHeadquarters.barracks[i].stationHeroId != 0)
				barrack.stationHero = new NewUGCStationHero(this.__map_info.defendHeadquarters.barracks[i].stationHeroId, barrack.Position + new Vector3(0, 0, -4));

            for (int j = 0; j < this.__map_info.defendHeadquarters.barracks[i].turrents.Count; j++)
            {
                // Slots with id 0 are empty and create no building.
                if (this.__map_info.defendHeadquarters.barracks[i].turrents[j].id == 0)
                {
					continue;
                }
				NewUGCTrap trap = DoLoadTrapNew(this.__map_info.defendHeadquarters.barracks[i].turrents[j], barrack);
                barrack.Turrents.Add(trap);
                // A barracks with any turret starts invincible; the turret branch of
                // OnBuildingDead lifts this once its last turret dies.
                barrack.SetIsInvincible(true);
            }

            for (int j = 0; j < this.__map_info.defendHeadquarters.barracks[i].traps.Count; j++)
            {
                if (this.__map_info.defendHeadquarters.barracks[i].traps[j].id == 0)
                {
					continue;
                }
				NewUGCTrap trap = DoLoadTrapNew(this.__map_info.defendHeadquarters.barracks[i].traps[j], barrack);
                barrack.Traps.Add(trap);
            }
        }
		
		_on_process.Invoke(95);
		yield return null;

        for (int i = 0; i < this.__map_info.defendHeadquarters.traps.Count; i++)
        {
            if (this.__map_info.defendHeadquarters.traps[i].id == 0)
            {
				continue;
            }
			NewUGCTrap trap = DoLoadTrapNew(this.__map_info.defendHeadquarters.traps[i], this.defendHq);
            this.defendHq.Traps.Add(trap);
        }
        for (int i = 0; i < this.__map_info.defendHeadquarters.turrents.Count; i++)
        {
            if (this.__map_info.defendHeadquarters.turrents[i].id == 0)
            {
                continue;
            }
			NewUGCTrap trap = DoLoadTrapNew(this.__map_info.defendHeadquarters.turrents[i], this.defendHq);
            this.defendHq.Turrents.Add(trap);
            this.defendHq.SetIsInvincible(true);
        }
		
        if (this.__map_info.defendHeadquarters.stationHeroId != 0)
			defendHq.stationHero = new NewUGCStationHero(this.__map_info.defendHeadquarters.stationHeroId, this.defendHq.Position+new Vector3(0, 0, -4));
		
		_on_process.Invoke(96);
    }

	public NewUGCTrap DoLoadTrapNew(UGCBuildingMapInfo.UGCBuildingBase buildData, NewUGCBuilding _parent)
	{
		RefUGCTrap ugc_trap_item;
		NewUGCTrap ugcTrap = null;

        if (CatGame.IsUnitTest() || IsDoingTest1)
        {
            ugc_trap_item = RefUGCTrap.GetRefData(buildData.id);
        }
        else
		{
			BoUGCItem bo = null;
			if (m_UGCMapModel.IsGuideFinished)
			{
				bo = m_UGCMapModel.GetBoUGCItem (BoUGCItemType.CurOpponent);
			}
			else
			{
				bo = m_UGCMapModel.GetBoUGCItem (BoUGCItemType.ME);
			}
			
			// Ids of 100 and above store the trap id times 100, so 1203 looks up trap 12; smaller
			// ids are used as they are.
			int trapId = buildData.id < 100 ? buildData.id : buildData.id / 100;
			UGCItemTrap trapItem = bo.GetTrapById (trapId);
			
			ugc_trap_item = trapItem.GetRefData ();
		}
		
		// The map entry is rewritten to the resolved table trap id, which changes the shared map
		// data.
		buildData.id = ugc_trap_item.trapId;
		
		// A trap type with no case here returns null to the caller.
		switch (ugc_trap_item.trapType)
		{
			case UGCTrapType.Shoot:
			case UGCTrapType.Multi:
				ugcTrap = new NewUGCTrapShootNormal(buildData, (int)EFighterType.Defencer, null);
				break;
			case UGCTrapType.Laser:
				ugcTrap = new NewUGCTrapShootLaser(buildData, (int)EFighterType.Defencer, null);
				break;
			case UGCTrapType.Condition:
				ugcTrap = new NewUGCTrapCondition(buildData, (int)EFighterType.Defencer, null);
				break;
			case UGCTrapType.Interval:
				ugcTrap = new NewUGCTrapInterval(buildData, (int)EFighterType.Defencer, null);
				break;
			
			case UGCTrapType.Summon:
				ugcTrap = new NewUGCTrapBarrack(buildData, (int)EFighterType.Defencer, null);
				break;
			
			case UGCTrapType.Station:
				ugcTrap = new NewUGCTrapHeroTemple(buildData, (int)EFighterType.Defencer, null);
				break;
		}
		
		return ugcTrap;
	}
		
		
    public void CreateBuffMonster()
    {
        this.__buff_monster_manager = new NewUGCBuffMonsterManager();
        if (this.__map_info.buffMonsters == null)
        {
            return;
        }
        for (int i = 0; i < this.__map_info.buffMonsters.Length; i++)
        {
            this.__buff_monster_manager.Create(this.__map_info.buffMonsters[i].id, this.__map_info.buffMonsters[i].position);
        }
    }

    public void DropCoins(Vector3 _pos, int _count)
    {
        ItemDropStruct str = new ItemDropStruct();
        str.pos = _pos;
        str.count = _count;
        CoDelegator.Coroutine(DoDropCoins(str));
    }

    private IEnumerator DoDropCoins(ItemDropStruct _item_drop_struct)
    {
        for (int i = 0; i < _item_drop_struct.count; i++)
        {
            yield return new WaitForSeconds(0.3f);
            ItemDropManager.DropItem(_item_drop_struct.pos, 41, 1);
        }
    }

    public UGCWayType GetWayType(EFighterType _fight_type)
    {
        // Lanes rotate top-independent of fighter type: the counter starts at 1, so calls give 1,
        // 2, 0, 1...
        return (UGCWayType)((__select_way_count++) % 3);
    }

    public NewUGCBuilding InstantiateTrapBuilding(UGC_BUILDING_TYPE _type, int _Id)
    {
        return new NewUGCBuilding(new UGCBuildingMapInfo.UGCBuildingBase { type = _type, id = _Id }, (int)EFighterType.Defencer);
    }

    private void UpdateSceneBuff()
    {
        for (int i = 0; i < this.__ugc_scene_buffs.Length; i++)
        {
            if (this.__ugc_scene_buffs[i] == null)
            {
                continue;
            }
            this.__ugc_scene_buffs[i].Update();
            if (this.__ugc_scene_buffs[i].isCastFinished)
            {
                this.__ugc_scene_buffs[i] = null;
                // A finished buff only restarts the refresh cooldown when the flag count has not
                // changed; a change in flag count restarts it anyway below.
                if (__prev_index == this.attackHq.FlagStack.Count)
                {
                    this.__wait_for_create_time = RefGeneral.GetFloatValue("UGCSceneBuffRefreshCD");
                }
            }
        }
        if (__prev_index != this.attackHq.FlagStack.Count)
        {
            __prev_index = this.attackHq.FlagStack.Count;
            this.__wait_for_create_time = RefGeneral.GetFloatValue("UGCSceneBuffRefreshCD");
        }

        // The buff slot is indexed by flag count, so the array of 3 fits counts of 0 to 2.
        if (this.__ugc_scene_buffs[__prev_index] == null)
        {
            this.__wait_for_create_time -= Time.deltaTime;
            if (this.__wait_for_create_time <= 0)
            {
                Vector3 pos = Vector3.zero;
                switch (this.attackHq.FlagStack.Count)
                {
                    case 0:
                        pos = this.attackHq.Position + new Vector3(0, 0, 6);
                        break;
                    case 1:
                    case 2:
                        pos = this.attackHq.FlagStack.Peek().Position + new Vector3(0, 0, 6);
                        break;
                }
                this.__ugc_scene_buffs[__prev_index] = new NewUGCSceneBuff(pos, 5);
            }
        }
    }

    /// <summary>
    /// 摄像头跟随主角
    /// </summary>
    /// <param name="_actor"></param>
    public override void SetCaptainActor(Actor _actor)
    {
		base.SetCaptainActor (_actor);
		
		// This assumes BeganFight already created the subscription.
		__main_hero_hp_subject.Dispose();
		
		__main_hero_hp_subject = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties.Hp.Subscribe( x =>OnMainHeroHpChanged(x));
    }

    void OnDestroy()
    {
        // The warning effect and the hp subscription are only released in Rob mode.
        if (NewUGCDungeonStage.Mode == NewUGCDungeonStage.StageMode.Rob)
        {
            //Rob战斗快要结束,关闭
            if (__life_less_20_per_warnning_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
                __life_less_20_per_warnning_effect = null;
            }

			//释放资源
			if (__main_hero_hp_subject != null)
				__main_hero_hp_subject.Dispose ();
        }
    }

    public static void CalculteHurtPersent(RefActor attacker, RefActor defender, ref int damageValue)
    {
		// Bonus multipliers add 30% once the tutorial is done and 100% during it. For example, 100
		// damage from a ranged unit to a flyer gives 130, or 200 during the tutorial.
		float temp_hunrt_percent = 0.3f;
		
		if (Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().IsGuideFinished == false)
			temp_hunrt_percent = 1f;
		
        // The rules stack in order and truncate at each step. Melee defenders take 70% from ranged
        // units, flyers take 70% from melee units, and siege units gain the bonus against
        // buildings.
        if (defender.armsType == ArmsType.LandMeele)
        {
            if (attacker.armsType == ArmsType.FlyRange || attacker.armsType == ArmsType.LandRange)
            {
                damageValue = (int)(damageValue * 0.7f);
            }
        }
        if (defender.armsType == ArmsType.FlyMeele || defender.armsType == ArmsType.FlyRange || defender.armsType == ArmsType.FlySiege)
        {
            if (attacker.armsType == ArmsType.FlyRange || attacker.armsType == ArmsType.LandRange)
            {
                damageValue = (int)(damageValue * (1.0f + temp_hunrt_percent));
            }
        }
        if (defender.armsType == ArmsType.FlyMeele || defender.armsType == ArmsType.FlyRange || defender.armsType == ArmsType.FlySiege)
        {
            if (attacker.armsType == ArmsType.LandMeele || attacker.armsType == ArmsType.FlyMeele)
            {
                damageValue = (int)(damageValue * 0.7f);
            }
        }
        if (defender.ActorType == EActorType.UGCBuild)
        {
            if (attacker.armsType == ArmsType.FlySiege || attacker.armsType == ArmsType.LandSiege)
            {
                damageValue = (int)(damageValue * (1.0f + temp_hunrt_percent));
            }
        }
    }

    public void AddNewTrap(int _index, NewUGCBuilding _ugcBuilding)
    {
        UGCBuildingMapInfo.UGCBuildingBase mapInfo = null;

        if (_ugcBuilding.editBuilding.Type == UGC_BUILDING_TYPE.TYPE_TRAP)
        {
            // The slot is looked up on the headquarters first, then in each barracks, to find the
            // parent the new building belongs to.
            mapInfo = __base_map_info.defendHeadquarters.GetTrapByIndex(_index);
            if (mapInfo == null)
            {
                for (int i = 0; i < __base_map_info.defendHeadquarters.barracks.Count; i++)
                {
                    mapInfo = __base_map_info.defendHeadquarters.barracks[i].GetTrapByIndex(_index);
                    if (mapInfo != null)
                        break;
                }
            }
        }
        else
        {
            mapInfo = __base_map_info.defendHeadquarters.GetTurrentByIndex(_index);
            if (mapInfo == null)
            {
                for (int i = 0; i < __base_map_info.defendHeadquarters.barracks.Count; i++)
                {
                    mapInfo = __base_map_info.defendHeadquarters.barracks[i].GetTurrentByIndex(_index);
                    if (mapInfo != null)
                        break;
                }
            }
        }

        if (mapInfo == null)
        {
            CatDebugger.Log("添加陷阱错误");
            return;
        }

        _ugcBuilding.baseBuildingInfo = mapInfo.Clone();

        int parent_index = mapInfo.parent.index;

        // The owner is matched by the map index of the parent entry; when no barracks matches, the
        // building is left with no parent.
        if (parent_index == this.defendHq.baseBuildingInfo.index)
        {
            CatDebugger.Log("找到了父节点为总部");
            _ugcBuilding.parent = this.defendHq;
            if (_ugcBuilding.editBuilding.Type == UGC_BUILDING_TYPE.TYPE_TRAP)
            {
                this.defendHq.Traps.Add(_ugcBuilding);
            }
            else
            {
                this.defendHq.Turrents.Add(_ugcBuilding);
            }
        }
        else
        {
            foreach (var item in this.defendHq.Barracks)
            {
                if (item.baseBuildingInfo.index == parent_index)
                {
                    _ugcBuilding.parent = item;
                    CatDebugger.Log("找到了父节点为兵营");
                    if (_ugcBuilding.editBuilding.Type == UGC_BUILDING_TYPE.TYPE_TRAP)
                    {
                        (item as NewUGCBarrack).Traps.Add(_ugcBuilding);
                    }
                    else
                    {
                        (item as NewUGCBarrack).Turrents.Add(_ugcBuilding);
                    }
                    break;
                }
            }
        }
    }

    public void RemoveTrap(int _index, NewUGCBuilding _ugcBuilding)
    {
        if (_ugcBuilding.parent is NewUGCDefendHq)
        {
            CatDebugger.Log("NewUGCDefendHq");
            if (_ugcBuilding.editBuilding.Type == UGC_BUILDING_TYPE.TYPE_TRAP)
            {
                (_ugcBuilding.parent as NewUGCDefendHq).Traps.Remove(_ugcBuilding);
                CatDebugger.Log("---TYPE_TRAP");
            }
            else
            {

                (_ugcBuilding.parent as NewUGCDefendHq).Turrents.Remove(_ugcBuilding);
                CatDebugger.Log("---TYPE_Turrent");
            }
        }
        else if (_ugcBuilding.parent is NewUGCBarrack)
        {
            CatDebugger.Log("NewUGCBarrack");
            if (_ugcBuilding.editBuilding.Type == UGC_BUILDING_TYPE.TYPE_TRAP)
            {
                (_ugcBuilding.parent as NewUGCBarrack).Traps.Remove(_ugcBuilding);
                CatDebugger.Log("---TYPE_TRAP");
            }
            else
            {

                (_ugcBuilding.parent as NewUGCBarrack).Turrents.Remove(_ugcBuilding);
                CatDebugger.Log("---TYPE_Turrent");
            }
        }
    }
	
	int mi_CurrentGuidePhase;
	//公共的计时器
	float mf_commonWaitTime;
	/// <summary>
	/// The tutorial script runs before the phase switch every frame; it does nothing once the guide
	/// is finished.
	/// </summary>
	void UpdateGuide()
	{
		if (m_UGCMapModel.IsGuideFinished == true)
			return;
		
		if (arrowCtrl == null)
		{
			arrowCtrl = Singleton<LocalAssetMgr>.Instance.Load_Effect("Effect_Guide_1");
			arrowCtrl.SetActive(true);
		}
		
		if (Singleton<PlayerMgr>.Instance.GetMainHero () != null)
		{
			arrowCtrl.transform.position = Singleton<PlayerMgr>.Instance.GetMainHero().transform.position;
			if (defendHq.ActorCache != null)
				arrowCtrl.transform.LookAt(defendHq.ActorCache.transform);
		}
		
		// The guide step picks which scripted battle to run. Phase numbers only have meaning
		// inside each of these scripts.
		switch (m_UGCMapModel.CurrentGuideStep)
		{
			case 0:
				UpdateFirstGuide();
				break;
			case 1:
				UpdateSecondGuide();
				break;
			case 2:
				UpdateThirdGuide();
				break;
		}
	}

	void UpdateFirstGuide()
	{
		switch (mi_CurrentGuidePhase)
		{
			case 0:
				//0.开始介绍防御塔，隐藏进度条
				__stage.SetBattleWinHideOrShow (true);
				
				OrbitFollowCameraCtrl.Instance.SetTraceTarget (defendHq.ActorCache.transform, false);
				
				mf_commonWaitTime = Time.time;
				mi_CurrentGuidePhase = 1;
				
				//战斗状态待机
				battlePhase = BattlePhase.StandBy;
				
				//关闭摇杆
				__stage._JoyStick.Disable();
				break;
			case 1:
				// After a 0.5-second pause the headquarters defences are presented; phase 2 then
				// waits for the dialog callbacks.
				if (Time.time - mf_commonWaitTime > 0.5f)
				{
					mf_commonWaitTime = 0;
					
					mi_CurrentGuidePhase = 2;
					
					//3.介绍防御塔和炮台
					BarrackActor ba = defendHq.ActorCache as BarrackActor;
					List<GameObject> go_list = new List<GameObject>();
					if (ba.needPlayHitEffects != null)
					{
						for (int i = ba.needPlayHitEffects.Length - 1; i >= 0; i--)
							go_list.Add(ba.needPlayHitEffects[i].gameObject);
						
					}
					OpenContentWin(new Vector2(-220, -170), null, GameMessage.GetLang("UGCGuideBattle_101"), OnSeeDefendHqAndTurretFinished, go_list);
				}
				break;
			case 2:
				break;
			case 3:
				// Phase 3 waits for the first defenders to spawn, then after 0.5 seconds freezes
				// them, and the camera follows the first middle-lane monster. That monster must
				// exist because its entry [0] is read.
				if (defendWayMonsterDict [UGCWayType.Middle].Count > 0 ||
				    defendWayMonsterDict [UGCWayType.Top].Count > 0 ||
				    defendWayMonsterDict [UGCWayType.Bottom].Count > 0)
				{
					mf_commonWaitTime += Time.deltaTime;
					if (mf_commonWaitTime > 0.5f)
					{
						mf_commonWaitTime = 0;
						battlePhase = BattlePhase.StandBy;
						
						mi_CurrentGuidePhase = 4;
						
						for (int i = defendWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
						{
							defendWayMonsterDict[UGCWayType.Top][i].ActorData.Actor.PushAct(ActionCmd.Stand());
						}
						
						for (int i = defendWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
						{
							defendWayMonsterDict[UGCWayType.Middle][i].ActorData.Actor.PushAct(ActionCmd.Stand());
						}
						
						for (int i = defendWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
						{
							defendWayMonsterDict[UGCWayType.Bottom][i].ActorData.Actor.PushAct(ActionCmd.Stand());
						}
						
						Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
						__stage._JoyStick.Disable();
						
						
						OrbitFollowCameraCtrl.Instance.SetTraceTarget(defendWayMonsterDict [UGCWayType.Middle] [0].ActorData.Actor.transform, false);
						
						OpenContentWin(new Vector2(-220, -170), null, GameMessage.GetLang("UGCGuideBattle_105"), OnSeeEnemyFinished);
					}
					
				}
				break;
		}
	}
	//开始战报、炮台介绍完成回调
	void OnSeeDefendHqAndTurretFinished()
	{
		mi_CurrentGuidePhase = 2;
		
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		//高亮炮台
		Turret hq = null;
		List<GameObject> go_list = new List<GameObject>();
		for (int i = 0; i < defendHq.Turrents.Count; i++)
		{
			hq = defendHq.Turrents[i].ActorCache as Turret;
			if (hq.BodyRender != null)
				go_list.Add(hq.BodyRender.gameObject);
		}
		//1.高亮炮台
		OpenContentWin(new Vector2(-220, 300), null, GameMessage.GetLang("UGCGuideBattle_102"), OnSeeTurrentFinished, go_list);
		//2.让摄像头看向高亮目标
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(defendHq.Turrents[0].ActorCache.transform, false);
		
	}
	
	//Airpone, show cards, move to cost bar
	void OnSeeTurrentFinished()
	{
		//1
		mi_CurrentGuidePhase = 2;
		
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		
		
		//2.Turn off the animator
		string _path = "UGCBattleWin/Go_EnemyCard/Go_UGCBattleCard_0";
		Animator ani = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(_path).GetComponent<Animator>();
		if (ani != null )
		{
			
			ani.enabled = false;
		}
		
		
		//highlight the caed's cost
		_path = "UGCBattleWin/Go_EnemyCard/Go_UGCBattleCard_0/Go_UGCBattleCard";
		Transform highLightTransformCard = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(_path);
		mo_guideEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(highLightTransformCard.gameObject, "E_UI_NewbieGuide_1", 1f, true);
		
		OpenContentWin(new Vector2(0, 370), highLightTransformCard, GameMessage.GetLang("UGCGuideBattle_103"), OnSeeEnemyCardFinished);
	}
	
	void OnSeeEnemyCardFinished()
	{
		//1.
		mi_CurrentGuidePhase = 2;
		
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		//2.
		string _path = "UGCBattleWin/Go_EnemyCard/Go_UGCBattleCard_0/Go_Cd";
		Transform highLightTransformCost = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(_path);
		OpenContentWin(new Vector2(0, 370), highLightTransformCost, GameMessage.GetLang("UGCGuideBattle_104"), OnSeeEnemyCostFinished);
		
	}
	
	void OnSeeEnemyCostFinished()
	{
		//1
		mi_CurrentGuidePhase = 3;
		mf_commonWaitTime = 0;
		
		string _path = "UGCBattleWin/Go_EnemyCard/Go_UGCBattleCard_0";
		Animator ani = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(_path).GetComponent<Animator>();
		if (ani != null)
		{
			ani.enabled = true;
		}
		
		//关闭介绍窗口
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		//开打
		battlePhase = BattlePhase.Fight;
		
		//强制出怪
		MonsterCardManager.UpdateImmediately();
		// The second call is deliberate, so two cards spawn at once.
		MonsterCardManager.UpdateImmediately();
		if (mo_guideEffect != null)
		{
			Singleton<SFXPlay>.Instance.StopSfx(mo_guideEffect);
			mo_guideEffect = null;
		}
	}
	
	void OnSeeEnemyFinished()
	{
		mi_CurrentGuidePhase = 5;
		mf_commonWaitTime = 0;
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		battlePhase = BattlePhase.Fight;
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
		//打开摇杆
		__stage._JoyStick.Enable();
		
		//进度条出现
		__stage.SetBattleWinHideOrShow(false);
	}
	
	int mi_1_FishCount = 0;
	int mi_1_FeiChongCount = 0;
	
	void OnFishManDeadFinished()
	{
		mi_1_FishCount++;
		// The guide moves on only after both scripted attackers have died.
		if (mi_1_FishCount < 2) return;
		
		OpenContentWin(Vector2.zero, null, GameMessage.GetLang("UGCGuideBattle_201"), OnSeeFishManDeadFinished);
		mi_CurrentGuidePhase = 2;
		
		for (int i = defendWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
		{
			defendWayMonsterDict[UGCWayType.Top][i].ActorData.Actor.PushAct(ActionCmd.Stand());
		}
		
		for (int i = defendWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
		{
			defendWayMonsterDict[UGCWayType.Middle][i].ActorData.Actor.PushAct(ActionCmd.Stand());
		}
		
		for (int i = defendWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
		{
			defendWayMonsterDict[UGCWayType.Bottom][i].ActorData.Actor.PushAct(ActionCmd.Stand());
		}
	}
	
	void OnSeeFishManDeadFinished()
	{
		mi_CurrentGuidePhase = 3;
		
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		RefMosterCard mc = RefMosterCard.GetRefData(12601);
		NewUGCMonster monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, new Vector3(9, 0, 140), __stage, this);
		attackWayMonsterDict[UGCWayType.Middle].Add(monster);
		monster.ActorData.Actor.Direction = Vector3.right;
		mc = RefMosterCard.GetRefData(12601);
		monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, new Vector3(11, 0, 140), __stage, this);
		attackWayMonsterDict[UGCWayType.Middle].Add(monster);
		monster.ActorData.Actor.Direction = Vector3.right;
		
	}
	
	void OnDaoFengDeadFinished()
	{
		mi_1_FeiChongCount++;
		if (mi_1_FeiChongCount < 2) return;
		
		mi_CurrentGuidePhase = 4;
		
		OpenContentWin(Vector2.zero, null, GameMessage.GetLang("UGCGuideBattle_202"), OnSeeDaoFengDeadFinished);
		
		for (int i = attackWayMonsterDict[UGCWayType.Top].Count - 1; i >= 0; i--)
		{
			attackWayMonsterDict[UGCWayType.Top][i].ActorData.Actor.PushAct(ActionCmd.Stand());
		}
		
		for (int i = attackWayMonsterDict[UGCWayType.Middle].Count - 1; i >= 0; i--)
		{
			attackWayMonsterDict[UGCWayType.Middle][i].ActorData.Actor.PushAct(ActionCmd.Stand());
		}
		
		for (int i = attackWayMonsterDict[UGCWayType.Bottom].Count - 1; i >= 0; i--)
		{
			attackWayMonsterDict[UGCWayType.Bottom][i].ActorData.Actor.PushAct(ActionCmd.Stand());
		}
	}
	
	void OnSeeDaoFengDeadFinished()
	{
		mi_CurrentGuidePhase = 4;
		
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		//开始战斗
		battlePhase = BattlePhase.Fight;
		
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
		
		OpenContentWin(Vector2.zero, null, GameMessage.GetLang("UGCGuideBattle_203"), OnShowSecondGuideFinished);
	}
	
	
	void OnShowSecondGuideFinished()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		//打开摇杆
		__stage._JoyStick.Enable();
		
		//进度条出现
		__stage.SetBattleWinHideOrShow(false);
	}
	
	
	
	void UpdateSecondGuide()
	{
		switch (this.mi_CurrentGuidePhase)
		{
			case 0:
				__stage.SetBattleWinHideOrShow(true);
				RefMosterCard mc = RefMosterCard.GetRefData(11401);
				NewUGCMonster monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, new Vector3(9, 0, 142), __stage, this);
				attackWayMonsterDict[UGCWayType.Middle].Add(monster);
				monster.ActorData.Actor.Direction = Vector3.right;
				monster.ActorData.ActionCallBack_OnDead.Add(OnFishManDeadFinished);
				
				mc = RefMosterCard.GetRefData(11401);
				monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, new Vector3(11, 0, 142), __stage, this);
				attackWayMonsterDict[UGCWayType.Middle].Add(monster);
				monster.ActorData.Actor.Direction = Vector3.right;
				monster.ActorData.ActionCallBack_OnDead.Add(OnFishManDeadFinished);
				
				
				//怪物初始化
				mc = RefMosterCard.GetRefData(10301);
				monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Defencer, new Vector3(9, 0, 146), __stage, this);
				defendWayMonsterDict[UGCWayType.Middle].Add(monster);
				monster.ActorData.Actor.Direction = Vector3.left;
				monster.ActorData.ActionCallBack_OnDead.Add(OnDaoFengDeadFinished);
				
				mc = RefMosterCard.GetRefData(10301);
				monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Defencer, new Vector3(11, 0, 146), __stage, this);
				defendWayMonsterDict[UGCWayType.Middle].Add(monster);
				monster.ActorData.Actor.Direction = Vector3.left;
				monster.ActorData.ActionCallBack_OnDead.Add(OnDaoFengDeadFinished);
				
				
				mc = RefMosterCard.GetRefData(10301);
				monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Defencer, new Vector3(9, 0, 148), __stage, this);
				defendWayMonsterDict[UGCWayType.Middle].Add(monster);
				monster.ActorData.Actor.Direction = Vector3.left;
				monster.ActorData.ActionCallBack_OnDead.Add(OnDaoFengDeadFinished);
				
				
				mc = RefMosterCard.GetRefData(10301);
				monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Defencer, new Vector3(11, 0, 148), __stage, this);
				defendWayMonsterDict[UGCWayType.Middle].Add(monster);
				monster.ActorData.Actor.Direction = Vector3.left;
				monster.ActorData.ActionCallBack_OnDead.Add(OnDaoFengDeadFinished);
				
				OrbitFollowCameraCtrl.Instance.SetTraceTarget(monster.ActorData.Actor.transform, false);
				
				//关闭摇杆
				__stage._JoyStick.Disable();
				battlePhase = BattlePhase.StandBy;
				
				mi_1_FishCount = mi_1_FeiChongCount = 0;
				mi_CurrentGuidePhase = 1;
				break;
		}

		// During the stand-by phases of this guide the monsters are still updated here, because
		// the Fight branch does not run.
		if (this.mi_CurrentGuidePhase == 1 || this.mi_CurrentGuidePhase == 3)
		{
			for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
			{
				List<NewUGCMonster> list = this.attackWayMonsterDict[(UGCWayType)i];
				for (int j = list.Count - 1; j >= 0; j--)
				{
					list[j].Update();
				}
			}
			for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
			{
				List<NewUGCMonster> list = this.defendWayMonsterDict[(UGCWayType)i];
				for (int j = list.Count - 1; j >= 0; j--)
				{
					list[j].Update();
				}
			}
		}
	}


	void UpdateThirdGuide()
	{
		switch (this.mi_CurrentGuidePhase)
		{
			case 0:
				this.__stage.SetBattleWinHideOrShow(true);
				this.__stage._JoyStick.Disable();
				
				//第一步
				Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value = false;
				
				//等待刷怪
				this.battlePhase = BattlePhase.StandBy;
				
				
				
				for (int j = 0; j < mv3_Jz_Position.Length; j++)
				{
					for (int i = 0; i < mia_Jz_actorids.Length; i++)
					{
						RefMosterCard mc = RefMosterCard.GetRefData(mia_Jz_actorids[i]);
						NewUGCMonster monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, mv3_Jz_Position[j] + mv3_offset[i], __stage, this);
						attackWayMonsterDict[UGCWayType.Middle].Add(monster);
						monster.ActorData.Actor.Direction = Vector3.right;
						
						monster.ActorData.ActionCallBack_OnDead.Add(OnThirdJZDeadFinished);
					}
				}
				
				for (int j = 0; j < mv3_Gj_Position.Length; j++)
				{
					for (int i = 0; i < 2; i++)
					{
						RefMosterCard mc = RefMosterCard.GetRefData(12601);
						NewUGCMonster monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Defencer, mv3_Gj_Position[j] + mv3_offset[i], __stage, this);
						defendWayMonsterDict[UGCWayType.Middle].Add(monster);
						monster.ActorData.Actor.Direction = Vector3.left;
						
						monster.ActorData.ActionCallBack_OnDead.Add(OnThirdYCDeadFinished);
					}
				}
				
				OrbitFollowCameraCtrl.Instance.SetTraceTarget(attackWayMonsterDict[UGCWayType.Middle][0].ActorData.Actor.transform, false);
				
				this.mi_CurrentGuidePhase = 1;
				break;
			case 3:
				if (turrentSignPrefab != null)
				{
					// The skill tip fires once the hero passes z = 150, where the place marker
					// stands.
					if (Singleton<PlayerMgr>.Instance.GetMainHero().Position.z > 150)
					{
						this.mi_CurrentGuidePhase = 7;
						
						Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
						this.__stage._JoyStick.Disable();
						
						string _path = "UGCBattleWin/Go_GlobalSkill/Btn_GlobalSkill_0";
						_temp_Btn_GlobalSkill = UGUITool.GetChildControl<Button>(SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.gameObject, _path);
						
						_temp_Btn_GlobalSkill.onClick.AddListener(OnUseGlobalSkillFinished);
						
						OpenContentWin(Vector2.zero, _temp_Btn_GlobalSkill.transform, GameMessage.GetLang("UGCGuideBattle_305"), null);
						
						Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
						Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value = true;
						
						mo_guideEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_temp_Btn_GlobalSkill.gameObject, "E_UI_NewbieGuide_1", 1f, true);
						Singleton<SFXPlay>.Instance.StopSfx(turrentSignPrefab);
					}
				}

				break;
			
			case 6:
				if(attackWayMonsterDict[UGCWayType.Middle].Count > 0 && OrbitFollowCameraCtrl.Instance.traceTarget != attackWayMonsterDict[UGCWayType.Middle][0].ActorData.Actor.transform)
					OrbitFollowCameraCtrl.Instance.SetTraceTarget(attackWayMonsterDict[UGCWayType.Middle][0].ActorData.Actor.transform, false);
				
				break;
		}
		if (mi_CurrentGuidePhase == 1 || mi_CurrentGuidePhase == 4 || mi_CurrentGuidePhase == 6)
		{
			for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
			{
				List<NewUGCMonster> list = this.attackWayMonsterDict[(UGCWayType)i];
				for (int j = list.Count - 1; j >= 0; j--)
				{
					list[j].Update();
				}
			}
			for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
			{
				List<NewUGCMonster> list = this.defendWayMonsterDict[(UGCWayType)i];
				for (int j = list.Count - 1; j >= 0; j--)
				{
					list[j].Update();
				}
			}
			Singleton<UGCGlobalSkillMgr>.Instance.UpdateGlobalSkill();
		}
		
		// The defending headquarters keeps firing in guide phases 0 to 4 and in phase 6.
		if ((mi_CurrentGuidePhase >= 0 && mi_CurrentGuidePhase <= 4) || mi_CurrentGuidePhase == 6)
		{
			this.defendHq.Update();
		}
	}
	
	GameObject mo_guideEffect;
	
	Button _temp_Btn_GlobalSkill;
	void OnUseGlobalSkillFinished()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		if (mo_guideEffect != null)
		{
			Singleton<SFXPlay>.Instance.StopSfx(mo_guideEffect);
		}
		
		mi_CurrentGuidePhase = 10;
		
		
		__stage._JoyStick.Enable();
		
		__stage.SetBattleWinHideOrShow(false);
		
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
		
		battlePhase = BattlePhase.Fight;
		
		mf_commonWaitTime = 0;
		
		// The listener is removed so later clicks do not replay the guide step.
		if (_temp_Btn_GlobalSkill != null)
		{
			_temp_Btn_GlobalSkill.onClick.RemoveListener(OnUseGlobalSkillFinished);
			_temp_Btn_GlobalSkill = null;
		}
	}
	
	Vector3[] mv3_Jz_Position = new Vector3[]{new Vector3(10, 0, 134), new Vector3(14, 0, 138), new Vector3(6, 0, 138)};
	int[] mia_Jz_actorids = new int[] {11401, 11401, 12501};
	Vector3[] mv3_Gj_Position = new Vector3[]{new Vector3(10, 0, 138), new Vector3(14, 0, 142), new Vector3(6, 0, 142)};
	Vector3[] mv3_offset = new Vector3[]{new Vector3(0, 0, 1), new Vector3(-1, 0, -1), new Vector3(1, 0, -1)};
	int mi_jinzhanCount = 0;
	int mi_yuanchengCount = 0;
	void OnThirdJZDeadFinished()
	{
		mi_jinzhanCount++;
		// There are 3 spots times 3 units, which makes 9 melee deaths; the ranged group is 3 times
		// 2, which makes 6.
		if (mi_jinzhanCount >= 9)
		{
			mi_CurrentGuidePhase = 2;
			OpenContentWin(Vector2.zero, null, GameMessage.GetLang("UGCGuideBattle_302"), OnShowThirdJzDeadFinished);
		}
	}
	
	void OnShowThirdJzDeadFinished()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		
		//加载第二批次
		RefMosterCard mc = RefMosterCard.GetRefData(12301);
		NewUGCMonster monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, new Vector3(6, 0, 136), __stage, this);
		attackWayMonsterDict[UGCWayType.Middle].Add(monster);
		monster.ActorData.Actor.Direction = Vector3.right;
		monster = new NewUGCMonster(UGCWayType.Middle, mc, EFighterType.Attacker, new Vector3(14, 0, 136), __stage, this);
		attackWayMonsterDict[UGCWayType.Middle].Add(monster);
		monster.ActorData.Actor.Direction = Vector3.right;
		
		OpenContentWin(Vector2.zero, null, GameMessage.GetLang("UGCGuideBattle_303"), TipToGoToPosition);
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(monster.ActorData.Actor.transform, false);
		
		mi_CurrentGuidePhase = 2;
	}
	
	void TipToGoToPosition()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		turrentSignPrefab = Singleton<SFXPlay>.Instance.PlayInPos(new Vector3(10, 0.1f, 150), "E_UI_Guideplace_2", 1.5f);
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(turrentSignPrefab.transform, false);
		
		OpenContentWin(new Vector2(-220, 300), null, GameMessage.GetLang("UGCGuideBattle_304"), OnShowMoveToCastSkillPosFinished);
		mi_CurrentGuidePhase = 3;
	}
	
	GameObject turrentSignPrefab;
	GameObject arrowCtrl;
	void OnShowMoveToCastSkillPosFinished()
	{
		//放开摇杆，移动到目标地点后放技能
		__stage._JoyStick.Enable();
		
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
		OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
		
	}
	
	void OnThirdYCDeadFinished()
	{
		mi_yuanchengCount++;
		if (mi_yuanchengCount >= 6)
		{
			mi_CurrentGuidePhase = 5;
			
			for (int i = (int)UGCWayType.MAX - 1; i >= (int)UGCWayType.None; i--)
			{
				List<NewUGCMonster> list = this.attackWayMonsterDict[(UGCWayType)i];
				for (int j = list.Count - 1; j >= 0; j--)
				{
					list[j].ActorData.Actor.PushAct(ActionCmd.Stand());
					list[j].ActorData.Actor.EnableAIControl(false);
				}
			}
			
			OpenContentWin(Vector2.zero, null, GameMessage.GetLang("UGCGuideBattle_301"), OnShowYCDeadTipFinished);
		}
	}
	void OnShowYCDeadTipFinished()
	{
		mi_CurrentGuidePhase = 6;
		Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
	}
	
	
	void OpenContentWin(Vector2 offset, Transform highLightComponent, string content, UnityEngine.Events.UnityAction closeAction, List<GameObject> highLightGo = null)
	{
		UGCGuideBiz biz = new UGCGuideBiz(content, offset, closeAction, highLightComponent);
		biz.highLightGoList = highLightGo;
		Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", biz);
	}
	
	UGCCardReceiveBiz m_UgcCardReceiveBiz;
}
