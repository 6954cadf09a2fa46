/*
 * Presents a reward pop-up. It first plays a new-hero showcase for each hero in the biz hero list,
 * then lays out the piled-up rewards in one of three grids chosen by count and animates them one
 * by one. OnPreOpen hides the grids and the continue tip, and AddSubscribe sets the title and
 * starts Co_DrawAwardList. Clicks are ignored until canClick turns true at the end of the
 * animation. Closing may then open a team level-up window, and OnAfterClose forwards to the biz.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AwardReceiveWin : UIBaseWindow, IEscapeClickHandler
{
    #region UI define
    GridLayoutGroup gridAward;	//奖励1-5
    GridLayoutGroup gridAward2;	//奖励6-10
    GridLayoutGroup gridAward3;	//奖励10以上
    GameObject goScroll;
    GameObject goScroll2;
    GameObject goScroll3;
    Text txtTitle;
    Text txtContinueTip;
    Button btnBg;
    protected Button txtContinue;
    #endregion

    RectTransform rect;

    /// <summary>
    /// Stays false from ReSetAwardList until every slot has been animated. Both click handlers and
    /// the escape handler check it.
    /// </summary>
    protected bool canClick;
    AwardReceiveBiz biz;
    /// <summary>
    /// Set while a hero showcase runs; the showcase callback clears it so the next hero can start.
    /// </summary>
    bool pause;
    /// <summary>
    /// Slot controls are reused across openings. The pool only grows, and surplus slots are hidden.
    /// </summary>
    readonly List<ItemSlotCtrl> itemSlotCtrlPool = new List<ItemSlotCtrl>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtTitle = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BuildingItemDrop/Txt_DropItem");
        gridAward = UGUITool.GetChildControl<GridLayoutGroup>(this.gameObject, "Go_BuildingItemDrop/Go_Scroll/Go_Item");
        gridAward2 = UGUITool.GetChildControl<GridLayoutGroup>(this.gameObject, "Go_BuildingItemDrop/Go_Scroll2/Go_Item");
        gridAward3 = UGUITool.GetChildControl<GridLayoutGroup>(this.gameObject, "Go_BuildingItemDrop/Go_Scroll3/Go_Item");
        goScroll = this.gameObject.transform.Find("Go_BuildingItemDrop/Go_Scroll").gameObject;
        goScroll2 = this.gameObject.transform.Find("Go_BuildingItemDrop/Go_Scroll2").gameObject;
        goScroll3 = this.gameObject.transform.Find("Go_BuildingItemDrop/Go_Scroll3").gameObject;
        txtContinueTip = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Continue");
        txtContinue = txtContinueTip.GetComponent<Button>();
        btnBg = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Bg");

        // Only the third grid's content rect is reset and scrolled, because only that grid is used
        // for more than ten rewards.
        rect = goScroll3.transform.Find("Go_Item").GetComponent<RectTransform>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        ReSetAwardList();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBg.onClick.AddListener(BtnEnsure_OnClick);
        txtContinue.onClick.AddListener(BtnEnsure_OnClick);
        Singleton<SFXPlay>.Instance.PlayUIEffect(this.gameObject, "E_UI_BuildingItemDrop_1", 1, true, winInfo.windowType);
    }

    protected override void OnPreClose()
    {
        btnBg.onClick.RemoveAllListeners();
        txtContinue.onClick.RemoveAllListeners();
        Singleton<SFXPlay>.Instance.Stop(this.gameObject);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        biz.OnAfterClose();
    }


    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (AwardReceiveBiz)windowBiz;
        // Falls back to the default title key when biz.title is null or empty.
        txtTitle.text = !string.IsNullOrEmpty(biz.title) ? GameMessage.GetLang(biz.title) : GameMessage.GetLang("$Win_AwardReceive_01");
        // Queues a copy of the hero list, so dequeuing leaves biz.heroList as it is.
        Queue<NetClient.HeroInfo1> heroQueue = new Queue<NetClient.HeroInfo1>(biz.heroList);
        StartCoroutine(Co_DrawAwardList(heroQueue, biz.GetPileUpAward()));
    }

    void BtnEnsure_OnClick()
    {
        if (canClick)
        {
            // Closes the window before the level-up check. The team level-up window opens only
            // once, because the flag is cleared after use.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);

            // 队伍升级弹出新界面
            if (Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior)
            {
                NetClient.GainItemBatch gainItems = Singleton<CharacterMgr>.Instance.teamLevelUpItemBatch;
                TeamLevelUpBiz teamLevelUpBiz = new TeamLevelUpBiz(gainItems._hero_set, gainItems._equip_set, gainItems._item_set);
                Singleton<UIWindowController>.Instance.OpenWindow("TeamLevelUPWin", teamLevelUpBiz);
                Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior = false;
            }
        }
    }

    void ReSetAwardList()
    {
        canClick = false;
        txtContinueTip.gameObject.SetActive(false);
        goScroll.SetActive(false);
        goScroll2.SetActive(false);
        goScroll3.SetActive(false);
    }

    System.Collections.IEnumerator Co_DrawAwardList(Queue<NetClient.HeroInfo1> _heroQueue, List<Reward> _rewardList)
    {
        // Loops until the queue is empty and the last showcase has finished. Each frame either
        // starts the next hero or waits for pause to clear. The star value is divided by 10 before
        // it is passed on, so 30 gives 3.
        while (_heroQueue.Count > 0 || pause)
        {
            if (!pause)
            {
                var heroInfo = _heroQueue.Dequeue();
                SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.ShowNewHero(heroInfo._hero_id, heroInfo._star / 10, () => pause = false);
                pause = true;
            }
            yield return null;
        }

        int rewardCount = _rewardList.Count;
        // With no rewards the window closes itself right after the hero showcases.
        if (rewardCount <= 0)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            yield break;
        }
        LoadItemCtrl(rewardCount);
        Transform tese = null;

        // The count picks the grid: up to 5 use the first, 6 to 10 the second, and more than 10
        // the third. For example, 12 rewards show goScroll3.
        goScroll.SetActive(rewardCount <= 5);
        goScroll2.SetActive(rewardCount > 5 && rewardCount <= 10);
        goScroll3.SetActive(rewardCount > 10);
        if (rewardCount <= 5)
        {
            tese = gridAward.transform;
        }
        else if (rewardCount > 5 && rewardCount <= 10)
        {
            tese = gridAward2.transform;
        }
        else
        {
            tese = gridAward3.transform;
        }
        // Each of the first rewardCount slots takes one reward and moves under the chosen grid;
        // the remaining slots are hidden.
        for (int i = 0; i < itemSlotCtrlPool.Count; i++)
        {
            if (i < _rewardList.Count)
            {
                itemSlotCtrlPool[i].gameObject.SetActive(true);
                itemSlotCtrlPool[i].Init(_rewardList[i]);

                itemSlotCtrlPool[i].transform.SetParentEx(tese.transform, Vector3.zero, Quaternion.identity, Vector3.zero);
            }
            else
            {
                itemSlotCtrlPool[i].gameObject.SetActive(false);
            }
        }

        // Resets the third grid's content to y 0 before the slots animate.
        rect.localPosition = new Vector3(rect.localPosition.x, 0);
        yield return new WaitForSeconds(0.5f);
        
        for (int i = 0; i < itemSlotCtrlPool.Count; i++)
        {
            if (itemSlotCtrlPool[i].gameObject.activeInHierarchy)
            {
                itemSlotCtrlPool[i].PlayAnimation();
                Singleton<SFXPlay>.Instance.PlayUIEffect(itemSlotCtrlPool[i].gameObject, "E_Chouka_Qiubaozha_2", 1, false, winInfo.windowType);
                // At the 11th, 16th and 21st slots a coroutine shifts the content up by 180 units
                // while animation continues.
                if (i == 10 || i == 15 || i == 20)
                {
                    StartCoroutine("Co_ChangeRect");
                }
                // The delay between slots comes from the AwardReceiveWinPlayAnimWaitTime setting,
                // with 0 passed as the fallback.
                yield return new WaitForSeconds(RefGeneral.GetFloatValue("AwardReceiveWinPlayAnimWaitTime", 0f));
            }
        }

        // 切换提示
        txtContinueTip.gameObject.SetActive(true);
        txtContinueTip.text = RefLanguage.GetLanguage("ClickBlankClose").Content;
        canClick = true;
    }

    System.Collections.IEnumerator Co_ChangeRect()
    {
        // Moves the rect's y from its start up by 180 over 0.5 seconds. Because t1/t runs from 1
        // down to 0, the Lerp goes from y to y+180.
        float t = 0.5f;
        float t1 = t;
        float y = rect.localPosition.y;
        while (t1 >= 0)
        {
            t1 -= Time.deltaTime;
            rect.localPosition = new Vector3(rect.position.x, Mathf.Lerp(y + 180, y, (t1 / t)));
            yield return null;
        }
    }


    void LoadItemCtrl(int _rewardCount)
    {
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ItemSlot", false, true);
        // Creates only the shortfall. With 8 pooled slots and 12 rewards, 4 new inactive slots are
        // made.
        if (itemSlotCtrlPool.Count < _rewardCount)
        {
            int createCount = _rewardCount - itemSlotCtrlPool.Count;
            for (int i = 0; i < createCount; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab);
                itemSlotCtrlPool.Add(go.GetComponent<ItemSlotCtrl>());
                go.SetActive(false);
            }
        }
    }


    #region IEscapeClickHandler 接口

    public bool OnEscapeClick()
    {
        // Escape acts like a click only when the window is open, the animation has finished and
        // the biz reports no after-close window event.
        if (windowState == WindowState.Opened && canClick && !biz.HasAfterCloseWindowEvent())
        {
            BtnEnsure_OnClick();
            return true;
        }
        return false;
    }

    #endregion
}
