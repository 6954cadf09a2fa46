/*
 * Shows an item's icon, name and owned count together with a list of ways to obtain it. The opener
 * sets the static ItemId, and optionally ClosedAction, before opening. OnPreOpen reads the item's
 * ProduceIdList, keeps every entry up to 1000, picks a capped number of challenge sources, orders
 * the result with AcquiringWaySort, and fills pooled AcquiringItem rows built by LoadController.
 * On close, ClosedAction fires once and the rows are hidden for reuse.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ItemAcquiringWayWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goRoot;
    private Transform container;

    private Image imgIcon;
    private Image imgFrame;
    private Text txtCount;
    private Text txtName;

    private Text txtNull;

    /// <summary>
    /// Static: set by the opener before the window opens and read again on each OnPreOpen.
    /// </summary>
    public static int ItemId;
    /// <summary>
    /// Cap on challenge sources (ids above 1000), read once from sourceShowNum; a missing setting
    /// gives 0, so only entries up to 1000 are then shown.
    /// </summary>
    private int m_SourcesShowNum;
    private List<AcquiringItem> acquiringItemList = new List<AcquiringItem>();
    /// <summary>
    /// Pool of row controllers, created lazily by LoadController and only ever grown; rows beyond
    /// the current count are hidden.
    /// </summary>
    private List<AcquiringItem> controllerList;

    /// <summary>
    /// One-shot callback: OnPreClose invokes and clears it, so it must be set again for each
    /// opening.
    /// </summary>
    public static Action ClosedAction;
    public static bool isOpenByActivity = false;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goRoot = transform.Find("Go_AcquiringWay").gameObject;

        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_AcquiringWay/Img_itemicon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_AcquiringWay/Img_itemicon/Img_ItemFrame");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Go_AcquiringWay/Txt_current/Txt_num");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_AcquiringWay/Txt_name");

        txtNull = UGUITool.GetChildControl<Text>(gameObject, "Txt_Null");

        container = transform.Find("Go_AcquiringWay/Go_List/Go_ListView");

        m_SourcesShowNum = RefGeneral.GetIntValue("sourceShowNum", 0);
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(ItemId);
        RefIcon.SetSprite(imgIcon, refUniformItem.Icon);
        RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[refUniformItem.Quality]);
        txtName.text = GameMessage.GetLang(refUniformItem.Name);

        //刷新通用道具数量
        int curNum = Singleton<ItemManager>.Instance.GetItemNum(refUniformItem.ItemID);
        txtCount.text = curNum.ToString();

        // With no sources, only the empty text is shown; rows from an earlier opening were already
        // hidden by OnAfterClose.
        if (refUniformItem.ProduceIdList.Count == 0)
        {
            txtNull.gameObject.SetActive(true);
        }
        else
        {
            ChapterModel cm = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            int newChapterId = cm.GetNewChapterId(ChapterLevelType.Normal);
            // Unlock thresholds for normal and elite challenges, taken from the newest chapter of
            // each type; a challenge id below its type's threshold goes to _low, otherwise to
            // _high.
            int ouNormalUnlock = cm.CheckChallengeUnlockForType(ChapterLevelType.Normal, newChapterId);
            int newEliteChapterId = cm.GetNewChapterId(ChapterLevelType.Elite);
            int eliteUnlock = cm.CheckChallengeUnlockForType(ChapterLevelType.Elite, newEliteChapterId);

            //排序后的途径列表
            int _count = 0;
            List<int> _listOrder = new List<int>();
            List<int> _sortList = new List<int>(refUniformItem.ProduceIdList);
            // Descending order, so _low and _high are also filled highest id first.
            _sortList.Sort((a, b) => { return b.CompareTo(a); });
            List<int> _low = new List<int>();
            List<int> _high = new List<int>();

            for (int i = 0; i < _sortList.Count; i++)
            {
                // Ids up to 1000 skip the challenge lookup and are always listed, outside the
                // m_SourcesShowNum cap.
                if (_sortList[i] <= 1000)
                {
                    _listOrder.Add(_sortList[i]);
                    continue;
                }

                int unlockStage = ouNormalUnlock;
                RefChallenge refChallenge = RefChallenge.GetRefdata(_sortList[i]);
                if (refChallenge.challengeType == ChapterLevelType.Elite)
                    unlockStage = eliteUnlock;

                if (_sortList[i] < unlockStage)
                {
                    _low.Add(_sortList[i]);
                }
                else
                {
                    _high.Add(_sortList[i]);
                }
            }

            //先取数量允许的已解锁的途径
            for (int i = 0; i < _low.Count; i++)
            {
                // Takes challenges from _low in descending id order until the cap is reached; any
                // remaining entries are dropped.
                if (_count < m_SourcesShowNum)
                {
                    _listOrder.Add(_low[i]);
                    _count++;
                }
            }

            //当达不到指定显示数量时，以最向前讲的解锁函数解锁的任务补充，
            if (_count < m_SourcesShowNum)
            {
                // If slots remain, walks _high backwards, from the lowest id upward. Example: cap
                // 3, _low = [50], _high = [90, 80, 70] gives 50, then 70 and 80.
                for (int i = _high.Count - 1; i >= 0; i--)
                {
                    if (_count < m_SourcesShowNum)
                    {
                        _listOrder.Add(_high[i]);
                        _count++;
                    }
                }
            }

            txtNull.gameObject.SetActive(false);

            // The selection above only decides which ids are kept; this sort sets the final
            // display order.
            AcquiringWaySort(ref _listOrder);

            // Grows the pool to at least the needed count; surplus pooled rows are hidden in the
            // loop below.
            LoadController(container, _listOrder.Count);
            for (int i = 0; i < controllerList.Count; ++i)
            {
                if (i < _listOrder.Count)
                {
                    controllerList[i].gameObject.SetActive(true);
                    controllerList[i].Initialize(_listOrder[i]);
                }
                else
                {
                    controllerList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Resets the root's local position before the next opening.
        this.goRoot.transform.localPosition = Vector3.zero;
        if (null != ClosedAction)
        {
            ClosedAction();
            ClosedAction = null;
        }
    }

    protected override void OnAfterClose()
    {
        // Hides every pooled row after closing, so the next opening starts from hidden rows.
        if (null != controllerList)
        {
            for (int i = 0; i < controllerList.Count; i++)
            {
                controllerList[i].gameObject.SetActive(false);
            }
        }
        base.OnAfterClose();
    }

    /// <summary>
    /// Instantiates only the shortfall between _count and the pool size from the AcquiringItem UI
    /// prefab, parenting each at zero position, identity rotation and unit scale under _parent;
    /// when the pool is already big enough nothing is loaded.
    /// </summary>
    private void LoadController(Transform _parent, int _count)
    {
        controllerList = controllerList ?? new List<AcquiringItem>();
        int _addCount = _count - controllerList.Count;
        if (_addCount > 0)
        {
            GameObject _prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("AcquiringItem", false);
            GameObject _instGo = null;
            for (int i = 0; i < _addCount; ++i)
            {
                _instGo = GameObject.Instantiate(_prefab);
                _instGo.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                controllerList.Add(UGUITool.AddMissingComponent<AcquiringItem>(_instGo));
            }
        }
    }

    /// <summary>
    /// Sorts in place with a three-level comparison: unlocked entries (per
    /// AcquiringItem.CheckUnLock) before locked ones, then StageFight entries before others, with
    /// two StageFight entries by ascending id, and all other pairs by the order field. List.Sort is
    /// unstable, so entries that compare equal can end up in any order.
    /// </summary>
    private void AcquiringWaySort(ref List<int> _produceList)
    {
        if (null != _produceList)
        {
            _produceList.Sort((a1, a2) =>
            {
                RefItemIndex data01 = RefItemIndex.GetRefData(a1);
                RefItemIndex data02 = RefItemIndex.GetRefData(a2);
                bool unLock01 = AcquiringItem.CheckUnLock(a1);
                bool unLock02 = AcquiringItem.CheckUnLock(a2);

                //已解锁
                if (unLock01 && !unLock02) return -1;
                if (!unLock01 && unLock02) return 1;
                //1）副本/后面的抗打节点战斗优先排布在前面
                if (data01.type == ItemObtainType.StageFight && data02.type != ItemObtainType.StageFight) return -1;
                if (data01.type != ItemObtainType.StageFight && data02.type == ItemObtainType.StageFight) return 1;
                if (data01.type == ItemObtainType.StageFight && data02.type == ItemObtainType.StageFight)
                {
                    return data01.id.CompareTo(data02.id);
                }
                //2）优先使用配置表L里的排序字段
                return data01.order.CompareTo(data02.order);
            });
        }
    }

    public bool OnEscapeClick()
    {
        // Closes and reports the press as handled only while fully open; in any other state it
        // returns false.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin");
            return true;
        }
        return false;
    }
}
