/*
 * Shows a building's upgrade requirements, upgrade progress and the two upgrade buttons, all
 * driven by a BuildingUpgradeBiz taken from windowBiz. OnInitGUI finds the child controls and
 * wraps them in small view helpers. AddSubscribe then ties the biz's reactive upgrading flag,
 * building level and five condition flags to redraw methods. While an upgrade runs, Update
 * refreshes the progress bar and the fast-upgrade price every frame. Each change of upgrading
 * state swaps the requirement list for the progress view and cross-fades the normal and fast
 * buttons in named coroutines. Button listeners live from OnAfterOpen to OnPreClose, which also
 * stops those coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BuildingUpGradeWin : UIBaseWindow
{
    #region Component
    // top
    private Text txtNextLevel;

    // middle
    // upGradeRequirement
    private GameObject goRequireMent;
    /// <summary>
    /// Level-style rows (icon, description, level) are used for the team-level and other-building
    /// conditions.
    /// </summary>
    private RequirementStyle01 teamLevelRequire;
    private RequirementStyle01 buildingLevelRequire;
    /// <summary>
    /// Count-style rows (icon, amount) are used for the three currency costs.
    /// </summary>
    private RequirementStyle02 goldRequire;
    private RequirementStyle02 diamondRequire;
    private RequirementStyle02 crystalRequire;

    //upgrading special
    private UpgradingBehavior upgradingBehavior;

    // bottom
    // bottom - cost panel
    private UpgradeCostPanel upgradeCostPanel;


    // button
    private Button btnUpGrade;
    private Button btnFastUpGrade;
    private CanvasGroup canvasGroupUpgrade;
    private CanvasGroup canvasGroupFastUpgrade;
    #endregion

    #region Data
    /// <summary>
    /// Assigned in AddSubscribe, not in OnInitGUI, so Update and every redraw method depend on
    /// AddSubscribe having run first.
    /// </summary>
    private BuildingUpgradeBiz biz;
    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        //top
        // next level 
        txtNextLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_BG/Go_Title/Text_NextLevel");

        //middle
        // upgrade requirement 
        goRequireMent = this.transform.Find("Go_info/Go_UpGradeRequirement").gameObject;
        teamLevelRequire = new RequirementStyle01();
        teamLevelRequire.BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_TeamLv").gameObject);
        buildingLevelRequire = new RequirementStyle01();
        buildingLevelRequire.BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_BuildingLv").gameObject);
        goldRequire = new RequirementStyle02();
        goldRequire.BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_Gold").gameObject);
        diamondRequire = new RequirementStyle02();
        diamondRequire.BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_Diamond").gameObject);
        crystalRequire = new RequirementStyle02();
        crystalRequire.BindController(goRequireMent.transform.Find("Go_RequirementGrid/Go_Crystal").gameObject);

        //upgrading special
        upgradingBehavior = new UpgradingBehavior();
        upgradingBehavior.BindController(transform.Find("Go_info/Go_Upgrading").gameObject);

        //bottom
        upgradeCostPanel = new UpgradeCostPanel();
        upgradeCostPanel.BindController(transform.Find("Go_info").gameObject);


        //button
        btnUpGrade = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_UpGradeBtn/Btn_UpGrade");
        btnFastUpGrade = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade");
        // Each CanvasGroup is read from the same object as its button, so the fade coroutines
        // change the look and clickability of exactly these two buttons.
        canvasGroupUpgrade = UGUITool.GetChildControl<CanvasGroup>(gameObject, "Go_info/Go_UpGradeBtn/Btn_UpGrade");
        canvasGroupFastUpgrade = UGUITool.GetChildControl<CanvasGroup>(gameObject, "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and cleared in OnPreClose, so reopening the window
        // does not stack duplicate click handlers.
        btnUpGrade.onClick.AddListener(OnBtn_UpGrade);
        btnFastUpGrade.onClick.AddListener(BtnFastUpgrade_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as BuildingUpgradeBiz;
        // The upgrading flag is subscribed before the level, so the state switch (panel
        // visibility, fade, time text) is handled in that order whenever both emit.
        subscribe.Add(biz.buildingData.isUpgrading.Subscribe(x =>
        {
            OnUpgradeStateChange(x);
        }));
        subscribe.Add(biz.buildingData.level.Subscribe(x =>
        {
            OnBuildingLevelChange(x);
        }));
        subscribe.Add(biz.upGradeCondition01.Subscribe(x =>
        {
            OnUpgradeConditionChange01(x);
        }));
        subscribe.Add(biz.upGradeCondition02.Subscribe(x =>
        {
            OnUpgradeConditionChange02(x);
        }));
        subscribe.Add(biz.upGradeCondition03.Subscribe(x =>
        {
            OnUpgradeConditionChange03(x);
        }));
        subscribe.Add(biz.upGradeCondition04.Subscribe(x =>
        {
            OnUpgradeConditionChange04(x);
        }));
        subscribe.Add(biz.upGradeCondition05.Subscribe(x =>
        {
            OnUpgradeConditionChange05(x);
        }));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // The coroutines are started by string name, and only the string form of StopCoroutine
        // stops those, so a half-finished fade does not keep running after close.
        StopCoroutine("Co_SwitchToFastUpgrade");
        StopCoroutine("Co_SwitchToUpgrade");

        btnUpGrade.onClick.RemoveAllListeners();
        btnFastUpGrade.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

    }

    protected override void Update()
    {
        // Progress and fast-upgrade cost are recomputed every frame only while upgrading;
        // otherwise the cost panel shows time and needs no per-frame work.
        if (biz.buildingData.isUpgrading.Value)
        {
            upgradingBehavior.UpdateProgress(biz.buildingData.upGradeRemainTime.Value, biz.buildingData.upGradeTotalTime);
            int fastUpgradeCost = biz.CalCulateFastUpGradeCost(biz.buildingData.buildingId);
            // The player's diamond balance is passed along so the cost text can turn red when it
            // falls short.
            upgradeCostPanel.ShowFastUpgradeCost(fastUpgradeCost, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond));
        }
    }

    #region Event(UI)
    /// <summary>
    /// CheckUpgradable either allows the request or reports through typeCome which condition
    /// failed, 1 to 5 in the same order as the five requirement rows; any other code shows no tip.
    /// </summary>
    private void OnBtn_UpGrade()
    {
        int typeCome = 0;
        if (biz.CheckUpgradable(out typeCome))
        {
            biz.RequestUpGrade(UpgradeCallBack);
            return;
        }
        switch (typeCome)
        {
            case 1:
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfTeamLevel", biz.rankInfo.TeamLevelNeed), 200f);
                break;
            case 2:
                // The limiting building's display name is looked up so the tip can name which
                // building needs a higher level.
                RefBuildingInfo infoLimit = RefBuildingInfo.GetRefData(biz.rankInfo.LimitBuildingId);
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfBuildingLevel", GameMessage.GetLang(infoLimit.Name), biz.rankInfo.LimitBuildingLevel), 200f);
                break;
            case 3:
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfGlod"), 200f);
                break;
            case 4:
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfDiamond"), 200f);
                break;
            case 5:
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfCrystal"), 200f);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The success callback captures info, but it reads the level only when it runs, so after a
    /// completed fast upgrade the tip shows the level at that moment.
    /// </summary>
    private void BtnFastUpgrade_OnClick()
    {
        RefBuildingInfo info = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);

        System.Action tempFastUpgradeCallBack = delegate
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeSucceedTip",GameMessage.GetLang(info.Name),biz.buildingData.level.Value), 200f);
        };

        int fastUpgradeCost = biz.CalCulateFastUpGradeCost(biz.buildingData.buildingId);
        // A cost of zero switches to the free wording and passes null cost lists, so the confirm
        // box shows no price; otherwise it gets a one-entry list of {1} next to a one-entry list
        // holding the cost.
        bool isFree = fastUpgradeCost==0;
        string content = string.Empty;
        if (isFree)
        {
            content = GameMessage.GetLang("BuildingFastUpGradeFreeTip",GameMessage.GetLang(info.Name));
        }
        else
        {
            content = GameMessage.GetLang("BuildingFastUpGradeTip", GameMessage.GetLang(info.Name));
        }
        // Of the two delegates, the first does nothing and the second sends the fast-upgrade
        // request for the current building.
        GameMessage.CostConfirmCancelBox(content
            , delegate
            {

            }
            , delegate
            {
                biz.RequestFastUpGrade(biz.buildingData.buildingId, tempFastUpgradeCallBack);
            }
            , isFree ? null : new System.Collections.Generic.List<int>() { 1 }, isFree ? null : new System.Collections.Generic.List<int>() { fastUpgradeCost});
    }
    #endregion

    #region Event(other)
    private void UpgradeCallBack()
    {
      
    }
    #endregion

    #region Method(Rendering)
    /// <summary>
    /// Upgrading shows the progress view, hides the requirement grid and shows the currency cost;
    /// not upgrading does the reverse and fills in the time cost of the current rank before fading
    /// back to the normal button.
    /// </summary>
    private void OnUpgradeStateChange(bool _isUpgrading)
    {
        upgradingBehavior.SetActive(_isUpgrading);
        goRequireMent.SetActive(!_isUpgrading);
        upgradeCostPanel.Switch(_isUpgrading ? UpgradeCostPanel.ShowType.CurrencyNeed : UpgradeCostPanel.ShowType.TimeNeed);

        if (_isUpgrading)
            StartCoroutine("Co_SwitchToFastUpgrade");
        else
        {
            upgradeCostPanel.ShowUpgradeTimeNeed(biz.rankInfo.TimeCost);
            StartCoroutine("Co_SwitchToUpgrade");
        }


    }
    /// <summary>
    /// Every condition row is redrawn from its current flag, then UpdateUpGradeInfo refreshes the
    /// next-level text and hides or shows the currency rows for the new rank.
    /// </summary>
    private void OnBuildingLevelChange(int _level)
    {
        OnUpgradeConditionChange01(biz.upGradeCondition01.Value);
        OnUpgradeConditionChange02(biz.upGradeCondition02.Value);
        OnUpgradeConditionChange03(biz.upGradeCondition03.Value);
        OnUpgradeConditionChange04(biz.upGradeCondition04.Value);
        OnUpgradeConditionChange05(biz.upGradeCondition05.Value);
        UpdateUpGradeInfo();
        // A countdown's end stops the upgrade before the level rises: the time shown is the new
        // level's.
        if (!biz.buildingData.isUpgrading.Value)
            upgradeCostPanel.ShowUpgradeTimeNeed(biz.rankInfo.TimeCost);
    }

    /// <summary>
    /// While upgrading, the row is drawn as met whatever the flag holds; the empty icon key and
    /// description leave that row's existing icon and text unchanged.
    /// </summary>
    private void OnUpgradeConditionChange01(bool _value)
    {
        teamLevelRequire.DrawRequirement(
            string.Empty
            , string.Empty
            , biz.rankInfo.TeamLevelNeed
            , biz.buildingData.isUpgrading.Value ? true : _value);
    }
    private void OnUpgradeConditionChange02(bool _value)
    {
        // The icon comes from the rank table entry for the limiting building at the level it must
        // reach, and the name from that building's info entry.
        string buildingIconKey = RefNormalBuildingRank.GetRefData(biz.rankInfo.LimitBuildingId, biz.rankInfo.LimitBuildingLevel).IconId;

        string buildingName = GameMessage.GetLang(RefBuildingInfo.GetRefData(biz.rankInfo.LimitBuildingId).Name);

        buildingLevelRequire.DrawRequirement(
            buildingIconKey
            , buildingName
            , biz.rankInfo.LimitBuildingLevel
            , biz.buildingData.isUpgrading.Value? true: _value);
    }
    /// <summary>
    /// Currency rows follow the same rule: met during an upgrade, otherwise the flag decides white
    /// or red.
    /// </summary>
    private void OnUpgradeConditionChange03(bool _value)
    {
        goldRequire.DrawRequirement(string.Empty
           , biz.rankInfo.GoldCost
           , biz.buildingData.isUpgrading.Value ? true : _value);
    }
    private void OnUpgradeConditionChange04(bool _value)
    {
        diamondRequire.DrawRequirement(string.Empty
           , biz.rankInfo.DiamondCost
           , biz.buildingData.isUpgrading.Value ? true : _value);
    }
    private void OnUpgradeConditionChange05(bool _value)
    {
        crystalRequire.DrawRequirement(string.Empty
           , biz.rankInfo.CrystalCost
           , biz.buildingData.isUpgrading.Value ? true : _value);
    }
    #endregion

    #region Coroutine
    /// <summary>
    /// The fade runs for one second of frame time. Both buttons block no raycasts during the fade,
    /// so neither can be clicked mid-transition; only at the end does the normal button take input
    /// again. At curTime 0.5 both alphas are 0.5, and the final assignments snap them to exactly 1
    /// and 0 after the loop overshoots.
    /// </summary>
    private IEnumerator Co_SwitchToUpgrade()
    {
        canvasGroupUpgrade.alpha = 0;
        canvasGroupFastUpgrade.alpha = 1;

        canvasGroupUpgrade.blocksRaycasts = false;
        canvasGroupFastUpgrade.blocksRaycasts = false;


        float curTime=0;
        while (curTime < 1)
        {
            curTime += Time.deltaTime;
            canvasGroupUpgrade.alpha = Mathf.Clamp01((curTime / 1));
            canvasGroupFastUpgrade.alpha = 1-Mathf.Clamp01((curTime / 1));
            yield return null;
        }

        canvasGroupUpgrade.alpha = 1;
        canvasGroupFastUpgrade.alpha = 0;

        canvasGroupUpgrade.blocksRaycasts = true;
        canvasGroupFastUpgrade.blocksRaycasts = false;

        yield break;
    }
    /// <summary>
    /// Mirrors Co_SwitchToUpgrade in the other direction; at the end only the fast button is
    /// visible and clickable.
    /// </summary>
    private IEnumerator Co_SwitchToFastUpgrade()
    {
        canvasGroupUpgrade.alpha = 1;
        canvasGroupFastUpgrade.alpha = 0;

        canvasGroupUpgrade.blocksRaycasts = false;
        canvasGroupFastUpgrade.blocksRaycasts = false;

        float curTime = 0;
        while (curTime < 1)
        {
            curTime += Time.deltaTime;
            canvasGroupFastUpgrade.alpha=Mathf.Clamp01((curTime / 1));
            canvasGroupUpgrade.alpha = 1 - Mathf.Clamp01((curTime / 1));
            yield return null;
        }

        canvasGroupUpgrade.alpha = 0;
        canvasGroupFastUpgrade.alpha = 1;

        canvasGroupUpgrade.blocksRaycasts = false;
        canvasGroupFastUpgrade.blocksRaycasts = true;
        yield break;
    }

    #endregion

    /// <summary>
    /// Unlike the condition handlers, this draws every row from the raw condition flags with no
    /// upgrading override. The team-level and building rows are always shown, while a currency row
    /// is shown only when its cost is above zero. For example, GoldCost 0 hides the gold row, and
    /// DiamondCost 20 shows it with 20.
    /// </summary>
    protected virtual void UpdateUpGradeInfo()
    {

        txtNextLevel.text = biz.NextLevel.ToString();

        //1.require Player Level
        teamLevelRequire.DrawRequirement(
            string.Empty
            , string.Empty
            , biz.rankInfo.TeamLevelNeed
             , biz.upGradeCondition01.Value);


        //2.require another building Level or none
        string buildingIconKey = RefNormalBuildingRank.GetRefData(biz.rankInfo.LimitBuildingId, biz.rankInfo.LimitBuildingLevel).IconId;

        string buildingName = GameMessage.GetLang(RefBuildingInfo.GetRefData(biz.rankInfo.LimitBuildingId).Name);

        buildingLevelRequire.DrawRequirement(
            buildingIconKey
            , buildingName
            , biz.rankInfo.LimitBuildingLevel
            , biz.upGradeCondition02.Value);



        //3.require gold
        if (biz.rankInfo.GoldCost > 0)
        {
            goldRequire.SetActive(true);
            goldRequire.DrawRequirement(
            string.Empty
            , biz.rankInfo.GoldCost
            , biz.upGradeCondition03.Value);
        }
        else
        {
            goldRequire.SetActive(false);
        }

        //4.require diamond
        if (biz.rankInfo.DiamondCost > 0)
        {
            diamondRequire.SetActive(true);
            diamondRequire.DrawRequirement(
            string.Empty
            , biz.rankInfo.DiamondCost
            , biz.upGradeCondition04.Value);
        }
        else
        {
            diamondRequire.SetActive(false);
        }

        //5.require crystal
        if (biz.rankInfo.CrystalCost > 0)
        {
            crystalRequire.SetActive(true);
            crystalRequire.DrawRequirement(
            string.Empty
            , biz.rankInfo.CrystalCost
            , biz.upGradeCondition05.Value);
        }
        else
        {
            crystalRequire.SetActive(false);
        }
    }

    #region InnerClass
    /// <summary>
    /// Holds the controls under one requirement row and redraws them; BindController must be called
    /// before SetActive or DrawRequirement.
    /// </summary>
    public class RequirementStyle01
    {
        private GameObject parent;

        private Image imgIcon;
        private Text txtDescription;
        private Text txtLevel;
        private TrueFalseImage tfControl;

        public RequirementStyle01()
        {
        }

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            imgIcon = _parent.GetChildControl<Image>("Img_Icon");
            txtDescription = _parent.GetChildControl<Text>("Txt_Des");
            txtLevel = _parent.GetChildControl<Text>("Txt_Level");
            tfControl = _parent.GetChildControl<TrueFalseImage>("Go_TrueFalse");
        }

        public void SetActive(bool _parent)
        {
            this.parent.SetActive(_parent);
        }

        /// <summary>
        /// An empty icon key or description keeps what the row already shows. The level text is the
        /// localized LvKey plus the level, colored white when met and red when not, and the
        /// true/false image follows the same flag.
        /// </summary>
        public void DrawRequirement(string _iconKey, string _des, int _level, bool _able)
        {
            if (!string.IsNullOrEmpty(_iconKey))
                RefIcon.SetSprite(imgIcon, _iconKey);
            if (!string.IsNullOrEmpty(_des))
                txtDescription.text = _des;
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _level);
            txtLevel.color = _able ? Constant.CatColorWhite : Constant.CatColorRed;
            tfControl.Switch(_able);
        }
    }
    /// <summary>
    /// Same as RequirementStyle01 but shows a plain amount instead of a description and level.
    /// </summary>
    public class RequirementStyle02
    {
        private GameObject parent;

        private Image imgIcon;
        private Text txtNum;
        private TrueFalseImage tfControl;

        public RequirementStyle02()
        {
        }


        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            imgIcon = _parent.GetChildControl<Image>("Img_Icon");
            txtNum = _parent.GetChildControl<Text>("Txt_Count");
            tfControl = _parent.GetChildControl<TrueFalseImage>("Go_TrueFalse");
        }

        public void SetActive(bool _parent)
        {
            this.parent.SetActive(_parent);
        }

        /// <summary>
        /// The amount is printed as a plain number; the met flag sets white or red and switches the
        /// true/false image.
        /// </summary>
        public void DrawRequirement(string _iconKey, int _num, bool _able)
        {
            if (!string.IsNullOrEmpty(_iconKey))
                RefIcon.SetSprite(imgIcon, _iconKey);
            txtNum.text = _num.ToString();
            txtNum.color = _able ? Constant.CatColorWhite : Constant.CatColorRed;
            tfControl.Switch(_able);
        }
    }
    /// <summary>
    /// Drives the progress bar, countdown text and animated upgrading label shown while an upgrade
    /// is running.
    /// </summary>
    private class UpgradingBehavior
    {
        private GameObject parent;

        private Text txtUpgrading;
        private Slider sldProgress;
        private Text txtCountDown;

        private string[] upgradingTips;

        public UpgradingBehavior()
        {
            // The three label variants, with one to three trailing dots, are built once with the
            // language text in effect when the helper is constructed.
            upgradingTips = new string[3];
            upgradingTips[0] = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), ".");
            upgradingTips[1] = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), "..");
            upgradingTips[2] = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), "...");
        }

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            txtUpgrading = _parent.GetChildControl<Text>("Txt_Upgrading");
            sldProgress = _parent.GetChildControl<Slider>("Sld_UpgradeProgress");
            txtCountDown = _parent.GetChildControl<Text>("Txt_UpGradeTime");
        }

        public void SetActive(bool _active)
        {
            parent.gameObject.SetActive(_active);
        }

        /// <summary>
        /// The bar shows elapsed over total time; with total 100 and remain 25 it reads 0.75. The
        /// dot count cycles as the remaining seconds change: remain 10 picks index 1, two dots, and
        /// remain 9 picks index 0, one dot.
        /// </summary>
        public void UpdateProgress(int _remainTime, int _totalTime)
        {
            sldProgress.value = (_totalTime - _remainTime) / (float)_totalTime;
            txtUpgrading.text = upgradingTips[_remainTime % 3];
            txtCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(_remainTime);
        }
    }

    /// <summary>
    /// Toggles between the time-cost and currency-cost sub-panels under the info object and fills
    /// their texts.
    /// </summary>
    private class UpgradeCostPanel
    {
        private GameObject goCostTime;
        private Text txtTimeNeed;

        private GameObject goCurrencyCost;
        private Text txtCurrencyNeed;

        public UpgradeCostPanel()
        {
        }

        public void BindController(GameObject _parent)
        {
            goCostTime = _parent.transform.Find("Go_CostTime").gameObject;
            txtTimeNeed = _parent.GetChildControl<Text>("Go_CostTime/Txt_CountDown");

            goCurrencyCost = _parent.transform.Find("Go_CurrencyCost").gameObject;
            txtCurrencyNeed = _parent.GetChildControl<Text>("Go_CurrencyCost/Txt_CurrencyCost");
        }

        /// <summary>
        /// Exactly one of the two sub-panels is active after each call.
        /// </summary>
        public void Switch(ShowType _type)
        {
            goCostTime.SetActive(_type == ShowType.TimeNeed);
            goCurrencyCost.SetActive(_type == ShowType.CurrencyNeed);
        }

        /// <summary>
        /// A need of zero or less shows the localized Free text and returns before the color is
        /// set, so the text keeps its last color. Otherwise a need of 50 against 30 owned is shown
        /// in red, and 50 against 80 in white.
        /// </summary>
        public void ShowFastUpgradeCost(int _need, int _own)
        {
            if (_need <= 0)
            {
                txtCurrencyNeed.text = GameMessage.GetLang("Free");
                return;
            }
            txtCurrencyNeed.text = _need.ToString();
            txtCurrencyNeed.color = (_own < _need) ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        /// <summary>
        /// Seconds are formatted as hours, minutes and seconds by TimeUtil.
        /// </summary>
        public void ShowUpgradeTimeNeed(int _second)
        {
            txtTimeNeed.text = TimeUtil.ConvertSecondsToFormatStringHMS(_second);
        }

        /// <summary>
        /// Selects which sub-panel Switch shows: time before an upgrade starts, currency while one
        /// runs.
        /// </summary>
        public enum ShowType
        {
            TimeNeed,
            CurrencyNeed
        }
    }
    #endregion
}
