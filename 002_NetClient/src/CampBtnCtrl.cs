/*
 * Keeps one position button's icon in step with the building data of that position and passes a
 * press on to the camp edit logic. Awake finds the button and icon, and InitCtrl binds the
 * position and the CampEditBiz and subscribes to the position's building. OnEnable and OnDisable
 * attach and detach the click. OnDisable also drops the subscription, so after a disable the icon
 * stops following the data until InitCtrl runs again.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 阵营编辑里一个位置的按钮
/// Shows the building standing there (or the position's empty icon) and
/// starts the edit of that position when pressed.
/// </summary>
public class CampBtnCtrl : MonoBehaviour
{
    private Button mBtnPos;
    private Image mImgIcon;
    private UGCBuildingPositionInfo mPosInfo;
    private CampEditBiz mCampEditBiz;
    /// <summary>
    /// Holds every subscription InitCtrl makes, so ClearSubscribe can dispose them all and a
    /// previous position's data no longer writes this icon.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    private void Awake()
    {
        mBtnPos = gameObject.AddMissingComponent<Button>();
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
    }

    private void OnEnable()
    {
        mBtnPos.onClick.AddListener(BtnPos_OnClick);
    }

    private void OnDisable()
    {
        mBtnPos.onClick.RemoveAllListeners();
        ClearSubscribe();
    }

    public void InitCtrl(UGCBuildingPositionInfo _posInfo, CampEditBiz _campEditBiz)
    {
        mPosInfo = _posInfo;
        mCampEditBiz = _campEditBiz;
        // The old subscription is dropped first, so binding another position never leaves two
        // streams writing the same icon.
        ClearSubscribe();
        // Subscribing reports the current building at once, so the icon is right after init.
        subscribe.Add(mPosInfo.mUGCBuildingData.Subscribe(x => ShowBuilding(x)));
    }

    private void ClearSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    private void ShowBuilding(UGCBuildingData _data)
    {
        RefPositionForUGC refPos = RefPositionForUGC.GetRefData(mPosInfo.mPosId);
        // The position's empty icon is the default, and only a barrack or a trap replaces it. Data
        // of any other type keeps the empty icon.
        string icon = refPos.emptyIcon;
        BarrackData barrack = _data as BarrackData;
        TrapData trap = _data as TrapData;
        if (barrack != null)
        {
            icon = barrack.refBarrackForUGC.barrackIcon;
        }
        else if (trap != null)
        {
            icon = trap.refTrapForUGC.trapIcon;
        }
        RefIcon.SetSprite(mImgIcon, icon);
        // Only empty data uses the position's iconScale. For example, with iconScale 0.8 the empty
        // icon is drawn at 0.8, while any building, even one of another type showing the empty
        // icon, is drawn at 1.
        mImgIcon.transform.localScale = Vector3.one * (_data == null ? refPos.iconScale : 1f);
    }

    private void BtnPos_OnClick()
    {
        // A press before InitCtrl has bound a CampEditBiz does nothing.
        if (mCampEditBiz == null)
        {
            return;
        }
        mCampEditBiz.BeginEditCamp(mPosInfo);
    }
}
