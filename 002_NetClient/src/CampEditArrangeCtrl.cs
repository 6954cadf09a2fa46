/*
 * Builds the camp-edit arrangement panel for the position currently selected in CampEditBiz.
 * InitCtrl reads the position's build type from the reference data, picks the barrack or trap item
 * prefab and label, and instantiates one CampBuildingItemCtrl for each building the biz offers for
 * that type. Confirm asks the biz to save; tapping the background mask resets the current position
 * and ends editing. InitGUI must run before the panel is enabled, because OnEnable uses the
 * buttons it binds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CampEditArrangeCtrl : MonoBehaviour
{
	private Button mBtnBg;
	private	Button mBtnConfirm;
	private Text mTxtArrangeDesc;
	private GameObject mGoBuildingItemList;

	private CampEditBiz mCampEditBiz;

	public void InitGUI()
	{
		mBtnBg = UGUITool.GetChildControl<Button>(gameObject,"Img_mask");
		mBtnConfirm = UGUITool.GetChildControl<Button>(gameObject,"Btn_Confirm");
		mTxtArrangeDesc = UGUITool.GetChildControl<Text>(gameObject,"Go_Arrangement/Txt_Desc");
		mGoBuildingItemList = transform.Find("Go_BuildingItemList").gameObject;
	}

	private void Awake ()
	{
	}

	private void OnEnable()
	{
		mBtnBg.onClick.AddListener(BtnBg_OnClick);
		mBtnConfirm.onClick.AddListener(BtnConfirm_OnClick);
	}

	private void OnDisable()
	{
		mBtnBg.onClick.RemoveAllListeners();
		mBtnConfirm.onClick.RemoveAllListeners();

		// Destroying the generated items here means an InitCtrl call after re-enabling starts from
		// an empty list instead of appending to the old one.
		Clear();
	}

	public void InitCtrl(CampEditBiz campEditBiz)
	{
		mCampEditBiz = campEditBiz;

		UGCBuildingPositionInfo curSelectedPosInfo = mCampEditBiz.mCurSelectedPosInfo.Value;

		RefPositionForUGC refPositionForUGC = RefPositionForUGC.GetRefData(curSelectedPosInfo.mPosId);

		string buildingDesc = string.Empty;
		GameObject itemPrefab = null;
		// Any build type other than barrack uses the trap prefab and label.
		if(refPositionForUGC.buildType == BuildType.barrack)
		{
			itemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_CampBuildingBarrack",false,true);
			buildingDesc = "兵营";
		}
		else
		{
			itemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_CampBuildingTrap",false,true);
			buildingDesc = "陷阱";
		}

		mTxtArrangeDesc.text = buildingDesc;

		List<UGCBuildingData> ugcBuildingDataList = mCampEditBiz.GetOptionalBuildingDataByType(refPositionForUGC.buildType);

		for(int i=0;i<ugcBuildingDataList.Count;i++)
		{
			GameObject goBuilding = GameObject.Instantiate(itemPrefab);
			UGUITool.SetParentEx(mGoBuildingItemList.transform,goBuilding.transform);
			// Items are named by their list index, for example BuildingItem_0.
			goBuilding.name = "BuildingItem_" + i;
			goBuilding.SetActive(true);

			CampBuildingItemCtrl buildingCtrl = goBuilding.GetComponent<CampBuildingItemCtrl>();
			buildingCtrl.InitCtrl(ugcBuildingDataList[i],mCampEditBiz);
		}
	}

	public void BtnConfirm_OnClick()
	{
		mCampEditBiz.SaveCampEdit();
	}

	public void BtnBg_OnClick()
	{
		mCampEditBiz.ResetCurPosInfo();
		mCampEditBiz.EndEditCamp();
	}

	private void Clear()
	{
		// The count is read once. Destroy takes effect only at the end of the frame, so the child
		// indices stay valid for the whole loop.
		int count = mGoBuildingItemList.transform.childCount;
		for(int i=0;i<count;i++)
		{
			GameObject child = mGoBuildingItemList.transform.GetChild(i).gameObject;
			Destroy(child);
		}
	}
}
