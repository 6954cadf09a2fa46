/*
 * Shows, for the two heroes picked in a shared HeroInheritBiz, the receiving hero's eight values
 * now and what they would become after inheritance. When the biz is attached, and again whenever
 * its sender, receiver or inheritance-type events fire, InitWindowInfo picks the rate for the
 * current type, rebuilds both data sets in InitInheritData, and redraws the portrait and the eight
 * old/new text pairs. The events are hooked on open and unhooked before close. The window closes
 * itself as soon as either hero id is not positive.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HeroInheritPreviewWin -- Preview of Hero Inheritance
/// </summary>
public class HeroInheritPreviewWin : UIBaseWindow {
    private HeroPortraitCtrl heroPortrait;
    /// <summary>
    /// One old/new pair per drawn value; pair i is bound to the child Go_Attribute{i}, so the order
    /// used in DrawValueDifference must match the order of those objects.
    /// </summary>
    private TextCouple[] textSet;

    // base
    private HeroInheritBiz biz;
    private HeroInheritBiz.HeroInheritData currentData; // data of target hero before inherit
    private HeroInheritBiz.HeroInheritData previewData; // simulated data of target hero after inherit
    /// <summary>
    /// Multiplier applied to the sender's values; InitWindowInfo sets it and InitInheritData reads
    /// it, so it must be set before the data is rebuilt.
    /// </summary>
    private float conversionRate { get; set; }

    #region Override Window Logic
    protected override void OnInitGUI() {
        base.OnInitGUI();

        heroPortrait = this.GetChildControl<HeroPortraitCtrl>("Go_HoerInheritPreview/Go_Preview/HeroHeadPortraitCtrl");

        textSet = new TextCouple[8];
        for (int i = 0; i < textSet.Length; i++) {
            textSet[i] = new TextCouple();
            textSet[i].BindController(transform.Find("Go_HoerInheritPreview/Go_Preview/Go_AttributeList/Go_Attribute" + i).gameObject);
        }
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        // The biz is stored before the first draw; the handlers added in OnAfterOpen and removed
        // in OnPreClose both go through this same reference.
        biz = windowBiz as HeroInheritBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();

        // Any change of sender, receiver or inheritance type reruns the full refresh, so the
        // preview follows the selection while the window is open.
        biz.SenderSelectEvent += InitWindowInfo;
        biz.AccepterSelectEvent += InitWindowInfo;
        biz.inheritTypeChangeEvent += InitWindowInfo;
    }

    protected override void OnPreClose() {
        // Removes the same three handlers that were added on open, so a closed window is not
        // redrawn by later selections.
        biz.SenderSelectEvent -= InitWindowInfo;
        biz.AccepterSelectEvent -= InitWindowInfo;
        biz.inheritTypeChangeEvent -= InitWindowInfo;

        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }
    #endregion

    /// <summary>
    /// Init by biz
    /// </summary>
    private void InitWindowInfo() {
        // A non-positive id on either side means no complete pair is selected, so the window
        // closes instead of drawing; because this also runs from the events, clearing a selection
        // closes an open preview.
        if (biz.heroFrom <= 0 || biz.heroTo <= 0) {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return;
        }

        // Only the Diamond and Gold types assign a rate; any other value leaves conversionRate as
        // it was, which is 0 before the first assignment.
        switch ((HeroInheritBiz.InhertType)biz.inhertType) {
            case HeroInheritBiz.InhertType.Diamond:
                conversionRate = Singleton<GeneralDefine>.Instance.diamondInheritRate;
                break;
            case HeroInheritBiz.InhertType.Gold:
                conversionRate = Singleton<GeneralDefine>.Instance.goldInheritRate;
                break;
        }

        InitInheritData(biz.heroFrom, biz.heroTo);

        DrawHeroPortrait();
        DrawValueDifference();
    }

    /// <summary>
    /// Set target portrait
    /// </summary>
    private void DrawHeroPortrait() {
        var heroTo = HeroModule.BizHero.GetBoHeroData(biz.heroTo);
        // Rank and level come from the simulated result, but the star level is read from the
        // hero's current data because the preview does not compute a star value.
        heroPortrait.SetContent(biz.heroTo, previewData.rankLevel, previewData.level, heroTo.starLevel);
    }

    /// <summary>
    /// Draw value change
    /// </summary>
    private void DrawValueDifference() {
        textSet[0].Draw(currentData.level, previewData.level);
        textSet[1].Draw(currentData.specialSkill, previewData.specialSkill);
        textSet[2].Draw(currentData.mobaSkill01, previewData.mobaSkill01);
        textSet[3].Draw(currentData.mobaSkill02, previewData.mobaSkill02);
        textSet[4].Draw(currentData.rageSkill, previewData.rageSkill);
        textSet[5].Draw(currentData.weaponLevel, previewData.weaponLevel);
        textSet[6].Draw(currentData.breakLevel, previewData.breakLevel);
        textSet[7].Draw(currentData.rankLevel, previewData.rankLevel);
    }

    /// <summary>
    /// Calculate current and preview dataset of target hero based on heroFrom and heroTo
    /// </summary>
    private void InitInheritData(int _heroFrom, int _heroTo) {
        // Get hero infomation
        var heroFrom = HeroModule.BizHero.GetBoHeroData(_heroFrom);
        // Both heroes' base data and skill-training data are read. currentData copies the target's
        // eight values. For each value, previewData takes the sender's value times conversionRate,
        // truncated by the int cast, but never below the target's own value. Example: sender level
        // 61, rate 0.8, target level 50 gives (int)48.8 = 48, then Max(48, 50) = 50, so the target
        // keeps 50.
        var heroTo = HeroModule.BizHero.GetBoHeroData(_heroTo);
        var skillFrom = HeroModule.BizHero.GetHeroSkillTrainData(_heroFrom);
        var skillTo = HeroModule.BizHero.GetHeroSkillTrainData(_heroTo);

        // Target hero current Data
        this.currentData = new HeroInheritBiz.HeroInheritData() {
            level = heroTo.level,
            specialSkill = skillTo.specialLevel,
            mobaSkill01 = skillTo.mobaLevel01,
            mobaSkill02 = skillTo.mobaLevel02,
            rageSkill = skillTo.rageLevel01,
            weaponLevel = heroTo.uniqueWeaponLevel,
            breakLevel = heroTo.breakLevel,
            rankLevel = heroTo.rankLevel,
        };

        // Target hero preview Data
        this.previewData = new HeroInheritBiz.HeroInheritData() {
            level = UnityEngine.Mathf.Max((int)(heroFrom.level * conversionRate), heroTo.level),
            specialSkill = UnityEngine.Mathf.Max((int)(skillFrom.specialLevel * conversionRate), skillTo.specialLevel),
            mobaSkill01 = UnityEngine.Mathf.Max((int)(skillFrom.mobaLevel01 * conversionRate), skillTo.mobaLevel01),
            mobaSkill02 = UnityEngine.Mathf.Max((int)(skillFrom.mobaLevel02 * conversionRate), skillTo.mobaLevel02),
            rageSkill = UnityEngine.Mathf.Max((int)(skillFrom.rageLevel01 * conversionRate), skillTo.rageLevel01),
            weaponLevel = UnityEngine.Mathf.Max((int)(heroFrom.uniqueWeaponLevel * conversionRate), heroTo.uniqueWeaponLevel),
            breakLevel = UnityEngine.Mathf.Max((int)(heroFrom.breakLevel * conversionRate), heroTo.breakLevel),
            rankLevel = UnityEngine.Mathf.Max((int)(heroFrom.rankLevel * conversionRate), heroTo.rankLevel),
        };
    }

    /// <summary>
    /// Pair of Text labels under one attribute row: Txt_Num0 holds the value before and Txt_Num1
    /// the value after.
    /// </summary>
    private class TextCouple {
        GameObject parent;
        Text txtOld;
        Text txtNew;

        public TextCouple() {
        }

        /// <summary>
        /// Bind controls
        /// </summary>
        public void BindController(GameObject _parent) {
            this.parent = _parent;
            this.txtOld = parent.GetChildControl<Text>("Txt_Num0");
            this.txtNew = parent.GetChildControl<Text>("Txt_Num1");
        }

        /// <summary>
        /// Set text
        /// </summary>
        public void Draw(int _old, int _new) {
            // Values are written as plain integers with no formatting.
            this.txtOld.text = _old.ToString();
            this.txtNew.text = _new.ToString();
        }
    }
}
