using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

/// <summary>
/// 阵营编辑里已有建筑的位置: the building's name and description, buttons to change it (to the
/// placement list) or take it off, and for a barrack the heroes of the UGC attack team that can be
/// stationed in it.
/// </summary>
public class CampBuildingChange : MonoBehaviour
{
    private Button mBtnBg;
    private Button mBtnChange;
    private Button mBtnRemove;
    private Text mTxtName;
    private Text mTxtDesc;
    private GameObject mGoHeroList;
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
        mGoHeroList = transform.Find("Go_HeroList").gameObject;
    }

    private void OnEnable()
    {
        mBtnBg.onClick.AddListener(BtnBg_OnClick);
        mBtnChange.onClick.AddListener(BtnChange_OnClick);
        mBtnRemove.onClick.AddListener(BtnRemove_OnClick);
    }

    private void OnDisable()
    {
        mBtnBg.onClick.RemoveAllListeners();
        mBtnChange.onClick.RemoveAllListeners();
        mBtnRemove.onClick.RemoveAllListeners();
        ClearHeroList();
    }

    public void InitCtrl(CampEditBiz _campEditBiz, UGCBuildingPositionInfo _posInfo)
    {
        mCampEditBiz = _campEditBiz;
        UGCBuildingData data = _posInfo.mUGCBuildingData.Value;
        string buildingName = string.Empty;
        string buildingDesc = string.Empty;
        if (data != null && data.mBuildType == BuildType.barrack)
        {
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

        ClearHeroList();
        bool isBarrack = _posInfo is UGCBarrackItem;
        mGoHeroList.SetActive(isBarrack);
        if (isBarrack)
        {
            CreateHeroList();
        }
    }

    private void CreateHeroList()
    {
        BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        GameObject itemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCCandidateHero", false, true);
        for (int i = 0; i < teamBiz.HeroList.Count; i++)
        {
            GameObject goHero = GameObject.Instantiate(itemPrefab) as GameObject;
            UGUITool.SetParentEx(mGoHeroList.transform, goHero.transform);
            goHero.name = "HeroItem_" + i;
            goHero.SetActive(true);
            UGCCandidateHeroInfoCtrl heroCtrl = goHero.AddMissingComponent<UGCCandidateHeroInfoCtrl>();
            heroCtrl.InitCtrl(BizHero.GetBoHeroInList(teamBiz.HeroList[i]), mCampEditBiz);
        }
    }

    private void ClearHeroList()
    {
        if (mGoHeroList == null)
        {
            return;
        }
        for (int i = 0; i < mGoHeroList.transform.childCount; i++)
        {
            Destroy(mGoHeroList.transform.GetChild(i).gameObject);
        }
    }

    private void BtnBg_OnClick()
    {
        mCampEditBiz.ResetCurPosInfo();
        mCampEditBiz.EndEditCamp();
    }

    private void BtnChange_OnClick()
    {
        mCampEditBiz.SwitchFrame();
    }

    private void BtnRemove_OnClick()
    {
        mCampEditBiz.RemoveCurBuilding();
    }
}
