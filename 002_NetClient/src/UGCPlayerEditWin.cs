/*
 * Shows trap and turret cost as current/limit text. Each limit comes from RefFloatIslandRank,
 * indexed by the FloatIsland building's level. The cost texts are filled when AddSubscribe runs.
 * After open, the return and tear-down buttons are wired and the WindowOpen animation plays; the
 * listeners are removed before close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UGCPlayerEditWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnReturn;
    private Button btnTearDown;
    private Text txtTrapCost;
    private Text txtTurretCost;
    private Animator mAnimator;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // The tear-down button is found under Go_Win, while the other controls are found from the
        // window root.
        GameObject go_win = transform.Find("Go_Win").gameObject;
        btnReturn = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        btnTearDown = UGUITool.GetChildControl<Button>(go_win, "Btn_TrapRemove");
        txtTrapCost = UGUITool.GetChildControl<Text>(gameObject, "Go_TipTrap/Txt_Limit");
        txtTurretCost = UGUITool.GetChildControl<Text>(gameObject, "Go_TipTurret/Txt_Limit");
        mAnimator = gameObject.GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnReturn.onClick.AddListener(BtnBack_OnClick);
        btnTearDown.onClick.AddListener(BtnTrapTearDown_OnClick);
        // Needs an Animator on the window root that has a state named WindowOpen.
        mAnimator.Play("WindowOpen");
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnTearDown.onClick.RemoveAllListeners();
        btnReturn.onClick.RemoveAllListeners();

    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Fills both cost texts once the window's subscriptions are set up.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        RefreshTrapCost();
        RefreshTurretCost();
    }

    private void BtnBack_OnClick()
    {

    }

    private void BtnTrapTearDown_OnClick()
    {

    }

    private void OnTrapOrTurretChange()
    {
        RefreshTrapCost();
        RefreshTurretCost();

    }

    private void RefreshTrapCost()
    {
        int curTrapCost = 0;
        int maxTrapLimit = 0;

        // The level is read fresh on each refresh, so the limit follows the FloatIsland building's
        // level at that moment.
        int castleLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData
            (BuildingType.FloatIsland).level.Value;

        maxTrapLimit = RefFloatIslandRank.GetRefData(castleLevel).trapCostLimit;

        txtTrapCost.text = curTrapCost + "/" + maxTrapLimit;
    }

    private void RefreshTurretCost()
    {
        int curTurretCost = 0;
        int maxTurrentLimit = 0;

        int castleLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData
            (BuildingType.FloatIsland).level.Value;

        // Same lookup as RefreshTrapCost, but reads turretCostLimit from the rank entry.
        maxTurrentLimit = RefFloatIslandRank.GetRefData(castleLevel).turretCostLimit;

        txtTurretCost.text = curTurretCost + "/" + maxTurrentLimit;
    }

    /// <summary>
    /// Escape is routed to the return-button handler and is consumed only while the window is fully
    /// opened.
    /// </summary>
    public bool OnEscapeClick()
    {

        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }
}
