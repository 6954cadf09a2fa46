/*
 * Runs a three-slot team panel for a networked battle, where each slot shows a hero's head icon, a
 * health bar, a rage slider and a button that asks to make that hero the leader. A slot is in one
 * of three states: a live Actor, an inert NetHeroBaseData snapshot, or empty and hidden. For a
 * live Actor, subscriptions to its reactive IsAlive, Hp and Rage values keep the UI current; a
 * snapshot is drawn grayed with fixed numbers. Init must run first to fill the slots, after which
 * OnHeroDead, OnHeroResuscitate, SetHero and OnHeroDeformate move single slots between states and
 * keep each slot's subscription list in step with its actor. Leader changes come either through
 * the callback given to the delegate stored by RegSwitchLeaderHeroAction or through
 * OnMyHeroSwitchLeader. When ShowLeaderHeroFlag is set, both paths move one shared flag object
 * under the leader's slot and hide that slot's rage slider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class NetBattleTeamControl : MonoBehaviour
{
    /// <summary>
    /// Root objects of the three slots; Init activates a slot only when it has a live actor or base
    /// data, and hides it otherwise.
    /// </summary>
    public GameObject goHero01;
    public GameObject goHero02;
    public GameObject goHero03;
    /// <summary>
    /// When false, Init hides goLeaderHeroFlag, and both leader-switch paths leave the flag and the
    /// rage sliders untouched.
    /// </summary>
    public bool ShowLeaderHeroFlag = false;
    /// <summary>
    /// One shared flag object that is reparented under whichever slot holds the leader, so at most
    /// one slot shows it at a time.
    /// </summary>
    public GameObject goLeaderHeroFlag;
    /// <summary>
    /// Each button asks for a leader switch to its own slot, but the click handlers act only while
    /// that slot holds a live actor.
    /// </summary>
    public Button btnHero01;
    public Button btnHero02;
    public Button btnHero03;
    /// <summary>
    /// Portraits are grayed with BeginGray while the slot's hero is dead or shown from base data,
    /// and restored with EndGray when the hero is alive.
    /// </summary>
    public ImageEffect imgHero01;
    public ImageEffect imgHero02;
    public ImageEffect imgHero03;
    /// <summary>
    /// Health bars; Init and the state-change methods rebuild them, choosing the CaptainBlood or
    /// TeammateBlood style, and Hp events update them through OnHeroOnFieldHpChange.
    /// </summary>
    public MultipleBar mtbHeroBlood01;
    public MultipleBar mtbHeroBlood02;
    public MultipleBar mtbHeroBlood03;

    /// <summary>
    /// Live actor per slot. For each index, at most one of heroNN and heroBaseDataNN is expected to
    /// be set, and Init logs an error if both are.
    /// </summary>
    private Actor hero01;
    private Actor hero02;
    private Actor hero03;
    /// <summary>
    /// Snapshot of a hero that is not live in its slot. HeroId gives the icon, Hp and HpMax give
    /// the bar, and HeroInstId is used to find the slot when the hero returns.
    /// </summary>
    private NetHeroBaseData heroBaseData01;
    private NetHeroBaseData heroBaseData02;
    private NetHeroBaseData heroBaseData03;

    /// <summary>
    /// Found by child path in Awake and may be null if that child is missing, so every use checks
    /// for null first.
    /// </summary>
    private Slider pgbRageSkill01;
    private Slider pgbRageSkill02;
    private Slider pgbRageSkill03;
    /// <summary>
    /// Divisor that turns a rage value into the slider's fraction; Awake reads it again,
    /// overwriting the value set here.
    /// </summary>
    private int RageSkillStageCeiling04 = RefGeneral.GetIntValue("RageSkillStageCeiling04", 0);

    /// <summary>
    /// Set by RegSwitchLeaderHeroAction. It receives the chosen hero's instance id and a callback
    /// to run with the new and the old leader actor.
    /// </summary>
    private System.Action<ushort, System.Action<Actor, Actor>> onSwitchLeaderHeroAction;
    /// <summary>
    /// Subscriptions to the slot's live actor. They are disposed and cleared before the slot's
    /// actor is dropped or swapped, so events from a previous actor stop reaching the UI.
    /// </summary>
    private List<IDisposable> heroAliveSubscribe01 = new List<IDisposable>();
    private List<IDisposable> heroAliveSubscribe02 = new List<IDisposable>();
    private List<IDisposable> heroAliveSubscribe03 = new List<IDisposable>();

    /// <summary>
    /// Looks up each slot's rage slider under a fixed child path. Init, the rage handlers and the
    /// leader-switch code depend on these lookups, null or not.
    /// </summary>
    void Awake()
    {
        RageSkillStageCeiling04 = RefGeneral.GetIntValue("RageSkillStageCeiling04", 0);
        pgbRageSkill01 = UGUITool.GetChildControl<Slider>(gameObject, "Go_Hero_01/Go_RageSkill/Pgb_RageSkill");
        pgbRageSkill02 = UGUITool.GetChildControl<Slider>(gameObject, "Go_Hero_02/Go_RageSkill/Pgb_RageSkill");
        pgbRageSkill03 = UGUITool.GetChildControl<Slider>(gameObject, "Go_Hero_03/Go_RageSkill/Pgb_RageSkill");
    }

    /// <summary>
    /// Drops all slot references and ends every subscription. Button listeners and the current UI
    /// state are left as they are.
    /// </summary>
    public void Dispose()
    {
        hero01 = null;
        hero02 = null;
        hero03 = null;
        heroBaseData01 = null;
        heroBaseData02 = null;
        heroBaseData03 = null;
        DisposeHeroSubscribe();
    }

    /// <summary>
    /// Fills all three slots at once. _leaderHeroIdx counts from 1; it picks the slot that gets the
    /// leader flag, and for base-data slots it also picks the captain-style bar.
    /// </summary>
    public void Init(Actor _hero01, NetHeroBaseData _heroBaseData01, Actor _hero02, NetHeroBaseData _heroBaseData02, Actor _hero03, NetHeroBaseData _heroBaseData03, int _leaderHeroIdx)
    {
        hero01 = _hero01;
        hero02 = _hero02;
        hero03 = _hero03;
        heroBaseData01 = _heroBaseData01;
        heroBaseData02 = _heroBaseData02;
        heroBaseData03 = _heroBaseData03;
        // Both set at once is logged as an error but processing continues; the live-actor branch
        // below wins because it is tested first.
        if (hero01 != null && _heroBaseData01 != null)
        {
            CatDebugger.LogError("NetBattleTeamControl.Init()，hero01 != null && _heroBaseData01 != null");
        }
        if (hero02 != null && _heroBaseData02 != null)
        {
            CatDebugger.LogError("NetBattleTeamControl.Init()，hero02 != null && _heroBaseData02 != null");
        }
        if (hero03 != null && _heroBaseData03 != null)
        {
            CatDebugger.LogError("NetBattleTeamControl.Init()，hero03 != null && _heroBaseData03 != null");
        }

        // A slot with neither an actor nor base data is hidden rather than drawn empty.
        goHero01.SetActive(hero01 != null || _heroBaseData01 != null);
        goHero02.SetActive(hero02 != null || _heroBaseData02 != null);
        goHero03.SetActive(hero03 != null || _heroBaseData03 != null);
        // Ends subscriptions from any earlier Init, so a re-run keeps no handlers bound to
        // previous actors.
        DisposeHeroSubscribe();
        btnHero01.onClick.RemoveListener(BtnHero01_OnClick);
        btnHero01.onClick.AddListener(BtnHero01_OnClick);
        btnHero02.onClick.RemoveListener(BtnHero02_OnClick);
        btnHero02.onClick.AddListener(BtnHero02_OnClick);
        btnHero03.onClick.RemoveListener(BtnHero03_OnClick);
        btnHero03.onClick.AddListener(BtnHero03_OnClick);
        // Live slot: the icon and bar come from the actor, and the subscriptions below keep the
        // gray state, health and rage up to date.
        if (hero01 != null)
        {
            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);
            mtbHeroBlood01.Init(new string[] { "CaptainBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            // IsAlive feeds OnHeroOnFieldDead with slot index 1, and Hp feeds
            // OnHeroOnFieldHpChange; both are kept in the slot's list so they can be ended
            // together.
            heroAliveSubscribe01.Add(hero01.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(1, x)));
            heroAliveSubscribe01.Add(hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(1, x)));

            // Removing first keeps exactly one listener when Init runs more than once. Every
            // slot already gets its listener above, whether it starts live or not.
            btnHero01.onClick.RemoveListener(BtnHero01_OnClick);
            btnHero01.onClick.AddListener(BtnHero01_OnClick);

            // The slider is shown here and hidden again further down if this slot turns out to be
            // the leader.
            if (pgbRageSkill01 != null)
            {
                pgbRageSkill01.gameObject.SetActive(true);
                heroAliveSubscribe01.Add(hero01.ActorData.Rage.Subscribe(x => OnRageChange01(x)));
            }
        }
        else if (heroBaseData01 != null)
        {
            imgHero01.SetIcon(RefActor.GetRefData(heroBaseData01.HeroId).HeadIcon);
            // With _leaderHeroIdx 1 this bar uses CaptainBlood; any other index gives
            // TeammateBlood.
            mtbHeroBlood01.Init(new string[] { _leaderHeroIdx != 1 ? "TeammateBlood" : "CaptainBlood" }, 1, heroBaseData01.Hp, heroBaseData01.HpMax);
            OnHeroOnFieldDead(1, false);
        }
        else
        {
            CatDebugger.Log("NetBattleTeamControl.Init()，hero01未上场");
        }

        if (hero02 != null)
        {
            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);
            mtbHeroBlood02.Init(new string[] { "CaptainBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe02.Add(hero02.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(2, x)));
            heroAliveSubscribe02.Add(hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(2, x)));

            btnHero02.onClick.RemoveListener(BtnHero02_OnClick);
            btnHero02.onClick.AddListener(BtnHero02_OnClick);

            if (pgbRageSkill02 != null)
            {
                pgbRageSkill02.gameObject.SetActive(true);
                heroAliveSubscribe02.Add(hero02.ActorData.Rage.Subscribe(x => OnRageChange02(x)));
            }
        }
        else if (heroBaseData02 != null)
        {
            imgHero02.SetIcon(RefActor.GetRefData(heroBaseData02.HeroId).HeadIcon);
            mtbHeroBlood02.Init(new string[] { _leaderHeroIdx != 2 ? "TeammateBlood" : "CaptainBlood" }, 1, heroBaseData02.Hp, heroBaseData02.HpMax);
            OnHeroOnFieldDead(2, false);
        }
        else
        {
            CatDebugger.Log("NetBattleTeamControl.Init()，hero02未上场");
        }

        if (hero03 != null)
        {
            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);
            mtbHeroBlood03.Init(new string[] { "CaptainBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe03.Add(hero03.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(3, x)));
            heroAliveSubscribe03.Add(hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(3, x)));

            btnHero03.onClick.RemoveListener(BtnHero03_OnClick);
            btnHero03.onClick.AddListener(BtnHero03_OnClick);

            if (pgbRageSkill03 != null)
            {
                pgbRageSkill03.gameObject.SetActive(true);
                heroAliveSubscribe03.Add(hero03.ActorData.Rage.Subscribe(x => OnRageChange03(x)));
            }
        }
        else if (heroBaseData03 != null)
        {
            imgHero03.SetIcon(RefActor.GetRefData(heroBaseData03.HeroId).HeadIcon);
            mtbHeroBlood03.Init(new string[] { _leaderHeroIdx != 3 ? "TeammateBlood" : "CaptainBlood" }, 1, heroBaseData03.Hp, heroBaseData03.HpMax);
            OnHeroOnFieldDead(3, false);
        }
        else
        {
            CatDebugger.Log("NetBattleTeamControl.Init()，hero03未上场");
        }

        // Moves the shared flag under the leader slot and hides only that slot's rage slider; the
        // other sliders keep the state set above.
        if (ShowLeaderHeroFlag)
        {
            goLeaderHeroFlag.SetActive(true);
            if (_leaderHeroIdx == 1)
            {
                // SetParentEx is passed a zero position, identity rotation and the flag's current
                // scale. SetAsFirstSibling then puts the flag first among the slot's children, so
                // uGUI draws it behind them.
                UGUITool.SetParentEx(goHero01.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                goLeaderHeroFlag.transform.SetAsFirstSibling();
                if (pgbRageSkill01 != null)
                {
                    pgbRageSkill01.gameObject.SetActive(false);
                }
            }
            else if (_leaderHeroIdx == 2)
            {
                UGUITool.SetParentEx(goHero02.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                goLeaderHeroFlag.transform.SetAsFirstSibling();
                if (pgbRageSkill02 != null)
                {
                    pgbRageSkill02.gameObject.SetActive(false);
                }
            }
            else if (_leaderHeroIdx == 3)
            {
                UGUITool.SetParentEx(goHero03.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                goLeaderHeroFlag.transform.SetAsFirstSibling();
                if (pgbRageSkill03 != null)
                {
                    pgbRageSkill03.gameObject.SetActive(false);
                }
            }
            else
            {
                CatDebugger.LogError("NetBattleTeamControl.Init()，_leaderHeroIdx错误");
            }
        }
        else
        {
            goLeaderHeroFlag.SetActive(false);
        }
    }

    #region 怒气

    /// <summary>
    /// Turns rage into a slider fraction. With a ceiling of 200, a rage of 50 gives 0.25. The float
    /// cast keeps the division from being an integer one, which would give 0 for any rage below the
    /// ceiling.
    /// </summary>
    void OnRageChange01(int _value)
    {
        if (pgbRageSkill01 != null)
        {
            pgbRageSkill01.value = _value / (float)RageSkillStageCeiling04;
        }
    }

    /// <summary>
    /// Same conversion for slot 2, called from hero02's Rage subscription.
    /// </summary>
    void OnRageChange02(int _value)
    {
        if (pgbRageSkill02 != null)
        {
            pgbRageSkill02.value = _value / (float)RageSkillStageCeiling04;
        }
    }

    /// <summary>
    /// Same conversion for slot 3, called from hero03's Rage subscription.
    /// </summary>
    void OnRageChange03(int _value)
    {
        if (pgbRageSkill03 != null)
        {
            pgbRageSkill03.value = _value / (float)RageSkillStageCeiling04;
        }
    }

    #endregion

    #region 切换主角

    /// <summary>
    /// Ends the subscriptions of all three slots; Init and Dispose use it.
    /// </summary>
    void DisposeHeroSubscribe()
    {
        DisposeHero01eSubscribe();
        DisposeHero02eSubscribe();
        DisposeHero03eSubscribe();
    }

    /// <summary>
    /// Disposes the newest subscription first, then clears the list, so the next Add calls start
    /// from an empty list.
    /// </summary>
    void DisposeHero01eSubscribe()
    {
        for (int i = heroAliveSubscribe01.Count - 1; i >= 0; --i)
        {
            heroAliveSubscribe01[i].Dispose();
        }
        heroAliveSubscribe01.Clear();
    }

    /// <summary>
    /// Same teardown for slot 2; OnHeroDeformate, OnHeroDead and SetHero call it for that slot
    /// alone.
    /// </summary>
    void DisposeHero02eSubscribe()
    {
        for (int i = heroAliveSubscribe02.Count - 1; i >= 0; --i)
        {
            heroAliveSubscribe02[i].Dispose();
        }
        heroAliveSubscribe02.Clear();
    }

    /// <summary>
    /// Same teardown for slot 3.
    /// </summary>
    void DisposeHero03eSubscribe()
    {
        for (int i = heroAliveSubscribe03.Count - 1; i >= 0; --i)
        {
            heroAliveSubscribe03[i].Dispose();
        }
        heroAliveSubscribe03.Clear();
    }


    /// <summary>
    /// Stores a single delegate, so a later call replaces the earlier one rather than adding to it.
    /// </summary>
    public void RegSwitchLeaderHeroAction(System.Action<ushort, System.Action<Actor, Actor>> _onSwitchLeaderHeroAction)
    {
        onSwitchLeaderHeroAction = _onSwitchLeaderHeroAction;
    }

    /// <summary>
    /// Hands the request to the registered delegate, which decides whether the switch happens. The
    /// lambda runs only if that delegate calls it back with the new and the old leader.
    /// </summary>
    void DoSwitchLeaderHero(ushort _heroInstId)
    {
        if (onSwitchLeaderHeroAction != null)
        {
            onSwitchLeaderHeroAction(_heroInstId, (_newleaderHero, _oldLeaderHero) =>
            {
                // Only the UI update is skipped when the flag is off or the flag object is gone.
                if (ShowLeaderHeroFlag && goLeaderHeroFlag != null)
                {
                    // Matches by reference against the actors currently held in the slots, so an
                    // actor object not held in any slot falls through to the error log.
                    if (_newleaderHero == hero01)
                    {
                        // The leader slot hides its rage slider, and the other two slots show
                        // theirs.
                        UGUITool.SetParentEx(goHero01.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                        goLeaderHeroFlag.transform.SetAsFirstSibling();
                        if (pgbRageSkill01 != null)
                        {
                            pgbRageSkill01.gameObject.SetActive(false);
                        }
                        if (pgbRageSkill02 != null)
                        {
                            pgbRageSkill02.gameObject.SetActive(true);
                        }
                        if (pgbRageSkill03 != null)
                        {
                            pgbRageSkill03.gameObject.SetActive(true);
                        }
                    }
                    else if (_newleaderHero == hero02)
                    {
                        UGUITool.SetParentEx(goHero02.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                        goLeaderHeroFlag.transform.SetAsFirstSibling();
                        if (pgbRageSkill01 != null)
                        {
                            pgbRageSkill01.gameObject.SetActive(true);
                        }
                        if (pgbRageSkill02 != null)
                        {
                            pgbRageSkill02.gameObject.SetActive(false);
                        }
                        if (pgbRageSkill03 != null)
                        {
                            pgbRageSkill03.gameObject.SetActive(true);
                        }
                    }
                    else if (_newleaderHero == hero03)
                    {
                        UGUITool.SetParentEx(goHero03.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                        goLeaderHeroFlag.transform.SetAsFirstSibling();
                        if (pgbRageSkill01 != null)
                        {
                            pgbRageSkill01.gameObject.SetActive(true);
                        }
                        if (pgbRageSkill02 != null)
                        {
                            pgbRageSkill02.gameObject.SetActive(true);
                        }
                        if (pgbRageSkill03 != null)
                        {
                            pgbRageSkill03.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        CatDebugger.LogError("NetBattleTeamControl.DoSwitchLeaderHero()回调，_newleaderHero错误");
                    }
                }
            });
        }
        else
        {
            CatDebugger.LogError("WorldWarBattleTeamControl.DoSwitchHero()，onSwitchHeroAction == null");
        }
    }

    #endregion

    #region 英雄变身、复活、死亡

    /// <summary>
    /// 英雄变身
    /// </summary>
    public void OnHeroDeformate(Actor _deformateActor, bool _isLeader)
    {
        // Finds the slot by InstId, because the transformed actor can be a different object with
        // the same instance id, then rebinds the slot to it. Old subscriptions end first, so the
        // previous actor's events no longer drive this slot. The rage slider's visibility is left
        // as it was; only its subscription is renewed.
        if (hero01 != null && _deformateActor.InstId == hero01.InstId)
        {
            DisposeHero01eSubscribe();
            hero01 = _deformateActor;
            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);
            // _isLeader picks the bar style: true gives CaptainBlood, false gives TeammateBlood.
            mtbHeroBlood01.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe01.Add(hero01.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(1, x)));
            heroAliveSubscribe01.Add(hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(1, x)));
            if (pgbRageSkill01 != null)
            {
                heroAliveSubscribe01.Add(hero01.ActorData.Rage.Subscribe(x => OnRageChange01(x)));
            }
        }
        else if (hero02 != null && _deformateActor.InstId == hero02.InstId)
        {
            DisposeHero02eSubscribe();
            hero02 = _deformateActor;
            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);
            mtbHeroBlood02.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe02.Add(hero02.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(2, x)));
            heroAliveSubscribe02.Add(hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(2, x)));
            if (pgbRageSkill02 != null)
            {
                heroAliveSubscribe02.Add(hero02.ActorData.Rage.Subscribe(x => OnRageChange02(x)));
            }
        }
        else if (hero03 != null && _deformateActor.InstId == hero03.InstId)
        {
            DisposeHero03eSubscribe();
            hero03 = _deformateActor;
            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);
            mtbHeroBlood03.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe03.Add(hero03.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(3, x)));
            heroAliveSubscribe03.Add(hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(3, x)));
            if (pgbRageSkill03 != null)
            {
                heroAliveSubscribe03.Add(hero03.ActorData.Rage.Subscribe(x => OnRageChange03(x)));
            }
        }
        else
        {
            // No live slot holds this instance id, so nothing changes except the log.
            CatDebugger.LogError("NetBattleTeamControl.OnHeroDeformate()，_deformateActor错误");
        }
    }

    /// <summary>
    /// 英雄回归（如复活）
    /// </summary>
    public void OnHeroResuscitate(Actor _resuscitateHero, bool _isLeader)
    {
        //检测参数有效性
        if (hero01 != null && hero01.InstId == _resuscitateHero.InstId)
        {
            // Finding the returning hero already live in a slot is logged as an error, but the
            // method still goes on to the base-data match below.
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，hero01错误");
        }
        else if (hero02 != null && hero02.InstId == _resuscitateHero.InstId)
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，hero02错误");
        }
        else if (hero03 != null && hero03.InstId == _resuscitateHero.InstId)
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，hero03错误");
        }

        // The slot is found through the stored base data's HeroInstId; that data is dropped and
        // the live actor takes over. No dispose is needed first, because a slot gets base data
        // only through Init or OnHeroDead, and both empty its list.
        if (heroBaseData01 != null && heroBaseData01.HeroInstId == _resuscitateHero.InstId)
        {
            heroBaseData01 = null;
            hero01 = _resuscitateHero;
            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);
            mtbHeroBlood01.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe01.Add(hero01.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(1, x)));
            heroAliveSubscribe01.Add(hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(1, x)));
            if (pgbRageSkill01 != null)
            {
                heroAliveSubscribe01.Add(hero01.ActorData.Rage.Subscribe(x => OnRageChange01(x)));
            }
        }
        else if (heroBaseData02 != null && heroBaseData02.HeroInstId == _resuscitateHero.InstId)
        {
            heroBaseData02 = null;
            hero02 = _resuscitateHero;
            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);
            mtbHeroBlood02.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe02.Add(hero02.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(2, x)));
            heroAliveSubscribe02.Add(hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(2, x)));
            if (pgbRageSkill02 != null)
            {
                heroAliveSubscribe02.Add(hero02.ActorData.Rage.Subscribe(x => OnRageChange02(x)));
            }
        }
        else if (heroBaseData03 != null && heroBaseData03.HeroInstId == _resuscitateHero.InstId)
        {
            heroBaseData03 = null;
            hero03 = _resuscitateHero;
            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);
            mtbHeroBlood03.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe03.Add(hero03.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(3, x)));
            heroAliveSubscribe03.Add(hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(3, x)));
            if (pgbRageSkill03 != null)
            {
                heroAliveSubscribe03.Add(hero03.ActorData.Rage.Subscribe(x => OnRageChange03(x)));
            }
        }
        else
        {
            // No slot held base data for this instance id, so the panel stays as it was.
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，错误");
        }
    }

    /// <summary>
    /// 场上英雄死亡
    /// </summary>
    public void OnHeroDead(NetHeroBaseData _deadHeroBaseData, bool _isLeader)
    {
        //检测参数有效性
        if (heroBaseData01 != null && heroBaseData01.HeroInstId == _deadHeroBaseData.HeroInstId)
        {
            // A base-data slot that already carries this instance id means the death was already
            // recorded. It is logged, and the live-slot match below still runs.
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，heroBaseData01错误");
        }
        else if (heroBaseData02 != null && heroBaseData02.HeroInstId == _deadHeroBaseData.HeroInstId)
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，heroBaseData02错误");
        }
        else if (heroBaseData03 != null && heroBaseData03.HeroInstId == _deadHeroBaseData.HeroInstId)
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldResuscitate()，heroBaseData03错误");
        }

        // Live slot to base-data state: subscriptions end first so the dead actor stops driving
        // the bar. The slot then shows the snapshot grayed, with its rage slider reset to 0.
        if (hero01 != null && hero01.InstId == _deadHeroBaseData.HeroInstId)
        {
            DisposeHero01eSubscribe();
            hero01 = null;
            heroBaseData01 = _deadHeroBaseData;
            imgHero01.SetIcon(RefActor.GetRefData(heroBaseData01.HeroId).HeadIcon);
            mtbHeroBlood01.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, heroBaseData01.Hp, heroBaseData01.HpMax);
            OnHeroOnFieldDead(1, false);
            if (pgbRageSkill01 != null)
            {
                pgbRageSkill01.value = 0;
            }
        }
        else if (hero02 != null && hero02.InstId == _deadHeroBaseData.HeroInstId)
        {
            DisposeHero02eSubscribe();
            hero02 = null;
            heroBaseData02 = _deadHeroBaseData;
            imgHero02.SetIcon(RefActor.GetRefData(heroBaseData02.HeroId).HeadIcon);
            mtbHeroBlood02.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, heroBaseData02.Hp, heroBaseData02.HpMax);
            OnHeroOnFieldDead(2, false);
            if (pgbRageSkill02 != null)
            {
                pgbRageSkill02.value = 0;
            }
        }
        else if (hero03 != null && hero03.InstId == _deadHeroBaseData.HeroInstId)
        {
            DisposeHero03eSubscribe();
            hero03 = null;
            heroBaseData03 = _deadHeroBaseData;
            imgHero03.SetIcon(RefActor.GetRefData(heroBaseData03.HeroId).HeadIcon);
            mtbHeroBlood03.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, heroBaseData03.Hp, heroBaseData03.HpMax);
            OnHeroOnFieldDead(3, false);
            if (pgbRageSkill03 != null)
            {
                pgbRageSkill03.value = 0;
            }
        }
        else
        {
            // No live slot matched. The message treats this as expected for actors outside the
            // three slots, such as summoned ones, and logs it at normal level, not as an error.
            CatDebugger.Log("NetBattleTeamControl.OnHeroDead()，如果为召唤物死亡请忽略");
        }
    }

    #endregion

    /// <summary>
    /// 自己切换主角
    /// </summary>
    public void OnMyHeroSwitchLeader(ushort _leaderInstId)
    {
        // Same UI update as the DoSwitchLeaderHero callback, but the leader is found by InstId
        // rather than by reference, and null slots are skipped. Nothing happens when the flag is
        // off or its object is missing.
        if (ShowLeaderHeroFlag && goLeaderHeroFlag != null)
        {
            if (hero01 != null && hero01.InstId == _leaderInstId)
            {
                UGUITool.SetParentEx(goHero01.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                goLeaderHeroFlag.transform.SetAsFirstSibling();
                if (pgbRageSkill01 != null)
                {
                    pgbRageSkill01.gameObject.SetActive(false);
                }
                if (pgbRageSkill02 != null)
                {
                    pgbRageSkill02.gameObject.SetActive(true);
                }
                if (pgbRageSkill03 != null)
                {
                    pgbRageSkill03.gameObject.SetActive(true);
                }
            }
            else if (hero02 != null && hero02.InstId == _leaderInstId)
            {
                UGUITool.SetParentEx(goHero02.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                goLeaderHeroFlag.transform.SetAsFirstSibling();
                if (pgbRageSkill01 != null)
                {
                    pgbRageSkill01.gameObject.SetActive(true);
                }
                if (pgbRageSkill02 != null)
                {
                    pgbRageSkill02.gameObject.SetActive(false);
                }
                if (pgbRageSkill03 != null)
                {
                    pgbRageSkill03.gameObject.SetActive(true);
                }
            }
            else if (hero03 != null && hero03.InstId == _leaderInstId)
            {
                UGUITool.SetParentEx(goHero03.transform, goLeaderHeroFlag.transform, Vector3.zero, Quaternion.identity, goLeaderHeroFlag.transform.localScale);
                goLeaderHeroFlag.transform.SetAsFirstSibling();
                if (pgbRageSkill01 != null)
                {
                    pgbRageSkill01.gameObject.SetActive(true);
                }
                if (pgbRageSkill02 != null)
                {
                    pgbRageSkill02.gameObject.SetActive(true);
                }
                if (pgbRageSkill03 != null)
                {
                    pgbRageSkill03.gameObject.SetActive(false);
                }
            }
            else
            {
                // An id that matches no live slot leaves the flag and the sliders where they were.
                CatDebugger.LogError("NetBattleTeamControl.OnMyHeroSwitchHero()，_leaderInstId错误");
            }
        }
    }

    public void SetHero(Actor _a, bool _isLeader, int _idx)
    {
        // Puts a live actor into slot _idx, which counts from 1 to 3, but only when that slot
        // shows base data and holds no actor. Any other case only logs an empty error and changes
        // nothing.
        if (_idx == 1 && hero01 == null && heroBaseData01 != null)
        {
            hero01 = _a;
            heroBaseData01 = null;
            // This dispose runs after the assignment but before the new subscriptions, so the list
            // ends up holding only this actor's handlers.
            DisposeHero01eSubscribe();
            imgHero01.SetIcon(hero01.ActorData.Refdata.HeadIcon);
            mtbHeroBlood01.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero01.ActorData.Properties.Hp.Value, hero01.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe01.Add(hero01.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(1, x)));
            heroAliveSubscribe01.Add(hero01.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(1, x)));
        }
        else if (_idx == 2 && hero02 == null && heroBaseData02 != null)
        {
            hero02 = _a;
            heroBaseData02 = null;
            DisposeHero02eSubscribe();
            imgHero02.SetIcon(hero02.ActorData.Refdata.HeadIcon);
            mtbHeroBlood02.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero02.ActorData.Properties.Hp.Value, hero02.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe02.Add(hero02.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(2, x)));
            heroAliveSubscribe02.Add(hero02.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(2, x)));
        }
        else if (_idx == 3 && hero03 == null && heroBaseData03 != null)
        {
            hero03 = _a;
            heroBaseData03 = null;
            DisposeHero03eSubscribe();
            imgHero03.SetIcon(hero03.ActorData.Refdata.HeadIcon);
            mtbHeroBlood03.Init(new string[] { _isLeader ? "CaptainBlood" : "TeammateBlood" }, 1, hero03.ActorData.Properties.Hp.Value, hero03.ActorData.Properties.MaxHp.Value);
            heroAliveSubscribe03.Add(hero03.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(3, x)));
            heroAliveSubscribe03.Add(hero03.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(3, x)));
        }
        else
        {
            CatDebugger.LogError("");
        }
    }

    void BtnHero01_OnClick()
    {
        // Only a live slot can become leader, so a base-data or empty slot ignores the click.
        // InstId is narrowed to ushort to fit the delegate's parameter.
        if (hero01 != null && heroBaseData01 == null)
        {
            DoSwitchLeaderHero((ushort)hero01.InstId);
        }
    }

    void BtnHero02_OnClick()
    {
        // Same rule for slot 2.
        if (hero02 != null && heroBaseData02 == null)
        {
            DoSwitchLeaderHero((ushort)hero02.InstId);
        }
    }

    void BtnHero03_OnClick()
    {
        // Same rule for slot 3.
        if (hero03 != null && heroBaseData03 == null)
        {
            DoSwitchLeaderHero((ushort)hero03.InstId);
        }
    }

    /// <summary>
    /// Despite its name, it takes the alive flag: true removes the gray effect and false applies
    /// it. A slot index outside 1 to 3 is logged and leaves every portrait unchanged.
    /// </summary>
    void OnHeroOnFieldDead(int _heroIdx, bool _isAlive)
    {
        ImageEffect imgHero = null;
        if (_heroIdx == 1)
        {
            imgHero = imgHero01;
        }
        else if (_heroIdx == 2)
        {
            imgHero = imgHero02;
        }
        else if (_heroIdx == 3)
        {
            imgHero = imgHero03;
        }
        else
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldDead()，错误");
        }

        if (imgHero != null)
        {
            if (_isAlive)
                imgHero.EndGray();
            else
                imgHero.BeginGray();
        }
    }

    /// <summary>
    /// Redraws the slot's bar with the new Hp against the actor's current MaxHp. A change to MaxHp
    /// alone shows up only on the next Hp event. For example, Hp 300 with MaxHp 1200 gives the bar
    /// 300 out of 1200.
    /// </summary>
    void OnHeroOnFieldHpChange(int _heroIdx, int _hp)
    {
        MultipleBar mtbHeroBlood = null;
        Actor heroActor = null;
        if (_heroIdx == 1)
        {
            mtbHeroBlood = mtbHeroBlood01;
            heroActor = hero01;
        }
        else if (_heroIdx == 2)
        {
            mtbHeroBlood = mtbHeroBlood02;
            heroActor = hero02;
        }
        else if (_heroIdx == 3)
        {
            mtbHeroBlood = mtbHeroBlood03;
            heroActor = hero03;
        }
        else
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldHpChange()，错误");
        }

        if (mtbHeroBlood != null)
        {
            // A null actor means an Hp event reached a slot that holds no actor right now; it is
            // logged, not drawn.
            if (heroActor != null)
            {
                mtbHeroBlood.SetValue(_hp, heroActor.ActorData.Properties.MaxHp.Value);
            }
            else
            {
                CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldHpChange()，actor == null错误");
            }
        }
        else
        {
            CatDebugger.LogError("NetBattleTeamControl.OnHeroOnFieldHpChange()，multipleBar == null错误");
        }
    }
}
