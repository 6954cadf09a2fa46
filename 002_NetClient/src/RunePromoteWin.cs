// 英雄升阶界面

using System.Collections.Generic;
using static HeroModule;
using UnityEngine;
using System.Text;
using System;
using System.Collections;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Runs the hero rank-up panel: six rune slots with ring images sit around one button, which either
/// fills empty slots in one action or promotes the hero once that is possible. OnPreOpen loads the
/// current hero, registers item, message and button listeners, and subscribes to hero switches. A
/// switch rebinds the hero's rune and rank streams to OnHeroRunesChanged and
/// OnHeroRankLevelChanged. Rune gains are queued as text and released one per interval by Update. A
/// rank change starts a coroutine that plays the ring and burst effects, blocks UI raycasts for a
/// configured time, and then opens the success window with the stats recorded before and after the
/// upgrade. OnPreClose removes the listeners and destroys the spawned effects.
/// </summary>
public class RunePromoteWin : UIBaseWindow
{
    /// <summary>
    /// 英雄符文空位槽
    /// </summary>
    private RuneSlot[] __RuneSlot = new RuneSlot[6];
    /// <summary>
    /// 圆环
    /// </summary>
    List<Image> imgRinglist = new List<Image>();
    /// <summary>
    /// 升阶文字
    /// </summary>
    private Text __Active_Break;
    /// <summary>
    /// 升阶按钮
    /// </summary>
    private Button __Btn_Active_Break;
    /// <summary>
    /// 阶级预览按钮
    /// </summary>
    private Button __Btn_RankPreview;
    /// <summary>
    /// 英雄跳字显示内容
    /// </summary>
    List<string> __show_tip_msgs = new List<string>();
    /// <summary>
    /// 英雄威能增加属性
    /// </summary>
    Dictionary<ActorPropertyType, int> __type_2_value = new Dictionary<ActorPropertyType, int>();
    /// <summary>
    /// 英雄
    /// </summary>
    private BoHero __hero;
    /// <summary>
    /// 跳字间隔计时
    /// </summary>
    float __time_tick0 = 1;
    /// <summary>
    /// 记录英阶级
    /// </summary>
    int _rankLevel;
    /// <summary>
    /// 升阶持续特效
    /// </summary>
    EffectCtrl Graduale;
    /// <summary>
    /// 晋级成功爆炸特效
    /// </summary>
    EffectCtrl Explode;
    /// <summary>
    /// 一键镶嵌符文支持
    /// </summary>
    List<int> canAddRuneIds = new List<int>();
    /// <summary>
    /// Rune ids for empty slots whose rune the player owns none of but could compose.
    /// OnHeroActiveBreakClicked fills this list alongside canAddRuneIds and adds up the compose
    /// costs to check gold.
    /// </summary>
    List<int> canComposeIds = new List<int>();
    /// <summary>
    /// 英雄阵营属性提升窗口
    /// </summary>
    GameObject goUpRankRevenue;

    /// <summary>
    /// 英雄阵营公共属性提升
    /// </summary>
    Text txtUpRankCommonRevenue;

    /// <summary>
    /// 英雄阵营公共属性(下一个阶级提升)
    /// </summary>
    Text txtUpRankCommonRevenueNext;

    /// <summary>
    /// 英雄阵营非公共属性提升提升
    /// </summary>
    Text txtUpRankUnCommonRevenue;

