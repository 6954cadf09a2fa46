/*
 * Shows the skills available for arrangement and rebuilds the list each time the UGCBiz's
 * mAtkAvaliableSkillIds stream emits. OnInitGUI finds the list container, and InitCtrl replaces
 * any earlier subscription with a new one. OnDisable disposes the subscriptions, so a hidden panel
 * stops rebuilding until InitCtrl runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;

public class UGCSkillArrangementCtrl : MonoBehaviour{

    private GameObject mGoSkillItemList;
    protected List<IDisposable> subscribe = new List<IDisposable>();
    private UGCBiz mUGCBiz;


    public void OnInitGUI()
    {
        mGoSkillItemList = transform.Find("Go_ScrollRect/Go_SkillItemList").gameObject;

    }

    public void InitCtrl(UGCBiz ugcBiz)
    {
        mUGCBiz = ugcBiz;

        // Disposing before subscribing keeps repeated InitCtrl calls from stacking handlers that
        // would rebuild the list several times.
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();

        subscribe.Add(mUGCBiz.mAtkAvaliableSkillIds.Subscribe(
            x =>
            {
                OnAtkAvaliableSkillIdsChange(x);
            }
            ));

    }

    void OnDisable()
    {
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }

        subscribe.Clear();

    }


    private void OnAtkAvaliableSkillIdsChange(List<int> avaliableList)
    {
        ClearList();
        BoUGCItem boUGCItem = mUGCBiz.GetBoUGCItem();
        GameObject skillItemTemplate = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCSkillItem", false, true);
        for (int i= 0; i < avaliableList.Count;++i)
        {
            GameObject skillItemGO = GameObject.Instantiate(skillItemTemplate);
            UGUITool.SetParentEx(mGoSkillItemList.transform, skillItemGO.transform);
            skillItemGO.name = "Skill_" + i;
            // Every entry is created in DragSource state with its skill id, sharing this UGCBiz
            // and item container.
            skillItemGO.GetComponent<UGCSkillItemCtrl>().InitCtrl(UGCItemCtrlState.DragSource, avaliableList[i], mUGCBiz, boUGCItem);
            skillItemGO.SetActive(true);
        }
        
    }
    
    private void ClearList()
    {
        int childCount = mGoSkillItemList.transform.childCount;
        for(int i = 0; i< childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so the old children still exist while
            // new ones are appended in the same call; the loop uses the count read before it
            // started.
            Destroy(mGoSkillItemList.transform.GetChild(i).gameObject);
        }

    }


}
