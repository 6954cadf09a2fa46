/*
 * Shows the headquarters rank screen: current stats, the gain the next rank would bring,
 * experience, level, cup count, and an upgrade button. OnInitGUI finds every control by hierarchy
 * path, AddSubscribe takes the window's biz object and fills the view, and OnAfterOpen and
 * OnPreClose add and remove the button listeners. An upgrade click checks biz.CheckUpgradable and
 * then either sends the request or shows a tip for the failure code. On a successful reply, each
 * stat that rose against the previous rank's data plays an effect on its row before every section
 * is redrawn from biz.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class HeadquartersInfoWin : UIBaseWindow,IEscapeClickHandler
{
    #region Id
    private Button btnClose;
    private Button btnUpgrade;
    private Button btnRule;
    /// <summary>
    /// Image on the upgrade button; RefreshUpradeState grays it whenever CheckUpgradable fails, but
    /// the button stays clickable so a click can explain why.
    /// </summary>
    private ImageEffect imgEffecUpgrade;
    private Text txtLevel;
    private Text txtCup;
    private Slider sldExperience;
    private Text txtExperience;
    private Text txtProduceRatio;
    private Text txtMaxPopulation;
    private Text txtSpaceCount;
    private Text txtMaxTrapCount;
    private Text txtMaxTurretCount;
    private Text txtMaxBarrierCount;
    private Text txtWallAttack;
    private Text txtWallDefense;
    /// <summary>
    /// Effect anchors, one per attribute row; UpgradeCallBack plays the effect on a row whose stat
    /// grew, and OnPreClose stops them all.
    /// </summary>
    private GameObject goEffectProduce;
    private GameObject goEffectPopulation;
    private GameObject goEffectSpace;
    private GameObject goEffectTrap;
    private GameObject goEffectTurret;
    private GameObject goEffectBarrier;
    private GameObject goEffectWallAttack;
    private GameObject goEffectWallDefense;
    private Text txtRequireLevel;
    #endregion
    /// <summary>
    /// Source of every displayed value (rank data, next rank data, level, experience, cup) and of
    /// the upgrade check and request; set in AddSubscribe.
    /// </summary>
    private UGCHeadquartersInfoBiz biz;

    /// <summary>
    /// Paths must match the window's prefab hierarchy; a missing node makes transform.Find return
    /// null and the .gameObject access throw here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = gameObject.GetChildControl<Button>("Go_Info/Go_LayoutList/Btn_Close");
        btnUpgrade = gameObject.GetChildControl<Button>("Go_Info/Go_LayoutList/Go_Upgrade/Btn_Upgrade");
        btnRule = gameObject.GetChildControl<Button>("Go_Info/Go_LayoutList/Go_Cup/Btn_Rule");
        imgEffecUpgrade = gameObject.GetChildControl<ImageEffect>("Go_Info/Go_LayoutList/Go_Upgrade/Btn_Upgrade/Img_Btn");
        txtLevel = gameObject.GetChildControl<Text>("Go_Info/Go_LayoutList/Go_Upgrade/Go_Level/Txt_Level");
        txtCup = gameObject.GetChildControl<Text>("Go_Info/Go_LayoutList/Go_Cup/Txt_Num");
        sldExperience = gameObject.GetChildControl<Slider>("Go_Info/Go_LayoutList/Go_Upgrade/Go_Exp/Pgb_Exp");
        txtExperience = gameObject.GetChildControl<Text>("Go_Info/Go_LayoutList/Go_Upgrade/Go_Exp/Txt_Exp");
        txtRequireLevel = gameObject.GetChildControl<Text>("Go_Info/Go_LayoutList/Txt_RequireLevel");

        GameObject goAttributeList = transform.Find("Go_Info/Go_LayoutList/Go_AttributeList").gameObject;
        // Attribute rows are indexed by position in the prefab, not by field order: 0 produce, 1
        // barrier, 2 population, 3 space, 4 trap, 5 turret, 6 wall attack, 7 wall defense.
        txtProduceRatio = goAttributeList.GetChildControl<Text>("Go_Attribute0/Go_Value/Txt_Value");
        txtMaxBarrierCount = goAttributeList.GetChildControl<Text>("Go_Attribute1/Go_Value/Txt_Value");
        txtMaxPopulation = goAttributeList.GetChildControl<Text>("Go_Attribute2/Go_Value/Txt_Value");
        txtSpaceCount = goAttributeList.GetChildControl<Text>("Go_Attribute3/Go_Value/Txt_Value");
        txtMaxTrapCount = goAttributeList.GetChildControl<Text>("Go_Attribute4/Go_Value/Txt_Value");
        txtMaxTurretCount = goAttributeList.GetChildControl<Text>("Go_Attribute5/Go_Value/Txt_Value");
        txtWallAttack = goAttributeList.GetChildControl<Text>("Go_Attribute6/Go_Value/Txt_Value");
        txtWallDefense = goAttributeList.GetChildControl<Text>("Go_Attribute7/Go_Value/Txt_Value");

        // The effect anchors use the same row indexes as the value texts above, so each effect
        // sits beside its own stat.
        goEffectProduce = goAttributeList.transform.Find("Go_Attribute0/Go_UIEffect").gameObject;
        goEffectBarrier = goAttributeList.transform.Find("Go_Attribute1/Go_UIEffect").gameObject;
        goEffectPopulation = goAttributeList.transform.Find("Go_Attribute2/Go_UIEffect").gameObject;
        goEffectSpace = goAttributeList.transform.Find("Go_Attribute3/Go_UIEffect").gameObject;
        goEffectTrap = goAttributeList.transform.Find("Go_Attribute4/Go_UIEffect").gameObject;
        goEffectTurret = goAttributeList.transform.Find("Go_Attribute5/Go_UIEffect").gameObject;
        goEffectWallAttack = goAttributeList.transform.Find("Go_Attribute6/Go_UIEffect").gameObject;
        goEffectWallDefense = goAttributeList.transform.Find("Go_Attribute7/Go_UIEffect").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast must come before InitWindowInfo, which reads biz; if windowBiz is some other
        // type the as-cast yields null and the first refresh throws.
        biz = windowBiz as UGCHeadquartersInfoBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and all removed in OnPreClose, so opening the window again does
        // not stack duplicate handlers.
        btnUpgrade.onClick.AddListener(BtnUpgrade_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnRule.onClick.AddListener(BtnRule_OnClick);
    }
    
    protected override void OnPreClose()
    {
        btnUpgrade.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnRule.onClick.RemoveAllListeners();

        // Stops any upgrade effect still playing, so the closed window leaves no effect running.
        Singleton<SFXPlay>.Instance.Stop(goEffectPopulation);
        Singleton<SFXPlay>.Instance.Stop(goEffectProduce);
        Singleton<SFXPlay>.Instance.Stop(goEffectSpace);
        Singleton<SFXPlay>.Instance.Stop(goEffectTrap);
        Singleton<SFXPlay>.Instance.Stop(goEffectTurret);
        Singleton<SFXPlay>.Instance.Stop(goEffectBarrier);
        Singleton<SFXPlay>.Instance.Stop(goEffectWallAttack);
        Singleton<SFXPlay>.Instance.Stop(goEffectWallDefense);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnRule_OnClick()
    {
        // The rule window is shared with the async arena and is told which mode to describe
        // through the dungeon type passed to its biz.
        AsyncArenaRuleDescriptionBiz ruleDescriptionBiz = new AsyncArenaRuleDescriptionBiz(EDungeonType.UGCMode);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaRuleDescriptionWin", ruleDescriptionBiz);
    }
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    private void BtnUpgrade_OnClick()
    {
        int _faildId = 0;
        // The same check drives the grayed button and the next-rank preview; here its out code
        // picks the tip shown when it fails.
        if (biz.CheckUpgradable(out _faildId))
        {
            biz.RequestUprade(UpgradeCallBack);
        } else
        {
            ProcessUpgradeError(_faildId);
        }
    }

    private void UpgradeCallBack(bool _ok)
    {
        if (_ok)
        {
            // By the time the reply arrives biz.level and biz.rankInfo already describe the new
            // rank, so the rank at level - 1 is the one just left.
            RefFloatIslandRank _oldRankInfo = RefFloatIslandRank.GetRefData(biz.level - 1);

            // Each stat gets its effect only when it strictly increased; an equal or lower value
            // plays nothing.
            if (biz.rankInfo.CloudIronProduce - _oldRankInfo.CloudIronProduce > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectProduce, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            // The population stat is a list, so it counts as grown if the new rank has more
            // entries or any shared entry is larger; for example old [3,4] and new [3,5] have
            // equal counts, but index 1 rises and the effect plays.
            bool _havenGrow = (biz.rankInfo.cardCostLimit.Count - _oldRankInfo.cardCostLimit.Count) > 0;

            if (!_havenGrow)
            {
                // This loop runs only when the new list is not longer, and indexes the old list
                // with the new list's count.
                for (int i = 0; i < biz.rankInfo.cardCostLimit.Count; i++)
                {
                    if (biz.rankInfo.cardCostLimit[i] > _oldRankInfo.cardCostLimit[i])
                    {
                        _havenGrow = true;
                        break;
                    }
                }
            }
            if (_havenGrow)
            {
                // Only the population effect is stopped before it is replayed; the other rows call
                // PlayUIEffect directly.
                Singleton<SFXPlay>.Instance.Stop(goEffectPopulation);
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPopulation, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            if (biz.rankInfo.layoutGroundNum - _oldRankInfo.layoutGroundNum > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectSpace, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            if (biz.rankInfo.trapCostLimit - _oldRankInfo.trapCostLimit > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectTrap, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            if (biz.rankInfo.turretCostLimit - _oldRankInfo.turretCostLimit > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectTurret, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            if (biz.rankInfo.HorseFenceNum - _oldRankInfo.HorseFenceNum > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectBarrier, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            if (biz.rankInfo.CampPhysAtk - _oldRankInfo.CampPhysAtk > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectWallAttack, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            if (biz.rankInfo.CampHp - _oldRankInfo.CampHp > 0)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectWallDefense, "E_UI_UGC_Headquarters_1", 1, true, winInfo.windowType, 0);
            }

            // Redraws after the effects start, so the rows show the new rank's values and the
            // preview for the rank after it.
            RefreshProperty();
            RefreshExperienceInfo();
            RefreshUpradeState();
        }
    }

    #region refrsh ui
    private void InitWindowInfo()
    {
        // The cup count is set only here, when the window opens; an upgrade does not refresh it.
        txtCup.text = biz.cup.ToString();
        RefreshProperty();
        RefreshExperienceInfo();
        RefreshUpradeState();
    }

    private void RefreshProperty()
    {
        bool _showNext = false;
        int _faildId = 0;
        // The green gain markers are drawn only while an upgrade is possible; otherwise each row
        // shows just the current value.
        _showNext = biz.CheckUpgradable(out _faildId);

        DrawIncreasedProperty(txtProduceRatio, biz.rankInfo.CloudIronProduce, biz.nextRankInfo.CloudIronProduce, _showNext);
        DrawIncreasedProperty(txtMaxPopulation, biz.rankInfo.cardCostLimit, biz.nextRankInfo.cardCostLimit, _showNext);
        DrawIncreasedProperty(txtSpaceCount, biz.rankInfo.layoutGroundNum, biz.nextRankInfo.layoutGroundNum, _showNext);
        DrawIncreasedProperty(txtMaxTrapCount, biz.rankInfo.trapCostLimit, biz.nextRankInfo.trapCostLimit, _showNext);
        DrawIncreasedProperty(txtMaxTurretCount, biz.rankInfo.turretCostLimit, biz.nextRankInfo.turretCostLimit, _showNext);
        // The barrier count is the only stat drawn as a reduction, with a green minus sign when
        // the next rank's value is lower.
        DrawReducedProperty(txtMaxBarrierCount, biz.rankInfo.HorseFenceNum, biz.nextRankInfo.HorseFenceNum, _showNext);
        // Wall values are cast to int before they are compared, so any fractional part is dropped
        // from both the shown value and the difference.
        DrawIncreasedProperty(txtWallDefense, (int)biz.rankInfo.CampHp, (int)biz.nextRankInfo.CampHp, _showNext);
        DrawIncreasedProperty(txtWallAttack, (int)biz.rankInfo.CampPhysAtk, (int)biz.nextRankInfo.CampPhysAtk, _showNext);
    }

    private void RefreshExperienceInfo()
    {
        // The fill is experience over the current rank's requirement, clamped to 0..1; for example
        // 150 of 200 gives 0.75, and 250 of 200 still fills to 1.
        sldExperience.value = Mathf.Clamp01((float)biz.experience / biz.rankInfo.CastleUpgradeExp);
        txtExperience.text = StringUtil.StringBuild(biz.experience, "/", biz.rankInfo.CastleUpgradeExp);
        string _lvSting;
        // At or above maxLevel the level label shows the localized "Max" text instead of the level
        // number.
        if (biz.level >= biz.maxLevel)
        {

            _lvSting = StringUtil.StringBuild(GameMessage.GetLang("Max"));
        }
        else
        {
            _lvSting = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.level);
        }
        txtLevel.text = _lvSting;

        // The team level requirement line appears only while the player's team level is below this
        // rank's teamLevelLimit.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < biz.rankInfo.teamLevelLimit)
        {
            txtRequireLevel.gameObject.SetActive(true);
            txtRequireLevel.text = GameMessage.GetLang("$UGCPlayerLevelRequire", biz.rankInfo.teamLevelLimit);
        }
        else
        {
            txtRequireLevel.gameObject.SetActive(false);
        }
        
    }

    private void RefreshUpradeState()
    {
        int _faildId = 0;
        if (biz.CheckUpgradable(out _faildId))
        {
            imgEffecUpgrade.SetGray(false);
        }
        else
        {
            imgEffecUpgrade.SetGray(true);
        }
    }

    private void ProcessUpgradeError(int _errorId)
    {
        // Code 1 shows the castle experience tip and code 2 the level tip; any other code,
        // including 0, shows nothing.
        switch (_errorId)
        {
            case 1: { GameMessage.TipsMessage(GameMessage.GetLang("CastleExpLack"), 200f, 1.0f); break; }
            case 2: { GameMessage.TipsMessage(GameMessage.GetLang("LevelLackButton"), 200f, 1.0f); break; }
        }
    }
    #endregion

    private void DrawIncreasedProperty(Text _text,List<int> _nowSet, List<int> _nextSet, bool _showNext)
    {
        int _dif = 0;
        // The output has one entry per element of the next rank's list, even when the preview is
        // hidden.
        string[] _texts = new string[_nextSet.Count];
        int _now;
        int _next;
        for (int i = 0; i < _nextSet.Count; i++)
        {
            // Entries the current rank lacks count as 0; for example now [3] and next [3,2] with
            // the preview on give "3" and "0" followed by a green "+2".
            _now = i >= _nowSet.Count ? 0 : _nowSet[i];
            _next = _nextSet[i];
            _dif = _next - _now;
            // Only a positive gain is marked; an equal or smaller next value shows the bare
            // current number.
            _texts[i] = _dif > 0 && _showNext ? StringUtil.StringBuild(_now, Constant.CatColorStringGreen, "+", _dif, "</color>") : _now.ToString();
        }
        // Entries are joined with commas into one label, so a two-entry list reads like "3,4".
        _text.text = string.Join(",", _texts);
    }
    /// <summary>
    /// Single-value form: now 10 and next 12 with the preview on gives "10" followed by a green
    /// "+2"; a next value of 10 or less gives just "10".
    /// </summary>
    private void DrawIncreasedProperty(Text _text , int _now , int _next , bool _showNext)
    {
        int _dif = 0;
        _dif = _next - _now;
        _text.text = _dif > 0 && _showNext ? StringUtil.StringBuild(_now, Constant.CatColorStringGreen, "+", _dif, "</color>") : _now.ToString();
    }
    /// <summary>
    /// Mirror of the increase form for stats where a lower next value is the gain: now 5 and next 3
    /// gives "5" followed by a green "-2"; a next value of 5 or more shows just "5".
    /// </summary>
    private void DrawReducedProperty(Text _text, int _now, int _next, bool _showNext)
    {
        int _dif = 0;
        _dif = _now - _next;
        _text.text = _dif > 0 && _showNext ? StringUtil.StringBuild(_now, Constant.CatColorStringGreen, "-", _dif, "</color>") : _now.ToString();
    }
    public bool OnEscapeClick()
    {
        // Returns true only when it actually closed an opened window; in any other state it
        // returns false and does nothing.
        if (windowState == UIBaseWindow.WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
}
