/*
 * Runs the equipment star-upgrade window: it shows the current item's attributes, stars, phase bar
 * and success rate, and lets the player upgrade by hand or automatically. CurShowEquip changes
 * drive InitInfo and StarFate changes drive UpdateFate. ItemManager events refresh the stars, move
 * the phase bar and play the success animations. At subscribe time the window hands its slot and
 * gem lists to ItemManager, which then works on them directly. OnPreOpen attaches button listeners
 * and ItemManager events, and OnPreClose detaches them, so opens and closes must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class EquipUpgradeWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 装备列表
    /// 用于星级星阶刷新
    /// </summary>
    public List<Go_EquipSlot> _EquipList = new List<Go_EquipSlot>();
    /// <summary>
    /// 生成装备列表
    /// </summary>
    public List<Go_EquipGenItem> EquipGenItem = new List<Go_EquipGenItem>();
    #region 控件声明
    /// <summary>
    /// 装备名称
    /// </summary>
    private Text txtEquipName;
    /// <summary>
    /// 装备框
    /// </summary>
    private Image imgEquipquality;
    /// <summary>
    /// 装备图
    /// </summary>
    private Image imgEquipIcon;
    /// <summary>
    /// 状态框
    /// </summary>
    private Image imgEquipQualityFrame;

    /// <summary>
    /// 星级
    /// </summary>
    private Image[] StarOwner = new Image[5];

    /// <summary>
    /// 属性名称
    /// </summary>
    private Text[] txtAttrNames = new Text[MAX_BASICPROPERTY_COUNT];
    /// <summary>
    /// 属性当前数值
    /// </summary>
    private Text[] txtAttrValues = new Text[MAX_BASICPROPERTY_COUNT];
    /// <summary>
    /// 属性下一数值
    /// </summary>
    private Text[] txtAttrValuesAfter = new Text[MAX_BASICPROPERTY_COUNT];
    /// <summary>
    /// 阶级
    /// </summary>
    private GameObject[] Go_PhaseList = new GameObject[5];

    /// <summary>
    /// 成功概率
    /// </summary>
    private GameObject Go_Successrate;
    private Text txtSuccessrate;
    /// <summary>
    /// 当前装备阶级
    /// </summary>
    private Slider pgbPhase;

    private Text Txt_Static;
    private Text Txt_AddTip;
    /// <summary>
    /// 操作按钮
    /// </summary>
    private Button btnUpgrade;
    private Button btnAutoUpgrade;

    /// <summary>
    /// 当前装备配置
    /// </summary>
    private RefEquip refEquip;
    /// <summary>
    /// 飞星特效
    /// </summary>
    private EffectCtrl FlyEffect;

    /// <summary>
    /// UpdateStar and ChangeTip index the three attribute arrays by
    /// refEquip.BaseAttributeType.Count, so that count must not exceed this value. HikeupMove also
    /// reads index 1, so both entries must exist.
    /// </summary>
    const int MAX_BASICPROPERTY_COUNT = 2;//Z装备属性数量2条

    /// <summary>
    /// Matches the literal size 5 of StarOwner and Go_PhaseList. ClearSlot and ClearEffect also
    /// expect at least this many entries in _EquipList.
    /// </summary>
    const int MAX_Star = 5;
    #endregion

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtEquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_EquipName/Txt_EquipName");
        imgEquipquality = UGUITool.GetChildControl<Image>(gameObject, "Go_EquipRefine/Go_Equip/Img_Equipquality");
        imgEquipIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_EquipRefine/Go_Equip/Img_EquipIcon");
        imgEquipQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_EquipRefine/Go_Equip/Img_EquipQualityFrame");
        for (int i = 0; i < MAX_BASICPROPERTY_COUNT; i++)
        {
            // The same index fills both placeholders. For i = 0 this resolves
            // Go_attribute1/Txt_bfattribute_1.
            string name = string.Format("Go_EquipRefine/Go_attribute/Go_attribute{0}/Txt_bfattribute_{0}", i + 1, i + 1);
            txtAttrNames[i] = UGUITool.GetChildControl<Text>(gameObject, name);

            name = string.Format("Go_EquipRefine/Go_attribute/Go_attribute{0}/Txt_beforenum_{0}", i + 1, i + 1);
            txtAttrValues[i] = UGUITool.GetChildControl<Text>(gameObject, name);

            name = string.Format("Go_EquipRefine/Go_attribute/Go_attribute{0}/Txt_afternum_{0}", i + 1, i + 1);
            txtAttrValuesAfter[i] = UGUITool.GetChildControl<Text>(gameObject, name);
        }

        for (int i = 0; i < MAX_Star; i++)
        {
            string name = string.Format("Go_EquipRefine/Go_Star/Img_Star{0}", i + 1);
            StarOwner[i] = UGUITool.GetChildControl<Image>(gameObject, name);

            name = string.Format("Go_EquipRefine/Go_PhaseList/Go_Phase{0}", i + 1);
            Go_PhaseList[i] = transform.Find(name).gameObject;
        }

        Txt_Static = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_attribute/Txt_Static");
        Txt_AddTip = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_attribute/Txt_AddTip");
        Go_Successrate = transform.Find("Go_EquipRefine/Go_Successrate").gameObject;
        txtSuccessrate = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_Successrate/Txt_Successrate");
        pgbPhase = UGUITool.GetChildControl<Slider>(gameObject, "Go_EquipRefine/Go_PhaseList/Pgb_Phase");
        btnUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_EquipRefine/Btn_Upgrade");
        btnAutoUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_EquipRefine/Btn_AutoUpgrade");
    }

    /// <summary>
    /// 打开前注册按钮和事件
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // When HeroEquipWin is open and this window sits after it among its siblings, this window
        // takes HeroEquipWin's index. HeroEquipWin shifts one place later and so draws over this
        // window.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin") && gameObject.transform.GetSiblingIndex() > Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex())
        {
            gameObject.transform.SetSiblingIndex(Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin").transform.GetSiblingIndex());
        }
        // Listeners are added on every open and removed with RemoveAllListeners in OnPreClose.
        // Opening twice without a close would make one click run twice.
        btnUpgrade.onClick.AddListener(OnBtn_Upgrade);
        btnAutoUpgrade.onClick.AddListener(OnBtn_AutoUpgrade);
        // Each += here has a matching -= in OnPreClose. Without it, ItemManager would keep calling
        // this window after it closes.
        Singleton<ItemManager>.Instance.FinishedStar += UpdateStar;
        Singleton<ItemManager>.Instance.FinishedPhase += UpdateStarPhase;
        Singleton<ItemManager>.Instance.EqustarSucceed += StarSucceedEffect;
        Singleton<ItemManager>.Instance.EquPhaseSucceed += PhaseSucceedEffect;
    }

    /// <summary>
    /// 添加订阅
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(
            x =>
            {
                InitInfo(x);
            }));
        subscribe.Add(Singleton<ItemManager>.Instance.StarFate.Subscribe(
            x =>
            {
                UpdateFate(x);
            }
            ));
        // InitGen indexes EquipGenItem directly, so that list must already hold at least
        // ItemManager.MAX_Gen entries. After this, ItemManager writes to these same list objects.
        InitGen();
        Singleton<ItemManager>.Instance.EquipStarList = this._EquipList;
        Singleton<ItemManager>.Instance.EquipGenItem = this.EquipGenItem;
    }
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin");
            // Closing from Escape also broadcasts a message that clears the equipment buttons'
            // selection state.
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 刷新成功率
    /// </summary>
    /// <param name="_vale"></param>
    private void UpdateFate(float _vale)
    {

        // Reads the current StarFate value, rounds it to two decimals, multiplies by 100,
        // truncates to int and clamps to 0–100. For example, 0.5 shows "50 %", and 1.234 becomes
        // 123 and is clamped to "100 %".
        txtSuccessrate.text = string.Format("{0} %", Mathf.Clamp((int)((System.Math.Round(Singleton<ItemManager>.Instance.StarFate.Value, 2)) * 100), 0, 100));
    }
    /// <summary>
    /// 刷新面板星级
    /// </summary>
    /// <param name="_equip">传入的装备 防止CurEquip找不到</param>
    private void UpdateStar(HeroEquip _equip)
    {
        Singleton<ItemManager>.Instance.GetNextStarorStarPhase(_equip.StarLv.Value, _equip.StarPhase.Value);
        int star = _equip.StarLv.Value;
        // The static text and the add tip are mutually exclusive: the static one shows only at the
        // maximum star.
        Txt_Static.gameObject.SetActive(_equip.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar);
        Txt_AddTip.gameObject.SetActive(_equip.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar);
        int i, x, atterAddValue, item;
        // Uses refEquip, which InitInfo sets before its own call here. When FinishedStar fires,
        // the attribute count comes from the last item InitInfo received, while the values come
        // from _equip.
        for (i = 0; i < refEquip.BaseAttributeType.Count; i++)
        {
            txtAttrNames[i].text = _equip.refEquipData.GetBasePropertyName(i);
            // HikeupString and HikeupNum feed the floating gain popup built in Hikeup.
            HikeupString[i] = _equip.refEquipData.GetBasePropertyName(i);
            x = (int)_equip.refEquipData.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, _equip.StarLv.Value, _equip.StarPhase.Value, _equip.UnlockSlotLevel);
            txtAttrValues[i].text = string.Format("+{0}", x);
            txtAttrValuesAfter[i].gameObject.SetActive(_equip.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar);

            if (_equip.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar)
            {
                // The preview uses the next star, capped at 15, with phase 0. If the current value
                // is +120 and the next is +150, the after text shows "+150" and HikeupNum stores
                // 30. At the maximum star both Hikeup arrays keep their earlier values.
                item = Mathf.Clamp(_equip.StarLv.Value + 1, 0, 15);
                atterAddValue = (int)_equip.refEquipData.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, item, 0, _equip.UnlockSlotLevel);
                txtAttrValuesAfter[i].text = string.Format("+{0}", atterAddValue);
                HikeupNum[i] = atterAddValue - x;
            }
        }
        Go_Successrate.SetActive(_equip.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar);
        for (i = 0; i < Go_PhaseList.Length; i++)
        {
            // Only the phase marker at index flat − 1 is shown, so flat 3 shows Go_Phase3 alone. A
            // flat of 0 or above 5 hides them all.
            Go_PhaseList[i].SetActive(i == Singleton<ItemManager>.Instance.flat - 1);
        }

        // The tier is star / 5 and the filled count is star % 5. Star 7 gives level 1, filledCount 2:
        // stars 0 and 1 use tier 2 and the rest tier 1. The filled tier is capped at 3.
        int level = star / 5;
        int filledCount = star % 5;
        for (int j = 0; j < MAX_Star; j++)
        {

            // Star 0 gives Icon_Star_Lv_0 on every star. Star 15 gives level 3 with none filled,
            // so all five use Icon_Star_Lv_3.
            string spriteName = j >= filledCount ? level.ToString() : Mathf.Clamp(level + 1, 0, 3).ToString();

            RefIcon.SetSprite(StarOwner[j], string.Format("Icon_Star_Lv_{0}", spriteName));
        }
    }

    /// <summary>
    /// 刷新阶级
    /// </summary>
    /// <param name="_equip"></param>
    private void UpdateStarPhase(HeroEquip _equip)
    {
        int phase = Mathf.Clamp(_equip.StarPhase.Value, 0, MAX_Star);//进度条根据阶级转为0-1的值
        float value = phase / Singleton<ItemManager>.Instance.flat;
        // After a star success, the bar is pushed to full once and the flag is cleared, so the
        // next phase event tweens normally. Reaching 1 sets off the Flyback reset in
        // OnUpdateTween.
        if (Singleton<ItemManager>.Instance.isEqustarSucceed)
        {
            value = 1;
            Singleton<ItemManager>.Instance.isEqustarSucceed = false;
        }
        // iTween calls OnUpdateTween on this object by name for 0.35 s. Renaming that method would
        // stop the bar from moving without any compile error.
        iTween.ValueTo(pgbPhase.gameObject, iTween.Hash("from", pgbPhase.value, "to", value, "time", 0.35f, "onupdate", "OnUpdateTween", "onupdatetarget", gameObject));
    }

    private void OnUpdateTween(float _value)
    {
        pgbPhase.value = _value;
        // Once the tween reaches full, Flyback waits 0.3 s and empties the bar for the next phase
        // cycle.
        if (_value >= 1)
            StartCoroutine("Flyback");
    }
    IEnumerator Flyback()
    {
        yield return new WaitForSeconds(0.3f);
        pgbPhase.value = 0;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    /// <summary>
    /// 刷新装备具体信息
    /// </summary>
    /// <param name="_equip">传入的装备 防止CurEquip找不到</param>
    private void InitInfo(HeroEquip _equip)
    {
        // A null item leaves the panel as it was.
        if (_equip == null) return;
        RefUniformItem refItem = RefUniformItem.GetRefdata(_equip.refEquipData.ItemID);
        txtEquipName.text = GameMessage.GetLang(refItem.Name);
        // The name colour comes from the item's uniform ref data quality, while the frame sprites
        // use refItem.Quality. Quality must be a valid index into Constant.QualityColor.
        txtEquipName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        RefIcon.SetSprite(imgEquipIcon, refItem.Icon);
        RefIcon.SetSprite(imgEquipquality, string.Format("equipQualityBG_{0}", refItem.Quality));
        RefIcon.SetSprite(imgEquipQualityFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
        // refEquip must be set before UpdateStar, which reads its attribute count. ClearSlot
        // unloads every slotted gem and zeroes StarFate, so switching items starts with empty
        // slots.
        this.refEquip = _equip.refEquipData;
        ClearSlot();
        UpdateStar(_equip);
        int phase = Mathf.Clamp(_equip.StarPhase.Value, 0, MAX_Star);
        // Set directly without a tween, so a newly shown item does not animate its phase bar.
        pgbPhase.value = phase / Singleton<ItemManager>.Instance.flat;
    }
    /// <summary>
    /// 初始化装备生成物
    /// </summary>
    private void InitGen()
    {
        // Gem items get consecutive indices starting at 16: item 0 gets 16, item 1 gets 17, and so
        // on.
        int index = 16;
        for (int i = 0; i < Singleton<ItemManager>.Instance.MAX_Gen; i++)
        {
            EquipGenItem[i].InitInfo(index);
            index++;
        }
    }
    /// <summary>
    /// 放入一枚装备的回调函数
    /// </summary>
    /// <param name="_isOk"></param>
    private void EquipAddStarCallBack(bool _isOk)
    {
        // Re-enables the button whether or not the add succeeded. It was disabled in
        // OnBtn_Upgrade.
        UGUITool.AcceptRaycast(btnUpgrade.gameObject);
    }
    private void OnBtn_Upgrade()
    {

        if (!Prompt(btnUpgrade, true))
        {
            return;
        }
        // Blocks further clicks until EquipAddStar reports back through EquipAddStarCallBack.
        UGUITool.IgnoreRaycast(btnUpgrade.gameObject);
        Singleton<ItemManager>.Instance.EquipAddStar(EquipAddStarCallBack);
    }
    /// <summary>
    /// The checks run in this order: maximum star, gem availability, then zero success rate. The
    /// zero-rate check applies only when _isAuto is true, which is the manual button's call. A
    /// StarFate of 0.004 rounds to 0 and is refused there.
    /// </summary>
    bool Prompt(Button _button, bool _isAuto = false)
    {
        // With no item shown, the maximum-star check is skipped and the gem check decides.
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value != null && Singleton<ItemManager>.Instance.CurShowEquip.Value.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlMax"));
            return false;
        }
        if (!Singleton<ItemManager>.Instance.IsHaveGen())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlStoneLack"));
            return false;
        }
        if (Math.Round(Singleton<ItemManager>.Instance.StarFate.Value, 2) <= 0 && _isAuto)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlSuccessZero"));
            return false;
        }

        return true;
    }
    private void OnBtn_AutoUpgrade()
    {
        if (!Prompt(btnAutoUpgrade))
        {
            return;
        }
        // Ignores clicks for 0.5 s. Slots are cleared, unloading gems and zeroing StarFate, before
        // ItemManager fills them itself.
        UGUITool.IgnoreRaycast(btnAutoUpgrade.gameObject, 0.5f);
        ClearSlot();
        Singleton<ItemManager>.Instance.AutoUpgrade();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnUpgrade.onClick.RemoveAllListeners();
        btnAutoUpgrade.onClick.RemoveAllListeners();
        Singleton<ItemManager>.Instance.FinishedStar -= UpdateStar;
        Singleton<ItemManager>.Instance.FinishedPhase -= UpdateStarPhase;
        Singleton<ItemManager>.Instance.EqustarSucceed -= StarSucceedEffect;
        Singleton<ItemManager>.Instance.EquPhaseSucceed -= PhaseSucceedEffect;
        ClearSlot();
        ClearEffect();
    }
    /// <summary>
    /// 清空槽位
    /// </summary>
    private void ClearSlot()
    {
        for (int i = 0; i < MAX_Star; i++)
        {
            // Each of the five slots returns its gem id to ItemManager and is then emptied.
            Singleton<ItemManager>.Instance.UnloadGen(_EquipList[i].SlotItem.Value);
            _EquipList[i].SlotItem.Value = 0;
        }
        Singleton<ItemManager>.Instance.StarFate.Value = 0;
    }
    private void ClearEffect()
    {

        for (int i = 0; i < MAX_Star; i++)
        {
            _EquipList[i].InitEffect();
        }
        for (int i = 0; i < Singleton<ItemManager>.Instance.MAX_Gen; i++)
        {
            EquipGenItem[i].StopEffect();
        }
        StopLightEffect();
    }
    void PhaseSucceedEffect()
    {
        // A phase success refreshes star and phase at once, with none of the fly animation used
        // for a star success.
        Singleton<ItemManager>.Instance.RefreshStar();
        Singleton<ItemManager>.Instance.RefreshPhase();
    }
    #region  提升Hikeup
    GameObject hikeup = null;
    int[] HikeupNum = new int[MAX_BASICPROPERTY_COUNT];
    string[] HikeupString = new string[MAX_BASICPROPERTY_COUNT];
    void Hikeup()
    {
        // Built on first use and kept in hikeup for later calls.
        if (hikeup == null)
        {
            hikeup = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup", false, true));
        }
        hikeup.transform.SetParent(gameObject.transform);
        hikeup.transform.localScale = Vector3.one * 0.8f;
        hikeup.transform.position = imgEquipIcon.transform.position + new Vector3(3, 1, 0);
        hikeup.GetComponent<TxtHikeup>().Initinfo(HikeupString, HikeupNum);
        hikeup.SetActive(true);
        // ScaleAdd adds the current 0.8 scale, so the popup grows to 1.6 over 0.2 s.
        iTween.ScaleAdd(hikeup, hikeup.transform.localScale, 0.2f);
        StartCoroutine("HikeupMove", hikeup);
    }
    //Txt_Hikeup实现动画
    IEnumerator HikeupMove(GameObject _hikeup)
    {
        yield return new WaitForSeconds(0.4f);
        // After a 0.4 s hold, the popup shrinks to zero over 0.5 s. It also moves to 0.5 above the
        // second attribute value over 0.4 s, and then AnimationEnd receives it by name.
        iTween.ScaleTo(_hikeup, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "EaseType", iTween.EaseType.easeInBack));

        Vector3 offset = new Vector3(0, 0.5f, 0);
        iTween.MoveTo(_hikeup, iTween.Hash("position", txtAttrValues[1].transform.position + offset, "EaseType", iTween.EaseType.easeInBack, "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", _hikeup));
    }
    void AnimationEnd(GameObject _hikeup)
    {
        UnityEngineExtends.Destroy(_hikeup);
    }
    #endregion
    #region 变化后的特效
    /// <summary>
    /// Each shown attribute value is re-enabled, flashes, and pops from 1.5 back to normal scale in
    /// 0.2 s.
    /// </summary>
    void ChangeTip()
    {
        for (int i = 0; i < refEquip.BaseAttributeType.Count; i++)
        {
            txtAttrValues[i].gameObject.SetActive(true);
            Singleton<SFXPlay>.Instance.PlayUIEffect(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4", 1, true, winInfo.windowType);
            txtAttrValues[i].gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            iTween.ScaleTo(txtAttrValues[i].gameObject, Vector3.one, 0.2f);
        }
    }
    /// <summary>
    /// 关闭闪光界面
    /// </summary>
    void StopLightEffect()
    {
        // Stops the flash on every value slot, not only the shown ones, plus the two icon effects
        // that FlyToStar starts.
        for (int i = 0; i < txtAttrValues.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4");
        }
        Singleton<SFXPlay>.Instance.Stop(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_4");
        Singleton<SFXPlay>.Instance.Stop(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_5");
    }
    void StarSucceedEffect()
    {
        // Input stays blocked for the whole sequence until OpenRaycaster runs at the end of
        // FlyToStar.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        StartCoroutine("FlyToStar");
    }
    IEnumerator FlyToStar()
    {
        // Timeline: phase refresh at 0.6 s, icon effects at 0.9 s, flight from 1.2 s, star burst
        // at 1.8 s, and value flash and star refresh at 2.1 s.
        yield return new WaitForSeconds(0.6f);
        Singleton<ItemManager>.Instance.RefreshPhase();
        yield return new WaitForSeconds(0.3f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_4", 1, true, winInfo.windowType);
        FlyEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_5", 1, true, winInfo.windowType);
        yield return new WaitForSeconds(0.3f);
        // The target star is StarLv % 5 minus one, with 0 mapping to the fifth star. StarLv 7
        // flies to index 1 and StarLv 10 to index 4. This relies on StarLv already holding the new
        // level.
        int index = Singleton<ItemManager>.Instance.CurShowEquip.Value.StarLv.Value % 5;
        index = index == 0 ? 4 : Mathf.Clamp(index - 1, 0, 4);
        iTween.MoveTo(FlyEffect.gameObject, iTween.Hash("position", StarOwner[index].transform.position, "EaseType", iTween.EaseType.easeInBack, "time", 0.5f));
        yield return new WaitForSeconds(0.6f);
        Singleton<SFXPlay>.Instance.Stop(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_5");
        Singleton<SFXPlay>.Instance.PlayUIEffect(StarOwner[index].gameObject, "E_UI_EquipUpGrade_6", 1, true, winInfo.windowType);
        yield return new WaitForSeconds(0.3f);
        ChangeTip();
        Singleton<ItemManager>.Instance.RefreshStar();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
    }
    #endregion
}
