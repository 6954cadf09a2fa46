/*
 * Plays a short rob-battle scene: two actors are spawned under a camera rig loaded from Resources,
 * the winning side plays its attack clip, and the actors' skill events drive the hurt, victory and
 * death clips before a victory or failure window opens. OnInitGUI binds the info labels and builds
 * the camera rig, OnAfterOpen enables the camera and lifts the background onto the 3D UI canvas,
 * and AddSubscribe picks the model at winBiz.playerIndex and runs Init. OnPreClose undoes this: it
 * unsubscribes the actor events, disables the camera, destroys both actors and returns the
 * background to the window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RobBattleWin : UIBaseWindow
{
    /// <summary>
    /// Binds the level, name and power labels of one side's info panel and fills them from a
    /// RobPlayerModel.
    /// </summary>
    private class RobBattlePlayer
    {
        private Text lvText;
        private Text nameText;
        private Text battleValue;

        public RobBattlePlayer(GameObject go)
        {
            lvText = go.GetChildControl<Text>("Go_Name/Txt_Level");
            nameText = go.GetChildControl<Text>("Go_Name/Txt_Name");
            battleValue = go.GetChildControl<Text>("Go_Power/Txt_Num");
        }

        public void Init(RobBattleModel.RobPlayerModel model)
        {
            lvText.text = model.GetLevel.ToString();
            nameText.text = model.GetName.ToString();
            battleValue.text = model.GetBattleValue.ToString();
        }
    }

    private RobBattlePlayer hero, enemy;
    private RobBattleActor heroActor;
    private RobBattleActor enemyActor;
    private Transform Hero_Position;
    private Camera HeroStroycamera;

    private GameObject bgImage;         // 背景需要特殊处理

    private RobBiz winBiz;

    // 给某些职业使用的打击点，判断战斗结果
    private bool heroRang;
    private bool enemyRang;
    private int rangHitMax;
    private int currentHit;

    private bool isWin;

    private string hurtClip = "Hurt_U_1";
    private string loseClip = "Death_1";
    private string winClip = "Victory_1";

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject playerGo = (transform.Find("Go_RobBattle/Go_PlayInfo")).gameObject;
        GameObject enemyGo = (transform.Find("Go_RobBattle/Go_EnemyInfo")).gameObject;
        hero = new RobBattlePlayer(playerGo);
        enemy = new RobBattlePlayer(enemyGo);

        bgImage = transform.Find("Go_RobBattle/Go_Background").gameObject;
        GameObject prefab = Resources.Load("Camera/RobBattle") as GameObject;

        GameObject came = Instantiate(prefab);
        Hero_Position = came.transform.Find("Hero_Position").transform;
        HeroStroycamera = came.transform.Find("HeroCamera").GetComponent<Camera>();



        GameObject soundGo = GameObject.Find("GameSound");
        soundGo.transform.localPosition = new Vector3(3.04f, 6001, 0.11f);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Unity's bool test on an object is false once it is destroyed, so the rig is loaded again
        // if the camera was destroyed since OnInitGUI.
        if (!HeroStroycamera)
        {

            GameObject prefab = Resources.Load("Camera/RobBattle") as GameObject;

            GameObject came = Instantiate(prefab);
            Hero_Position = came.transform.Find("Hero_Position").transform;
            HeroStroycamera = came.transform.Find("HeroCamera").GetComponent<Camera>();
        }
        HeroStroycamera.enabled = true;

        // 背景特殊处理
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, bgImage.transform);
        // Once moved under normalCanvas, the background's sizeDelta is zeroed; OnPreClose moves it
        // back under this window.
        RectTransform bgTrans = bgImage.GetComponent<RectTransform>();
        bgTrans.sizeDelta = new Vector2(0, 0);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        winBiz = windowBiz as RobBiz;
        // Only the model at playerIndex in robBattleModelList is shown each time the window
        // subscribes.
        Init(winBiz.robBattleModelList[winBiz.playerIndex]);

    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Handlers are removed before CloseBattleWin destroys the actors; CreateActor adds them
        // again for each new pair.
        heroActor.AnimationEnd -= AnimationEnd;
        heroActor.OnActorSkillEvent -= OnActorSkillEvent;
        heroActor.OnActorSkillComplete -= OnActorSkillComplete;

        enemyActor.AnimationEnd -= AnimationEnd;
        enemyActor.OnActorSkillEvent -= OnActorSkillEvent;
        enemyActor.OnActorSkillComplete -= OnActorSkillComplete;

        HeroStroycamera.enabled = false;

        CloseBattleWin();

        UGUITool.SetParentEx(gameObject.transform, bgImage.transform);
    }

    /// <summary>
    /// Resets the hit counter and fills both info panels. It then spawns the hero at x 1.90 facing
    /// left and the enemy at x -1.84 facing right under Hero_Position, and starts PlayAction.
    /// </summary>
    public void Init(RobBattleModel model)
    {
        currentHit = 0;
        // 设置上半部分
        hero.Init(model.hero);
        enemy.Init(model.enemy);

        // 职业的显示
        heroRang = model.hero.IsLongRange;

        heroActor = CreateActor(model.hero.GetActorId);
        heroActor.transform.localPosition = new UnityEngine.Vector3(1.90f, 0.0f, 0.0f);//角色1的位置
        heroActor.GetAnimator.applyRootMotion = false; //true 播放动作角色就会走动 
        heroActor.transform.forward = UnityEngine.Vector3.left;   //设置玩家物体的面向

        enemyRang = model.enemy.IsLongRange;
        enemyActor = CreateActor(model.enemy.GetActorId);
        enemyActor.transform.localPosition = new Vector3(-1.84f, 0.0f, 0.0f);
        enemyActor.GetAnimator.applyRootMotion = false; //true 播放动作角色就会走动 
        enemyActor.transform.forward = Vector3.right;   //设置玩家物体的面向


        StartCoroutine(PlayAction(model));
    }

    IEnumerator PlayAction(RobBattleModel model)
    {
        yield return new WaitForSeconds(0.3f);

        int actorId = 0;

        isWin = model.IsWin;

        // After a 0.3 second delay, only the winning side attacks: model.IsWin selects the hero,
        // otherwise the enemy, and that actor's RefRobBattleData gives the clip and step distance.
        if (model.IsWin)
        {
            actorId = model.hero.GetActorId;
            // 播放攻击动作
            RefRobBattleData refData = RefRobBattleData.GetRefData(actorId);
            heroActor.SetAnimClip(refData.animClip);
            // The hero's x grows by distence, while the enemy's x shrinks by it in the other
            // branch; a distence of 0.5 moves the hero from 1.90 to 2.40.
            heroActor.transform.localPosition += new Vector3((float)refData.distence, 0.0f, -0.0f);
            // 职业
            if (model.hero.IsLongRange)
            {
                // For long-range attackers, rangHitMax is the number of HitDataList entries in the
                // hit event info of the attacker's skill.
                rangHitMax = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(model.hero.GetSkillId).HitDataList.Count;
            }
        }
        else
        {
            actorId = model.enemy.GetActorId;
            // 播放攻击动作
            RefRobBattleData refData = RefRobBattleData.GetRefData(actorId);
            enemyActor.SetAnimClip(refData.animClip);
            enemyActor.transform.localPosition -= new Vector3((float)refData.distence, 0.0f, -0.0f);
            // 职业
            if (model.enemy.IsLongRange)
            {
                rangHitMax = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(model.enemy.GetSkillId).HitDataList.Count;
            }
        }
    }

    /// <summary>
    /// Adds an Actor if missing and switches it to GUI materials for modelId, then destroys any
    /// ActorAttackedDeal, ControledActorAI and SFXEventHelper on the spawned object.
    /// </summary>
    private void hideActor(GameObject heroGo, int modelId)
    {
        ActorAttackedDeal act = heroGo.GetComponent<ActorAttackedDeal>();
        ControledActorAI AI = heroGo.GetComponent<ControledActorAI>();
        Actor ac = heroGo.AddMissingComponent<Actor>();
        ac.SwitchMatByType(ActorMatType.GUI, modelId);
        SFXEventHelper SFX = heroGo.GetComponent<SFXEventHelper>();
        if (act)
        {
            Destroy(act);
        }
        if (AI)
        {
            Destroy(AI);
        }
        if (SFX)
        {
            Destroy(SFX);
        }
    }

    private RobBattleActor CreateActor(int actorId)
    {
        RefActor refActor = RefActor.GetRefData(actorId);
        // The prefab and the exhibition controller are keyed by the ModelId from RefActor, while
        // the unique weapon level is looked up by RefActor.Id.
        GameObject actorPrefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId);

        GameObject actorLocalPlayer = Instantiate(actorPrefab, Vector3.zero, Quaternion.identity);

        hideActor(actorLocalPlayer, refActor.ModelId);
        RobBattleActor actor = actorLocalPlayer.AddMissingComponent<RobBattleActor>();

        actorLocalPlayer.SetActive(true);
        // Parenting under Hero_Position makes the positions set in Init local to the camera rig.
        actorLocalPlayer.transform.SetParent(Hero_Position);
        actor.Exhibition(refActor.ModelId);

        Actor ac = actorLocalPlayer.AddMissingComponent<Actor>();
        int showWeaponQuality = RefUniqueWeaponConf.GetLevelToShowQuality(refActor.ModelId, HeroModule.BizHero.GetUniqueWeaponLevelById(refActor.Id));
        ac.Changeweapon(refActor, showWeaponQuality);
        ac.ShowWeaponEffect(refActor);

        // Both actors report to the same handlers, which compare the sender with heroActor to tell
        // the sides apart.
        actor.AnimationEnd += AnimationEnd;
        actor.OnActorSkillEvent += OnActorSkillEvent;
        actor.OnActorSkillComplete += OnActorSkillComplete;


        actor.GetAnimator.SetBool("rob", false);

        actor.transform.localScale = new Vector3(refActor.ActorScale, refActor.ActorScale, refActor.ActorScale);

        return actor;
    }

    private void AnimationEnd()
    {

    }

    /// <summary>
    /// The side that raised the skill event is the attacker, so the other side plays the hurt clip.
    /// </summary>
    private void OnActorSkillEvent(RobBattleActor actor)
    {
        if (actor != heroActor)
        {
            heroActor.SetAnimClip(hurtClip);
        }
        else
        {
            enemyActor.SetAnimClip(hurtClip);
        }
    }

    private void OnActorSkillComplete(RobBattleActor actor)
    {
        setActorWinClip(actor);
        // The result window is chosen from winBiz.robResultModel.IsWin.
        if( winBiz.robResultModel.IsWin)
            Singleton<UIWindowController>.Instance.OpenWindow("RobVictoryWin", winBiz, null);
        else
            Singleton<UIWindowController>.Instance.OpenWindow("RobFailureWin", winBiz, null);
    }

    private void setActorWinClip(RobBattleActor actor)
    {
        // The actor that finished its skill takes the victory clip and gets isOver, so its
        // AnimationEnd fires after that clip plays through; the other side plays the death clip.
        if (actor == heroActor)
        {
            heroActor.isOver = true;
            heroActor.SetAnimClip(winClip);
            enemyActor.SetAnimClip(loseClip);
        }
        else
        {
            enemyActor.isOver = true;
            heroActor.SetAnimClip(loseClip);
            enemyActor.SetAnimClip(winClip);
        }

        // Set after SetAnimClip, which clears "rob" itself, so the flag ends up true.
        actor.GetAnimator.SetBool("rob", true);     // 内部设置，没有给外部任何参数，为了赢保持动作
    }

    private void CloseBattleWin(params object[] _objs)
    {
        // Destroys only the two actors; the camera rig stays, and OnPreClose disables its camera.
        Destroy(heroActor.gameObject);
        Destroy(enemyActor.gameObject);
    }
}
