/*
 * Drives a three-slot battle team panel in which each slot shows a hero's head icon, HP bar, rage
 * slider and select button, plus an optional row of substitute-hero icons. Init chooses the three
 * heroes from one of three sources: the async enemy team, the first three enemy actors, or the
 * local player's captain, second and third heroes. InitBattleTeamInfo then binds each slot to its
 * hero's reactive data through subscriptions kept in one list, and that list is disposed before
 * every rebind. Clicking a slot, the joystick change or the captain's death reorders heroes
 * through PlayerMgr, and the IsCaptain callbacks then rescale the slots and move the captain flag.
 * Dispose unhooks the reborn handler that Init adds and releases the hero subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BattleTeamControl : MonoBehaviour
{
    /// <summary>
    /// 是否异步战斗
    /// </summary>
    public bool IsAsyncBattle;
    /// <summary>
    /// 是否击杀敌对英雄（用于回放异步pvp）
    /// </summary>
    public bool IsDuelistEnemy;

    /// <summary>
    /// Root object of each slot; InitBattleTeamInfo shows it only when that slot has a hero.
    /// </summary>
    public GameObject goHero01;
    public GameObject goHero02;
    public GameObject goHero03;
    /// <summary>
    /// Captain marker that the captain callbacks attach to whichever slot holds the captain.
    /// </summary>
    public GameObject goCaptainFlag;

    /// <summary>
    /// Select buttons; they are disabled while their hero is dead or while a team skill is being
    /// shown.
    /// </summary>
    public Button btnHero01;
    public Button btnHero02;
    public Button btnHero03;

    /// <summary>
    /// Scale for slots whose hero is not captain. Init overwrites it with the configured value, so
    /// 0.8 applies only to callbacks that run before Init.
    /// </summary>
    private float UNCANPTAIN_SHRINK_RATIO = 0.8f;

    /// <summary>
    /// Head icons; BeginGray and EndGray mark dead or locked slots.
    /// </summary>
    public ImageEffect imgHero01;
    public ImageEffect imgHero02;
    public ImageEffect imgHero03;

    /// <summary>
    /// HP bars, re-initialised with a captain or teammate style whenever the captain changes.
    /// </summary>
    public MultipleBar mtbHeroBlood01;
    public MultipleBar mtbHeroBlood02;
    public MultipleBar mtbHeroBlood03;

    /// <summary>
    /// Hero bound to each slot; null means the slot is empty. Reborn and deformation replace these.
    /// </summary>
    private Player hero01;
    private Player hero02;
    private Player hero03;

    /// <summary>
    /// Found in Awake by child path and null-checked everywhere, so a slot without a rage slider
    /// gets no rage subscription.
    /// </summary>
    private Slider pgbRageSkill01;
    private Slider pgbRageSkill02;
    private Slider pgbRageSkill03;

	/// <summary>
	/// Substitute row; each item holds its root object, icon image and the hero id it shows, with 0
	/// meaning no hero was assigned.
	/// </summary>
	private GameObject goSubstitution;
	private SubstitutionItem[] SubstitutionItemArry = new SubstitutionItem[3];
	/// <summary> 用于默认切换队长排序
	/// </summary>
	private long __lastCaptainInstId;

    /// <summary>
    /// Subscriptions to the current heroes' data. They are disposed and cleared before each rebind
    /// so callbacks for replaced heroes stop driving the slots.
    /// </summary>
    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();

    /// <summary>
    /// 怒技满点数
    /// </summary>
    private readonly int RageSkillStageCeiling04 = RefGeneral.GetIntValue("RageSkillStageCeiling04");

    /// <summary>
    /// Caches child lookups that Init and the rage callbacks depend on.
    /// </summary>
    void Awake()
    {
		goSubstitution = transform.Find("Go_Substitution").gameObject;
		for(int i = 0 ; i < SubstitutionItemArry.Length ; i ++)
		{
			// Child paths use 1-based suffixes: i = 0 resolves Go_Substitution/Go_Hero_01 and its
			// Img_IconMask/Img_Icon image.
			SubstitutionItemArry[i] = new SubstitutionItem(transform.Find(string.Format("Go_Substitution/Go_Hero_0{0}", i + 1)).gameObject,
			                                               transform.Find(string.Format("Go_Substitution/Go_Hero_0{0}/Img_IconMask/Img_Icon", i + 1)).GetComponent<Image>(),
			                                               0);
		}
        
        pgbRageSkill01 = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_Hero_01/Go_RageSkill/Pgb_RageSkill");
        pgbRageSkill02 = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_Hero_02/Go_RageSkill/Pgb_RageSkill");
        pgbRageSkill03 = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_Hero_03/Go_RageSkill/Pgb_RageSkill");
    }

    /// <summary>
    /// Slot numbers in the list are 1-based. For example, [1, 3] shows slots one and three and
    /// hides slot two. A null or empty list hides all three slots.
    /// </summary>
    public void SetHeroHeadPortraitActive(List<int> _indexList)
    {
        if (_indexList == null)
        {
            goHero01.SetActive(false);
            goHero02.SetActive(false);
            goHero03.SetActive(false);
        }
        else
        {
            goHero01.SetActive(_indexList.Contains(1));
            goHero02.SetActive(_indexList.Contains(2));
            goHero03.SetActive(_indexList.Contains(3));
        }
    }

    /// <summary>
    /// Undoes what Init hooks up: the reborn event handler and the per-hero subscriptions.
    /// </summary>
    public void Dispose()
    {
        Singleton<BattleWinMgr>.Instance.HeroRebornEvent -= OnHeroReborn;

        hero01 = null;
        hero02 = null;
        hero03 = null;

        DisposeSubscribe();
    }

    /// <summary>
    /// Loads config, binds the three slots to the chosen heroes, listens for team-skill show time,
    /// fills the substitute row for Tower and AsyncBattle dungeons, and sets rage slider visibility
    /// for UGC and LevelChallenge.
    /// </summary>
    public void Init()
    {
        UNCANPTAIN_SHRINK_RATIO = RefGeneral.GetFloatValue("BattleWinUnCaptainShrinkRatio", 0f);
        Singleton<BattleWinMgr>.Instance.HeroRebornEvent += OnHeroReborn;

        // IsAsyncBattle takes precedence over IsDuelistEnemy. When neither flag is set, the local
        // player's own heroes are shown.
        if(IsAsyncBattle)
        {
            InitBattleTeamInfo(
                Singleton<PlayerMgr>.Instance.GetAsyncEnemyTeam(1),
                Singleton<PlayerMgr>.Instance.GetAsyncEnemyTeam(2),
                Singleton<PlayerMgr>.Instance.GetAsyncEnemyTeam(3));
        }
        else if(IsDuelistEnemy)
        {
            List<Actor> enemyActors = Singleton<NetBattleMgr>.Instance.EnemyActors();
            Player hero01 = null;
            Player hero02 = null;
            Player hero03 = null;
            // Fewer than three enemies leaves the later slots null, and InitBattleTeamInfo hides
            // those slots. An enemy actor that is not a Player also becomes null through the as
            // cast.
            if (enemyActors.Count >= 1)
                hero01 = enemyActors[0] as Player;
            if(enemyActors.Count >= 2)
                hero02 = enemyActors[1] as Player;
            if(enemyActors.Count >= 3)
                hero03 = enemyActors[2] as Player;

            InitBattleTeamInfo(hero01, hero02, hero03);
        }
        else
        {
            InitBattleTeamInfo(
                Singleton<PlayerMgr>.Instance.GetMainHero(),
                Singleton<PlayerMgr>.Instance.GetSecondHero(),
                Singleton<PlayerMgr>.Instance.GetThirdHero());
		}
		// AddTo ties this subscription to the GameObject rather than the subscribe list, so
		// rebinding heroes does not cancel it.
		Singleton<StageMgr>.Instance.Stage.InShowTime.Subscribe(x =>
		{
			OnInAndOutTeamSkillShow(x);
		}).AddTo(gameObject);

		// Hidden by default; only Tower and AsyncBattle dungeons show the substitute row.
		goSubstitution.gameObject.SetActive(false);
		if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower || 
		   Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
		{
			goSubstitution.gameObject.SetActive(true);
			if(IsAsyncBattle == false)
			{
				// The local team reads the attacker team for the current dungeon type. Entries of
				// 0 are empty positions. The loop indexes the three-item array by list position,
				// so the list is expected to hold at most three entries.
				int inedx = DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker);
				BattleTeamBiz ls =  Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(inedx);
				for(int i = 0 ; i < ls.SubstitutionList.Count; i ++)
				{
					if(ls.SubstitutionList[i] == 0)
					{
						SubstitutionItemArry[i].substitutionhero.SetActive(false);
					}
					else
					{
						SubstitutionItemArry[i].substitutionhero.SetActive(true);
						RefActor refplayeractor = RefActor.GetRefData(ls.SubstitutionList[i]);
						RefIcon.SetSprite(SubstitutionItemArry[i].substitutionimgHero,refplayeractor.HeadIcon);
						SubstitutionItemArry[i].heroID = ls.SubstitutionList[i];
					}
				}
			}
			else
			{
				AsyncArenaModel _model = Singleton<PersistentMgr>.Instance.GetInterface<AsyncArenaModel>();
				for(int i = 0 ; i < SubstitutionItemArry.Length;i ++)
				{
					// Item i shows the opponent's heroList[i + 3], so i = 0 reads entry 3, and
					// heroList needs at least six entries.
					int inedx = i + 3;
					if(_model.curOpponentInfo.heroList[inedx].heroId == 0)
					{
						SubstitutionItemArry[i].substitutionhero.SetActive(false);
					}
					else
					{
						SubstitutionItemArry[i].substitutionhero.SetActive(true);
						RefActor refplayeractor = RefActor.GetRefData(_model.curOpponentInfo.heroList[inedx].heroId);
						RefIcon.SetSprite(SubstitutionItemArry[i].substitutionimgHero,refplayeractor.HeadIcon);
						SubstitutionItemArry[i].heroID = _model.curOpponentInfo.heroList[inedx].heroId;
					}
				}
			}
		}

        // Other dungeon types leave the sliders as the captain callbacks set them. Those callbacks
        // skip UGCMode, so UGC sliders stay hidden.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
		{
			pgbRageSkill01.gameObject.SetActive(false);
			pgbRageSkill02.gameObject.SetActive(false);
			pgbRageSkill03.gameObject.SetActive(false);
		}
		else if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
		{
			pgbRageSkill01.gameObject.SetActive(true);
			pgbRageSkill02.gameObject.SetActive(true);
			pgbRageSkill03.gameObject.SetActive(true);
		}
    }

    /// <summary>
    /// Replaces whichever slot holds _originActor with the transformed actor; the cast requires the
    /// new actor to be a Player. It also hides substitute icons whose hero id matches the new
    /// actor's ref id, then rebinds all three slots. Unlike InitBattleTeamInfo, this does not
    /// re-add click listeners, re-initialise HP bars or move the captain flag.
    /// </summary>
    public void HeroDeformation(Actor _originActor, Actor _deformationActor)
    {
        if (hero01 == _originActor)
        {
            hero01 = (Player)_deformationActor;
        }
        else if (hero02 == _originActor)
        {
            hero02 = (Player)_deformationActor;
        }
        else if (hero03 == _originActor)
        {
            hero03 = (Player)_deformationActor;
        }
		//使用道具之后，播放怪物变身动画的时候把道具栏上的角色icon设置为非激活
		for(int i = 0 ; i < SubstitutionItemArry.Length ; i ++)
		{
			if(SubstitutionItemArry[i].heroID == _deformationActor.ActorData.Refdata.Id)
			{
				SubstitutionItemArry[i].substitutionhero.SetActive(false);
			}
		}
        // Old subscriptions are dropped first; otherwise the origin actor's streams would keep
        // driving a slot that now belongs to the new actor.
        DisposeSubscribe();

        // Unity's implicit bool test is false for null, so empty slots get no subscriptions.
        if (hero01)
        {
            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);

            subscribe.Add(hero01.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain01(x)));
            subscribe.Add(hero01.ActorData.IsAlive.Subscribe(x => OnHeroDead01(x)));
            subscribe.Add(hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange01(x)));
            
            if (pgbRageSkill01 != null)
            {
                subscribe.Add(hero01.ActorData.Rage.Subscribe(x => OnRageChange01(x)));
            }
        }

        if (hero02)
        {
            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);

            subscribe.Add(hero02.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain02(x)));
            subscribe.Add(hero02.ActorData.IsAlive.Subscribe(x => OnHeroDead02(x)));
            subscribe.Add(hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange02(x)));

            if (pgbRageSkill02 != null)
            {
                subscribe.Add(hero02.ActorData.Rage.Subscribe(x => OnRageChange02(x)));
            }
        }

        if (hero03)
        {
            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);

            subscribe.Add(hero03.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain03(x)));
            subscribe.Add(hero03.ActorData.IsAlive.Subscribe(x => OnHeroDead03(x)));
            subscribe.Add(hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange03(x)));

            if (pgbRageSkill03 != null)
            {
                subscribe.Add(hero03.ActorData.Rage.Subscribe(x => OnRageChange03(x)));
            }
        }
    }

    /// <summary>
    /// Disposes in reverse order of subscription, then empties the list so the next bind starts
    /// fresh.
    /// </summary>
    private void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }

        subscribe.Clear();
    }

    /// <summary>
    /// Makes the clicked hero captain after several guards. AsyncBattle ignores clicks. A missing
    /// switch handler means the captain is under control. A ReturnHome control blocks the swap. UGC
    /// routes the swap through its battle manager first, and other modes swap only when the clicked
    /// hero is not already captain.
    /// </summary>
    private void OnPlayerSelect(Player _player)
    {
		if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
		{
			return;
		}
		Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
		ISwitchCaptain switchIns = mainHero.GetSwitchHandler();
		if (switchIns == null)
		{
			//不可以切换队长（受操控状态）
			return;
		}
		if(mainHero.UnderControlMgr.HasUnderControl(UnderControl.ReturnHome))
		{
			return;
		}
		if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
		{
			// The UGC branch assumes the current stage is a UGCModuleDungeon whose BattleMgr is a
			// UGCModuleBattleManager.
			UGCModuleBattleManager battleMan = (Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon).BattleMgr as UGCModuleBattleManager;
			Actor san = _player;
			if (mainHero == san)
				return;
			if (!battleMan.IsHeroSwitchEnable())
				return;
            // Only the UGC path checks for a missing or dead hero here; elsewhere dead heroes are
            // kept out because their buttons are non-interactable.
            if (_player == null || _player.ActorData == null || _player.ActorData.IsDead())
            {
                return;
            }
			battleMan.SwitchHero(mainHero, san, true);
			ExChangeActor(mainHero, san);
			return;
		}

		if (mainHero != _player)
			ExChangeActor(mainHero, _player);
	}

	/// <summary>
	/// Each handler passes the slot's current hero, which may have changed since the listener was
	/// added.
	/// </summary>
	void BtnHero_OnClick01()
    {
        OnPlayerSelect(hero01);
    }

    void BtnHero_OnClick02()
    {
        OnPlayerSelect(hero02);
    }

    void BtnHero_OnClick03()
    {
        OnPlayerSelect(hero03);
    }

    /// <summary>
    /// Grays the icon and disables the button on death, and reverses both on revival. Outside
    /// Online gameplay a death also runs the captain handover in OnActorDead.
    /// </summary>
    private void OnHeroDead01(bool _isAlive)
    {
        if (_isAlive)
        {
            imgHero01.EndGray();
        }
        else
        {
            imgHero01.BeginGray();
        }

        btnHero01.interactable = _isAlive;

        if (!_isAlive && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            OnActorDead(hero01);
    }

    private void OnHeroDead02(bool _isAlive)
    {
        if (_isAlive)
        {
            imgHero02.EndGray();
        }
        else
        {
            imgHero02.BeginGray();
        }

        btnHero02.interactable = _isAlive;

        if (!_isAlive && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            OnActorDead(hero02);
    }

    private void OnHeroDead03(bool _isAlive)
    {
        if (_isAlive)
        {
            imgHero03.EndGray();
        }
        else
        {
            imgHero03.BeginGray();
        }

        btnHero03.interactable = _isAlive;

        if (!_isAlive && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            OnActorDead(hero03);
    }

    /// <summary>
    /// Skips dead heroes, so a dead slot keeps its last scale and bar style. The captain slot is
    /// shown at full size with the CaptainBlood bar and the captain flag, and its rage slider is
    /// hidden. Other slots shrink by UNCANPTAIN_SHRINK_RATIO, use the TeammateBlood bar and show
    /// their rage slider.
    /// </summary>
    private void OnHeroBeCaptain01(bool _isCaptain)
    {
        if (!hero01.ActorData.IsAlive.Value)
            return;
        
        goHero01.transform.localScale = !_isCaptain ? Vector3.one * UNCANPTAIN_SHRINK_RATIO : Vector3.one;

        if (_isCaptain)
        {
            mtbHeroBlood01.Init(new string[] { "CaptainBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);

            // Attaches the captain flag to this slot at zero local position while keeping the
            // flag's own scale. SetAsFirstSibling makes it the first child, so it renders beneath
            // the slot's other children.
            UGUITool.SetParentEx(goHero01.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
            if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode &&
				pgbRageSkill01 != null)
            {
                pgbRageSkill01.gameObject.SetActive(false);
            }
		}
        else
        {
            mtbHeroBlood01.Init(new string[] { "TeammateBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode &&
				pgbRageSkill01 != null)
            {
                pgbRageSkill01.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Same as OnHeroBeCaptain01, for slot two.
    /// </summary>
    private void OnHeroBeCaptain02(bool _isCaptain)
    {
        if (!hero02.ActorData.IsAlive.Value)
            return;
        
        goHero02.transform.localScale = !_isCaptain ? Vector3.one * UNCANPTAIN_SHRINK_RATIO : Vector3.one;

        if (_isCaptain)
        {
            mtbHeroBlood02.Init(new string[] { "CaptainBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);

            UGUITool.SetParentEx(goHero02.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
            if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode &&
				pgbRageSkill02 != null)
            {
                pgbRageSkill02.gameObject.SetActive(false);
            }
		}
        else
        {
            mtbHeroBlood02.Init(new string[] { "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode &&
				pgbRageSkill02 != null)
            {
                pgbRageSkill02.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Same as OnHeroBeCaptain01, for slot three.
    /// </summary>
    private void OnHeroBeCaptain03(bool _isCaptain)
    {
        if (!hero03.ActorData.IsAlive.Value)
            return;
        
        goHero03.transform.localScale = !_isCaptain ? Vector3.one * UNCANPTAIN_SHRINK_RATIO : Vector3.one;

        if (_isCaptain)
        {
            mtbHeroBlood03.Init(new string[] { "CaptainBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            
            UGUITool.SetParentEx(goHero03.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
            if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode && 
				pgbRageSkill03 != null)
            {
                pgbRageSkill03.gameObject.SetActive(false);
            }
		}
        else
        {
            mtbHeroBlood03.Init(new string[] { "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode &&
				pgbRageSkill03 != null)
            {
                pgbRageSkill03.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Uses the current MaxHp on each change, so the bar stays correct if MaxHp changed since the
    /// bar was initialised.
    /// </summary>
    private void OnHeroHpChange01(int _hp)
    {
        if (hero01 != null && hero01.ActorData != null)
        {
            mtbHeroBlood01.SetValue(_hp, hero01.ActorData.Properties.MaxHp.Value);
        }
    }
    
    private void OnHeroHpChange02(int _hp)
    {
        if (hero02 != null && hero02.ActorData != null)
        {
            mtbHeroBlood02.SetValue(_hp, hero02.ActorData.Properties.MaxHp.Value);
        }
    }

    private void OnHeroHpChange03(int _hp)
    {
        if (hero03 != null && hero03.ActorData != null)
        {
            mtbHeroBlood03.SetValue(_hp, hero03.ActorData.Properties.MaxHp.Value);
        }
    }

    /// <summary>
    /// Normalises rage against the configured ceiling. For example, with a ceiling of 100, a rage
    /// of 50 sets the slider to 0.5.
    /// </summary>
    private void OnRageChange01(int _value)
    {
        if (pgbRageSkill01 != null)
        {
            pgbRageSkill01.value = _value / (float)RageSkillStageCeiling04;
        }
    }

    private void OnRageChange02(int _value)
    {
        if (pgbRageSkill02 != null)
        {
            pgbRageSkill02.value = _value / (float)RageSkillStageCeiling04;
        }
    }

    private void OnRageChange03(int _value)
    {
        if (pgbRageSkill03 != null)
        {
            pgbRageSkill03.value = _value / (float)RageSkillStageCeiling04;
        }
    }

    /// <summary>
    /// While a team skill is shown, every slot is grayed and locked. Afterwards only living heroes
    /// are restored, so dead slots stay gray and disabled.
    /// </summary>
    private void OnInAndOutTeamSkillShow(bool _inShowTime)
    {
        if (_inShowTime)
        {
            imgHero01.BeginGray();
            imgHero02.BeginGray();
            imgHero03.BeginGray();

            btnHero01.interactable = false;
            btnHero02.interactable = false;
            btnHero03.interactable = false;
        }
        else
        {
            if (hero01 != null && hero01.ActorData.IsAlive.Value)
            {
                imgHero01.EndGray();
                btnHero01.interactable = true;
            }
            if (hero02 != null && hero02.ActorData.IsAlive.Value)
            {
                imgHero02.EndGray();
                btnHero02.interactable = true;
            }
            if (hero03 != null && hero03.ActorData.IsAlive.Value)
            {
                imgHero03.EndGray();
                btnHero03.interactable = true;
            }
        }
    }

    /// <summary>
    /// Acts only when the dead hero is the current captain. In AsyncBattle only the camera moves,
    /// following the second hero if alive, otherwise the third. Elsewhere the first living hero
    /// among second and third becomes captain and the dead hero takes that hero's old position; UGC
    /// also tells its battle manager. If neither is alive, nothing happens.
    /// </summary>
    private void OnActorDead(Player _hero)
    {
        Actor actorDead = _hero;
        Actor actor01 = Singleton<PlayerMgr>.Instance.GetMainHero();
        Actor actor02 = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor actor03 = Singleton<PlayerMgr>.Instance.GetThirdHero();
        
        if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            if (actorDead == actor01)
            {
                if (actor02 && actor02.ActorData.IsAlive.Value)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor02.transform, false);
                }
                else if (actor03 && actor03.ActorData.IsAlive.Value)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor03.transform, false);
                }
            }
        }
        else
        {
            if (actorDead == actor01)
            {
                if (actor02 && actor02.ActorData.IsAlive.Value)
                {
                    Singleton<PlayerMgr>.Instance.SetCaptainActor(actor02);
                    Singleton<PlayerMgr>.Instance.SetSecondActor(actorDead);
                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                    {
                        UGCModuleBattleManager battleMan = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon).BattleMgr as UGCModuleBattleManager;
                        battleMan.SwitchHero(actorDead, actor02, true);
                    }
                }
                else if (actor03 && actor03.ActorData.IsAlive.Value)
                {
                    Singleton<PlayerMgr>.Instance.SetCaptainActor(actor03);
                    Singleton<PlayerMgr>.Instance.SetThirdActor(actorDead);
                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                    {
                        UGCModuleBattleManager battleMan = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon).BattleMgr as UGCModuleBattleManager;
                        battleMan.SwitchHero(actorDead, actor03, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Performs a full rebind with the heroes supplied by the reborn event, including listeners,
    /// bar styles and the captain flag.
    /// </summary>
    private void OnHeroReborn(Player _mainHero, Player _secondHero, Player _thirdHero)
    {
        InitBattleTeamInfo(_mainHero, _secondHero, _thirdHero);
    }

    /// <summary>
    /// Swaps the two actors' team positions through PlayerMgr. The resulting IsCaptain changes
    /// update the slots.
    /// </summary>
    private void ExChangeActor(Actor _actor01, Actor _actor02)
    {
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
		ISwitchCaptain switchIns = mainHero.GetSwitchHandler();
        // Repeats the control check because JoyStickChangeCaptain calls this without checking
        // first.
        if (switchIns == null)
        {
            CatDebugger.LogWarning("当前角色处于受控状态，不能切换队长");
            return;
		}
		#region 切换队长
		Actor secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();

        // Any actor that is neither main nor second counts as third. Swapping the main hero with
        // the third gives slots 0 and 2, so the third hero becomes captain and the old captain
        // moves to third. If both arguments are the same actor, both writes target the same slot
        // and nothing changes.
        int slotOfActor01 = _actor01 == mainHero ? 0 : (_actor01 == secondHero ? 1 : 2);
        int slotOfActor02 = _actor02 == mainHero ? 0 : (_actor02 == secondHero ? 1 : 2);

        SetActor(slotOfActor01, _actor02);
        SetActor(slotOfActor02, _actor01);
		#endregion
	}

    /// <summary>
    /// Index 0 is captain, 1 is second and 2 is third; any other index is ignored.
    /// </summary>
    private void SetActor(int _index, Actor _actor)
    {
        switch (_index)
        {
            case 0:
                Singleton<PlayerMgr>.Instance.SetCaptainActor(_actor);
                break;
            case 1:
                Singleton<PlayerMgr>.Instance.SetSecondActor(_actor);
                break;
            case 2:
                Singleton<PlayerMgr>.Instance.SetThirdActor(_actor);
                break;
        }
    }
    
    /// <summary>
    /// Stores the heroes, shows only filled slots and drops old subscriptions. For each filled slot
    /// it binds the button, icon, bar and streams. Slot one is styled as captain and gets the flag
    /// at bind time, and the IsCaptain callbacks correct this if another hero is captain.
    /// </summary>
    private void InitBattleTeamInfo(Player _hero01, Player _hero02, Player _hero03)
    {
        this.hero01 = _hero01;
        this.hero02 = _hero02;
        this.hero03 = _hero03;

        goHero01.SetActive(hero01 != null);
        goHero02.SetActive(hero02 != null);
        goHero03.SetActive(hero03 != null);

        DisposeSubscribe();

        if (hero01)
        {
            // Removing the listener before adding it keeps repeated binds, such as after a reborn,
            // from stacking duplicate click handlers.
            btnHero01.onClick.RemoveListener(BtnHero_OnClick01);
            btnHero01.onClick.AddListener(BtnHero_OnClick01);

            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);
            mtbHeroBlood01.Init(new string[] { "CaptainBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);

            subscribe.Add(hero01.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain01(x)));
            subscribe.Add(hero01.ActorData.IsAlive.Subscribe(x => OnHeroDead01(x)));
            subscribe.Add(hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange01(x)));

            if (pgbRageSkill01 != null)
            {
                subscribe.Add(hero01.ActorData.Rage.Subscribe(x => OnRageChange01(x)));
            }

            UGUITool.SetParentEx(goHero01.transform, goCaptainFlag.transform, Vector3.zero, Quaternion.identity, goCaptainFlag.transform.localScale);
            goCaptainFlag.transform.SetAsFirstSibling();
        }

        if (hero02)
        {
            btnHero02.onClick.RemoveListener(BtnHero_OnClick02);
            btnHero02.onClick.AddListener(BtnHero_OnClick02);

            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);
            mtbHeroBlood02.Init(new string[] { "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);

            subscribe.Add(hero02.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain02(x)));
            subscribe.Add(hero02.ActorData.IsAlive.Subscribe(x => OnHeroDead02(x)));
            subscribe.Add(hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange02(x)));

            if (pgbRageSkill02 != null)
            {
                subscribe.Add(hero02.ActorData.Rage.Subscribe(x => OnRageChange02(x)));
            }
        }

        if (hero03)
        {
            btnHero03.onClick.RemoveListener(BtnHero_OnClick03);
            btnHero03.onClick.AddListener(BtnHero_OnClick03);

            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);
            mtbHeroBlood03.Init(new string[] { "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);

            subscribe.Add(hero03.ActorData.IsCaptain.Subscribe(x => OnHeroBeCaptain03(x)));
            subscribe.Add(hero03.ActorData.IsAlive.Subscribe(x => OnHeroDead03(x)));
            subscribe.Add(hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroHpChange03(x)));

            if (pgbRageSkill03 != null)
            {
                subscribe.Add(hero03.ActorData.Rage.Subscribe(x => OnRageChange03(x)));
            }
        }
	}

	#region 切换队长

	/// <summary>
	/// Picks the next captain for the joystick change. It first prefers a living second or third
	/// hero that was not the previous captain, then any living second or third hero, and returns
	/// null if both are missing or dead. Example: A is captain with B second and C third. One
	/// change gives B captain and A second, and records A. The next change skips A because it was
	/// the last captain and picks C, so repeated changes rotate through all three heroes.
	/// </summary>
	private Actor GetActor2()
    {
        Actor actor2 = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor actor3 = Singleton<PlayerMgr>.Instance.GetThirdHero();

        if (actor2 != null && actor2.InstId != __lastCaptainInstId && !actor2.ActorData.IsDead())
        {
            return actor2;
        }
        if (actor3 != null && actor3.InstId != __lastCaptainInstId && !actor3.ActorData.IsDead())
        {
            return actor3;
        }

        if (actor2 != null && !actor2.ActorData.IsDead())
        {
            return actor2;
        }
        if (actor3 != null && !actor3.ActorData.IsDead())
        {
            return actor3;
        }
        return null;
    }

    /// <summary>
    /// Records the outgoing captain's InstId after the swap so GetActor2 avoids handing the
    /// captaincy straight back. The id is recorded even if ExChangeActor returned early because the
    /// captain was under control.
    /// </summary>
    public void JoyStickChangeCaptain()
    {
        var mainhero = Singleton<PlayerMgr>.Instance.GetMainHero();
        Actor actor2 = GetActor2();
        if (actor2 == null)
            return;

        ExChangeActor(mainhero, actor2);
        __lastCaptainInstId = mainhero.InstId;

		return;
    }
	#endregion
}
