/*
 * Drives one equipment slot widget in a hero equipment window. It shows the equipped item's icon,
 * quality frame, name, break and strengthen levels and red-dot hints, and offers an info, upgrade
 * and break button with selection highlights. InitComponent must run first to find the child
 * controls. Init then stores the slot and parent window, hooks the buttons, subscribes to WinMsg
 * messages and ItemManager's AddHeroEquipEvent, and UnInit detaches them again. SetGroupValue
 * assigns the equip and rebuilds the display. Click handlers share state through the static
 * HeroEquipWin.CurEquip and ItemManager.CurShowEquip, and they open or close side panels by window
 * name, so that at most one of the three soulcraft panels stays open.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;



public class HallowsSelectGroup
{
    /// <summary>
    /// Chooses which side button shows its selected highlight in ChangeButtonSelect; None leaves
    /// every highlight off.
    /// </summary>
    enum ButtonSelectType
    {
        None,
        Upgrade,
        Info,
        Break,
    }




    /// <summary>
    /// Owning window; used to hide every slot's button list and to toggle the top slot for the
    /// Pyx02 slot.
    /// </summary>
    private HeroEquipWin ParentWin;

    /// <summary>
    /// Also drives the recommendation lookup on click, the equip attempt in DoEquip and the
    /// backpack check for the add button.
    /// </summary>
    private EquipmentType Slot; //装备所属槽位

    /// <summary>
    /// Equip shown in this slot; null means the slot is empty, and every refresh and click handler
    /// branches on that.
    /// </summary>
    private HeroEquip __HeroEquip;

    private GameObject go;

    private Button Btn_Bg;

    private Button Btn_Add;

    private Image Img_ItemIBg;

    private Image Img_ItemIcon;

    private Image Img_QualityFrame;

    private Image Img_RedPoint;

    private GameObject Go_EquipBaseInfo;

    private Text Txt_EquipName;

    private Text Txt_RefineLvl;

    private Text Txt_StrengthLevel;

    private Text Txt_EquipType;

    private Image Img_BG;




    /// <summary>
    /// Container of the info, upgrade and break buttons; it is visible only while this slot is the
    /// selected one.
    /// </summary>
    private GameObject Go_EquipBtnList;

    private Button Btn_Info;
    private Image Img_RedPoint_Info;

    private Button Btn_Strength;
    private Image Img_RedPoint_Up;

    private Button Btn_Break;
    private Image Img_RedPoint_Braek;
    /// <summary>
    /// Lock overlay on the break button, toggled by IsCanUnLock.
    /// </summary>
    private GameObject Img_Lock_Break;

    /// <summary>
    /// Each side button has a background and an icon highlight pair; ChangeButtonSelect always
    /// toggles the two images of a pair together.
    /// </summary>
    private Image Img_Btn_Selected_Info;

    private Image Img_Icon_Selected_Info;

    private Image Img_Btn_Selected_Upgrade;

    private Image Img_Icon_Selected_Upgrade;

    private Image Img_Btn_Selected_Break;

    private Image Img_Icon_Selected_Break;


    #region Public

    /// <summary>
    /// Must run before Init, because Init attaches listeners to the buttons found here. Paths are
    /// relative to _go. If a path passed to transform.Find is missing, Find returns null and the
    /// following .gameObject access throws.
    /// </summary>
    public void InitComponent(GameObject _go)
    {
        go = _go;

        // AddMissingComponent gives the slot background a Button, so tapping the slot itself is
        // clickable.
        Btn_Bg = UGUITool.AddMissingComponent<Button>(_go.GetChildControl<Transform>("Go_EquipSlot/Img_BG"));

        Btn_Add = UGUITool.GetChildControl<Button>(_go, "Go_EquipSlot/Btn_Add");

        Img_ItemIBg = UGUITool.GetChildControl<Image>(_go, "Go_EquipSlot/Go_EquipIcon/Img_ItemIBg");
        Img_ItemIcon = UGUITool.GetChildControl<Image>(_go, "Go_EquipSlot/Go_EquipIcon/Img_ItemIcon");
        Img_QualityFrame = UGUITool.GetChildControl<Image>(_go, "Go_EquipSlot/Go_EquipIcon/Img_QualityFrame");
        Img_RedPoint = UGUITool.GetChildControl<Image>(_go, "Go_EquipSlot/Img_RedPoint");
        Go_EquipBaseInfo = _go.transform.Find("Go_EquipSlot/Go_EquipBaseInfo").gameObject;
        Txt_EquipName = UGUITool.GetChildControl<Text>(_go, "Go_EquipSlot/Go_EquipBaseInfo/Txt_EquipName");
        Txt_RefineLvl = UGUITool.GetChildControl<Text>(_go, "Go_EquipSlot/Go_EquipBaseInfo/Txt_RefineLvl");
        Txt_StrengthLevel = UGUITool.GetChildControl<Text>(_go, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_StrengthLevel");
        Txt_EquipType = UGUITool.GetChildControl<Text>(_go, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_EquipType");
        Img_BG = UGUITool.GetChildControl<Image>(_go, "Img_BG");

        // The button paths below are resolved relative to this list object instead of _go.
        Go_EquipBtnList = _go.transform.Find("Go_EquipBtnList").gameObject;

        Btn_Info = UGUITool.GetChildControl<Button>(Go_EquipBtnList, "Btn_Info");
        Img_RedPoint_Info = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_Info/Img_RedPoint");
        Btn_Strength = UGUITool.GetChildControl<Button>(Go_EquipBtnList, "Btn_UpGrade");
        Img_RedPoint_Up = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_UpGrade/Img_RedPoint");
        Btn_Break = UGUITool.GetChildControl<Button>(Go_EquipBtnList, "Btn_Break");
        Img_RedPoint_Braek = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_Break/Img_RedPoint");

        Img_Btn_Selected_Info = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_Info/Img_Btn_Selected");
        Img_Icon_Selected_Info = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_Info/Img_Icon_Selected");
        Img_Btn_Selected_Upgrade = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_UpGrade/Img_Btn_Selected");
        Img_Icon_Selected_Upgrade = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_UpGrade/Img_Icon_Selected");
        Img_Btn_Selected_Break = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_Break/Img_Btn_Selected");
        Img_Icon_Selected_Break = UGUITool.GetChildControl<Image>(Go_EquipBtnList, "Btn_Break/Img_Icon_Selected");
        // Looked up under the break button's own transform, so the path is relative to that
        // button.
        Img_Lock_Break = Btn_Break.transform.Find("Img_Lock").gameObject;
    }



    /// <summary>
    /// Pair each call with UnInit; AddListener does not check for duplicates, so a second Init
    /// without it would run each click handler twice.
    /// </summary>
    public void Init(EquipmentType _slot, HeroEquipWin _parentWin)
    {
        ParentWin = _parentWin;
        Slot = _slot;

        //关联所有按钮
        Btn_Bg.onClick.AddListener(Btn_Bg_OnClike);
        // The add icon shares the background handler, so on an empty slot both controls start the
        // equip attempt.
        Btn_Add.onClick.AddListener(Btn_Bg_OnClike);
        Btn_Info.onClick.AddListener(Btn_Info_OnClick);
        Btn_Strength.onClick.AddListener(Btn_Strength_OnClick);
        Btn_Break.onClick.AddListener(Btn_Break_OnClick);

        //关联监听所有事件
        WinMsg.RegisterMsg(WinMsgType.HideAllEquipButtonSelectState, OnHideAllEquipButtonSelectState);
        WinMsg.RegisterMsg(WinMsgType.PyxBreakSuccess, OnPyxBreak);
        WinMsg.RegisterMsg(WinMsgType.PyxUpSuccess, OnPyxUp);
        WinMsg.RegisterMsg(WinMsgType.PutOnEquip, OnPlayEffect);

        // Refreshes the red dots when ItemManager raises AddHeroEquipEvent, so a newly gained item
        // can light the recommendation hint.
        Singleton<ItemManager>.Instance.AddHeroEquipEvent += RefreshRedPoint;
    }


    /// <summary>
    /// RemoveAllListeners clears every listener on these buttons, including any attached outside
    /// this class. The unregister calls pass the same method groups that Init registered.
    /// </summary>
    public void UnInit()
    {
        //反关联所有按钮
        Btn_Bg.onClick.RemoveAllListeners();
        Btn_Add.onClick.RemoveAllListeners();
        Btn_Info.onClick.RemoveAllListeners();
        Btn_Strength.onClick.RemoveAllListeners();
        Btn_Break.onClick.RemoveAllListeners();

        //反关联事件
        WinMsg.UnregisterMsg(WinMsgType.HideAllEquipButtonSelectState, OnHideAllEquipButtonSelectState);
        WinMsg.UnregisterMsg(WinMsgType.PyxBreakSuccess, OnPyxBreak);
        WinMsg.UnregisterMsg(WinMsgType.PyxUpSuccess, OnPyxUp);
        WinMsg.UnregisterMsg(WinMsgType.PutOnEquip, OnPlayEffect);

        Singleton<ItemManager>.Instance.AddHeroEquipEvent -= RefreshRedPoint;
    }




    /// <summary>
    /// A null equip is accepted and renders the slot as empty; RefreshUI rebuilds icons, labels,
    /// levels and red dots either way.
    /// </summary>
    public void SetGroupValue(HeroEquip _equip)
    {
        __HeroEquip = _equip;
        RefreshUI();
    }

    #endregion


    #region Callback

    /// <summary>
    /// Three cases. An empty slot tries to equip. Tapping the already selected equip deselects it.
    /// Any other equip becomes selected and a panel is chosen for it. Highlights are cleared first
    /// so each case sets its own.
    /// </summary>
    private void Btn_Bg_OnClike()
    {
        UGUITool.IgnoreRaycast(Btn_Bg.gameObject, 0.5f);
        UGUITool.IgnoreRaycast(Btn_Add.gameObject, 0.5f);

        ChangeButtonSelect(ButtonSelectType.None);

        if (__HeroEquip == null)
        {
            // CurEquip is cleared so no slot counts as selected while the equip attempt runs;
            // afterwards every slot's button list is hidden.
            HeroEquipWin.CurEquip = null;

            DoEquip();
            ParentWin.HideAllButtonList();
        }
        else if (HeroEquipWin.CurEquip == __HeroEquip)
        {
            // Second tap on the selected equip toggles it off: the list hides and the three
            // soulcraft panels close.
            HeroEquipWin.CurEquip = null;
            SetButtonList(false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        }
        else
        {
            // Switching to a different equip closes the four Equip* windows before the new
            // selection is made.
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);

            // CurEquip and CurShowEquip are set before any panel opens, so whatever opens next
            // reads this equip.
            HeroEquipWin.CurEquip = __HeroEquip;
            Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;

            // The parent's hide pass runs before SetButtonList(true), so this slot's list is the
            // one left visible.
            ParentWin.HideAllButtonList();
            SetButtonList(true);

            //啃爻面板是否需要打开推荐的装备
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin") &&
                !Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftStrengthWin") &&
                !Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftBreakWin"))
            {
                // Reached only when none of the three panels is open. Priority is swap
                // recommendation, then upgrade, then break; the first match opens its panel, sets
                // its highlight and returns. Example: with both a better equip and an upgrade
                // available, only the tooltip opens.
                HeroEquip recommendEquip = Singleton<ItemManager>.Instance.GetRecommendEquip(Slot, __HeroEquip);
                // A recommendation counts only when it is a different instance; getting the same
                // instance back means the worn equip is already the pick.
                if (recommendEquip != null && recommendEquip.InstanceId != __HeroEquip.InstanceId)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);

                    ChangeButtonSelect(ButtonSelectType.Info);
                    return;
                }

                //检测是否可以升级
                if (__HeroEquip.CheckPyxCanUpgrade())
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftStrengthWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);

                    ChangeButtonSelect(ButtonSelectType.Upgrade);
                    return;
                }

                //检测是否可以突破
                if (__HeroEquip.CheckPyxCanBreak() && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(48).TeamLevelNeed)
                {
                    // The break case needs CheckPyxCanBreak plus a team level at or above
                    // TeamLevelNeed of function-open entry 48, the same gate used by
                    // RefreshRedPoint and Btn_Break_OnClick.
                    Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftBreakWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);

                    ChangeButtonSelect(ButtonSelectType.Break);
                    return;
                }
            }

            //如果咬爻相关的窗口都暂时没有打开，就打开信息窗口
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin") &&
                !Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftStrengthWin") &&
                !Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftBreakWin"))
            {
                // Fallback when no panel opened: show the tooltip. If a panel was already open it
                // stays open and now reads the new equip through CurShowEquip.
                Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
            }

            //刷新面板 按钮
            if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin"))
            {
                // The highlight follows whichever panel is open, checked in the order tooltip,
                // upgrade, break.
                ChangeButtonSelect(ButtonSelectType.Info);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftStrengthWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Upgrade);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftBreakWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Break);
            }
        }
    }

    //穿戴装备函数
    private void DoEquip()
    {
        // Looks up the hero equip slot for this slot type and asks ItemManager to equip into it.
        // On a false result it shows the NoEquip tip and closes all seven equipment-related
        // windows.
        HeroEquipSlot equipSlot = Singleton<ItemManager>.Instance.GetEquipSlotByType(Slot);
        if (!Singleton<ItemManager>.Instance.DoEquip(equipSlot))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NoEquip"), 200, 1.0f);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        }
    }

    //控制左边按钮的显示
    public void SetButtonList(bool _display)
    {
        // The highlight background Img_BG is shown and hidden together with the button list.
        Go_EquipBtnList.SetActive(_display);
        Img_BG.gameObject.SetActive(_display);

        // For Pyx02 the parent's top slot is visible exactly when this list is not.
        if (Slot == EquipmentType.Pyx02)
        {
            ParentWin.SetTopEquipSlotActive(!_display);
        }
        if (!_display)
        {
            // 关闭面板（包含相关的小面板）
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        }
    }

    //等级是否解锁
    public void IsCanUnLock(int _level)
    {
        // Shows the lock while the level is below the entry-48 threshold; for example, with a
        // threshold of 30, level 25 shows the lock and level 30 hides it.
        Img_Lock_Break.SetActive(_level < RefFunctionOpen.GetRefData(48).TeamLevelNeed);
    }

    #region 钩子按钮

    //信息按钮点击事件
    void Btn_Info_OnClick()
    {
        // Ignored on an empty slot. CurShowEquip is set before opening so the tooltip shows this
        // equip, and the other two panels close to leave one open.
        if (__HeroEquip == null)
        {
            return;
        }

        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");

        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);


        ChangeButtonSelect(ButtonSelectType.Info);
    }

    //强化按钮点击事件
    void Btn_Strength_OnClick()
    {
        // Same pattern as the info button, but it opens the upgrade panel and closes the tooltip
        // and break panel.
        if (__HeroEquip == null)
        {
            return;
        }

        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftStrengthWin");

        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);

        ChangeButtonSelect(ButtonSelectType.Upgrade);
    }

    //突破
    void Btn_Break_OnClick()
    {
        // Empty slot is ignored. Two gates follow, each showing a tip and returning: team level
        // below the entry-48 threshold, then item quality below 4. For example, quality 3 shows
        // the PyxBreakLimit tip even when the level is enough.
        if (__HeroEquip == null)
        {
            return;
        }

        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(48).TeamLevelNeed)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", RefFunctionOpen.GetRefData(48).TeamLevelNeed), 200, 1.0f);
            return;
        }

        if (__HeroEquip.Item.UniformRefdata.Quality < 4)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxBreakLimit"), 200, 1.0f);
            return;
        }

        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        // This is the only CloseWindow call in the class that passes true.
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftBreakWin");

        ChangeButtonSelect(ButtonSelectType.Break);
    }

    #endregion



    #endregion

    #region Private

    //刷新组件本身信息
    private void RefreshUI()
    {
        // Empty slot: the add button shows only when the backpack holds an equip of this slot
        // type. The frame falls back to the tier-1 sprite. The list is hidden, which also closes
        // the three panels.
        if (__HeroEquip == null)
        {
            Btn_Add.gameObject.SetActive(Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(Slot));
            Img_ItemIBg.gameObject.SetActive(false);
            Img_ItemIcon.gameObject.SetActive(false);
            Img_QualityFrame.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", 1));

            Txt_EquipName.gameObject.SetActive(false);
            Txt_EquipType.gameObject.SetActive(false);
            Go_EquipBaseInfo.SetActive(false);
            SetButtonList(false);
        }
        else
        {
            Btn_Add.gameObject.SetActive(false);

            Img_ItemIBg.gameObject.SetActive(true);
            Img_ItemIcon.gameObject.SetActive(true);
            Img_QualityFrame.gameObject.SetActive(true);

            Txt_EquipName.gameObject.SetActive(true);
            Txt_EquipType.gameObject.SetActive(true);

            Go_EquipBaseInfo.SetActive(true);

            // Name colour comes from Constant.QualityColor indexed by quality, so the quality must
            // be a valid index into that array.
            Txt_EquipName.text = GameMessage.GetLang(__HeroEquip.Item.UniformRefdata.Name);
            Txt_EquipName.color = Constant.QualityColor[__HeroEquip.Item.UniformRefdata.Quality];
            Txt_EquipType.text = GameMessage.GetLang(__HeroEquip.refEquipData.TypeName);

            RefIcon.SetSprite(Img_ItemIcon, __HeroEquip.Item.UniformRefdata.Icon);
            // Sprite names are built from quality; for example, quality 4 gives "equipQualityBG_4"
            // and "equipQualityFrame_4".
            RefIcon.SetSprite(Img_ItemIBg, string.Format("equipQualityBG_{0}", __HeroEquip.Item.UniformRefdata.Quality));
            RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", __HeroEquip.Item.UniformRefdata.Quality));
        }

        // Both branches refresh the level labels and red dots, and stop any effect on the icon so
        // a previous item's equip effect does not linger.
        RefreshBreakLevel();
        RefreshStrengthLevel();

        Singleton<SFXPlay>.Instance.Stop(Img_ItemIcon.gameObject);


        RefreshRedPoint();
    }

    //刷新突破等级展示
    private void RefreshBreakLevel()
    {
        if (__HeroEquip == null)
        {
            Txt_RefineLvl.gameObject.SetActive(false);
            return;
        }

        // A break level of 3 shows "+3"; 0 or below shows an empty string, but the label stays
        // active and keeps its quality colour.
        int breakLevel = __HeroEquip.PyxBreakLv.Value;

        Txt_RefineLvl.gameObject.SetActive(true);
        Txt_RefineLvl.text = breakLevel <= 0 ? string.Empty : "+" + breakLevel;
        Txt_RefineLvl.color = Constant.QualityColor[__HeroEquip.Item.UniformRefdata.Quality];
    }

    //刷新强化等级展示
    private void RefreshStrengthLevel()
    {
        if (__HeroEquip == null)
        {
            Txt_StrengthLevel.gameObject.SetActive(false);
            return;
        }

        // Level 0 hides the label; any other value, negatives included, is formatted with the
        // EquipUpgradeLevel language string.
        int strengthLevel = __HeroEquip.EnchantLvl.Value;

        if (strengthLevel == 0)
        {
            Txt_StrengthLevel.gameObject.SetActive(false);
        }
        else
        {
            Txt_StrengthLevel.gameObject.SetActive(true);
            Txt_StrengthLevel.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), strengthLevel);
        }
    }

    /// <summary>
    /// Turns all six highlight images off, then turns on only the pair for _type; None leaves them
    /// all off.
    /// </summary>
    private void ChangeButtonSelect(ButtonSelectType _type)
    {
        Img_Btn_Selected_Info.gameObject.SetActive(false);
        Img_Icon_Selected_Info.gameObject.SetActive(false);

        Img_Btn_Selected_Upgrade.gameObject.SetActive(false);
        Img_Icon_Selected_Upgrade.gameObject.SetActive(false);

        Img_Btn_Selected_Break.gameObject.SetActive(false);
        Img_Icon_Selected_Break.gameObject.SetActive(false);

        switch (_type)
        {
            case ButtonSelectType.None:
                break;

            case ButtonSelectType.Upgrade:
                Img_Btn_Selected_Upgrade.gameObject.SetActive(true);
                Img_Icon_Selected_Upgrade.gameObject.SetActive(true);
                break;

            case ButtonSelectType.Info:
                Img_Btn_Selected_Info.gameObject.SetActive(true);
                Img_Icon_Selected_Info.gameObject.SetActive(true);
                break;

            case ButtonSelectType.Break:
                Img_Btn_Selected_Break.gameObject.SetActive(true);
                Img_Icon_Selected_Break.gameObject.SetActive(true);
                break;
        }
    }



    #endregion

    #region EventCallback

    private void OnHideAllEquipButtonSelectState(params object[] _objs)
    {
        // An empty slot has nothing selected, so the message is ignored there.
        if (__HeroEquip == null)
        {
            return;
        }

        ChangeButtonSelect(ButtonSelectType.None);
    }

    /// <summary>
    /// After a break succeeds, only the break label and red dots refresh, not the whole slot.
    /// </summary>
    private void OnPyxBreak(params object[] _objs)
    {
        RefreshBreakLevel();
        RefreshRedPoint();
    }

    /// <summary>
    /// After an upgrade succeeds, only the strengthen label and red dots refresh.
    /// </summary>
    private void OnPyxUp(params object[] _objs)
    {
        RefreshStrengthLevel();
        RefreshRedPoint();
    }

    private void OnPlayEffect(params object[] _objs)
    {
        // The first message argument must be a boxed int instance id. The effect plays only in the
        // slot whose equip id matches it.
        if (_objs != null && _objs[0] != null && __HeroEquip != null && (int)_objs[0] == __HeroEquip.InstanceId)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Img_ItemIcon.gameObject, "E_UI_HeroEquip", 1);
        }
    }

    //刷新小红点
    private void RefreshRedPoint()
    {
        // Three hints are computed: a better equip exists, the equip can upgrade, or it can break
        // under the level gate. The slot dot shows if any of them holds, and each button shows its
        // own. The recommendation lookup uses the equip's refEquipData.Slot rather than the Slot
        // field.
        if (__HeroEquip == null)
        {
            Img_RedPoint.gameObject.SetActive(false);
            return;
        }

        HeroEquip recommendedEquip = Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)__HeroEquip.refEquipData.Slot, __HeroEquip);
        bool isNeedChangeEquip = recommendedEquip != null && recommendedEquip.InstanceId != __HeroEquip.InstanceId;
        bool isCanStregthen = __HeroEquip.CheckPyxCanUpgrade();
        bool isCanBreak = __HeroEquip.CheckPyxCanBreak() && (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(48).TeamLevelNeed);

        Img_RedPoint.gameObject.SetActive(isNeedChangeEquip || isCanStregthen || isCanBreak);
        Img_RedPoint_Info.gameObject.SetActive(isNeedChangeEquip);
        Img_RedPoint_Up.gameObject.SetActive(isCanStregthen);
        Img_RedPoint_Braek.gameObject.SetActive(isCanBreak);
    }

    #endregion


    /// <summary>
    /// 快捷通道
    /// </summary>
    public void QuicklySkipByEquipMaster(EquipMasterType _type)
    {
        // Jumps straight into the upgrade or break panel for this slot's equip, skipping the
        // priority logic of the slot click. It hides the Pyx02 top slot directly, and the
        // following SetButtonList(true) does the same.
        if (Slot == EquipmentType.Pyx02)
        {
            ParentWin.SetTopEquipSlotActive(false);
        }
        HeroEquipWin.CurEquip = __HeroEquip;
        ParentWin.HideAllButtonList();
        SetButtonList(true);

        // Closes the tooltip and the Equip* windows first. Any other EquipMasterType value opens
        // no panel and leaves the highlights as they were.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);

        switch (_type)
        {
            case EquipMasterType.RelicTranscend:
                ChangeButtonSelect(ButtonSelectType.Break);
                Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
                Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftBreakWin");
                break;
            case EquipMasterType.RelicUpgrade:
                ChangeButtonSelect(ButtonSelectType.Upgrade);
                Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftStrengthWin");
                Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
                break;
        }
    }

}
