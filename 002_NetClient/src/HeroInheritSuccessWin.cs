/*
 * Shows the outcome of an inheritance held in a HeroInheritSuccessBiz. It draws a title styled for
 * diamond or gold, the rate as a percentage, the receiving hero's portrait, eight before/after
 * values and any refunded items. Everything is drawn once, through InitWindowInfo, when the biz is
 * attached. A UI effect is started before the window opens and stopped before it closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HeroInheritSuccessWin -- Result window of Hero Inheritance
/// </summary>
public class HeroInheritSuccessWin : UIBaseWindow {
    // Sender Hero
    private Text txtTitle;
    private Image imgTextBgBlue;
    private Image imgTextBgGreen;
    private Image imgTitleLeft;
    private Image imgTitleRight;
    private Text txtConversionRate;

    // Result
    private HeroPortraitCtrl heroPortrait;
    /// <summary>
    /// Eight before/after pairs; pair i is bound to Go_Attribute{i} and filled in the order used by
    /// DrawValueDifference.
    /// </summary>
    private TextCouple[] textSet;

    // Refund
    private UnityEngine.GameObject goRefund;
    private ItemSlotCtrl[] itemRefund;

    // base
    private HeroInheritSuccessBiz biz;

    #region Override Window Logic
    protected override void OnInitGUI() {
        base.OnInitGUI();

        // Sender Hero
        txtTitle = this.GetChildControl<Text>("Go_HeroInheritSuccess/Go_Title/Txt_Title");
        imgTitleLeft = this.GetChildControl<Image>("Go_HeroInheritSuccess/Go_Title/Txt_Title/Img_Label_L");
        imgTitleRight = this.GetChildControl<Image>("Go_HeroInheritSuccess/Go_Title/Txt_Title/Img_Label_R");
        imgTextBgBlue = this.GetChildControl<Image>("Go_HeroInheritSuccess/Go_Title/Img_Bg_Blue");
        imgTextBgGreen = this.GetChildControl<Image>("Go_HeroInheritSuccess/Go_Title/Img_Bg_Green");
        txtConversionRate = this.GetChildControl<Text>("Go_HeroInheritSuccess/Txt_InheritType");

        // Result
        heroPortrait = this.GetChildControl<HeroPortraitCtrl>("Go_HeroInheritSuccess/HeroHeadPortraitCtrl");
        textSet = new TextCouple[8];
        for (int i = 0; i < textSet.Length; i++) {
            textSet[i] = new TextCouple();
            textSet[i].BindController(transform.Find("Go_HeroInheritSuccess/Go_AttributeList/Go_Attribute" + i).gameObject);
        }

        // Refund
        goRefund = transform.Find("Go_HeroInheritSuccess/Go_Item").gameObject;
        // Passing true also collects slots that are inactive at this point; DrawRefund then shows
        // or hides each one by index.
        itemRefund = transform.Find("Go_HeroInheritSuccess/Go_Item/Go_ItemList").GetComponentsInChildren<ItemSlotCtrl>(true);
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1f, true, winInfo.windowType, 0);
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        biz = windowBiz as HeroInheritSuccessBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
    }

    protected override void OnPreClose() {
        // Stops the effect started in OnPreOpen, which was attached to this same game object.
        Singleton<SFXPlay>.Instance.Stop(gameObject);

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
        // Any type other than Diamond is styled and rated as gold.
        var isDiamond = biz.type == HeroInheritBiz.InhertType.Diamond;

        // Sender Hero
        RefIcon.SetSprite(imgTitleLeft, isDiamond ? "level_up_1" : "level_up_2");
        RefIcon.SetSprite(imgTitleRight, isDiamond ? "level_up_1" : "level_up_2");
        txtTitle.text = isDiamond ? GameMessage.GetLang("HeroInheritResult0") : GameMessage.GetLang("HeroInheritResult1");
        // Exactly one of the two backgrounds is shown: green for diamond, blue otherwise.
        imgTextBgBlue.gameObject.SetActive(!isDiamond);
        imgTextBgGreen.gameObject.SetActive(isDiamond);
        var conversionRate = isDiamond ? Singleton<GeneralDefine>.Instance.diamondInheritRate : Singleton<GeneralDefine>.Instance.goldInheritRate;
        // The rate is shown as a truncated percentage; for example, 0.8 becomes (int)80, passed as
        // the text argument 80%.
        txtConversionRate.text = GameMessage.GetLang("HeroInheritRate", (int)(conversionRate * 100) + "%");
        txtConversionRate.color = isDiamond ? Constant.CatColorGreen : Constant.CatColorRed;

        DrawHeroPortrait();
        DrawValueDifference();
        DrawRefund();
    }

    /// <summary>
    /// Set target portrait
    /// </summary>
    private void DrawHeroPortrait() {
        var newData = biz.newData;
        // Rank and level come from newData, while the star level comes from the hero's current
        // data.
        var heroTo = HeroModule.BizHero.GetBoHeroData(biz.actorId);
        heroPortrait.SetContent(biz.actorId, newData.rankLevel, newData.level, heroTo.starLevel);
    }

    /// <summary>
    /// Draw value change
    /// </summary>
    private void DrawValueDifference() {
        // Nothing is computed here; both data sets are taken as given from the biz.
        var oldData = biz.oldData;
        var newData = biz.newData;

        textSet[0].Draw(oldData.level, newData.level);
        textSet[1].Draw(oldData.specialSkill, newData.specialSkill);
        textSet[2].Draw(oldData.mobaSkill01, newData.mobaSkill01);
        textSet[3].Draw(oldData.mobaSkill02, newData.mobaSkill02);
        textSet[4].Draw(oldData.rageSkill, newData.rageSkill);
        textSet[5].Draw(oldData.weaponLevel, newData.weaponLevel);
        textSet[6].Draw(oldData.breakLevel, newData.breakLevel);
        textSet[7].Draw(oldData.rankLevel, newData.rankLevel);
    }

    /// <summary>
    /// Init reward list
    /// </summary>
    private void DrawRefund() {
        var data = biz.rewardList;
        // A null or empty list hides the whole refund section.
        if (data == null || data.Count == 0) {
            goRefund.SetActive(false);
            return;
        }
        goRefund.SetActive(true);

        // The first data.Count slots are shown and filled in order and the rest are hidden; for
        // example, 3 rewards and 5 slots show slots 0 to 2 and hide 3 and 4. Rewards beyond the
        // number of slots are not shown.
        for (int i = 0; i < itemRefund.Length; i++) {
            if (i < data.Count) {
                itemRefund[i].gameObject.SetActive(true);
                itemRefund[i].Init(data[i]);
            } else {
                itemRefund[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Txt_Num0 shows the old value and Txt_Num1 the new one, both written as plain integers.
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
            this.txtOld.text = _old.ToString();
            this.txtNew.text = _new.ToString();
        }
    }
}
