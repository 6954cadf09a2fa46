/*
 * Plays back the results of a sweep: one row per reward batch, revealed one after another, while a
 * side panel tracks shard progress for hero, equipment and rune shards. SetAllReward sets each
 * shard's running total to minus the sum of all batches' quantities, and Co_ShowRewardInfo adds
 * each batch back as its row appears, so the count shown climbs to the owned amount by the last
 * row. Clicking anywhere sets isCompleteFast, which skips the remaining waits. When the coroutine
 * finishes, isCompleteFast stays true and the confirm and sweep-again buttons appear. Sweeping
 * again sends a request, and the StageReVanquish message calls OnReVanquish, which resets the view
 * and replays it with the new rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageRushResultWin : UIBaseWindow, IPointerClickHandler, IEscapeClickHandler
{

    /// <summary> 扫荡后物品列表 </summary>
    GameObject[] Go_StageRushResultItemList = new GameObject[10];
    /// <summary> 物品信息列表 </summary>
    GameObject[] Go_ItemInfoList = new GameObject[5];
    /// <summary>auto转生用 要转生的卡牌的Id</summary> 
    public static int targetRuneId = 0;
    /// <summary>auto转生用 要转生的卡牌碎片Id</summary>
    public static int targetruneShardId = 0;

    RectTransform rect;

    /// <summary>
    /// True while the reveal is being skipped and after it has finished; Escape closes the window
    /// only in that state.
    /// </summary>
    bool isCompleteFast = false;
    Button Btn_Confirm;
    Button Btn_Rush;
    Text Txt_Rush;
    /// <summary>
    /// Number of batches that Co_ShowRewardInfo reveals; it must not exceed the ten row slots.
    /// </summary>
    int rewardNum = 0;

    List<NetClient.GainItemBatch> rewardList = new List<NetClient.GainItemBatch>();
    /// <summary>
    /// Parallel lists: the index of an id in heroShardIdList is also the index of its running count
    /// in heroShardNumList. The equipment pair works the same way.
    /// </summary>
    List<int> heroShardIdList = new List<int>();
    List<int> heroShardNumList = new List<int>();
    List<int> equipShardIdList = new List<int>();
    List<int> equipShardNumList = new List<int>();

    GameObject Go_ItemInfo;

    /// <summary>
    /// Not cleared between sweeps; SetAllReward subtracts the target shard's total and the
    /// coroutine adds it back batch by batch.
    /// </summary>
    int runeShardNum;//auto转生使用

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        isCompleteFast = false;
        Btn_Confirm.gameObject.SetActive(false);
        Btn_Rush.gameObject.SetActive(false);
        rewardNum = 0;
        // Scrolls the list back to y = 0 so that a new playback starts at the first row.
        rect.localPosition = new Vector3(rect.position.x, 0, 0);
        for (int i = 0; i < Go_StageRushResultItemList.Length; i++)
        {
            Go_StageRushResultItemList[i].SetActive(false);
        }
        ReSetGo_ItemInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // The handler is unregistered in OnPreClose, so a result for a later sweep only reaches
        // this window while it is open.
        MsgSender.RegisterMsg(SendType.StageReVanquish, OnReVanquish);
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        Btn_Rush.onClick.AddListener(Btn_Rush_OnClick);
        SetAllReward(Singleton<StageInfoMgr>.Instance.GetVanquishReward());

        // The subscription is added to 'subscribe' so that the label follows changes to the
        // remaining sweep count.
        subscribe.Add(Singleton<StageInfoMgr>.Instance.vanquishTimes.Subscribe(x => { OnRushTimesChange(); }));
        Txt_Rush.text = string.Format(GameMessage.GetLang("SweepTimes"), Singleton<StageInfoMgr>.Instance.lastVanquishTimes);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        MsgSender.UnregisterMsg(SendType.StageReVanquish, OnReVanquish);
        Btn_Confirm.onClick.RemoveAllListeners();
        Btn_Rush.onClick.RemoveAllListeners();
        targetRuneId = 0;
        targetruneShardId = 0;
        ReSetGo_ItemInfo();
    }

    /// <summary>界面初始化子界面</summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject Go_RushResultList = transform.Find("Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList").gameObject;
        for (int i = 0; i < Go_StageRushResultItemList.Length; i++) { Go_StageRushResultItemList[i] = Go_RushResultList.transform.GetChild(i).gameObject; }
        rect = Go_RushResultList.GetComponent<RectTransform>();
        Btn_Confirm = UGUITool.GetChildControl<Button>(this.gameObject, "Go_StageRushResult/Btn_Confirm");
        Btn_Rush = UGUITool.GetChildControl<Button>(this.gameObject, "Go_StageRushResult/Btn_Rush");
        Txt_Rush = UGUITool.GetChildControl<Text>(Btn_Rush.gameObject, "Text");
        // Slot paths are built from the index, giving Go_ImteInfo0 through Go_ImteInfo4.
        for (int i = 0; i < Go_ItemInfoList.Length; i++) { Go_ItemInfoList[i] = transform.Find(string.Format("Go_StageRushResult/Go_ItemInfo/Go_ImteInfo{0}", i)).gameObject; }

        Go_ItemInfo = transform.Find("Go_StageRushResult/Go_ItemInfo").gameObject;
    }

    void OnRushTimesChange()
    {
        // Shows the sweep-times label while sweeps remain; at zero it switches to another text.
        if (Singleton<StageInfoMgr>.Instance.vanquishTimes.Value > 0)
        {
            Txt_Rush.text = string.Format(GameMessage.GetLang("SweepTimes"), Singleton<StageInfoMgr>.Instance.lastVanquishTimes);
        }
        else
        {
            Txt_Rush.text = GameMessage.GetLang("$Win_StageInfo_08");
        }
    }

    #region UIEvent
    /// <summary>UIEvent事件</summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if (!isCompleteFast)
        {
            // Only raises the flag; the running coroutine checks it after each frame and stops
            // waiting.
            isCompleteFast = true;
        }
    }
    #endregion

    #region FUNCTION
    void SetAllReward(List<NetClient.GainItemBatch> _rewardList)
    {
        // Every batch needs a row slot, so more than ten batches would run past the end of
        // Go_StageRushResultItemList.
        rewardNum = _rewardList.Count;
        rewardList = _rewardList;
        heroShardIdList.Clear();
        heroShardNumList.Clear();
        equipShardIdList.Clear();
        equipShardNumList.Clear();
        for (int i = 0; i < _rewardList.Count; i++)
        {
            VanquishReward rewardInfo = Go_StageRushResultItemList[i].GetComponent<VanquishReward>();
            rewardInfo.Init(_rewardList[i], i + 1);
            // First pass: subtracts every quantity so that the totals start negative. Example: a
            // hero shard given as 3 in batch 1 and 2 in batch 2 starts at -5.
            for (int j = 0; j < _rewardList[i]._item_set.Count; j++)
            {
                RefUniformItem refdata = RefUniformItem.GetRefdata(_rewardList[i]._item_set[j]._item_id);
                if (refdata.ItemType == ItemType.CardShard)
                {
                    // Contains and then a scan to find the index; a repeated id updates its
                    // existing entry instead of adding a new one.
                    if (heroShardIdList.Contains(_rewardList[i]._item_set[j]._item_id))
                    {
                        for (int heroShardIdIndex = 0; heroShardIdIndex < heroShardIdList.Count; heroShardIdIndex++)
                        {
                            if (heroShardIdList[heroShardIdIndex] == _rewardList[i]._item_set[j]._item_id)
                            {
                                heroShardNumList[heroShardIdIndex] = heroShardNumList[heroShardIdIndex] - (int)_rewardList[i]._item_set[j]._quantity;
                            }
                        }
                    }
                    else
                    {
                        heroShardIdList.Add(_rewardList[i]._item_set[j]._item_id);
                        heroShardNumList.Add(-(int)_rewardList[i]._item_set[j]._quantity);
                    }
                }
                else if (refdata.ItemType == ItemType.EquipShard)
                {
                    if (equipShardIdList.Contains(_rewardList[i]._item_set[j]._item_id))
                    {
                        for (int index = 0; index < equipShardIdList.Count; index++)
                        {
                            if (equipShardIdList[index] == _rewardList[i]._item_set[j]._item_id)
                            {
                                equipShardNumList[index] = equipShardNumList[index] - (int)_rewardList[i]._item_set[j]._quantity;
                            }
                        }
                    }
                    else
                    {
                        equipShardIdList.Add(_rewardList[i]._item_set[j]._item_id);
                        equipShardNumList.Add(-(int)_rewardList[i]._item_set[j]._quantity);
                    }
                }
                else if (refdata.ItemType == ItemType.RuneShard || refdata.ItemType == ItemType.Rune)
                {
                    // Only the shard named by targetruneShardId is counted; other rune items are
                    // ignored.
                    if (targetruneShardId == _rewardList[i]._item_set[j]._item_id)
                    {
                        runeShardNum -= (int)_rewardList[i]._item_set[j]._quantity;
                    }
                }
            }
        }
        // Started by name; the reveal timing and the progress updates run in Co_ShowRewardInfo.
        StartCoroutine("Co_ShowRewardInfo");
    }

    IEnumerator Co_ShowRewardInfo()
    {
        rect.localPosition = new Vector3(rect.position.x, 0, 0);
        for (int i = 0; i < rewardNum; i++)
        {
            Go_StageRushResultItemList[i].SetActive(true);
            VanquishReward rewardInfo = Go_StageRushResultItemList[i].GetComponent<VanquishReward>();
            rewardInfo.ShowItem();
            // The first three rows (i = 0 to 2) fit without scrolling, so each one just waits the
            // move time plus the interval time. From the fourth row on, the list scrolls up 245
            // units per extra row: i = 3 goes to 245 and i = 4 goes to 490.
            if (i > 2)
            {
                if (!isCompleteFast)
                {
                    float _time = RefGeneral.GetFloatValue("StageRushAnimationMoveTime");
                    float timer = _time;
                    float y = rect.localPosition.y;
                    while (_time >= 0)
                    {
                        _time -= Time.deltaTime;
                        // _time / timer falls from 1 to 0, so Lerp starts at the current y and
                        // ends at the target. Once _time drops below 0, the t value is clamped at
                        // 0 and the target is reached.
                        rect.localPosition = new Vector3(rect.position.x, Mathf.Lerp(245.0f * (i - 2), y, _time / timer), 0);
                        yield return null;
                        if (isCompleteFast)
                        {
                            // Breaks out after a click. Later rows then take the else branch and
                            // jump straight to their offset with no wait.
                            break;
                        }
                    }
                    _time = RefGeneral.GetFloatValue("StageRushAnimationIntervalTime");
                    while (_time >= 0)
                    {
                        _time -= Time.deltaTime;
                        yield return null;
                        if (isCompleteFast)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    rect.localPosition = new Vector3(rect.position.x, 245.0f * (i - 2), 0);
                }
            }
            else
            {
                if (!isCompleteFast)
                {
                    yield return new WaitForSeconds(RefGeneral.GetFloatValue("StageRushAnimationMoveTime") + RefGeneral.GetFloatValue("StageRushAnimationIntervalTime"));
                }
            }
            // Second pass: adds this batch back and updates the panel. In the example, after batch
            // 1 the panel shows the owned count minus 2, and after batch 2 it shows the owned
            // count.
            for (int j = 0; j < rewardList[i]._item_set.Count; j++)
            {
                RefUniformItem refdata = RefUniformItem.GetRefdata(rewardList[i]._item_set[j]._item_id);
                if (refdata.ItemType == ItemType.CardShard)
                {
                    for (int heroShardIdIndex = 0; heroShardIdIndex < heroShardNumList.Count; heroShardIdIndex++)
                    {
                        if (heroShardIdList[heroShardIdIndex] == rewardList[i]._item_set[j]._item_id)
                        {
                            heroShardNumList[heroShardIdIndex] = heroShardNumList[heroShardIdIndex] + (int)rewardList[i]._item_set[j]._quantity;
                            // The target is derived from the id: for id 30512, heroMAxStar = 100 +
                            // 12 = 112, and that value is passed to GetUpgradeStarCost for the
                            // denominator.
                            int heroMAxStar = 100 + rewardList[i]._item_set[j]._item_id % 100;
                            SetGo_ItemInfo(GameMessage.GetLang(refdata.Name), string.Format("{0}/{1}", Singleton<ItemManager>.Instance.GetItemNum(rewardList[i]._item_set[j]._item_id) + heroShardNumList[heroShardIdIndex], HeroModule.BizHero.GetUpgradeStarCost(heroMAxStar)));

                        }
                    }
                }
                else if (refdata.ItemType == ItemType.EquipShard)
                {
                    for (int index = 0; index < equipShardNumList.Count; index++)
                    {
                        if (equipShardIdList[index] == rewardList[i]._item_set[j]._item_id)
                        {
                            equipShardNumList[index] = equipShardNumList[index] + (int)rewardList[i]._item_set[j]._quantity;
                            SetGo_ItemInfo(GameMessage.GetLang(refdata.Name), string.Format("{0}/{1}", Singleton<ItemManager>.Instance.GetItemNum(rewardList[i]._item_set[j]._item_id) + equipShardNumList[index], RefEquipShard.GetRefdata(rewardList[i]._item_set[j]._item_id).ShardCount));
                        }
                    }
                }
                else if (refdata.ItemType == ItemType.RuneShard || refdata.ItemType == ItemType.Rune)
                {
                    if (targetruneShardId == rewardList[i]._item_set[j]._item_id)
                    {
                        runeShardNum += (int)rewardList[i]._item_set[j]._quantity;
                        // With no target rune set, the count is still updated but no panel entry
                        // is shown.
                        if (targetRuneId != 0)
                        {
                            RefRune targetRune = RefRune.GetRefData(targetRuneId);
                            for (int costIndex = 0; costIndex < targetRune.CostMaterialList.Count; costIndex++)
                            {
                                if (targetRune.CostMaterialList[costIndex] == rewardList[i]._item_set[j]._item_id)
                                {
                                    // The denominator comes from the target rune's cost lists, at
                                    // the same index as the matching cost material.
                                    SetGo_ItemInfo(GameMessage.GetLang(refdata.Name), string.Format("{0}/{1}", Singleton<ItemManager>.Instance.GetItemNum(rewardList[i]._item_set[j]._item_id) + runeShardNum, targetRune.CostCountList[costIndex]));
                                }
                            }
                        }
                    }
                }
            }
        }
        // A team level-up window that was held back during the sweep is opened once the reveal is
        // done, and its flag is cleared so that it opens only once.
        if (Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior == true)
        {
            NetClient.GainItemBatch levelUpItemBatch = Singleton<CharacterMgr>.Instance.teamLevelUpItemBatch;
            TeamLevelUpBiz lvlUpBiz = new TeamLevelUpBiz(levelUpItemBatch._hero_set, levelUpItemBatch._equip_set, levelUpItemBatch._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamLevelUPWin", lvlUpBiz, null);
            Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior = false;
        }
        // Marks playback as finished, so that Escape now confirms and closes the window.
        isCompleteFast = true;
        Btn_Confirm.gameObject.SetActive(true);
        Btn_Rush.gameObject.SetActive(true);
    }

    void Btn_Confirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StageRushResultWin", true);
    }

    void Btn_Rush_OnClick()
    {
        // Checks run in order: no sweeps left opens the reset-times window; a failed IsCanVanquish
        // returns with no message; a full backpack shows a tip. Only if all three pass is the
        // request sent.
        if (Singleton<StageInfoMgr>.Instance.vanquishTimes.Value <= 0)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralResetTimesWin", null, null);
            return;
        }
        if (!Singleton<StageInfoMgr>.Instance.IsCanVanquish(Singleton<StageInfoMgr>.Instance.lastVanquishTimes))
        {
            return;
        }
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit() == true)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }
        Singleton<StageInfoMgr>.Instance.SendVanquish(Singleton<StageInfoMgr>.Instance.lastVanquishTimes);
    }

    void OnReVanquish(params object[] _objs)
    {
        // Resets the panel, hides the buttons and rows and clears the skip flag before the new
        // rewards play back. The rows and panel are reset, while the shard lists are rebuilt by
        // SetAllReward.
        ReSetGo_ItemInfo();
        Btn_Confirm.gameObject.SetActive(false);
        Btn_Rush.gameObject.SetActive(false);
        isCompleteFast = false;
        for (int i = 0; i < Go_StageRushResultItemList.Length; i++)
        {
            Go_StageRushResultItemList[i].SetActive(false);
        }
        SetAllReward(Singleton<StageInfoMgr>.Instance.GetVanquishReward());
    }

    void SetGo_ItemInfo(string _itemName, string _count)
    {
        if (!Go_ItemInfo.activeInHierarchy) { Go_ItemInfo.SetActive(true); }
        // Slots fill in order, so if an item already holds a slot, the loop reaches it before the
        // first empty slot. If all five slots hold other items, the update is dropped.
        for (int i = 0; i < Go_ItemInfoList.Length; i++)
        {
            if (!Go_ItemInfoList[i].activeInHierarchy)
            {
                Go_ItemInfoList[i].SetActive(true);
                Text itemName = Go_ItemInfoList[i].GetChildControl<Text>("Txt_Name");
                itemName.text = _itemName;
                Text itemNum = Go_ItemInfoList[i].GetChildControl<Text>("Txt_Num");
                itemNum.text = _count;
                // Each update makes the count text pulse: it grows to 1.3x over 0.5 s, and after
                // 0.3 s it scales back to 1.
                StartCoroutine(Co_ScaleChange(itemNum.gameObject));
                break;
            }
            Text itemNameText = Go_ItemInfoList[i].GetChildControl<Text>("Txt_Name");
            if (itemNameText.text == _itemName)
            {
                Text itemNum = Go_ItemInfoList[i].GetChildControl<Text>("Txt_Num");
                itemNum.text = _count;
                StartCoroutine(Co_ScaleChange(itemNum.gameObject));
                break;
            }
        }
    }

    IEnumerator Co_ScaleChange(GameObject _go)
    {
        iTween.ScaleTo(_go, new Vector3(1.3f, 1.3f, 1.3f), 0.5f);
        yield return new WaitForSeconds(0.3f);
        iTween.ScaleTo(_go, Vector3.one, 0.3f);
    }

    void ReSetGo_ItemInfo()
    {
        Go_ItemInfo.SetActive(false);
        for (int i = 0; i < Go_ItemInfoList.Length; i++)
        {
            Text itemNameText = Go_ItemInfoList[i].GetChildControl<Text>("Txt_Name");
            // Puts the literal text "null" in each name field before the slot is hidden.
            itemNameText.text = "null";
            Go_ItemInfoList[i].SetActive(false);
        }
    }
    #endregion


    #region IEscapeClickHandler Implementation

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Returns false while the reveal is still playing, so the key is not consumed until
            // playback has finished or been skipped.
            if (isCompleteFast)
            {
                Btn_Confirm_OnClick();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    #endregion
}
