/*
 * Shows one selectable building entry in the camp-edit list; CampEditArrangeCtrl creates it and
 * calls InitCtrl with a building and the shared CampEditBiz. InitCtrl stores both, subscribes to
 * the biz's current selection and fills in the icon, name and remaining count. A click asks the
 * biz to select this entry's building, and the selection stream then turns each entry's
 * Img_Selected on or off. The click listener is added on enable and removed on disable, and
 * disabling also disposes the subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;

public class CampBuildingItemCtrl : MonoBehaviour
{
	private Image mImgBuilding;
	private Button mBtnBuilding;
	private Image mImgSelected;
	private Text mTxtNum;
	private Text mTxtName;
	private GameObject mGoNum;

	private UGCBuildingData mBuildingData;

	private CampEditBiz mCampEditBiz;

	/// <summary>
	/// Holds the selection subscription. It is emptied in both InitCtrl and OnDisable, so a second
	/// InitCtrl call leaves only one live subscription.
	/// </summary>
	protected List<IDisposable> subscribe = new List<IDisposable>();
	
#region MonoBehaviour
	private void Awake ()
	{
		mImgBuilding = UGUITool.GetChildControl<Image>(gameObject,"Img_Building");
		mBtnBuilding = UGUITool.GetChildControl<Button>(gameObject,"Img_Bg");
		mImgSelected = UGUITool.GetChildControl<Image>(gameObject,"Img_Selected");
		mTxtNum = UGUITool.GetChildControl<Text>(gameObject,"Img_Numbase/Txt_Num");
		mTxtName = UGUITool.GetChildControl<Text>(gameObject,"Txt_Name");
		mGoNum = transform.Find("Img_Numbase").gameObject;
	}
	
	private void OnEnable()
	{
		mBtnBuilding.onClick.AddListener(BtnBuilding_OnClick);
	}
	
	private void OnDisable()
	{
		for(int i=subscribe.Count-1;i>=0;i--)
		{
			subscribe[i].Dispose();
		}
		subscribe.Clear();
		
		mBtnBuilding.onClick.RemoveAllListeners();
	}
#endregion

	public void InitCtrl(UGCBuildingData buildingData,CampEditBiz campEditBiz)
	{
		mCampEditBiz = campEditBiz;
		mBuildingData = buildingData;

		for(int i=subscribe.Count-1;i>=0;i--)
		{
			subscribe[i].Dispose();
		}
		subscribe.Clear();
		subscribe.Add(mCampEditBiz.mCurSelectedData.Subscribe(x => {
			OnCurSelectedBuildingDataChange(x);
		}));

		ShowBuildingInfo();
	}

	private void BtnBuilding_OnClick()
	{
		mCampEditBiz.SetSelectedItem(mBuildingData);
	}

	private void ShowBuildingInfo()
	{
		string buildingIcon = string.Empty;
		string buildingName = string.Empty;
		// Build types other than barrack and trap leave both the icon name and the building name
		// as empty strings.
		if(mBuildingData.mBuildType == BuildType.barrack)
		{
			BarrackData barrackData = mBuildingData as BarrackData;
			buildingIcon = barrackData.refBarrackForUGC.barrackIcon;
			buildingName = barrackData.refBarrackForUGC.barrackName;
		}
		else if(mBuildingData.mBuildType == BuildType.trap)
		{
			TrapData trapData = mBuildingData as TrapData;
			buildingIcon = trapData.refTrapForUGC.trapIcon;
			buildingName = trapData.refTrapForUGC.trapName;
		}

		RefIcon.SetSprite(mImgBuilding,buildingIcon);
		mTxtName.text = buildingName;

		// The badge shows how many copies are not yet placed: a total of 3 with 1 in use shows
		// "2". A remainder of 0 or 1 hides the badge entirely.
		int number = mBuildingData.mTotalNum.Value - mBuildingData.mInUseNum.Value;
		if(number > 1)
		{
			mGoNum.SetActive(true);
			mTxtNum.text = number.ToString();
		}
		else
		{
			mGoNum.SetActive(false);
		}

	}

	private void OnCurSelectedBuildingDataChange(UGCBuildingData ugcBuildingData)
	{
		// This compares references, so the highlight follows the exact data object the biz
		// selected and not an equal copy.
		if(mBuildingData != ugcBuildingData)
		{
			mImgSelected.gameObject.SetActive(false);
		}
		else
		{
			mImgSelected.gameObject.SetActive(true);
		}
	}
}
