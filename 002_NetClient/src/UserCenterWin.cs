/*
 * Lists third-party SDK user-center entries as buttons under Go_List. RefreshWin splits
 * ThirdPlatformManager.sdkUserConterList on ";_;_;". For each index below getSDKUserCenterAmount,
 * it reuses or instantiates a GO_Btn_Service item and initialises it with that index and name. It
 * runs on AddSubscribe and on every RefresUserCenterWinInfo event raised between open and close.
 * Closing unsubscribes and hides the items, which are kept for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class UserCenterWin : UIBaseWindow
{


    private GameObject Go_List;
    string serviceBtnName = "GO_Btn_Service";
    /// <summary>
    /// A pool that only grows: items are created on demand in RefreshWin and are hidden, never
    /// destroyed, by HideList.
    /// </summary>
    List<UserCenterItem> UserCenterItemList = new List<UserCenterItem>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_List = transform.Find("Go_ServiceList/Go_ScrollRect/Go_List").gameObject;
        

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        
    }

    protected override void OnAfterOpen()
    {

        base.OnAfterOpen();
        Singleton<ThirdPlatformManager>.Instance.RefresUserCenterWinInfo += RefreshWin;
    }

    protected override void AddSubscribe()
    {

        base.AddSubscribe();
        RefreshWin();
        
    }

    /// <summary>
    /// 界面关闭前
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Singleton<ThirdPlatformManager>.Instance.RefresUserCenterWinInfo -= RefreshWin;
        HideList();
    }

    void RefreshWin()
    {
        CatDebugger.Log("RefreshWin" + ThirdPlatformManager.sdkUserConterList);

        // ';' and '_' are not regex metacharacters, so the pattern matches the separator
        // literally.
        string[] nameArray = Regex.Split(ThirdPlatformManager.sdkUserConterList, ";_;_;");

        for (int i = 0; i < Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount(); i++)
        {
            // Stops at the smaller of the SDK count and the number of split names. A count of 3
            // with two names fills only two items.
            if (nameArray.Length <= i)
            {
                return;
            }

            if (UserCenterItemList.Count <= i)
            {
                // A new button is created only when the pool has no item at this index yet, then
                // reparented under Go_List.
                GameObject userBtn = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate(serviceBtnName);
                UGUITool.SwitchParent(Go_List.transform, userBtn.transform);
                UserCenterItem UserCenterItem = UGUITool.AddMissingComponent<UserCenterItem>(userBtn);
                UserCenterItemList.Add(UserCenterItem);
            }

            UserCenterItemList[i].gameObject.SetActive(true);
            UserCenterItemList[i].init(i, nameArray[i]);

        }
    }

    void HideList()
    {
        for (int i = 0; i < UserCenterItemList.Count; i++)
        {
            UserCenterItemList[i].gameObject.SetActive(false);
        }
    }

}
