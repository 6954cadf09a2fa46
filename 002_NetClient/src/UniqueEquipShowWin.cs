/*
 * Runs the unique-weapon preview screen for the current hero. OnPreOpen hides the hero info and
 * training windows, loads one config entry per level, and gives each of the four tiles the entries
 * of its quality; OnAfterClose shows those windows again. Tile clicks, the back button and hero
 * changes all go through SetUniqueEquipShow, which swaps the shown model's weapon and moves the
 * highlight via curQuality. Most handlers return early while the hero model loads, and the
 * heroInfoWin field they read is set only in OnPreOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UniqueEquipShowWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Back;
    private Button Btn_Arrow_0;
    private Button Btn_Arrow_1;
    /// <summary>
    /// Tile i shows quality i + 1.
    /// </summary>
    private UniqueEquipShowItemCtrl[] UniqueEquipShowItemArray = new UniqueEquipShowItemCtrl[4];
    private List<RefUniqueWeaponConf> refdataList = new List<RefUniqueWeaponConf>();
    private CPDHandler cpdHandler;
    private Transform heroDragPanel;
    private Transform heroShowPosition;
    private UniqueEquipHeroListScrollRect uniqueEquipHeroListScrollRect;

    private HeroInfoWin heroInfoWin;
    /// <summary>
    /// Quality, counted from 1, of the highlighted tile; tiles read it in SetSelectedBg.
    /// </summary>
    public int curQuality;
    /// <summary>
    /// Set on pointer down and cleared on pointer up, so OnDrag rotates only during a press that
    /// began on the background image.
    /// </summary>
    private bool isStartDrag = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipShow/Btn_Back");
        Btn_Arrow_0 = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipShow/Go_HeroInfo/Btn_Arrow_0");
        Btn_Arrow_1 = UGUITool.GetChildControl<Button>(gameObject, "Go_UniqueEquipShow/Go_HeroInfo/Btn_Arrow_1");

        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i] = UGUITool.AddMissingComponent<UniqueEquipShowItemCtrl>(transform.Find(string.Format("Go_UniqueEquipShow/Go_EquipList/Go_ScrollRect/Go_Layout/Go_UniqueEquipPreviewListItem{0}", i)).gameObject);
        }

        cpdHandler = UGUITool.AddMissingComponent<CPDHandler>(transform.Find("Go_UniqueEquipShow/Go_HeroInfo/Image_BG").gameObject);
        uniqueEquipHeroListScrollRect = transform.Find("Go_UniqueEquipShow/Go_HeroSelect/Go_ScrollRect").GetComponent<UniqueEquipHeroListScrollRect>();
        
    }
    protected override void OnPreOpen()
    {
         base.OnPreOpen();
          heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        if (heroInfoWin != null && heroInfoWin.gameObject != null)
        {
            heroInfoWin.gameObject.SetActive(false);
            heroInfoWin.SetIsUniqueIsShow(true);
        }
        UniqueEquipTrainWin win = Singleton<UIWindowController>.Instance.GetWindow<UniqueEquipTrainWin>("UniqueEquipTrainWin");
        if (win != null && win.gameObject != null)
        {
            win.gameObject.SetActive(false);
        }
        refdataList.Clear();
        // Config IDs are heroId * 100 + level, so hero 12 with UniqueMaxLevel 10 loads 1201
        // through 1210.
        for(int i = 1; i <= RefGeneral.GetIntValue("UniqueMaxLevel");i++)
        {
            refdataList.Add(RefUniqueWeaponConf.GetRefData(HeroModule.BizHero.GetCurrentHero() * 100 + i));
        }
       // Each tile gets the entries whose quality equals its index + 1, kept in level order.
       for(int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            List<RefUniqueWeaponConf> _refdataList =new List<RefUniqueWeaponConf>();
                for(int k = 0; k < refdataList.Count; k ++)
                {
                    if (i + 1 == refdataList[k].quality)
                    {
                        _refdataList.Add(refdataList[k]);
                    }
                }
            UniqueEquipShowItemArray[i].Init(HeroModule.BizHero.GetCurrentHero(), this, i + 1,_refdataList);
        }
        // Highlights the quality of the config entry that matches the hero's current unique weapon
        // value.
        curQuality = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(HeroModule.BizHero.GetCurrentHero(),HeroModule.BizHero.GetUniqueWeapon())).quality;

        for(int i = 0; i < UniqueEquipShowItemArray.Length; i ++)
        {
            UniqueEquipShowItemArray[i].SetSelectedBg();
        }
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and removed in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Btn_Arrow_0.onClick.AddListener(Btn_Arrow_1_OnClick);
        Btn_Arrow_1.onClick.AddListener(Btn_Arrow_0_OnClick);

        cpdHandler.PointDownHandler.Add(OnPointerDown);
        cpdHandler.PointDragHandler.Add(OnDrag);
        cpdHandler.PointUpHandler.Add(OnPointerUp);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
         subscribe.Add(HeroModule.BizHero.SubscribeCurrentHeroId(RefreshUI));
        // The stage transforms are looked up by scene name once and then cached for OnDrag to
        // rotate.
        if (heroDragPanel == null)
        {
            GameObject go = GameObject.Find("HeroExhibition");
            heroDragPanel = go.transform.Find("UI_Model_Stage");
            heroShowPosition = go.transform.Find("Hero_Position");
        }
        uniqueEquipHeroListScrollRect.RefreshList();

    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Back.onClick.RemoveAllListeners();
        Btn_Arrow_0.onClick.RemoveAllListeners();
        Btn_Arrow_1.onClick.RemoveAllListeners();

        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        UniqueEquipTrainWin win = Singleton<UIWindowController>.Instance.GetWindow<UniqueEquipTrainWin>("UniqueEquipTrainWin");
        if (win != null && win.gameObject != null)
        {
            win.gameObject.SetActive(true);
        }
        HeroInfoWin heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        if (heroInfoWin != null && heroInfoWin.gameObject != null)
        {
            heroInfoWin.gameObject.SetActive(true);
            heroInfoWin.RefreshUI(false, false);
        }
    }

    public bool OnEscapeClick()
    {
        HeroInfoWin heroInfoWin = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        // Returns true only when the escape is consumed; it returns false when the window is not
        // fully opened or the model is still loading.
        if (windowState == UIBaseWindow.WindowState.Opened && heroInfoWin.GetIsActorLoadFinished())
        {
            Btn_Back_OnClick();
            return true;
        }
        return false;


    }

    /// <summary>
    /// Receives the new id whenever the current hero changes. It rebuilds the model and tiles the
    /// way OnPreOpen does, but for _actorId and without the weapon effect. It does nothing while a
    /// model is still loading.
    /// </summary>
    void RefreshUI(int _actorId)
    {
        if (!heroInfoWin.GetIsActorLoadFinished())
        {
            return ;
        }
        RefActor refdata = RefActor.GetRefData(_actorId);
        // Destroys the old model before loading the new one, so only one stands on the stage.
        heroInfoWin.DoDestroyHeroGameObjec();
        heroInfoWin.DoLoadActor1(refdata);
        SetUniqueEquipShow(RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(_actorId, HeroModule.BizHero.GetUniqueWeapon())).quality - 1, false);
        refdataList.Clear();
        for (int i = 1; i <= RefGeneral.GetIntValue("UniqueMaxLevel"); i++)
        {
            refdataList.Add(RefUniqueWeaponConf.GetRefData(_actorId * 100 + i));
        }
        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            List<RefUniqueWeaponConf> _refdataList = new List<RefUniqueWeaponConf>();
            for (int k = 0; k < refdataList.Count; k++)
            {
                if (i + 1 == refdataList[k].quality)
                {
                    _refdataList.Add(refdataList[k]);
                }
            }
            UniqueEquipShowItemArray[i].Init(_actorId, this, i + 1, _refdataList);
        }
        curQuality = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(_actorId, HeroModule.BizHero.GetUniqueWeapon())).quality;

        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i].SetSelectedBg();
        }
    }

    private void Btn_Back_OnClick()
    {
        if (!heroInfoWin.GetIsActorLoadFinished())
        {
            return ;
        }
        heroInfoWin.SetIsUniqueIsShow(false);
        // Read before closing, since closing shows the hero info window again.
        int heroId = HeroModule.BizHero.GetCurrentHero();
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipShowWin", true);
        Actor actor = HeroInfoWin.GetShowHero();
        actor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(heroId, actor.Animator, "Weapon_1", "Idle_1");
        actor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(heroId, actor.Animator, "NoneShow", "Victory_1");

        RefActor actorRef = RefActor.GetRefData(heroId);
        actor.HideExtraEffect(actorRef, true);

        // 赋值英雄配置资料
        actor.transform.localPosition = Vector3.zero;
        // Scale comes from config: HeroInfoWinActorScale 40 gives 40 * 0.025 = 1, which is unit
        // scale.
        actor.transform.localScale = Vector3.one * (actorRef.HeroInfoWinActorScale * 0.025f);

        // Puts the model back on the weapon of its current quality and plays its effect.
        SetUniqueEquipShow(RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(heroId,HeroModule.BizHero.GetUniqueWeapon())).quality - 1, true);
    }
    private void OnPointerDown(PointerEventData eventData)
    {
        isStartDrag = true;
    }
    private void OnPointerUp(PointerEventData eventData)
    {
        isStartDrag = false;
    }
    void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag == false)
            return;
        // Dragging right by 10 pixels turns both the stage and the hero position by -10 degrees
        // about Y, so the two stay aligned.
        heroDragPanel.eulerAngles += new Vector3(0 ,-eventData.delta.x, 0);
        heroShowPosition.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
    }

    void HeroShow()
    {
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
    }
    void Btn_Arrow_0_OnClick()
    {
        if (!heroInfoWin.GetIsActorLoadFinished())
        {
            return ;
        }
        int heroId = 0;
        // An active hero steps only among active neighbours and an inactive one among inactive
        // neighbours; 1 is the step direction, and the other arrow handler passes -1.
        if (HeroModule.BizHero.IsHeroActived(HeroModule.BizHero.GetCurrentHero()))
        {
            heroId = HeroModule.BizHero.GetNeighbor(HeroModule.BizHero.GetCurrentHero(), 1);
        }
        else
        {
            heroId = HeroModule.BizHero.GetNeighborInactive(HeroModule.BizHero.GetCurrentHero(), 1);
        }
        // The window then refreshes through the current-hero subscription set up in AddSubscribe.
        HeroModule.BizHero.SetCurrentHero(heroId);
    }
    void Btn_Arrow_1_OnClick()
    {
        if (!heroInfoWin.GetIsActorLoadFinished())
        {
            return ;
        }
        int heroId = 0;
        if(HeroModule.BizHero.IsHeroActived(HeroModule.BizHero.GetCurrentHero()))
        {
            heroId = HeroModule.BizHero.GetNeighbor(HeroModule.BizHero.GetCurrentHero(), -1);
        }
        else
        {
              heroId = HeroModule.BizHero.GetNeighborInactive(HeroModule.BizHero.GetCurrentHero(), -1);
        }
        HeroModule.BizHero.SetCurrentHero(heroId);
    }

    /// <summary>
    /// _level is zero-based, so 0 means quality 1. Sets curQuality, equips the model with that
    /// weapon, refreshes every tile's highlight, and plays the weapon effect only when _showEffect
    /// is true.
    /// </summary>
    public void SetUniqueEquipShow(int _level, bool _showEffect = false)
    {
        int heroId = HeroModule.BizHero.GetCurrentHero();
        curQuality = _level + 1;
        RefActor actorRef = RefActor.GetRefData(heroId);
        HeroInfoWin.GetShowHero().Changeweapon(actorRef, _level);

        for (int i = 0; i < UniqueEquipShowItemArray.Length; i++)
        {
            UniqueEquipShowItemArray[i].SetSelectedBg();
        }

        if (_showEffect)
        {
            HeroInfoWin.GetShowHero().ShowWeaponEffect(actorRef ,_level);
        }
    }
}
