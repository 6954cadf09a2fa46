/*
 * Entry page for two PvP modes, a duel and a melee hall. OnInitGUI looks up the controls, and
 * OnPreOpen and OnPreClose add and remove the three button listeners as a pair. AddSubscribe sets
 * each mode's locked or unlocked look from the function-open table and the team level, then fills
 * in its opening days and hours. Both start buttons open the mode's own window and close this page
 * in the completion callback. Back and Escape return to the main and resource windows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

    /// <summary>
    /// Win_MeleeBattlePage_乱战页面界面
    /// </summary>
    public class MeleeBattlePageWin : UIBaseWindow, IEscapeClickHandler
    {
        #region 界面组件
        Button m_Btn_Back;
        //组件_按钮_开始
        Button m_Btn_DuelistStart;
        Button m_Btn_TangledWarfareStart;
        /// <summary>
        /// For each mode, the unlock background, lock icon and lock text are shown together while
        /// the mode is locked, and the start button is shown only while it is open.
        /// </summary>
        Image m_Img_DuelistUnLockBg;
        Image m_Img_TangledWarfareUnLockBg;
        Image m_Img_DuelistLock;
        Image m_Img_TangledWarfareLock;
        Text m_Txt_DuelistLock;
        Text m_Txt_TangledWarfareLock;
        Text m_Txt_DuelistOpenDay;
        Text m_Txt_DuelistOpenTime;
        Text m_Txt_TangledWarfareOpenDay;
        Text m_Txt_TangledWarfareOpenTime;


        #endregion

        #region Open And Close
        protected override void OnInitGUI()
        {
            base.OnInitGUI();
            m_Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_WushuangBattlePage/Go_Return/Btn_Return");
            m_Btn_DuelistStart = UGUITool.GetChildControl<Button>(gameObject, "Go_WushuangBattlePage/Go_SummitShowdown/Btn_Start");
            m_Btn_TangledWarfareStart = UGUITool.GetChildControl<Button>(gameObject, "Go_WushuangBattlePage/Go_WushangBattle/Btn_Start");
            m_Img_DuelistUnLockBg = UGUITool.GetChildControl<Image>(gameObject, "Go_WushuangBattlePage/Go_SummitShowdown/Go_Background/Img_Unlock");
            m_Img_TangledWarfareUnLockBg = UGUITool.GetChildControl<Image>(gameObject, "Go_WushuangBattlePage/Go_WushangBattle/Go_Background/Img_Unlock");
            m_Img_DuelistLock = UGUITool.GetChildControl<Image>(gameObject, "Go_WushuangBattlePage/Go_SummitShowdown/Go_Background/Img_UnlockIcon");
            m_Img_TangledWarfareLock = UGUITool.GetChildControl<Image>(gameObject, "Go_WushuangBattlePage/Go_WushangBattle/Go_Background/Img_UnlockIcon");
            m_Txt_DuelistLock = UGUITool.GetChildControl<Text>(gameObject, "Go_WushuangBattlePage/Go_SummitShowdown/Go_Background/Txt_UnlockInfo");
            m_Txt_TangledWarfareLock = UGUITool.GetChildControl<Text>(gameObject, "Go_WushuangBattlePage/Go_WushangBattle/Go_Background/Txt_UnlockInfo");
            m_Txt_DuelistOpenDay = UGUITool.GetChildControl<Text>(gameObject, "Go_WushuangBattlePage/Go_SummitShowdown/Go_OpenTime/Txt_Data");
            m_Txt_DuelistOpenTime = UGUITool.GetChildControl<Text>(gameObject, "Go_WushuangBattlePage/Go_SummitShowdown/Go_OpenTime/Txt_Time");
            m_Txt_TangledWarfareOpenDay = UGUITool.GetChildControl<Text>(gameObject, "Go_WushuangBattlePage/Go_WushangBattle/Go_OpenTime/Txt_Data");
            m_Txt_TangledWarfareOpenTime = UGUITool.GetChildControl<Text>(gameObject, "Go_WushuangBattlePage/Go_WushangBattle/Go_OpenTime/Txt_Time");
        }

        protected override void OnPreOpen()
        {
            base.OnPreOpen();
            // Listeners are added on each open and removed in OnPreClose, so reopening the window
            // never leaves duplicate handlers.
            m_Btn_Back.onClick.AddListener(OnReturnBtnClicked);
            m_Btn_DuelistStart.onClick.AddListener(OnDuelistStartBtnClicked);
            m_Btn_TangledWarfareStart.onClick.AddListener(OnTangledWarfareStartBtnClicked);
        }
        protected override void AddSubscribe()
        {
            base.AddSubscribe();
            // Function 44 drives the duel controls, and funRef supplies the team level it needs.
            var funRef = RefFunctionOpen.GetRefData(44);

            // A mode stays locked if its function is switched off or the team level is below the
            // requirement. Both conditions must pass before the start button shows.
            if (!RefFunctionOpen.IsFunctionOpen(44) || 
                Singleton<CharacterMgr>.Instance.TeamLevel.Value < funRef.TeamLevelNeed)
            {
                var txt = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), funRef.TeamLevelNeed);
                m_Img_DuelistUnLockBg.gameObject.SetActive(true);
                m_Img_DuelistLock.gameObject.SetActive(true);
                m_Txt_DuelistLock.gameObject.SetActive(true);
                m_Btn_DuelistStart.gameObject.SetActive(false);
            }
            else
            {
                m_Img_DuelistUnLockBg.gameObject.SetActive(false);
                m_Img_DuelistLock.gameObject.SetActive(false);
                m_Txt_DuelistLock.gameObject.SetActive(false);
                m_Btn_DuelistStart.gameObject.SetActive(true);
            }

            // The same check and the same control toggling are repeated for function 75, which
            // drives the melee hall controls.
            funRef = RefFunctionOpen.GetRefData(75);

            if (!RefFunctionOpen.IsFunctionOpen(75) ||
                Singleton<CharacterMgr>.Instance.TeamLevel.Value < funRef.TeamLevelNeed)
            {
                var txt = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), funRef.TeamLevelNeed);
                m_Img_TangledWarfareUnLockBg.gameObject.SetActive(true);
                m_Img_TangledWarfareLock.gameObject.SetActive(true);
                m_Txt_TangledWarfareLock.gameObject.SetActive(true);
                m_Btn_TangledWarfareStart.gameObject.SetActive(false);
            }
            else
            {
                m_Img_TangledWarfareUnLockBg.gameObject.SetActive(false);
                m_Img_TangledWarfareLock.gameObject.SetActive(false);
                m_Txt_TangledWarfareLock.gameObject.SetActive(false);
                m_Btn_TangledWarfareStart.gameObject.SetActive(true);
            }
            // 巅峰对决的活动时间
            string duelistActivityTime = RefGeneral.GetStringValue("DuelActivityTime", string.Empty);
            string[] activityTimeArray = duelistActivityTime.Split(new char[] { ';' });
            //---1.活动时间
            string[] acticityDayParamArray = activityTimeArray[0].Split(new char[] { ',' });
            //---1.1所有参与活动的天数
            List<DayOfWeek> acticityDayList = new List<DayOfWeek>();
            int dayOfWeek;
            for (int i = 0; i < acticityDayParamArray.Length; i++)
            {
                // TryParse skips entries that are not integers. Each number is cast to DayOfWeek,
                // where 0 is Sunday, so "1,3,5" yields Monday, Wednesday and Friday.
                if (int.TryParse(acticityDayParamArray[i], out dayOfWeek))
                {
                    acticityDayList.Add((DayOfWeek)dayOfWeek);
                }
            }
            // 【活动持续时间】
            m_Txt_DuelistOpenDay.text = TimeUtil.CovertDayOfWeekToString(acticityDayList);
            //---1.2设置活动的开始时间点和结束时间点
            string[] acticityTimeParamArray = activityTimeArray[1].Split(new char[] { ',' });
            // Unlike the days, both times go through int.Parse. The part after ';' must therefore
            // hold at least two integers, or this throws.
            int Time1, Time2;
            Time1 = int.Parse(acticityTimeParamArray[0]);
            Time2 = int.Parse(acticityTimeParamArray[1]);
            m_Txt_DuelistOpenTime.text = TimeUtil.GetBeginAndEndTime(Time1, Time2);
            //---------------------
            var tangledWarfareModel = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
            // Called before the day list and times are read. The melee hall schedule comes from
            // this model rather than from a config string like the duel schedule.
            tangledWarfareModel.InitConfig();
            // 【活动持续时间】
            m_Txt_TangledWarfareOpenDay.text = TimeUtil.CovertDayOfWeekToString(tangledWarfareModel.ActivityDays); 
            // 活动开始到结束时间
            m_Txt_TangledWarfareOpenTime.text = TimeUtil.GetBeginAndEndTime(tangledWarfareModel.BegIntTimeInt, tangledWarfareModel.EndIntTime);
        }

        protected override void OnAfterOpen()
        {
            base.OnAfterOpen();

        }

        protected override void OnPreClose()
        {
            base.OnPreClose();
            m_Btn_Back.onClick.RemoveListener(OnReturnBtnClicked);
            m_Btn_DuelistStart.onClick.RemoveListener(OnDuelistStartBtnClicked);
            m_Btn_TangledWarfareStart.onClick.RemoveListener(OnTangledWarfareStartBtnClicked);
            
        }

        protected override void OnAfterClose()
        {
            base.OnAfterClose();
            
        }
        #endregion


        #region Event
        private void OnDuelistStartBtnClicked()
        {
            // The page is closed from the callback handed to the opener rather than directly here.
            DuelistMainBiz.OpenDuelistMainWin(() =>
            {
                UIWindowController.Instance.CloseWindow("MeleeBattlePageWin", true);
            });
            
        }

        private void OnTangledWarfareStartBtnClicked()
        {
            // 乱战大厅窗口
            TangledWarfareWinBiz.OpenTabgledWarfareWin(()=>
            {
                UIWindowController.Instance.CloseWindow("MeleeBattlePageWin", true);
            });

        }

        /// <summary>
        /// Closing this page and reopening MainWin and ResourceWin restores the main screen. Escape
        /// reuses this path.
        /// </summary>
        private void OnReturnBtnClicked()
        {
            UIWindowController.Instance.CloseWindow("MeleeBattlePageWin", true);
            UIWindowController.Instance.OpenWindow("MainWin", null, null);
            UIWindowController.Instance.OpenWindow("ResourceWin", null, null);
        }

        public bool OnEscapeClick()
        {
            // Escape is handled only while the window is fully opened. Returning true marks the
            // press as handled, and false reports it as not handled.
            if (this.windowState == WindowState.Opened)
            {
                OnReturnBtnClicked();
                return true;
            }
            return false;
        }
        #endregion
    }
