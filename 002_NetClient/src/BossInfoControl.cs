/*
 * Displays one boss's name, level, health bar and super-armor bar, and keeps them in step with the
 * actor's Hp and SuperArmor streams and with the super-armor empty and regain messages. Init picks
 * the actor to show, and OnBossComeOrGo builds the display and rewires the subscriptions; passing
 * it null hides everything instead. When the actor is a FloodDragon, its rider is shown first and
 * the dragon is kept in parentInfo, so the display can move to the dragon when the rider's Hp
 * reaches zero. The bossInfo, parentInfo and subscribe fields are the state the handlers share,
 * and Dispose clears them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BossInfoControl : MonoBehaviour
{
    public GameObject goBG;
    public Image bossIcon;
    public MultipleBar bossBloodBar;
    public MultipProgress bossBatiBar;
    public ImageEffect batiImageEffect01;
    public ImageEffect batiImageEffect02;
    public Text txtLevelBoss;
    public Text txtNameBoss;

    /// <summary>
    /// Actor whose stats are on screen. Handlers ignore updates while it is null, and the message
    /// handlers compare against it to drop events about other actors.
    /// </summary>
    private ActorInfo bossInfo;
    /// <summary>
    /// FloodDragon actor to fall back to once the displayed rider dies; null when there is nothing
    /// to fall back to.
    /// </summary>
    private ActorInfo parentInfo;
    /// <summary>
    /// Hp and SuperArmor subscriptions of the displayed actor. They are disposed before each rewire
    /// and in Dispose, so only one actor drives the bars.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    void Awake()
    { }

    public void Init(ActorInfo _bossInfo)
    {
        // A null argument, or the actor already held in bossInfo, leaves the current display
        // untouched.
        if (_bossInfo == null || (_bossInfo != null && bossInfo == _bossInfo)) return;
        //Monster壳
        if (_bossInfo.Actor is FloodDragon)
        {
            parentInfo = _bossInfo;
            bossInfo = (_bossInfo.Actor as FloodDragon).RidingActorInfo;
        }
        else
        {
            parentInfo = null;
            bossInfo = _bossInfo;
        }
        OnBossComeOrGo(bossInfo);
    }

    /// <summary>
    /// Drops the displayed actor and stops Hp and SuperArmor updates; the panel's visible state is
    /// left as it is.
    /// </summary>
    public void Dispose()
    {
        bossInfo = null;
        parentInfo = null;
        UGUITool.DisposeSubscribeList(subscribe);
    }

    void OnBossComeOrGo(ActorInfo _info)
    {
        // Flashing is cleared on every switch so that an earlier boss's empty-armor state does not
        // carry over.
        if (batiImageEffect01 != null) batiImageEffect01.SetFlash(false);
        if (batiImageEffect02 != null) batiImageEffect02.SetFlash(false);

        if (_info != null)
        {
            goBG.SetActive(true);
            bossBloodBar.gameObject.SetActive(true);
            bossBatiBar.gameObject.SetActive(true);
            bossIcon.gameObject.SetActive(true);
            txtLevelBoss.gameObject.SetActive(true);
            txtNameBoss.gameObject.SetActive(true);

            txtNameBoss.text = RefLanguage.GetLanguage(_info.Refdata.Name).Content;

            // The level comes from the current dungeon's stage data. A dungeon type not listed
            // keeps 0, and a level of 0 or less leaves the level text empty.
            int level = 0;
            {
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
                {
                    RefChallenge challengeRef = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
                    level = challengeRef.stageLv;
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
                {
                    ITowerModel mode = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                    level = RefTower.GetRefdata(mode.GetCurrentFightTowerId()).stageLv;
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
                {
                    ITrialModel mode = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                    RefTrial challengeRef = RefTrial.GetRefdata(mode.GetCurTrialId());
                    level = challengeRef.stageLv;
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
                {
                    //写死奥曦
                    level = 99;
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
                {
                    BossChallengeModel mode = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
                    level = mode.challengingBossLevel;
                }
            }
            txtLevelBoss.text = level > 0
                              ? StringUtil.StringBuild(GameMessage.GetLang("LvKey"), level)
                              : string.Empty;

            // LifeBarNum sets how many stacked bar layers the health is spread over, drawn with
            // these sprite names.
            string[] barNames = new string[]{ "BossBloodBar00","BossBloodBar01","BossBloodBar02","BossBloodBar03"};
            int barNum = _info.Refdata.LifeBarNum;
            float hp = _info.Properties.Hp.Value;
            float maxhp = _info.Properties.MaxHp.Value;
            bossBloodBar.Init(barNames, barNum, hp, maxhp);
            // The armor bar takes a ratio, e.g. 30 armor of 120 max gives 0.25.
            float stc = _info.Properties.SuperArmor.Value;
            float maxstc = _info.Properties.MaxSuperArmor.Value;
            bossBatiBar.Init(stc / maxstc);

            // Old subscriptions are disposed first so that a previous boss's Hp changes no longer
            // move the bars.
            UGUITool.DisposeSubscribeList(subscribe);
            subscribe.Add(_info.Properties.Hp.Subscribe(x => OnBossHpChange(x)));
            subscribe.Add(_info.Properties.SuperArmor.Subscribe(x => OnBossSuperArmorChange(x)));

            // Unregistering before registering keeps repeated calls from adding the same handler
            // twice.
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, OnBossSuperArmorEnterEmpty);
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorRegain, OnBossSuperArmorToMax);
            MsgSender.RegisterMsg(SendType.ActorSuperArmorEmpty, OnBossSuperArmorEnterEmpty);
            MsgSender.RegisterMsg(SendType.ActorSuperArmorRegain, OnBossSuperArmorToMax);
        }
        else
        {
            // Stops effects playing on the armor bar, such as the recovery effect started in
            // OnBossSuperArmorToMax.
            Singleton<SFXPlay>.Instance.Stop(bossBatiBar.gameObject);
            goBG.SetActive(false);
            bossBloodBar.gameObject.SetActive(false);
            bossBatiBar.gameObject.SetActive(false);
            bossIcon.gameObject.SetActive(false);
            txtLevelBoss.gameObject.SetActive(false);
            txtNameBoss.gameObject.SetActive(false);

            MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, OnBossSuperArmorEnterEmpty);
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorRegain, OnBossSuperArmorToMax);
        }
    }

    void OnBossHpChange(int _hp)
    { 
        // After Dispose bossInfo is null, so late values are ignored.
        if(bossInfo == null) return;

        //载具有死了的时间帧
        if (_hp <= 0 && parentInfo != null)
        {
            // The rider's Hp reached zero and a FloodDragon parent exists, so the display is
            // rebuilt for the parent; OnBossComeOrGo disposes the rider's subscriptions and
            // subscribes to the parent's.
            bossInfo = parentInfo;
            parentInfo = null;
            OnBossComeOrGo(bossInfo);
            return;
        }

        if(bossInfo.Properties != null && bossInfo.Properties.MaxHp != null)
        bossBloodBar.SetValue(_hp, bossInfo.Properties.MaxHp.Value);
    }

    void OnBossSuperArmorChange(int _superArmor)
    {
        if (bossInfo == null) return;

        // The float casts avoid integer division, which would give 0 for anything below full
        // armor; 45 of 90 gives 0.5.
        if (bossInfo.Properties != null && bossInfo.Properties.MaxSuperArmor != null)
        bossBatiBar.SetValue((float)_superArmor / (float)bossInfo.Properties.MaxSuperArmor.Value);
    }

    void OnBossSuperArmorToMax(params object[] _obj)
    {
        // The message's first argument is the actor whose armor was regained. Only the displayed
        // boss reacts, by stopping the flash and playing a recovery effect on the armor bar.
        ActorInfo _info = _obj[0] as ActorInfo;
        if (_info == bossInfo)
        {
            if (batiImageEffect01 != null) batiImageEffect01.SetFlash(false);
            if (batiImageEffect02 != null) batiImageEffect02.SetFlash(false);

            Singleton<SFXPlay>.Instance.PlayUIEffect(bossBatiBar.gameObject, "E_UI_BossBaTiRecovery_1", 1f, true, WindowType.Normal, 0);
        }
    }

    void OnBossSuperArmorEnterEmpty(params object[] _obj)
    {
        // Starts flashing both armor images when the displayed boss's armor runs out;
        // OnBossSuperArmorToMax or the next switch clears the flash.
        ActorInfo _info = _obj[0] as ActorInfo;
        if (_info == bossInfo)
        {
            if (batiImageEffect01 != null) batiImageEffect01.SetFlash(true);
            if (batiImageEffect02 != null) batiImageEffect02.SetFlash(true);
        }
    }

    /// <summary>
    /// Returns the actor on screen, which for a FloodDragon is the rider until it dies.
    /// </summary>
    public ActorInfo GetBossInfo()
    {
        return bossInfo;
    }
}
