/*
 * Shows the random rewards for a boss. AddSubscribe takes the biz and draws at once. It asks the
 * biz for the reward list, makes sure enough controllers exist under the container, and fills each
 * one with the boss level and its reward entry. Extra controllers are hidden and kept for later
 * draws. The close button and Escape close the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 随机得奖励界面
/// </summary>
public class BossRandomRewardWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goContainer;

    private List<BossRandomRewardController> rewardControllerList;

    private Button btnEnsure;

    private BossRandomRewardBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goContainer = transform.Find("Go_RandomRewardInfo/Panel_RandomReward/Go_Container").gameObject;
        btnEnsure = gameObject.GetChildControl<Button>("Go_RandomRewardInfo/Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossRandomRewardBiz;
        DrawRandomReward();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        btnEnsure.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void DrawRandomReward()
    {
        var rewardList = biz.QueryRandomRewardList();
        LoadController(goContainer.transform, rewardList.Count);
        // Loops over every controller, not just the rewards, so that slots left over from a longer
        // list are hidden.
        for (int i = 0; i < rewardControllerList.Count; i++)
        {
            if (i < rewardList.Count)
            {
                rewardControllerList[i].gameObject.SetActive(true);
                rewardControllerList[i].DrawRandomReward(biz.bossLevel, rewardList[i]);
            }
            else
            {
                rewardControllerList[i].gameObject.SetActive(false);
            }
        }
    }

    private void LoadController(Transform _parent, int _count)
    {
        // The list is created on the first draw; later draws reuse the controllers it already
        // holds.
        rewardControllerList = rewardControllerList ?? new List<BossRandomRewardController>();
        // Example: 4 rewards and 1 existing controller give offset 3, so three are created; with
        // fewer rewards than controllers, the offset is zero or less and nothing is created.
        var offset = _count - rewardControllerList.Count;
        if (offset > 0)
        {
            // The prefab is loaded only when new controllers are needed.
            var prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_BossRandomReward", false, true);
            for (int i = 0; i < offset; i++)
            {
                var go = (GameObject)Instantiate(prefab);
                var control = go.GetComponent<BossRandomRewardController>();
                control.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                rewardControllerList.Add(control);
            }
        }
    }

    public bool OnEscapeClick()
    {
        // Returns true only if the window was open and has been closed, marking the key as
        // handled.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
