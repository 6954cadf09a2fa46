/*
 * Lets the player arrange buildings on camp positions. OnInitGUI finds the texts, buttons and one
 * CampBtnCtrl per default position, and initializes four sub-panels. AddSubscribe takes the
 * CampEditBiz passed with the window, binds its reactive values to texts and panels, and hands
 * each position info to the matching button. If no biz came with the window, it requests camp info
 * and binds nothing. Button listeners are added in OnPreOpen and removed in OnPreClose, which also
 * disposes the biz. Entering edit mode opens the arrange panel for an empty position or the change
 * panel for an occupied one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CampEditWin : UIBaseWindow
{
    private Text mTxtPlayerLevel;
    private Text mTxtPlayerName;
    private Button mBtnSave;
    private Button mBtnView;
    private Text mTxtCrystalNum;

    private List<CampBtnCtrl> mBtnCtrlList = new List<CampBtnCtrl>();

    private CampEditArrangeCtrl mCampEditArrangeCtrl;
    private CampBuildingChange mCampBuildingChange;
    private CampBuildingToolTipCtrl mCampBuildingTooltipCtrl;
    private CampPosInfoTooltip mSelectedPosToolTipCtrl;

    private CampEditBiz mCampEditBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
		GameObject goEditWin = transform.Find ("Go_EditWin").gameObject;
		GameObject goEdit = transform.Find ("Go_EditWin/Go_Edit").gameObject;

		mTxtPlayerLevel = UGUITool.GetChildControl<Text> (goEditWin, "Go_Title/Go_Name/Txt_PlayerLevel");
		mTxtPlayerName = UGUITool.GetChildControl<Text> (goEditWin, "Go_Title/Go_Name/Txt_PlayerName");
		mTxtCrystalNum = UGUITool.GetChildControl<Text> (goEdit, "Go_Resource/Txt_Num");

		// The button order follows GetDefPositionIds, and AddSubscribe indexes these buttons in
		// the biz's position order, so the two lists must line up and the biz must not report more
		// positions than there are buttons.
		List<int> positionIds = RefPositionForUGC.GetDefPositionIds ();
		for (int i = 0; i < positionIds.Count; ++i) {
			RefPositionForUGC mRefPos = RefPositionForUGC.GetRefData (positionIds [i]);
			CampBtnCtrl mCampBtnCtrl = UGUITool.GetChildControl<CampBtnCtrl>( goEdit , mRefPos.relationButton );
			mBtnCtrlList.Add(mCampBtnCtrl);
		}

		mBtnSave = UGUITool.GetChildControl<Button> (goEditWin, "Btn_Save");
		mBtnView = UGUITool.GetChildControl<Button> (goEditWin, "Btn_View");

        mCampEditArrangeCtrl = UGUITool.GetChildControl<CampEditArrangeCtrl>(gameObject, "Go_Arrangement");
        mCampEditArrangeCtrl.InitGUI();
        mCampBuildingChange = UGUITool.GetChildControl<CampBuildingChange>(gameObject, "Go_Change");
        mCampBuildingChange.OnInitGUI();
        mCampBuildingTooltipCtrl = UGUITool.GetChildControl<CampBuildingToolTipCtrl>(gameObject, "BuildingToolTip");
        mCampBuildingTooltipCtrl.OnInitGUI();
        mSelectedPosToolTipCtrl = UGUITool.GetChildControl<CampPosInfoTooltip>(gameObject, "SelectedPosInfoToolTip");
        mSelectedPosToolTipCtrl.OnInitGUI();
    }
    protected override  void OnPreOpen()
	{
        base.OnPreOpen();
		// Adding listeners here and removing them all in OnPreClose keeps repeated opens from
		// stacking handlers.
		mBtnSave.onClick.AddListener (BtnSave_OnClick);
		mBtnView.onClick.AddListener (BtnView_OnCLick);
	}

	protected override void OnAfterOpen()
	{
        base.OnAfterOpen();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        mBtnSave.onClick.RemoveAllListeners();
        mBtnView.onClick.RemoveAllListeners();

        // AddSubscribe may not have found a biz; if the window opened without one, this is null.
        if (mCampEditBiz != null)
        {
            mCampEditBiz.Dispose();
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // windowBiz is whatever was passed when the window opened; without a CampEditBiz the
        // handlers below are never subscribed.
        mCampEditBiz = windowBiz as CampEditBiz;
        if (mCampEditBiz == null)
        {
            CampEditBiz.QueryCampInfo(true);
            return;
        }
        // Each subscription goes into the inherited subscribe list.
        subscribe.Add(mCampEditBiz.mTeamLevel.Subscribe(x => OnTeamLevel_Change(x)));
        subscribe.Add(mCampEditBiz.mTeamName.Subscribe(x => OnTeamName_Change(x)));
        subscribe.Add(mCampEditBiz.mInEdit.Subscribe(x => OnEditStateChange(x)));
        subscribe.Add(mCampEditBiz.mSwitchFrame.Subscribe(x => OnSwitchFrame(x)));
        subscribe.Add(mCampEditBiz.mCampChange.Subscribe(x => OnCampChange(x)));
        subscribe.Add(mCampEditBiz.mCrystalNum.Subscribe(x => OnCrystalChange(x)));
        subscribe.Add(mCampEditBiz.mCurSelectedData.Subscribe(x => OnCurSelectedBuildingItemChange(x)));
        subscribe.Add(mCampEditBiz.mCurSelectedPosInfo.Subscribe(x => OnCurSelectedPosChange(x)));

        var mPosInfoList = mCampEditBiz.GetAllBuildingPosInfo();
        for (int i = 0; i < mPosInfoList.Count; ++i)
        {
            mBtnCtrlList[i].InitCtrl(mPosInfoList[i], mCampEditBiz);
        }
    }
    private void BtnSave_OnClick()
	{
        // A full camp is committed at once; otherwise a confirm box asks whether to go on with
        // positions still empty, the first callback does nothing and the second commits.
        if (mCampEditBiz.CheckFull() == true)
        {
            mCampEditBiz.CommitCampChange();
            return;
        }
        GameMessage.ConfirmCancelBox("还有兵营（或陷阱）未布置，是否继续？", "取消", "确认", delegate () { },
            delegate ()
            {
                mCampEditBiz.CommitCampChange();
            });
        return;
    }
	
	private void BtnView_OnCLick()
	{
        // Closes the edit, main and resource windows, switches the dungeon mode to UGC, then opens
        // TeamEditWin with a new attacker-side TeamEditBiz after clearing TeamEditWin.WindowNames.
        UIWindowController.Instance.CloseWindow("CampEditWin", true);
        UIWindowController.Instance.CloseWindow("MainWin", true);
        UIWindowController.Instance.CloseWindow("ResourceWin", true);
        DungeonMgr.Instance.EDungeonType = EDungeonType.UGCMode;

        TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
        TeamEditWin.WindowNames.Clear();
        UIWindowController.Instance.OpenWindow("TeamEditWin", biz);
    }
	private void OnTeamLevel_Change(int teamLevel)
	{
		mTxtPlayerLevel.text = "Lv." + teamLevel;
	}
	private void OnTeamName_Change(string name)
	{
		mTxtPlayerName.text = name;
	}
	private void OnEditStateChange(bool inEdit)
	{
        // Leaving edit mode hides all three edit panels.
        if (inEdit == true)
        {
            // Reads mCurSelectedPosInfo.Value, which must be non-null when edit mode starts.
            if (mCampEditBiz.mCurSelectedPosInfo.Value.mUGCBuildingData.Value == null)
            {
                mCampEditArrangeCtrl.gameObject.SetActive(true);
                mCampEditArrangeCtrl.InitCtrl(mCampEditBiz);
            }
            else
            {
                mCampBuildingChange.gameObject.SetActive(true);
                mCampBuildingChange.InitCtrl(mCampEditBiz, mCampEditBiz.mCurSelectedPosInfo.Value);
            }
        }
        else
        {
            mCampEditArrangeCtrl.gameObject.SetActive(false);
            mCampBuildingChange.gameObject.SetActive(false);
            mCampBuildingTooltipCtrl.gameObject.SetActive(false);
        }
    }
    private void OnSwitchFrame(bool switchFrame)
    {
        // Reacts only to true while editing, and swaps the change panel for the arrange panel.
        if (switchFrame == false) return;
        if (mCampEditBiz.mInEdit.Value == false) return;
        mCampEditArrangeCtrl.gameObject.SetActive(true);
        mCampEditArrangeCtrl.InitCtrl(mCampEditBiz);
        mCampBuildingChange.gameObject.SetActive(false);
    }
	private void OnCampChange(bool campChange)
	{
		// Both buttons are hidden first so exactly one ends up visible: Save when there are
		// changes, View otherwise.
		mBtnSave.gameObject.SetActive (false);
		mBtnView.gameObject.SetActive (false);
        if (campChange == true)
        {
            mBtnSave.gameObject.SetActive(true);
        }
        else
        {
            mBtnView.gameObject.SetActive(true);
        }
	}
    private void OnCrystalChange(int crystalNum)
    {
        mTxtCrystalNum.text = crystalNum.ToString();
    }

    private void OnCurSelectedBuildingItemChange(UGCBuildingData buildingData)
    {
        if (mCampEditBiz.mInEdit.Value == false) return;
        if (buildingData == null) return;
        mCampBuildingTooltipCtrl.gameObject.SetActive(true);
        mCampBuildingTooltipCtrl.InitCtrl(buildingData);

        // The index places the tooltip at x = -2.7 + index × 1.8, e.g. index 2 gives x = 0.9; with
        // index -1 the tooltip stays active at its previous position.
        int index = mCampEditBiz.IndexOfData(buildingData);
        if (index == -1)
        {
            CatDebugger.Log("index = -1");
            return;
        }
        mCampBuildingTooltipCtrl.gameObject.transform.position = new Vector3(-2.7f + index * 1.8f, -2.6f, 200f);
    }

    private void OnCurSelectedPosChange(UGCBuildingPositionInfo posInfo)
    {
        // The tooltip is hidden for no selection or for a position with no building.
        if (posInfo == null || posInfo.mUGCBuildingData.Value == null)
        {
            mSelectedPosToolTipCtrl.gameObject.SetActive(false);
            return;
        }
        mSelectedPosToolTipCtrl.InitCtrl(posInfo);
        mSelectedPosToolTipCtrl.gameObject.SetActive(true);
    }

    
}