    /// <summary>
    /// 英雄阵营属性提升数组
    /// </summary>
    HeroUpgradeSuccessBiz.PromoteProperty[] promotePropertyArray;
    /// <summary>
    /// Subscription to changes of the current hero id; it is taken in OnPreOpen and disposed in
    /// OnPreClose.
    /// </summary>
    IDisposable __current_hero_id_disposable = null;
    /// <summary>
    /// Tracks whether the preview button last opened the preview window; it is reset on every open,
    /// so the first click opens it.
    /// </summary>
    bool isPreviewOpened = false;
    /// <summary>
    /// When set, the next rune replace event queues the summed gains from __type_2_value instead of
    /// one rune's attributes. Update clears it once the tip queue is empty.
    /// </summary>
    bool __do_one_key_inlay = false;
    /// <summary>
    /// Looks up the button, its label and the ring images once. The rings must be collected before
    /// the slots are built, because each RuneSlot receives the whole ring list.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        __Btn_RankPreview = UGUITool.GetChildControl<Button>(gameObject, "Go_RunePromote/Go_Rune/Btn_RuneRankInfo");
        __Btn_Active_Break = UGUITool.GetChildControl<Button>(gameObject, "Go_RunePromote/Go_Rune/Btn_ActiveBreak");
        __Active_Break = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Rune/Btn_ActiveBreak/Text");
        // Ring children are named Img_Ring_0 to Img_Ring_5, so index i of imgRinglist lines up
        // with slot i.
        for (int i = 0; i < 6; i++)
        {
            string ImageName = string.Format("Go_RunePromote/Go_Rune/Img_Ring_{0}", i);
            imgRinglist.Add(UGUITool.GetChildControl<Image>(gameObject, ImageName));
        }
        for (byte i = 0; i < 6; i++)
        {
            __RuneSlot[i] = new RuneSlot(gameObject, i, imgRinglist);
        }
        goUpRankRevenue = transform.Find("Go_RunePromote/Go_Advance").gameObject;
        txtUpRankCommonRevenue = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Advance/Go_AdvanceEffect/Txt_CommonEffect");
        txtUpRankCommonRevenueNext = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Advance/Go_AdvanceEffect/Txt_CommonEffect/Txt_Bonus");
        txtUpRankUnCommonRevenue = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Advance/Go_AdvanceEffect/Txt_UnCommonEffect");
    }

    /// <summary>
    /// 播放已镶嵌符文槽的圆环转动效果
    /// </summary>
    public void PlayEffectCircleChang(params object[] _objs)
    {
        // Invoked through the GradualePlayEffectCircleChang message that ChangRingEffect sends.
        // Only slots where BizRune reports a nonzero rune id spin their ring; 0 stands for an
        // empty slot here.
        for (int i = 0; i < 6; i++)
        {
            int RuneId = HeroModule.BizRune.GetRuneIdAtSlot(i);
            if (RuneId != 0)
            {
                __RuneSlot[i].__RuneSlotRing.EffectCircleChang();
            }
        }
    }

    /// <summary>
    /// Rebuilds state on each opening: the stat array, the slots, and a fresh BoHero for the
    /// current hero after the previous one is disposed.
    /// </summary>
    protected override void OnPreOpen()
    {
        // Five entries, one per stat recorded around a rank-up, in this order: MaxHp, PhysAtk,
        // MagicAtk, PhysDef, MagicDef.
        promotePropertyArray = new HeroUpgradeSuccessBiz.PromoteProperty[5];
        for (int i = 0; i < promotePropertyArray.Length; i++)
        {
            promotePropertyArray[i] = new HeroUpgradeSuccessBiz.PromoteProperty();
        }
        for (int i = 0; i < 6; i++)
        {
            __RuneSlot[i].Initialize();
        }
        isPreviewOpened = false;
        if (__hero != null)
        {
            __hero.DisposeAll();
        }
        __hero = BizHero.GetBoHero(BizHero.GetCurrentHero(), true);
        // _rankLevel holds the last rank this window has seen. OnHeroRankLevelChanged compares
        // incoming values against it to decide whether to play the promotion sequence.
        _rankLevel = __hero.rankLevel.Value;
        base.OnPreOpen();
        ClearRing();
        // Each registration here has a matching removal in OnPreClose. Without that removal,
        // handlers would stack up across reopenings.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnAddOrDeleteRuneEvent;
        MsgSender.RegisterMsg(SendType.GradualePlayEffectCircleChang, PlayEffectCircleChang);
        WinMsg.RegisterMsg(WinMsgType.SingleRuneInlay, PlayEffectWinType);
        __Btn_Active_Break.onClick.AddListener(OnHeroActiveBreakClicked);
        __Btn_RankPreview.onClick.AddListener(OnPreviewClick);
        // The hero's rune and rank subscriptions are attached in OnCurrentHeroIdChange, not here,
        // so those streams are bound only when that callback runs.
        __current_hero_id_disposable = BizHero.SubscribeCurrentHeroId(OnCurrentHeroIdChange);
        RefreshUI();
    }

    /// <summary>
    /// Promotion sequence: raycasts are shut off while the slot, ring and burst effects start, and
    /// the rings are emptied at once. After RuneWinOPenTime seconds the label is reset, input is
    /// restored and the callback runs.
    /// </summary>
    IEnumerator ChangRingEffect(System.Action _callBack)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        for (int i = 0; i < 6; i++)
        {
            __RuneSlot[i].PlayEffect();
        }
        //播放圆环特效
        MsgSender.SendMsg(SendType.GradualePlayEffectCircleChang);
        Explode = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Active_Break.gameObject, "E_UI_RunePromote_2", 1f, true, winInfo.windowType, 0);
        ClearRing();
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("RuneWinOPenTime"));
        // After a promotion the label reads Max at the cap and QuickInlay otherwise;
        // IsCanUpgradeRank is not checked again here.
        if (__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            __Active_Break.text = GameMessage.GetLang("Max");
        }
        else
        {
            __Active_Break.text = GameMessage.GetLang("QuickInlay");
        }
        // Input comes back before the callback runs.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
    }

    /// <summary>
    /// Sets every ring image's fill to 0. This happens on open, on a hero switch and when the
    /// promotion effects start.
    /// </summary>
    void ClearRing()
    {
        for (int i = 0; i < imgRinglist.Count; i++)
        {
            imgRinglist[i].fillAmount = 0;
        }
    }

    /// <summary>
    /// The previous BoHero is disposed and a new one fetched. DisposeSubscribe runs before the rune
    /// and rank subscriptions are added again, so only the new hero's streams reach this window.
    /// The id argument is not used; the id is read again from BizHero.
    /// </summary>
    void OnCurrentHeroIdChange(int _hero_id)
    {
        __hero.DisposeAll();
        __hero = BizHero.GetBoHero(BizHero.GetCurrentHero(), true);
        _rankLevel = __hero.rankLevel.Value;
        DisposeSubscribe();
        // ObserveReplace fires for each slot replacement and carries the old and new rune ids at
        // that index.
        subscribe.Add(__hero.runes.ObserveReplace().Subscribe(x => OnHeroRunesChanged(x)));
        subscribe.Add(__hero.rankLevel.Subscribe(x => OnHeroRankLevelChanged(x)));
        ClearRing();
        // Each slot redraws with both flags false before the window-level RefreshUI sets the
        // button.
        for (int i = 0; i < 6; i++)
        {
            __RuneSlot[i].RefreshUI(false, false);
        }
        RefreshUI();
    }

    /// <summary>
    /// Runs on every rank stream value. The Max check reads the cached _rankLevel, which changes
    /// only at the end of this method.
    /// </summary>
    void OnHeroRankLevelChanged(int _level)
    {
        __Btn_Active_Break.interactable = (_rankLevel != RefGeneral.GetIntValue("MaxHeroRankLevel"));
        if (_rankLevel == RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            __Active_Break.text = GameMessage.GetLang("Max");
            if (Graduale != null)
            {
                Graduale.gameObject.SetActive(false);
            }
        }

        // The bonus tip is drawn for the incoming level whether or not it differs from the cache.
        DrawHeroPropmotePropertyTip(_level, __hero.id);
        // A value equal to the cached rank stops here, so only a real change plays effects. For
        // example, cached 2 and incoming 3 continues and sets the cache to 3.
        if (_rankLevel == _level)
        {
            return;
        }
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
        // The coroutine calls OpenUpgradeSuccessWin after its wait, so the stats are read after
        // the upgrade.
        StartCoroutine(ChangRingEffect(OpenUpgradeSuccessWin));
        if (Graduale != null)
        {
            Graduale.gameObject.SetActive(false);
        }
        _rankLevel = _level;
    }

    /// <summary>
    /// Queues gain tips for Update. In one-key mode the first replace event queues the whole summed
    /// batch and empties the map, so later events in that batch add nothing. Otherwise only a slot
    /// that receives a different, nonzero rune adds that rune's attribute lines.
    /// </summary>
    void OnHeroRunesChanged(UniRx.CollectionReplaceEvent<int> _evt)
    {
        // Switches the label to PromoteElevation when promotion becomes possible; this method
        // never switches it back.
        if (BizHero.IsCanUpgradeRank(0))
        {
            __Active_Break.text = GameMessage.GetLang("PromoteElevation");
        }
        string _content;
        if (__do_one_key_inlay)
        {
            List<ActorPropertyType> _keys = new List<ActorPropertyType>(__type_2_value.Keys);
            for (int i = 0; i < _keys.Count; i++)
            {
                // For example, a summed MaxHp of 120 gives the localized MaxHp name followed by "
                // +120".
                _content = string.Format("{0} +{1}", GameMessage.GetLang(_keys[i].ToString()), __type_2_value[_keys[i]]);
                __show_tip_msgs.Add(_content);
            }
            __type_2_value.Clear();
        }
        else
        {
            // An unchanged or removed (0) rune id produces no tips.
            if (_evt.NewValue == _evt.OldValue)
            {
                return;
            }
            if (_evt.NewValue == 0)
            {
                return;
            }
            RefRune _ref_rune = RefRune.GetRefData(_evt.NewValue);
            // AttributeType and AttributeValue are read side by side by index; the loop length
            // comes from AttributeValue.
            for (int i = 0; i < _ref_rune.AttributeValue.Count; i++)
            {
                _content = string.Format("{0} +{1}", GameMessage.GetLang(_ref_rune.AttributeType[i].ToString()), _ref_rune.AttributeValue[i]);
                __show_tip_msgs.Add(_content);
            }
        }
    }

    /// <summary>
    /// Shows queued tips one at a time. The timer starts at 1, so if NextFloatTextTime is below 1
    /// the first tip shows on the next frame. For example, with 0.5 and three tips, the first shows
    /// at once and the others after 0.5 s and 1.0 s.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (__show_tip_msgs.Count > 0)
        {
            __time_tick0 += Time.deltaTime;
            if (__time_tick0 > RefGeneral.GetFloatValue("NextFloatTextTime"))
            {
                ShowTipMessage(__show_tip_msgs[0]);
                __show_tip_msgs.RemoveAt(0);
                __time_tick0 = 0;
                // Emptying the queue ends one-key mode, so later single-rune replaces show their
                // own attributes again.
                if (__show_tip_msgs.Count == 0)
                {
                    __do_one_key_inlay = false;
                }
            }
        }
        else
        {
            // While idle the timer is held at 1, so the next batch starts without waiting a short
            // interval.
            __time_tick0 = 1;
        }
    }

    /// <summary>
    /// Tips float from the HeroExhibition/ShowPoint scene object and use the hero exhibition
    /// camera.
    /// </summary>
    void ShowTipMessage(string _content)
    {
        Transform _point = GameObject.Find("HeroExhibition/ShowPoint").transform;
        GameMessage.NotifyMessage(_content, _point.position, 3, CameraManager.HeroExhibitiomCamera);
    }


    /// <summary>
    /// Toggles the preview window. The flag tracks only this button's clicks, and OnPreClose closes
    /// the preview either way.
    /// </summary>
    void OnPreviewClick()
    {
        if (!isPreviewOpened)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradePreviewWin", null, null);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroUpgradePreviewWin", true);
        }
        isPreviewOpened = !isPreviewOpened;
    }
    /// <summary>
    /// Reverses OnPreOpen: listeners come off, ring child effects are destroyed, slot button
    /// effects are stopped, slots are destroyed, and the hero and the hero-id subscription are
    /// released.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        if (Explode != null)
        {
            Explode.gameObject.SetActive(false);
        }
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnAddOrDeleteRuneEvent;
        MsgSender.UnregisterMsg(SendType.GradualePlayEffectCircleChang, PlayEffectCircleChang);
        WinMsg.UnregisterMsg(WinMsgType.SingleRuneInlay, PlayEffectWinType);
        // RemoveAllListeners also drops any listener added to these buttons elsewhere.
        __Btn_RankPreview.onClick.RemoveAllListeners();
        __Btn_Active_Break.onClick.RemoveAllListeners();
        Singleton<UIWindowController>.Instance.CloseWindow("HeroUpgradePreviewWin", true);
        for (int i = 0; i < 6; i++)
        {
            //销毁圆环上的特效
            for (int j = 0; j < imgRinglist[i].gameObject.transform.childCount; j++)
            {
                // Unity's Destroy takes effect at the end of the frame, so childCount stays stable
                // while this loop iterates.
                GameObject go = imgRinglist[i].gameObject.transform.GetChild(j).gameObject;
                Destroy(go);
            }
            //关闭按扭背后的底框特效（stop）
            if (__RuneSlot[i].EffectRun != null)
            {
                // Stop is keyed by the slot's button object, where that slot's background effect
                // plays.
                Singleton<SFXPlay>.Instance.Stop(__RuneSlot[i].__Btn_Rune.gameObject);
            }
            __RuneSlot[i].DoDestroy();
        }
        if (__hero != null)
        {
            __hero.DisposeAll();
        }
        if (__current_hero_id_disposable != null)
        {
            __current_hero_id_disposable.Dispose();
        }
    }

    /// <summary>
    /// The button has two roles. If IsCanUpgradeRank(0) holds, it records the five stats as
    /// ValueBefore and calls HeroUpgradeRank; OpenUpgradeSuccessWin later fills in the ValueNow
    /// entries. Otherwise it runs a one-key inlay.
    /// </summary>
    void OnHeroActiveBreakClicked()
    {
        // At max rank the button is disabled and the click does nothing.
        __Btn_Active_Break.interactable = (__hero.rankLevel.Value != RefGeneral.GetIntValue("MaxHeroRankLevel"));
        if (__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            return;
        }
        if (BizHero.IsCanUpgradeRank(0))
        {
            promotePropertyArray[0].Type = ActorPropertyType.MaxHp;
            promotePropertyArray[0].ValueBefore = BizHero.GetProperty(ActorPropertyType.MaxHp);
            promotePropertyArray[1].Type = ActorPropertyType.PhysAtk;
            promotePropertyArray[1].ValueBefore = BizHero.GetProperty(ActorPropertyType.PhysAtk);
            promotePropertyArray[2].Type = ActorPropertyType.MagicAtk;
            promotePropertyArray[2].ValueBefore = BizHero.GetProperty(ActorPropertyType.MagicAtk);
            promotePropertyArray[3].Type = ActorPropertyType.PhysDef;
            promotePropertyArray[3].ValueBefore = BizHero.GetProperty(ActorPropertyType.PhysDef);
            promotePropertyArray[4].Type = ActorPropertyType.MagicDef;
            promotePropertyArray[4].ValueBefore = BizHero.GetProperty(ActorPropertyType.MagicDef);
            BizHero.HeroUpgradeRank();
            for (int i = 0; i < 6; i++)
            {
                // IsAllChane is set on every slot after the upgrade request.
                __RuneSlot[i].IsAllChane = true;
            }
        }
        else
        {
            // One-key inlay: slot i is paired with the i-th RuneID of the current rank row, and
            // only empty slots are examined.
            RefRankInfo _ref = RefRankInfo.GetRefData(__hero.id, __hero.rankLevel.Value);
            int _money = 0;
            canAddRuneIds.Clear();
            canComposeIds.Clear();
            int _inlay_count = 0;
            for (int i = 0; i < _ref.RuneID.Count; i++)
            {
                // Filled slots are skipped and do not count toward _inlay_count.
                if (HeroModule.BizRune.GetRuneIdAtSlot(i) != 0)
                {
                    continue;
                }
                // With no copies owned, a rune counts only if HasRune and IsRuneCanInlay both
                // hold, and its compose price is added to _money. For example, two such runes
                // costing 300 and 500 give _money 800.
                if (HeroModule.BizRune.GetRuneCountById(_ref.RuneID[i]) == 0)
                {
                    if (BizRune.HasRune(_ref.RuneID[i], 1) && BizRune.IsRuneCanInlay(_ref.RuneID[i]))
                    {
                        canComposeIds.Add(_ref.RuneID[i]);
                        _money += BizRune.CalculateComposeMomey(_ref.RuneID[i], 1);
                    }
                }
                else
                {
                    canAddRuneIds.Add(_ref.RuneID[i]);
                }
                // Counts every empty slot whose required rune passes IsRuneCanInlay, whether the
                // rune is owned or not.
                if (BizRune.IsRuneCanInlay(_ref.RuneID[i]))
                {
                    _inlay_count++;
                }
            }
            //如果符文功能未解锁，弹出提示
            if (_inlay_count == 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("RuneHeroLack"), 200f, 1f);
                return;
            }
            // Gold is checked only when no owned rune can be inlaid. If at least one owned rune
            // exists, the request goes ahead without comparing gold against _money.
            if (canAddRuneIds.Count == 0)
            {
                if (canComposeIds.Count == 0)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("ThereAreNotAnyRuneToInlay"), 200f, 1);
                    return;
                }
                else
                {
                    if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < _money)
                    {
                        Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Gold);
                        return;
                    }
                }
            }
            // PlayEffectCallBack receives the result. canAddRuneIds stays filled so the callback
            // can add up the gains.
            HeroModule.BizHero.HeroOneKeyInlay(PlayEffectCallBack);
        }
    }

    /// <summary>
    /// Fills in the post-upgrade stat values and opens the success window. The rank row one below
    /// the new rank supplies the uncommon stat; its before value is the current value minus
    /// UnCommonAttributeValue, e.g. 900 minus 150 gives 750.
    /// </summary>
    void OpenUpgradeSuccessWin()
    {
        int _heroId = BizHero.GetCurrentHero();
        BoHeroInfoStruct _heroData = BizHero.GetBoHeroData(_heroId);
        promotePropertyArray[0].ValueNow = BizHero.GetProperty(ActorPropertyType.MaxHp);
        promotePropertyArray[1].ValueNow = BizHero.GetProperty(ActorPropertyType.PhysAtk);
        promotePropertyArray[2].ValueNow = BizHero.GetProperty(ActorPropertyType.MagicAtk);
        promotePropertyArray[3].ValueNow = BizHero.GetProperty(ActorPropertyType.PhysDef);
        promotePropertyArray[4].ValueNow = BizHero.GetProperty(ActorPropertyType.MagicDef);

        HeroUpgradeSuccessBiz bizUpgradeSuccess;
        RefRankInfo _currentHeroRankRef = RefRankInfo.GetRefData(_heroId, _heroData.rankLevel - 1);
        HeroUpgradeSuccessBiz.PromoteProperty _promoteProperty = new HeroUpgradeSuccessBiz.PromoteProperty();
        // Only the first uncommon type is reported. Without uncommon types, an empty
        // PromoteProperty is passed.
        if (_currentHeroRankRef.UnCommonAttributeType.Count > 0)
        {
            _promoteProperty.Type = _currentHeroRankRef.UnCommonAttributeType[0];
            _promoteProperty.ValueNow = BizHero.GetProperty(_promoteProperty.Type);
            _promoteProperty.ValueBefore = _promoteProperty.ValueNow - _currentHeroRankRef.UnCommonAttributeValue;
            bizUpgradeSuccess = new HeroUpgradeSuccessBiz(_heroId, UpgradeSuccessType.RankLevel, promotePropertyArray, _promoteProperty);
        }
        else
        {
            bizUpgradeSuccess = new HeroUpgradeSuccessBiz(_heroId, UpgradeSuccessType.RankLevel, promotePropertyArray, _promoteProperty);
        }
        Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradeSuccessWin", bizUpgradeSuccess, null);
    }
    /// <summary>
    /// Sets the button from current data. At the cap it is disabled and reads Max. Otherwise it
    /// shows the looping Graduale effect and PromoteElevation when promotion is possible, or hides
    /// the effect and reads QuickInlay. The effect is created once and afterwards only toggled.
    /// </summary>
    void RefreshUI()
    {
        __Btn_Active_Break.interactable = (__hero.rankLevel.Value != RefGeneral.GetIntValue("MaxHeroRankLevel"));
        if (__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            __Active_Break.text = GameMessage.GetLang("Max");
            if (Graduale != null)
            {
                Graduale.gameObject.SetActive(false);
            }
            return;
        }
        if (BizHero.IsCanUpgradeRank(0))
        {
            if (Graduale == null)
            {
                Graduale = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Active_Break.gameObject, "E_UI_RunePromote_6", 1, true, winInfo.windowType, 0);
            }
            else
            {
                Graduale.gameObject.SetActive(true);
            }
            __Active_Break.text = GameMessage.GetLang("PromoteElevation");

        }
        else
        {
            if (Graduale != null)
            {
                Graduale.gameObject.SetActive(false);
            }
            __Active_Break.text = GameMessage.GetLang("QuickInlay");
        }
    }

    /// <summary>
    /// Callback of HeroOneKeyInlay, also reused by PlayEffectWinType. On success it sets the button
    /// as RefreshUI does, without the max check. It then sums the attributes of the runes in
    /// canAddRuneIds (not canComposeIds) by type, e.g. two runes with PhysAtk 20 each give PhysAtk
    /// 40, and turns on one-key mode for OnHeroRunesChanged.
    /// </summary>
    void PlayEffectCallBack(bool _isOK)
    {
        if (_isOK)
        {
            if (BizHero.IsCanUpgradeRank(0))
            {
                if (Graduale == null)
                {
                    Graduale = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Active_Break.gameObject, "E_UI_RunePromote_6", 1, true, winInfo.windowType, 0);
                }
                else
                {
                    Graduale.gameObject.SetActive(true);
                }
                __Active_Break.text = GameMessage.GetLang("PromoteElevation");
            }
            else
            {
                if (Graduale != null)
                {
                    Graduale.gameObject.SetActive(false);
                }
                __Active_Break.text = GameMessage.GetLang("QuickInlay");
            }
        }
        __type_2_value.Clear();
        for (int i = 0; i < canAddRuneIds.Count; i++)
        {
            RefRune _ref_rune = RefRune.GetRefData(canAddRuneIds[i]);
            for (int j = 0; j < _ref_rune.AttributeType.Count; j++)
            {
                if (!__type_2_value.ContainsKey(_ref_rune.AttributeType[j]))
                {
                    __type_2_value.Add(_ref_rune.AttributeType[j], _ref_rune.AttributeValue[j]);
                }
                else
                {
                    __type_2_value[_ref_rune.AttributeType[j]] += _ref_rune.AttributeValue[j];
                }
            }
        }
        __do_one_key_inlay = true;
    }

    /// <summary>
    /// A single rune inlay updates the button as a successful one-key inlay does; its gain tips
    /// come from the rune replace event.
    /// </summary>
    void PlayEffectWinType(params object[] _objs)
    {
        // Clearing right after the call undoes the sum and the one-key flag that
        // PlayEffectCallBack just set.
        PlayEffectCallBack(true);
        __type_2_value.Clear();
        __do_one_key_inlay = false;
    }

    /// <summary>
    /// Only Rune and RuneShard stack changes refresh the button; other item types are ignored.
    /// </summary>
    void OnAddOrDeleteRuneEvent(ItemStack _item)
    {
        if (_item.Item.UniformRefdata.ItemType == ItemType.Rune || _item.Item.UniformRefdata.ItemType == ItemType.RuneShard)
        {
            RefreshUI();
        }
    }

    /// <summary>
    /// Releases the ring references and calls DoDestroy on the slots by index.
    /// </summary>
    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        imgRinglist.Clear();
        for (int i = 0; i < 5; i++)
        {
            __RuneSlot[i].DoDestroy();
        }
    }

    /// <summary>
    /// Fills the rank bonus texts. The current common bonus is the sum of
    /// AdvanceAttributePercentage over rows 0 to _rankLevel - 1, scaled by 0.01 and shown with two
    /// decimals: rows of 250 and 300 give 550, shown as 5.50.
    /// </summary>
    private void DrawHeroPropmotePropertyTip(int _rankLevel, int _actorId)
    {
        RefRankInfo _currentRankLevelInfo = RefRankInfo.GetRefData(_actorId, _rankLevel);
        StringBuilder _uncommonPropertybuilder = null;
        List<ActorPropertyType> _uncommonPropertyTypes = null;

        int _levelPercentage = 0;
        // The next-rank line shows the current row's own percentage. It is hidden at max rank or
        // when that value is 0 or less.
        for (int _level = 0; _level < _rankLevel; _level++)
        {
            _levelPercentage += RefRankInfo.GetRefData(_actorId, _level).AdvanceAttributePercentage;
        }
        //当前阶级属性加成
        txtUpRankCommonRevenue.text = string.Format(GameMessage.GetLang("RunePromoteSecondLevelPropertyTip"), (_levelPercentage * 0.01f).ToString("f2"));

        //下阶级属性加成
        if (_rankLevel >= RefGeneral.GetIntValue("MaxHeroRankLevel") || _currentRankLevelInfo.AdvanceAttributePercentage <= 0)
        {
            txtUpRankCommonRevenueNext.gameObject.SetActive(false);
        }
        else
        {
            txtUpRankCommonRevenueNext.gameObject.SetActive(true);
            txtUpRankCommonRevenueNext.text = StringUtil.StringBuild("+", (_currentRankLevelInfo.AdvanceAttributePercentage * 0.01f).ToString("f2"), "%");
        }

        //非公共属性加成
        if (_currentRankLevelInfo.UnCommonAttributeType.Count > 0)
        {
            // Names are joined with '、' and the trailing separator is removed; the list is
            // non-empty here, so Length - 1 is valid. The value is scaled by 0.01 and rounded, so
            // 1520 gives 15.
            txtUpRankUnCommonRevenue.gameObject.SetActive(true);
            _uncommonPropertybuilder = new StringBuilder();
            _uncommonPropertyTypes = _currentRankLevelInfo.UnCommonAttributeType;
            for (int i = 0; i < _uncommonPropertyTypes.Count; i++)
            {
                _uncommonPropertybuilder.Append(GameMessage.GetLang(_uncommonPropertyTypes[i].ToString()));
                _uncommonPropertybuilder.Append('、');
            }
            _uncommonPropertybuilder.Remove(_uncommonPropertybuilder.Length - 1, 1);
            txtUpRankUnCommonRevenue.text = string.Format(GameMessage.GetLang("RunePromoteThirdLevelPropertyTip"), _uncommonPropertybuilder, Mathf.RoundToInt(_currentRankLevelInfo.UnCommonAttributeValue * 0.01f));
        }
        else
        {
            txtUpRankUnCommonRevenue.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the bonus panel to the max-rank message: the panel is shown, the common text is
    /// replaced with HeroGetToMaxRankLevel and the uncommon text is hidden.
    /// </summary>
    private void ShowHeroPropmoteFull()
    {
        goUpRankRevenue.SetActive(true);
        txtUpRankCommonRevenue.gameObject.SetActive(true);
        txtUpRankUnCommonRevenue.gameObject.SetActive(false);
        txtUpRankCommonRevenue.text = GameMessage.GetLang("HeroGetToMaxRankLevel");
    }
}
