/*
 * Fills the panel for a position that already holds a building and routes its four buttons to
 * CampEditBiz. OnInitGUI finds the controls, OnEnable hooks the clicks and OnDisable unhooks them.
 * InitCtrl reads the position's building once, with no subscription, so the name and description
 * shown do not follow later changes until InitCtrl is called again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 阵营编辑里已有建筑的位置
/// The building's name and description, buttons to change it (to the
/// placement list) or take it off, and for a barrack a button that opens the hero candidates
/// (UGCCandidateWin) to station one in it.
/// </summary>
public class CampBuildingChange : MonoBehaviour
{
    private Button mBtnBg;
    private Button mBtnChange;
    private Button mBtnRemove;
    private Text mTxtName;
    private Text mTxtDesc;
    private Button mBtnStation;
    /// <summary>
    /// Set only by InitCtrl. Every button handler uses it without a null check, so InitCtrl has to
    /// run before any button can be pressed.
    /// </summary>
    private CampEditBiz mCampEditBiz;

    /// <summary>
    /// Must run before the object is enabled, because OnEnable hooks the buttons found here.
    /// </summary>
    public void OnInitGUI()
    {
        mBtnBg = UGUITool.GetChildControl<Button>(gameObject, "Img_mask");
        mBtnChange = UGUITool.GetChildControl<Button>(gameObject, "Btn_Change");
        mBtnRemove = UGUITool.GetChildControl<Button>(gameObject, "Btn_Remove");
        mTxtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        mTxtDesc = UGUITool.GetChildControl<Text>(gameObject, "Txt_Desc");
        mBtnStation = UGUITool.GetChildControl<Button>(gameObject, "Btn_Station");
    }

    private void OnEnable()
    {
        mBtnBg.onClick.AddListener(BtnBg_OnClick);
        mBtnChange.onClick.AddListener(BtnChange_OnClick);
        mBtnRemove.onClick.AddListener(BtnRemove_OnClick);
        mBtnStation.onClick.AddListener(BtnStation_OnClick);
    }

    private void OnDisable()
    {
        mBtnBg.onClick.RemoveAllListeners();
        mBtnChange.onClick.RemoveAllListeners();
        mBtnRemove.onClick.RemoveAllListeners();
        mBtnStation.onClick.RemoveAllListeners();
    }

    public void InitCtrl(CampEditBiz _campEditBiz, UGCBuildingPositionInfo _posInfo)
    {
        mCampEditBiz = _campEditBiz;
        // Only the current value is read here. An empty position, or a build type other than
        // barrack or trap, leaves the name and description empty.
        UGCBuildingData data = _posInfo.mUGCBuildingData.Value;
        string buildingName = string.Empty;
        string buildingDesc = string.Empty;
        if (data != null && data.mBuildType == BuildType.barrack)
        {
            // The reference row is looked up by building class and current level, so a level-2
            // barrack shows the text of its level-2 entry.
            RefBarrackForUGC barrackInfo = RefBarrackForUGC.GetRefBarrackForUGCByType(data.mBuildingClass, data.mLevel.Value);
            buildingName = barrackInfo.barrackName;
            buildingDesc = barrackInfo.barrackDesc;
        }
        else if (data != null && data.mBuildType == BuildType.trap)
        {
            RefTrapForUGC trapInfo = RefTrapForUGC.GetRefTrapForUGCByType(data.mBuildingClass, data.mLevel.Value);
            buildingName = trapInfo.trapName;
            buildingDesc = trapInfo.trapDesc;
        }
        mTxtName.text = buildingName;
        mTxtDesc.text = buildingDesc;
        // Whether the station button shows depends on the position object being a UGCBarrackItem,
        // not on the build type read above.
        mBtnStation.gameObject.SetActive(_posInfo is UGCBarrackItem);
    }

    private void BtnBg_OnClick()
    {
        // The current position is reset in the biz before the edit is ended, in that order.
        mCampEditBiz.ResetCurPosInfo();
        mCampEditBiz.EndEditCamp();
    }

    private void BtnChange_OnClick()
    {
        mCampEditBiz.SwitchFrame();
    }

    private void BtnRemove_OnClick()
    {
        // Takes the building off whatever position the biz holds as current, not one passed from
        // this panel.
        mCampEditBiz.RemoveCurBuilding();
    }

    private void BtnStation_OnClick()
    {
        // The candidate window gets this panel's CampEditBiz as its argument.
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCandidateWin", mCampEditBiz);
    }
}
