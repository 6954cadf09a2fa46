/*
 * Drives a seven-day activity window. Day buttons pick a day, and five tab buttons pick either one
 * of four task lists or, at tab index 4, a discounted gift purchase. SetUiInfo redraws everything
 * from curDayIndex and curTableIndex. Data comes from the ActivityGiftWeekBiz taken from windowBiz
 * in AddSubscribe. When a clicked day or tab has no entry in biz's dictionaries, the click asks
 * biz to request it, and the matching callback sets the indices and redraws. OnInitGUI must run
 * before AddSubscribe, whose subscriptions and first redraw use the controls it looks up; opening
 * blocks home-camera input, and closing restores it and runs closeCallBack once.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using GameConfigData;

public class ActivityGiftWeekWin : UIBaseWindow,IEscapeClickHandler
{
    private Button Btn_Close;
    /// <summary>
    /// Seven slots, one per day; index i shows day i + 1, matching the one-based Tog_Day{i+1} paths
    /// looked up in OnInitGUI.
    /// </summary>
    private Button[] Btn_DayList = new Button[7];
    private Image[] Img_DayBgList = new Image[7];
    /// <summary>
    /// Shown for unlocked days, meaning indices below biz.curDay; hidden for locked ones, where
    /// Img_BaseFrameArray is shown instead.
    /// </summary>
    private Image[] Img_DayUnLockBgList = new Image[7];
    private Image[] Img_DayRedPointList = new Image[7];
    private Image[] Img_IconArray = new Image[7];
    private Image[] Img_CheckmarkLightArray = new Image[7];
    private Image[] Img_BaseFrameArray = new Image[7];
    private Image[] Img_CheckBaseArray = new Image[7];
   
    private Text Txt_Time;

    /// <summary>
    /// Indices 0 to 3 show task lists for the matching entries of the day's ActivityIdList; index 4
    /// shows the discounted gift panel Go_HalfOff.
    /// </summary>
    private Button[] Btn_TableList = new Button[5];
    private Image[] Img_TableBgList = new Image[5];
    private Image[] Img_TableRedPointList = new Image[5];
    /// <summary>
    /// Only four labels, for tabs 0 to 3, whose names come from RefActivityOpenServiceName; tab 4
    /// gets no configured name.
    /// </summary>
    private Text[] Txt_TableNameList = new Text[4];

    private GameObject Go_GiftItem;
    private GameObject Go_List;

    /// <summary>
    /// Ten rows built once in OnInitGUI. SetUiInfo fills one per task and hides the rest, so a list
    /// with more than ten tasks shows only its first ten.
    /// </summary>
    private List<ActivityOpenServiceListItem> ItemList = new List<ActivityOpenServiceListItem>();
    //限时
    private GameObject Go_HalfOff;
    /// <summary>
    /// Up to four reward slots of the discounted gift; unused slots are hidden in SetUiInfo.
    /// </summary>
    private ItemSlotCtrl[] rewardItemSet = new ItemSlotCtrl[4];
    private Text Txt_Num_PurchaseTimes;
    private Text Txt_Num_LeftTimes;
    private Text Txt_Num_OriginalPrice;
    private Text Txt_Num_DiscountPrice;
    private Button Btn_Purchase;
    private Text Txt_Purchased;

    private ScrollRect Go_ScrollRect;

    /// <summary>
    /// Zero-based selected day; config and HalfDataDict keys use curDayIndex + 1.
    /// </summary>
    private int curDayIndex;
    /// <summary>
    /// Selected tab, 0 to 4, where 4 is the discounted gift.
    /// </summary>
    private int curTableIndex;

    /// <summary>
    /// Assigned in AddSubscribe; list rows reach biz through this field to claim rewards.
    /// </summary>
    public ActivityGiftWeekBiz biz;

    /// <summary>
    /// Run once after the window closes, then cleared.
    /// </summary>
    public Action closeCallBack;

    /// <summary>
    /// Day paths are one-based (Tog_Day1..7) while tab paths are zero-based (Btn_Table0..4), so the
    /// two loops format their indices differently.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityGiftWeek/Btn_Close");
       
        for(int i = 0; i < Btn_DayList.Length; i++)
        {
            Btn_DayList[i] = UGUITool.GetChildControl<Button>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}", i + 1));
            Img_DayBgList[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/Checkmark", i + 1));
            Img_DayRedPointList[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/Img_Notice", i + 1));
            Img_DayUnLockBgList[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/Unchecked", i + 1));
            Img_IconArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/Img_Icon", i + 1));
            Img_CheckmarkLightArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/CheckmarkLight", i + 1));
            Img_BaseFrameArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/Img_BaseFrame", i + 1));
            Img_CheckBaseArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day{0}/Img_CheckBase", i + 1));
        }
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_Time/Txt_Time");
        for(int i = 0; i < Btn_TableList.Length; i++)
        {
            Btn_TableList[i] = UGUITool.GetChildControl<Button>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table{0}", i));
            Img_TableBgList[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table{0}/Checkmark",i));
            Img_TableRedPointList[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table{0}/Img_Notice", i));
        }
        
        for(int i = 0; i < Txt_TableNameList.Length; i++)
        {
            Txt_TableNameList[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table{0}/Label",i));
        }
        Go_GiftItem = transform.Find("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_GiftItem").gameObject;
        Go_List = transform.Find("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_GiftItem/Go_ScrollRect/Go_List").gameObject;
        Go_HalfOff = transform.Find("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_HalfOff").gameObject;
        
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ActivityGiftWeekListItem", false, true);
        // Build the ten reusable rows under Go_List; SetUiInfo only reinitialises and toggles
        // them, never creates more.
        for(int i = 0; i < 10; i++)
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.SetParent(Go_List.transform);
            ItemList.Add(go.GetComponent<ActivityOpenServiceListItem>());
        }

        for(int i = 0; i < rewardItemSet.Length; i++)
        {
            rewardItemSet[i]=Go_HalfOff.GetChildControl<ItemSlotCtrl>(string.Format("Go_Purchase/Go_ItemList/Go_Item{0}", i));
        }
        Txt_Num_PurchaseTimes=UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_Purchase/Go_PurchaseTimes/Txt_Num");
        Txt_Num_LeftTimes= UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_Purchase/Go_LeftTimes/Txt_Num");
        Txt_Num_OriginalPrice = UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_OriginalPirce/Txt_Num");
        Txt_Num_DiscountPrice = UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_DiscountPrice/Txt_Num");
        Btn_Purchase = UGUITool.GetChildControl<Button>(Go_HalfOff, "Btn_Purchase");
        Txt_Purchased = UGUITool.GetChildControl<Text>(Go_HalfOff, "Txt_Purchased");

        GameObject Go_Effect1 = transform.Find("Go_ActivityGiftWeek/Go_Background/Adorn_Title_02/Go_EffectPoint").gameObject;
        if (Go_Effect1!=null)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Effect1, "E_UI_ActivityGiftWeek_Fire_01", 1.0f, true, WindowType.Modal, 0);
        }

        Go_ScrollRect=UGUITool.GetChildControl<ScrollRect>(gameObject,"Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_GiftItem/Go_ScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        
        // Home camera ignores input while this window is open; OnAfterClose turns it back on.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void AddSubscribe()
    {
        // biz is set first because everything below reads it.
        biz = windowBiz as ActivityGiftWeekBiz;
        base.AddSubscribe();
        for(int i = 0; i < Btn_DayList.Length; i++)
        {
            // Each click passes the clicked Button, and the handler finds its index by comparing
            // against the array.
            subscribe.Add(Btn_DayList[i].OnClickAsObservable2().Subscribe((x) => { Btn_DayList_OnClick(x); }));
        }
        for (int i = 0; i < Btn_TableList.Length; i++)
        {
            subscribe.Add(Btn_TableList[i].OnClickAsObservable2().Subscribe((x) => { Btn_TableList_OnClick(x); }));
        }

        // AddMissingComponent reuses the countdown if present; it counts to biz.endTime and calls
        // biz.OnTimeOver at the end.
        UGUITool.AddMissingComponent<LuaTextCountDownComponent>(Txt_Time.gameObject).Init(biz.endTime, biz.OnTimeOver);

        // biz.curDay is one-based, so curDay 3 opens on index 2; it must be 1 to 7 for the index
        // to be valid in SetUiInfo.
        curDayIndex = biz.curDay - 1;
        curTableIndex = 0;

        // Days before curDay are unlocked: with curDay 3, indices 0 to 2 show the unlocked
        // background and a coloured icon, and indices 3 to 6 show the base frame and a grayed
        // icon.
        for(int i = 0; i < Btn_DayList.Length; i++)
        {
            if (i < biz.curDay)
            {
                Img_DayUnLockBgList[i].gameObject.SetActive(true);
                Img_BaseFrameArray[i].gameObject.SetActive(false);
                Img_CheckBaseArray[i].gameObject.SetActive(true);
                UGUITool.AddMissingComponent<ImageEffect>(Img_IconArray[i]).EndGray();
            }
            else
            {
                Img_DayUnLockBgList[i].gameObject.SetActive(false);
                Img_BaseFrameArray[i].gameObject.SetActive(true);
                Img_CheckBaseArray[i].gameObject.SetActive(false);
                UGUITool.AddMissingComponent<ImageEffect>(Img_IconArray[i]).BeginGray();
            }
        }

        // Redraws at tab 0, which reads OpenServerActivityDataDict directly, so biz must already
        // hold the current day's first activity.
        OpenRecommendTable();
        RedPointOptimize();
    }

    /// <summary>
    /// Listeners are added here and removed in OnPreClose, so reopening does not stack duplicate
    /// handlers.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
        Btn_Purchase.onClick.AddListener(Btn_Purchase_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Purchase.onClick.RemoveAllListeners();

        // Dismisses any press tip or equipment tooltip still showing so none outlives the window.
        GameMessage.ClosePressTips();
        GameMessage.CloseEquipToolTip();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;

        // Cleared after running so a callback fires once per assignment.
        if (closeCallBack != null)
        {
            closeCallBack();
            closeCallBack = null;
        }
    }

    #region 类方法
    /// <summary>
    /// Closes and returns true only when the window is fully Opened; in any other state it returns
    /// false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(WindowID.ActivityGiftWeekWin.ToString(), true);
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region 事件回调

    private void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(WindowID.ActivityGiftWeekWin.ToString(), true);
    }

    /// <summary>
    /// On a cache hit the clicked day opens at tab 0 at once. Otherwise biz fetches it with day
    /// index i and tab 0, and OnRequestOpenServerActivityDataCallBack selects and redraws. Locked
    /// days can be viewed; purchase and reward claims check the lock separately.
    /// </summary>
    private void Btn_DayList_OnClick(Button _button)
    {
        for (int i = 0; i < Btn_DayList.Length; i++)
        {
            if (Btn_DayList[i].Equals(_button))
            {
                int activityid = biz.openServerActivityDayDataList[i].ActivityIdList[0];
                if(biz.OpenServerActivityDataDict.ContainsKey(activityid))
                {
                    curDayIndex = i;
                    curTableIndex = 0;
                    SetUiInfo(curDayIndex, curTableIndex);
                }
                else
                {
                    biz.RequestOpenServerActivityData(i, 0, activityid, OnRequestOpenServerActivityDataCallBack);
                }
            }
        }
    }

    private void Btn_TableList_OnClick(Button _button)
    {
        for (int i = 0; i < Btn_TableList.Length; i++)
        {
            if (Btn_TableList[i].Equals(_button))
            {
                // Tab 4 is the discounted gift, keyed by one-based day: day index 2 looks up
                // HalfDataDict[3].
                if (i == 4)
                {
                    if (biz.HalfDataDict.ContainsKey(curDayIndex + 1))
                    {
                        curTableIndex = i;
                        SetUiInfo(curDayIndex, curTableIndex);
                    }
                    else
                    {
                        // OnRequestHalfDataCallBack selects tab 4 once the data arrives.
                        biz.RequestHalfData(curDayIndex, OnRequestHalfDataCallBack);
                    }
                }
                else
                {
                    // Tabs 0 to 3 map to the day's ActivityIdList entry with the same index.
                    int activityid = biz.openServerActivityDayDataList[curDayIndex].ActivityIdList[i];
                    if (biz.OpenServerActivityDataDict.ContainsKey(activityid))
                    {
                        curTableIndex = i;
                        SetUiInfo(curDayIndex, curTableIndex);
                    }
                    else
                    {
                        biz.RequestOpenServerActivityData(curDayIndex, i, activityid, OnRequestOpenServerActivityDataCallBack);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Checks run in order: day unlocked, purchases left, bag space, then diamonds. The first
    /// failure shows a tip and stops; only when all pass does biz buy the gift, and
    /// OnBuyHalfGiftCallBack redraws.
    /// </summary>
    private void Btn_Purchase_OnClick()
    {
        // With curDay 3, index 3 (day 4) and later are locked.
        if (curDayIndex >= biz.curDay)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UnlockedTips"), 200, 1.0f);
            return;
        }

        // _c is the count shown as left times; 0 means none remain.
        if (biz.HalfDataDict[curDayIndex + 1]._c == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HalfPriceEmptyTips"), 200, 1.0f);
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1.0f);
            return;
        }
        // Too few diamonds opens a confirm box instead of buying; one choice opens the recharge
        // screen, the other does nothing.
        if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < RefActivityOpenServiceSale.GetRefData(curDayIndex + 1).salePrice)
        {
            //跳转钻石充值UI界面
            string retStr = RefLanguage.GetLanguage("DiamondPurchaseTip").Content;
            GameMessage.ConfirmCancelBox(retStr, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate { return; }, delegate
            {
                Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
            }, GameMessage.GetLang("DiamondBuyWndTitle"), true);
            return;
        }

        biz.GetHalfGift(curDayIndex, OnBuyHalfGiftCallBack);
    }
    #endregion

    /// <summary>
    /// Public so list rows can redraw the window after claiming a reward.
    /// </summary>
    public void RefreshUi()
    {
        SetUiInfo(curDayIndex, curTableIndex);
    }

    /// <summary>
    /// Redraws the whole view for the given day and tab: red dots, highlights, tab labels, then
    /// either the gift panel or the task list. HalfDataDict and OpenServerActivityDataDict are
    /// indexed without checks, so the selected day's entry must already be cached.
    /// </summary>
    private void SetUiInfo(int _dayIndex, int _tabelIndex)
    {
        for (int i = 0; i < Img_DayRedPointList.Length; i++)
        {
            // sevenDayFlag holds one bit per day index; a value of 5 (binary 101) lights the dots
            // on index 0 and index 2.
            Img_DayRedPointList[i].gameObject.SetActive((biz.sevenDayFlag >> i & 1) > 0);
        }
        for(int i = 0; i < Img_TableRedPointList.Length; i++)
        {
            if (i == 4)
            {
                // sevenHalfFlag uses the same bit layout, but only the selected day's bit lights
                // the gift tab.
                Img_TableRedPointList[i].gameObject.SetActive((biz.sevenHalfFlag>>_dayIndex&1)>0);
            }
            else
            {
                // f holds one flag per task tab of that day.
                Img_TableRedPointList[i].gameObject.SetActive(biz.openServerActivityDayDataList[_dayIndex].f[i]);
            }
        }

        for (int i = 0; i < Img_TableBgList.Length; i++)
        {
            Img_TableBgList[i].gameObject.SetActive(i == _tabelIndex);
        }

        for (int i = 0; i < Img_DayBgList.Length; i++)
        {
            Img_DayBgList[i].gameObject.SetActive(i == _dayIndex);
            Img_CheckmarkLightArray[i].gameObject.SetActive(i == _dayIndex);
        }

        for(int i = 0; i < Txt_TableNameList.Length; i++)
        {
            // A missing name config leaves the label empty.
            RefActivityOpenServiceName refdata = RefActivityOpenServiceName.GetRefData(biz.openServerActivityDayDataList[_dayIndex].ActivityIdList[i]);
            if (refdata != null)
            {
                Txt_TableNameList[i].text = GameMessage.GetLang(refdata.activityName);
            }
            else
            {
                Txt_TableNameList[i].text = string.Empty;
            }
        }

        if (_tabelIndex == 4)
        {
            Go_HalfOff.SetActive(true);
            Go_GiftItem.SetActive(false);

            // Sale config is keyed by one-based day; if it is missing, the panel shows but keeps
            // its old contents.
            RefActivityOpenServiceSale refSale = RefActivityOpenServiceSale.GetRefData(_dayIndex + 1);

            if (refSale != null)
            {
                for (int i = 0; i < rewardItemSet.Length; i++)
                {
                    // itemNum is read in parallel with activityItem. With two items, slots 0 and 1
                    // show and slots 2 and 3 are hidden.
                    if (i < refSale.activityItem.Count)
                    {
                        rewardItemSet[i].gameObject.SetActive(true);
                        rewardItemSet[i].Init(refSale.activityItem[i], refSale.itemNum[i]);
                    }
                    else
                    {
                        rewardItemSet[i].gameObject.SetActive(false);
                    }
                }

                Txt_Num_DiscountPrice.text = refSale.salePrice.ToString();
                Txt_Num_OriginalPrice.text = refSale.originalPrice.ToString();
                Txt_Num_PurchaseTimes.text = refSale.limitBuyTime.ToString();
                Txt_Num_LeftTimes.text = biz.HalfDataDict[_dayIndex + 1]._c.ToString();

                // A _b of 2 shows the purchase button; any other value shows the purchased label
                // instead.
                if (biz.HalfDataDict[_dayIndex + 1]._b == 2)
                {
                    //购买
                    Btn_Purchase.gameObject.SetActive(true);
                    Txt_Purchased.gameObject.SetActive(false);

                    //_dayIndex从0开始
                    if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value >= refSale.salePrice && biz.HalfDataDict[_dayIndex + 1]._c > 0)
                    {
                        // The button is coloured only when diamonds suffice, purchases remain and
                        // the selected day is unlocked; otherwise it is grayed.
                        if (curDayIndex < biz.curDay)
                            UGUITool.AddMissingComponent<ImageEffect>(Btn_Purchase.transform.Find("Img_Btn")).EndGray();
                        else
                            UGUITool.AddMissingComponent<ImageEffect>(Btn_Purchase.transform.Find("Img_Btn")).BeginGray();

                    }
                    else
                    {
                        UGUITool.AddMissingComponent<ImageEffect>(Btn_Purchase.transform.Find("Img_Btn")).BeginGray();
                    }
                }
                else
                {
                    //已购买
                    Btn_Purchase.gameObject.SetActive(false);
                    Txt_Purchased.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            Go_HalfOff.SetActive(false);
            Go_GiftItem.SetActive(true);

            // Each list redraw scrolls back to the top.
            Go_ScrollRect.verticalNormalizedPosition = 1;
            
            //获取当前天和当前标签的活动ID
            int activityid = biz.openServerActivityDayDataList[_dayIndex].ActivityIdList[_tabelIndex];
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (i < biz.OpenServerActivityDataDict[activityid].OpenServerTaskDataList.Count)
                {
                    // The third argument tells each row whether the selected day is unlocked.
                    ItemList[i].Init(biz.OpenServerActivityDataDict[activityid].OpenServerTaskDataList[i], this,curDayIndex<biz.curDay);
                    ItemList[i].gameObject.SetActive(true);
                }
                else
                {
                    ItemList[i].gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Keeps the current day and resets to its first tab.
    /// </summary>
    private void OpenRecommendTable()
    {
        curTableIndex = 0;
        RefreshUi();
    }

    /// <summary>
    /// Adopts the day and tab that were passed with the request, then redraws with them.
    /// </summary>
    private void OnRequestOpenServerActivityDataCallBack(int _dayIndex, int _tableIndex)
    {
        curDayIndex = _dayIndex;
        curTableIndex = _tableIndex;
        SetUiInfo(curDayIndex, curTableIndex);
    }

    private void OnRequestHalfDataCallBack(int _dayIndex)
    {
        curDayIndex = _dayIndex;
        curTableIndex = 4;
        SetUiInfo(curDayIndex, curTableIndex);
    }

    private void OnBuyHalfGiftCallBack()
    {
        RefreshUi();
    }

    /// <summary>
    /// Clears OpenServiceFlag only when no day has any task tab flagged, and returns at the first
    /// true flag, leaving the flag unchanged. sevenDayFlag and sevenHalfFlag are not consulted.
    /// </summary>
    private void RedPointOptimize()
    {
        for (int i = 0; i < biz.openServerActivityDayDataList.Count; i++)
        {
            for (int j = 0; j < biz.openServerActivityDayDataList[i].f.Count; j++)
            {
                if (biz.openServerActivityDayDataList[i].f[j])
                {
                    return;
                }
            }
        }

        Singleton<CharacterMgr>.Instance.OpenServiceFlag.Value = false;
    }
}
