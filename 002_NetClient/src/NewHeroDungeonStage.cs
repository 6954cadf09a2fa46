/*
 * Sets up and runs a dungeon with a single new hero against monsters that keep respawning.
 * EnterNewHeroDungeonStage stores the hero id in the static s_HeroId, calculates that hero's
 * properties and loads dungeon 41. The load coroutine then builds the scene and the player,
 * announces that loading has finished and calls BattleBegin. BattleBegin shows the hidden hero,
 * initialises the battle managers and UI, and sets m_BattleStarted. Update waits for that flag and
 * then keeps group 2 topped up to _refreshCount actors. Each hurt callback on the hero sets its HP
 * back to the maximum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewHeroDungeonStage : DungeonStage
{
    [System.NonSerialized]
    public List<int> ActiveButtonList = new List<int>() { (int)PlayerInput.普攻, (int)PlayerInput.技能1, (int)PlayerInput.技能2, (int)PlayerInput.技能3, (int)PlayerInput.必杀, (int)PlayerInput.必杀移动 };

    private ActorInfo _newHero = null;
    /// <summary>
    /// Target number of actors in group 2; Update spawns monsters whenever the count drops below
    /// it.
    /// </summary>
    private int _refreshCount = 2;

    /// <summary>
    /// Keeps Update from spawning before BattleBegin; OnInit clears it again.
    /// </summary>
    private bool m_BattleStarted = false;

    /// <summary>
    /// Stays -1 until EnterNewHeroDungeonStage sets it. DoLoadPlayer reads it, and if no RefActor
    /// exists for the id, no hero is created.
    /// </summary>
    private static int s_HeroId = -1;

    public static void EnterNewHeroDungeonStage(int _actor_id)
    {
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.NewHero;

        s_HeroId = _actor_id;
        //计算psp和hp
        HeroModule.BizHero.CalculateProperties(_actor_id, true);
        DungeonStage.LoadDungeon(41);
    }

    protected override void OnInit()
    {
        base.OnInit();
        m_BattleStarted = false;
    }

    protected sealed override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // The dungeon loads before the base logic load, and the player loads after both;
        // BattleBegin runs only once the finish message has been sent.
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));
        DoLoadPlayer();
        onProgress(88);
        PreLoadSceneDoor();
        onProgress(90);
        DoDungeonCameraRoam();

        //通知战斗场景加载完成
        MsgSender.SendMsg(SendType.DungeonLoadFinished);
        Singleton<AutoFightMgr>.Instance.InitOpenFire();
        //开始战斗
        BattleBegin();
    }

    protected sealed override void PreLoadEffect()
    {
        base.PreLoadEffect();
        List<int> racenameList = new List<int>();
        // Preloads per unit: the sound bank, effects, animator controller, hit events and material
        // caches. The Game and Dead caches are made for every unit, but Ice only once per model
        // id; two units sharing a model create Ice once.
        for (int i = 0; i < DungeonStage.stageData.unitDataIds.Count; ++i)
        {
            UnitData data = UnitData.GetRefData(DungeonStage.stageData.unitDataIds[i]);
            RefActor _actor = RefActor.GetRefData(data.ActorId);
            if (Unity.IsHeroModel(_actor.Id))
            {
                // Hero models load a hero bank using two voice settings, one from the selected UI
                // language and one from the config language.
                string heroVoice = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
                string language = VoiceConfig.GetVoice(Config.GetConfig().LanguageType);
                FMODBankManager.GetInstances().LoadHeroBank(_actor.ModelId + ".bank", heroVoice, language);
            }
            else
            {
                FMODBankManager.GetInstances().LoadBank(_actor.ModelId + ".bank", true);
            }
            RefActorEffects.PreLoadActorEffect(data.ActorId,1);
            string ferrariName = "Actor_" + _actor.ModelId + "_Animator_Controller";
            Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(ferrariName);
            PreLoadAllSkillHitEvent(_actor);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game",_actor.ModelId),1);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead", _actor.ModelId), 1);
            if(!racenameList.Contains(_actor.ModelId))
            {
                Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Ice", _actor.ModelId), 1);
                racenameList.Add(_actor.ModelId);
            }
        }
        racenameList.Clear();
        racenameList = null;
    }

    protected sealed override void BattleBegin()
    {
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false, 0f,0f,0f,0f, 20, 0.3f, 0.4f);
        }

        // 主角出场
        Actor _actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = _actor;

        // DoLoadPlayer leaves heroes inactive, so they first appear here.
        foreach (var _playerInfo in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
           ActorInfo _actorInfo = BattleMgr.GetActor(_playerInfo.InstID);
           if (_actorInfo != null)
           {
              _actorInfo.Actor.gameObject.SetActive(true);
           }
        }
        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();
        // The light centre is set only if the manager exists.
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = _actor.transform;
        }

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, _actor.ActorData);
        JoyStick.Enable();
        MsgSender.SendMsg(SendType.EnterStage, DungeonStage.challenge);

        m_BattleStarted = true;
    }
    protected sealed override void Update()
    {
        if(!m_BattleStarted)
        {
            return;
        }
        if(BattleMgr!=null)
        {
            // Counts actors in group 2; the hero is added to group 1.
            int count = BattleMgr.GetGroupActorCount(2);
            if(count < _refreshCount)
            {
                // The shortfall is fixed before the loop: with count 0 two monsters spawn, with
                // count 1 one does.
                for(int i=0;i<_refreshCount-count;i++)
                {
                    // The int Range excludes its upper bound, so passing Count lets every entry
                    // of unitDataIds be picked; with a single entry the range is (0,1) and index 0
                    // is returned.
                    int unitIndex = UnityEngine.Random.Range(0, DungeonStage.stageData.unitDataIds.Count);
                    RefreshMonster(DungeonStage.stageData.unitDataIds[unitIndex], EFighterType.Defencer,true);
                }
            }
        }
    }

    public void DoLoadPlayer()
    {        
		Vector3   _pos = DungeonStage.stageData.playerPosition;
		PlayerInfo _playerInfo	= Singleton<PlayerMgr>.Instance.PlayerInfo;
		if ( _playerInfo == null )	{ return; }
		int 	  _actorId 		= s_HeroId;
		RefActor  _ref 			= RefActor.GetRefData( _actorId );
		if ( _ref == null ) { return; }
		int		  _instId	   = GenerateActorInstId();
		
		_newHero			= ActorInfo.CreateActor( _instId, _actorId, false, true );
		
		PreLoadActorAllSkillEffect( _newHero.Refdata.Id );
		PreLoadAllSkillHitEvent( _newHero.Refdata );

		if (_newHero == null)
		{
		    return;
		}

        // The hero joins group 1 as an attacker, then gets its battle data and properties.
        BattleMgr.AddActor(_newHero, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(_newHero.InstId, _newHero.Refdata.Id);
		_newHero.InitBattleProperties ();
		 _newHero.Actor.Position = new Vector3( _pos.x, _pos.y, _pos.z );
        _newHero.ActionCallBack_OnHurt.Add(OnNewHeroHurt);
 		_newHero.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
		// Hidden until BattleBegin enables it.
		_newHero.Actor.gameObject.SetActive(false);
		
		// Built-in AI is turned off and a ControledActorAI component is added and initialised in
		// its place.
		_newHero.Actor.EnableAIControl( false );
        UGUITool.AddMissingComponent<ControledActorAI>(_newHero.Actor).InitAICtrl();
		_playerInfo.AddTeamHero( new TeamMateInfo(_newHero) );
		// The new hero becomes the team leader by its instance id.
		_playerInfo.SetLeaderHero( _instId );


        // Sets the fader level to 1.3 on the sfx bus path built from the hero's ref id.
        FMOD.Studio.Bus sfxBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", _newHero.Refdata.Id));
        if (sfxBus != null)
        {
            sfxBus.setFaderLevel(1.3f);
        }
    }

    void OnNewHeroHurt(int _damage)
    {
        if (_newHero == null)
        {
            return;
        }
        // Any damage is undone at once, so the hero's HP never stays below the maximum.
        _newHero.Properties.Hp.Value = _newHero.Properties.MaxHp.Value;
    }
}
