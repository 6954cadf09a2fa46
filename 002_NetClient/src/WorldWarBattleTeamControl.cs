/*
 * Draws the local team in a world-war battle: the on-field hero's icon, HP bar and marker, and two
 * reserve heroes shown as buttons. Init stores the heroes, shows or hides each slot and subscribes
 * to the on-field actor's alive flag and Hp, so the icon grays out and the bar follows damage.
 * Clicking a reserve sends a switch request through the registered action; its callback rebuilds
 * the on-field view and puts the hero that went off into the clicked slot. The public death,
 * transform and revival handlers rebuild the on-field view the same way. Each time the on-field
 * actor changes, the old subscriptions are disposed first, so only the current actor drives the
 * bar.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UniRx;

public class WorldWarBattleTeamControl : MonoBehaviour
{
    /// <summary>
    /// Scene references assigned in the Inspector; Init and every handler use them without null
    /// checks.
    /// </summary>
    public GameObject goHeroOnField;
    public GameObject goHeroOffField01;
    public GameObject goHeroOffField02;

    /// <summary>
    /// Marker moved under the on-field container each time that view is rebuilt.
    /// </summary>
    public GameObject goHeroOnFieldFlag; //IC0108

    public Button btnHeroOffField01;
    public Button btnHeroOffField02;

    public ImageEffect imgHeroOnField;
    public ImageEffect imgHeroOffField01;
    public ImageEffect imgHeroOffField02;

    public MultipleBar mtbHeroOnField;
    public MultipleBar mtbHeroOffField01;
    public MultipleBar mtbHeroOffField02;

    /// <summary>
    /// The view's copy of the team. netHeroOnField is null while the on-field hero is dead, and the
    /// click handlers rely on that.
    /// </summary>
    private Actor netHeroOnField;   //IC0109
    private NetHeroBaseData netHeroDeadOnField; //IC0110
    private NetHeroBaseData netHeroOffField01;  //IC0111
    private NetHeroBaseData netHeroOffField02;  //IC0112

    /// <summary>
    /// Subscriptions to the current on-field actor's IsAlive and Hp streams; they are disposed
    /// whenever that actor changes.
    /// </summary>
    private List<IDisposable> heroOnFieldsubscribe = new List<IDisposable>(); //IC0113

    /// <summary>
    /// A single handler; registering again replaces the previous one.
    /// </summary>
    private Action<ushort, Action<Actor, NetHeroBaseData>> onSwitchHeroAction; //IC0114

	private void Awake()
    {
        
	}

    /// <summary>
    /// Clears the heroes and subscriptions; button listeners stay attached.
    /// </summary>
    public void Dispose()
    {
        netHeroOnField = null;
        netHeroDeadOnField = null;
        netHeroOffField01 = null;
        netHeroOffField02 = null;

        DisposeHeroOnFieldSubscribe();
    }
    public void Init(Actor _netHeroOnField, NetHeroBaseData _netHeroDeadOnField, NetHeroBaseData _netHeroOffField01, NetHeroBaseData _netHeroOffField02)
    {
        netHeroOnField = _netHeroOnField;
        netHeroDeadOnField = _netHeroDeadOnField;
        netHeroOffField01 = _netHeroOffField01;
        netHeroOffField02 = _netHeroOffField02;

        // The on-field container is active only when a live actor is given, and each reserve
        // container only when its slot holds a hero; Unity does not send clicks to inactive
        // objects.
        goHeroOnField.SetActive(netHeroOnField != null);

        goHeroOffField01.SetActive(netHeroOffField01 != null);
        goHeroOffField02.SetActive(netHeroOffField02 != null);

        // Disposing first means a repeated Init does not leave the previous actor's Hp stream
        // moving this bar.
        DisposeHeroOnFieldSubscribe();
        if(netHeroOnField != null)
        {
            imgHeroOnField.SetIcon(netHeroOnField.ActorData.Refdata.HeadIcon);
            // The bar starts from the actor's current Hp and MaxHp, and later changes come from
            // the Hp subscription.
            mtbHeroOnField.Init(new string[]{"CaptainBlood"}, 1, netHeroOnField.ActorData.Properties.Hp.Value, netHeroOnField.ActorData.Properties.MaxHp.Value);
            heroOnFieldsubscribe.Add(netHeroOnField.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(x)));
            heroOnFieldsubscribe.Add(netHeroOnField.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(x)));

            // The marker is parented under the container at zero offset with identity rotation,
            // keeping its own scale. As first sibling, UGUI draws it behind the container's other
            // children.
            UGUITool.SetParentEx(goHeroOnField.transform, goHeroOnFieldFlag.transform, Vector3.zero, Quaternion.identity, goHeroOnFieldFlag.transform.localScale);
            goHeroOnFieldFlag.transform.SetAsFirstSibling();
        }
        else if(netHeroDeadOnField != null)
        {
            // With no live actor, the icon and bar come from the stored Hp and HpMax of the dead
            // hero's data, and nothing is subscribed.
            imgHeroOnField.SetIcon(RefActor.GetRefData(netHeroDeadOnField.HeroId).HeadIcon);
            mtbHeroOnField.Init(new string[]{"CaptainBlood"}, 1, netHeroDeadOnField.Hp, netHeroDeadOnField.HpMax);
            // The bool argument picks the private overload, which only grays the icon.
            OnHeroOnFieldDead(false);

            UGUITool.SetParentEx(goHeroOnField.transform, goHeroOnFieldFlag.transform, Vector3.zero, Quaternion.identity, goHeroOnFieldFlag.transform.localScale);
            goHeroOnFieldFlag.transform.SetAsFirstSibling();
        }
        else
        {
            // Reached when neither a live nor a dead on-field hero is given; the on-field view is
            // left as it was.
            CatDebugger.LogError("WorldWarBattleTeamControl.Init()，netHeroOnField != null 并且 netHeroDeadOnField != null");
        }

        if(netHeroOffField01 != null)
        {
            // Removing before adding keeps repeated Init calls and switches from stacking
            // duplicate click handlers on the same button.
            btnHeroOffField01.onClick.RemoveListener(BtnHeroOffField01_OnClick);
            btnHeroOffField01.onClick.AddListener(BtnHeroOffField01_OnClick);

            imgHeroOffField01.SetIcon(RefActor.GetRefData(netHeroOffField01.HeroId).HeadIcon);
            mtbHeroOffField01.Init(new string[]{"TeammateBlood"}, 1, netHeroOffField01.Hp, netHeroOffField01.HpMax);
        }
        if(netHeroOffField02 != null)
        {
            btnHeroOffField02.onClick.RemoveListener(BtnHeroOffField02_OnClick);
            btnHeroOffField02.onClick.AddListener(BtnHeroOffField02_OnClick);

            imgHeroOffField02.SetIcon(RefActor.GetRefData(netHeroOffField02.HeroId).HeadIcon);
            mtbHeroOffField02.Init(new string[]{"TeammateBlood"}, 1, netHeroOffField02.Hp, netHeroOffField02.HpMax);
        }
    }

    private void DisposeHeroOnFieldSubscribe()
    {
        // Each subscription is disposed, then the list is emptied so the next actor starts with
        // none.
        for (int n01 = heroOnFieldsubscribe.Count - 1; n01 >= 0; n01--)
        {
            heroOnFieldsubscribe[n01].Dispose();
        }
        heroOnFieldsubscribe.Clear();
    }

    /// <summary>
    /// 注册换人事件
    /// </summary>
    public void RegSwitchHeroAction(Action<ushort, Action<Actor, NetHeroBaseData>> _onSwitchHeroAction)
    {
        this.onSwitchHeroAction = _onSwitchHeroAction;
    }

    /// <summary>
    /// 执行换人
    /// </summary>
    private void DoSwitchHero(ushort _heroInstId)
    {
        // Nothing is redrawn until the handler calls back; if it never does, the view keeps the
        // old team.
        if(onSwitchHeroAction != null)
        {
            onSwitchHeroAction(_heroInstId, delegate(Actor _netHeroOnField, NetHeroBaseData _netHeroOffField)
            {
                #region 现在场上的英雄
                // The old actor's streams are dropped before the new actor's are added, so only
                // one actor updates the bar.
                DisposeHeroOnFieldSubscribe();

                netHeroOnField = _netHeroOnField;
                imgHeroOnField.SetIcon(netHeroOnField.ActorData.Refdata.HeadIcon);
                mtbHeroOnField.Init(new string[]{"CaptainBlood"}, 1, netHeroOnField.ActorData.Properties.Hp.Value, netHeroOnField.ActorData.Properties.MaxHp.Value);
                heroOnFieldsubscribe.Add(netHeroOnField.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(x)));
                heroOnFieldsubscribe.Add(netHeroOnField.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(x)));

                UGUITool.SetParentEx(goHeroOnField.transform, goHeroOnFieldFlag.transform, Vector3.zero, Quaternion.identity, goHeroOnFieldFlag.transform.localScale);
                goHeroOnFieldFlag.transform.SetAsFirstSibling();
                #endregion

                // The slot is matched against the ids from before the swap: the hero that came on
                // left that slot, so the hero that went off is drawn there. With reserves 7 and 9,
                // clicking the slot for 9 redraws slot 02.
                if(netHeroOffField01 != null && _heroInstId == netHeroOffField01.HeroInstId)
                {
                    #region 替补1
                    netHeroOffField01 = _netHeroOffField;
                    btnHeroOffField01.onClick.RemoveListener(BtnHeroOffField01_OnClick);
                    btnHeroOffField01.onClick.AddListener(BtnHeroOffField01_OnClick);

                    imgHeroOffField01.SetIcon(RefActor.GetRefData(netHeroOffField01.HeroId).HeadIcon);
                    mtbHeroOffField01.Init(new string[]{"TeammateBlood"}, 1, netHeroOffField01.Hp, netHeroOffField01.HpMax);
                    #endregion
                }
                else if(netHeroOffField02 != null && _heroInstId == netHeroOffField02.HeroInstId)
                {
                    #region 替补2
                    netHeroOffField02 = _netHeroOffField;
                    btnHeroOffField02.onClick.RemoveListener(BtnHeroOffField02_OnClick);
                    btnHeroOffField02.onClick.AddListener(BtnHeroOffField02_OnClick);

                    imgHeroOffField02.SetIcon(RefActor.GetRefData(netHeroOffField02.HeroId).HeadIcon);
                    mtbHeroOffField02.Init(new string[]{"TeammateBlood"}, 1, netHeroOffField02.Hp, netHeroOffField02.HpMax);
                    #endregion
                }
                else
                {
                    CatDebugger.LogError("DoSwitchHero错误");
                }
            });
        }
        else
        {
            CatDebugger.LogError("WorldWarBattleTeamControl.DoSwitchHero()，onSwitchHeroAction == null");
        }
    }

    #region 由BattleBiz传递过来的消息
    /// <summary>
    /// 变身时触发
    /// </summary>
    public void OnHeroOnFieldDeformate(Actor _actor) //IC0115
    {
        // A transform swaps in a new actor; the dead hero's data is left untouched.
        DisposeHeroOnFieldSubscribe();

        netHeroOnField = _actor;
        imgHeroOnField.SetIcon(netHeroOnField.ActorData.Refdata.HeadIcon);
        mtbHeroOnField.Init(new string[]{"CaptainBlood"}, 1, netHeroOnField.ActorData.Properties.Hp.Value, netHeroOnField.ActorData.Properties.MaxHp.Value);
        heroOnFieldsubscribe.Add(netHeroOnField.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(x)));
        heroOnFieldsubscribe.Add(netHeroOnField.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(x)));

        UGUITool.SetParentEx(goHeroOnField.transform, goHeroOnFieldFlag.transform, Vector3.zero, Quaternion.identity, goHeroOnFieldFlag.transform.localScale);
        goHeroOnFieldFlag.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// 复活时触发
    /// </summary>
    public void OnHeroOnFieldResuscitate(Actor _actor) //IC0116
    {
        DisposeHeroOnFieldSubscribe();

        // Clearing the dead hero's data lets the reserve buttons switch again.
        netHeroDeadOnField = null;
        netHeroOnField = _actor;
        imgHeroOnField.SetIcon(netHeroOnField.ActorData.Refdata.HeadIcon);
        mtbHeroOnField.Init(new string[]{"CaptainBlood"}, 1, netHeroOnField.ActorData.Properties.Hp.Value, netHeroOnField.ActorData.Properties.MaxHp.Value);
        heroOnFieldsubscribe.Add(netHeroOnField.ActorData.IsAlive.Subscribe(x => OnHeroOnFieldDead(x)));
        heroOnFieldsubscribe.Add(netHeroOnField.ActorData.Properties.Hp.Subscribe(x => OnHeroOnFieldHpChange(x)));

        UGUITool.SetParentEx(goHeroOnField.transform, goHeroOnFieldFlag.transform, Vector3.zero, Quaternion.identity, goHeroOnFieldFlag.transform.localScale);
        goHeroOnFieldFlag.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// 在场英雄死亡
    /// </summary>
    public void OnHeroOnFieldDead(NetHeroBaseData _netHeroDeadOnField) //IC0117
    {
        // The subscriptions go before netHeroOnField is set to null, so the Hp handler, which
        // reads that actor, cannot fire afterwards.
        DisposeHeroOnFieldSubscribe();

        netHeroOnField = null;
        netHeroDeadOnField = _netHeroDeadOnField;
        imgHeroOnField.SetIcon(RefActor.GetRefData(netHeroDeadOnField.HeroId).HeadIcon);
        mtbHeroOnField.Init(new string[]{"CaptainBlood"}, 1, _netHeroDeadOnField.Hp, _netHeroDeadOnField.HpMax);
        OnHeroOnFieldDead(false);

        UGUITool.SetParentEx(goHeroOnField.transform, goHeroOnFieldFlag.transform, Vector3.zero, Quaternion.identity, goHeroOnFieldFlag.transform.localScale);
        goHeroOnFieldFlag.transform.SetAsFirstSibling();
    }
    #endregion

    #region 各种Click事件
    private void BtnHeroOffField01_OnClick()
    {
        // Switching is allowed only while a live hero is on the field and no dead hero is
        // recorded; otherwise the click does nothing.
        if(netHeroOnField != null && netHeroDeadOnField == null)
        {
            DoSwitchHero(netHeroOffField01.HeroInstId);
        }
    }

    private void BtnHeroOffField02_OnClick()
    {
        if(netHeroOnField != null && netHeroDeadOnField == null)
        {
            DoSwitchHero(netHeroOffField02.HeroInstId);
        }
    }
    #endregion

    /// <summary>
    /// The icon is grayed while the hero is not alive and restored when it is.
    /// </summary>
    private void OnHeroOnFieldDead(bool _isAlive)
    {
        if(_isAlive)
        {
            imgHeroOnField.EndGray();
        }
        else
        {
            imgHeroOnField.BeginGray();
        }
    }

    private void OnHeroOnFieldHpChange(int _hp)
    {
        // MaxHp is read again on every change, so the bar stays correct if the maximum changes
        // too.
        mtbHeroOnField.SetValue(_hp, netHeroOnField.ActorData.Properties.MaxHp.Value);
    }
}
