/*
 * A window that previews a level's rewards in three fixed slots. AddSubscribe takes the biz from
 * windowBiz, gets its reward list and fills the slots, hiding any slot that has no reward. Escape
 * closes the window only while it is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///关卡奖励预览界面
/// </summary>
public class QuestRewardPreviewWin : UIBaseWindow, IEscapeClickHandler
{
    private ItemSlotCtrl[] rewardSlotSet;
    private QuestRewardPreviewBiz biz;

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // The slot count is fixed at 3, matching children named Go_Reward0 to Go_Reward2.
        rewardSlotSet = new ItemSlotCtrl[3];
        for (int i = 0; i < rewardSlotSet.Length; i++)
        {
            rewardSlotSet[i] = base.gameObject.GetChildControl<ItemSlotCtrl>("Go_RewardPreview/Go_List/Go_Reward" + i);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as QuestRewardPreviewBiz;
        List<Reward> rewardList = biz.GetRewardList();
        DrawReward(rewardList);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion

    #region 方法

    private void DrawReward(List<Reward> _rewardList)
    {
        for (int i = 0; i < rewardSlotSet.Length; i++)
        {
            // Rewards past the third are not shown, and an empty list hides all three slots.
            if (i < _rewardList.Count)
            {
                rewardSlotSet[i].gameObject.SetActive(true);
                rewardSlotSet[i].Init(_rewardList[i].ItemId, _rewardList[i].Count);
            }
            else
            {
                rewardSlotSet[i].gameObject.SetActive(false);
            }
        }
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Closes by runtime type name, which for this class is "QuestRewardPreviewWin".
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }

    #endregion
}
