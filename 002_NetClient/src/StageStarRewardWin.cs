/*
 * Shows the star-reward screen: the next star-tier chest with its claim button and star count, one
 * badge per chapter, and a popup that previews chapter chest items. OnInitGUI caches the child
 * controls and the original X of the chapter strip. OnAfterOpen wires the buttons, runs RefreshUI
 * and scrolls the strip to the biz's highlighted chapter. RefreshUI loads the next unclaimed tier
 * into refdata, sets the claim button and counter from it, re-inits the chapter badges and fills
 * the chest preview through SetRewardData. A successful claim reply from the biz runs RefreshUI
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageStarRewardWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Back;                            //返回
    private Button Btn_Chest;                            //宝箱
    private Button Btn_Receive;                          //领取
    private Text Txt_Num;                                 //星星数量
    private Text Txt_FullTip;                          //已达上限的奖励提示
    private GameObject Go_RewardPreview;                 //章节宝箱奖励预览界面
    private ImageEffect IE_Btn_Receive;              //领取按钮灰白变换组件

    private RectTransform rect;                                         //星章列表的rect组件    
    private Button Btn_Bg;                                              //预览界面背景按钮
    private StageStarRewardCtr[] stageStarRewardCtrArr;                 //星章控制器数组    
    private GameObject Go_StageSelect;                                  //星章列表游戏物体

    private StageStarRewardBiz biz;
    /// <summary>
    /// Fixed to three slots, matching the Go_Reward0..Go_Reward2 children looked up in OnInitGUI;
    /// the chapter chest popup can show at most three items.
    /// </summary>
    private GameObject[] itemRewardArr = new GameObject[3];             
    /// <summary>
    /// Tier data for the next claimable star reward; stays null until RefreshUI finds a tier with a
    /// positive nextStar.
    /// </summary>
    private RefchallengeStarReward refdata;
    private Animator starRewardAnimator;                    //星级宝箱动画
    private float width;
    private List<GameObject> Go_RewardArr = new List<GameObject>();     //星级宝箱奖励列表
    /// <summary>
    /// Captured once in OnInitGUI, so every open offsets the strip from the same starting X rather
    /// than from wherever the last open left it.
    /// </summary>
    private float preX;                                                 //星章列表的起始坐标

    bool IEscapeClickHandler.OnEscapeClick()
    {
        // Escape acts only while the window is fully opened; returning true marks the key as
        // handled.
        if (windowState == WindowState.Opened)
        {
            Btn_Back_OnClick();
            return true;
        }
        return false;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_StageStarReward/Btn_Back");
        Btn_Chest = UGUITool.GetChildControl<Button>(gameObject, "Go_StageStarReward/Go_Reward/Btn_Chest");
        Btn_Receive = UGUITool.GetChildControl<Button>(gameObject, "Go_StageStarReward/Go_Reward/Btn_Receive");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Go_StageStarReward/Go_Reward/Go_Star/Txt_Num");
        Txt_FullTip = UGUITool.GetChildControl<Text>(gameObject, "Go_StageStarReward/Go_Reward/Txt_FullTip");
        Go_RewardPreview = transform.Find("Go_StageStarReward/Go_RewardPreview").gameObject;
        Go_StageSelect = transform.Find("Go_StageStarReward/Go_Mask/Go_StageSelect").gameObject;
        IE_Btn_Receive = UGUITool.AddMissingComponent<ImageEffect>(Btn_Receive);
        rect = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_StageStarReward/Go_Mask/Go_StageSelect");
        Btn_Bg = UGUITool.GetChildControl<Button>(Go_RewardPreview, "Btn_Bg");
        starRewardAnimator = Btn_Chest.gameObject.GetComponent<Animator>();
        // Read before any open moves the strip, so it is the unscrolled position.
        preX = Go_StageSelect.transform.localPosition.x;
        Transform parent = transform.Find("Go_StageStarReward/Go_Reward/Go_RewardList");     //存放星级宝箱奖励列表的父容器
        for (int i = 0; i < itemRewardArr.Length; i++)
        {
            itemRewardArr[i] = transform.Find(string.Format("Go_StageStarReward/Go_RewardPreview/Go_List/Go_Reward{0}", i)).gameObject;
        }
        // Every child under Go_RewardList becomes a preview slot, so the slot count follows the
        // prefab rather than a constant.
        for (int i = 0; i < parent.childCount; i++)
        {
            Go_RewardArr.Add(parent.GetChild(i).gameObject);
        }
    }
    protected override void OnPreOpen()
    {
        biz = this.windowBiz as StageStarRewardBiz;
        base.OnPreOpen();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on each open and removed in OnPreClose, so they do not pile up
        // across reopenings.
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Btn_Receive.onClick.AddListener(Btn_Receive_OnClick);
        Btn_Chest.onClick.AddListener(Btn_Chest_OnClick);
        Btn_Bg.onClick.AddListener(Btn_Bg_OnClick);
        RefreshUI();
        int chapterId = biz.redChapterID;
        LayoutElement elem = Go_StageSelect.transform.GetChild(0).
            GetComponent<LayoutElement>();
        // One step per chapter is a badge's preferred width plus the layout spacing; this assumes
        // all badges share the first child's width.
        width = elem.preferredWidth +
            rect.GetComponent<HorizontalLayoutGroup>().spacing;
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // Example: preX 0, badge width 200 and spacing 20 give a step of 220; redChapterID 3 moves
        // the strip to x = -440, bringing the third badge to where the first began.
        float x = preX - (chapterId - 1) * width;
        float y = Go_StageSelect.transform.localPosition.y;
        float z = Go_StageSelect.transform.localPosition.z;
        Go_StageSelect.transform.localPosition
            = new Vector3(x, y, z);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Go_RewardPreview.SetActive(false);
        // Clearing every listener pairs with the AddListener calls in OnAfterOpen.
        Btn_Back.onClick.RemoveAllListeners();
        Btn_Chest.onClick.RemoveAllListeners();
        Btn_Receive.onClick.RemoveAllListeners();
        Btn_Bg.onClick.RemoveAllListeners();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }
    // 关闭界面
    private void Btn_Back_OnClick()
    {
        // Closes this window by its class name, then reopens MainWin and ResourceWin.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
    }
    public void Btn_Chest_OnClick()
    {
    }
    //设置需要预览的奖励
    private void SetRewardData()
    {
        // The two lists are filled in step so that index i of each describes one preview slot.
        List<int> _itemIdlist = new List<int>();
        List<int> _quanlitylist = new List<int>();        
        int cardshardId = RefCardShard.GetItemIdFromHeroId(Singleton<CharacterMgr>.Instance.RoleHeroId);
        RefCardShard cardshard = RefCardShard.GetRefdata(cardshardId);
        // The hero shard is added only when the tier grants a positive first-hero shard count; it
        // then takes slot 0 and shifts the tier's own rewards one slot along.
        if (refdata.firstHeroShardNum > 0)
        {
            _itemIdlist.Add(cardshardId);
            _quanlitylist.Add(refdata.firstHeroShardNum);
        }
        // Example: firstHeroShardNum 5, reward [101, 102], quanlity [10, 20] give the slots
        // (shard, 5), (101, 10), (102, 20).
        for (int i = 0; i < refdata.reward.Count; i++)
        {
            _itemIdlist.Add( refdata.reward[i]);            
        }
        for (int i = 0; i < refdata.quanlity.Count; i++)
        {
            _quanlitylist.Add(refdata.quanlity[i]);
        }
        SetChestPreview(_itemIdlist, _quanlitylist);
    }

    //关闭宝箱奖励预览界面
    public void Btn_Bg_OnClick()
    {
        Go_RewardPreview.SetActive(false);
    }
    //领取奖励
    void Btn_Receive_OnClick()
    {
        // Passes 0.5f to UGUITool.IgnoreRaycast for the button before any checks run.
        UGUITool.IgnoreRaycast(Btn_Receive.gameObject, 0.5f);
        //判断星级是否满足奖励领取条件 
        if (biz.totalStar < refdata.stars)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StageRewardStarNeedMore"), 200f, 1f);
            return;
        }
        //背包装满了，不能领取奖励
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }
        // RefreshUI runs again only when the reply reports success; on failure the screen is left
        // as it was.
        biz.SendGetStarReward(SendGetStarRewardCallBack);
    }
    //领取星级奖励回调
    void SendGetStarRewardCallBack(bool _isOk)
    {
        // A successful claim moves the biz's reward flag forward, so RefreshUI picks up the next
        // tier.
        if (_isOk)
        {
            RefreshUI();
        }
    }

    //更新界面:星级数量,星级章节的状态(已完成或者未完成)，宝箱按钮的状态
    void RefreshUI()
    {
        //根据当前的星级数量判断领取按钮是否可以点击
        int nextStarId = RefchallengeStarReward.GetRefData(biz.stageStarRewardFlag).nextStar;
        // A tier with no positive nextStar means every star reward is claimed; the counter then
        // shows the total stars over the current flag value.
        if (nextStarId <= 0)
        {
            Txt_Num.text = string.Format("{0}/{1}", biz.totalStar, biz.stageStarRewardFlag);
        }
        else
        refdata = RefchallengeStarReward.GetRefData(RefchallengeStarReward.GetRefData(biz.stageStarRewardFlag).nextStar);        
        // From here on, refdata is the tier after the current flag.
        if (nextStarId > 0)
        {
            //显示领取按钮
            IE_Btn_Receive.gameObject.SetActive(true);
            //隐藏已领取完所有奖励的提示
            Txt_FullTip.gameObject.SetActive(false);
            Txt_Num.text = string.Format("{0}/{1}", biz.totalStar, refdata.stars);
            // Enabling, the label and the claim check all use refdata.stars.
            if (biz.totalStar >= refdata.stars && biz.totalStar > 0)
            {
                // Claim is possible: the button loses its grey, the count turns green and the
                // chest plays its shake animation.
                IE_Btn_Receive.EndGray();     //启用领取按钮
                //设置当前总获得星级的颜色为绿色
                Txt_Num.color = Constant.CatColorGreen;
                //设置领取按钮的动画
                starRewardAnimator.Play("ChestShake");
            }
            else
            {
                // Too few stars: the button is greyed and the chest animation is set to its empty
                // state.
                IE_Btn_Receive.BeginGray();   //禁用领取按钮
                Txt_Num.color = Constant.CatColorWhite;
                starRewardAnimator.Play("Empty");
            }
        }
        else
        {//星级的奖励领取已满
            //领取按钮隐藏
            starRewardAnimator.Play("Empty");
            IE_Btn_Receive.gameObject.SetActive(false);
            //显示已领取完所有奖励的提示
            Txt_FullTip.gameObject.SetActive(true);
            Txt_FullTip.text = GameMessage.GetLang("challengeStarRewardMax");
        }


        //刷新章节星章
        int chapterCount = biz.starRewardDict.Count;                   //星章数
        // Badges map to starRewardDict keys starting at 1. Example: 5 children and 3 entries show
        // children 0-2 with keys 1-3 and hide children 3-4.
        for (int i = 0; i < Go_StageSelect.transform.childCount; i++)
        {
            if (i < chapterCount)
            {
                Go_StageSelect.transform.GetChild(i).gameObject.
                    SetActive(true);
                // AddMissingComponent lets each refresh reuse the controller already on the badge
                // and call Init again with fresh data.
                var starRewardCtr = UGUITool.AddMissingComponent<StageStarRewardCtr>(Go_StageSelect.transform.GetChild(i));
                starRewardCtr.Init(biz.starRewardDict[i + 1],this,biz.redChapterID);                
            }
            else
            {
                Go_StageSelect.transform.GetChild(i).gameObject.
                    SetActive(false);
            }
        }
        // Runs on every refresh once a tier has been loaded, even when all tiers are claimed, using
        // whichever refdata was last loaded.
        if (refdata != null)
            SetRewardData();
    }

    //设置章节宝箱预览的物品
    void SetChestPreview(List<int> _itemIdlist, List<int> _quanlitylist)
    {
        // Each preview slot shows the pair at its index or is hidden; the quantity list must be at
        // least as long as the item list for the slots that are shown.
        for (int i = 0; i < Go_RewardArr.Count; i++)
        {
            if (i < _itemIdlist.Count)
            {
                Go_RewardArr[i].SetActive(true);
                SetReward(Go_RewardArr[i], _itemIdlist[i], _quanlitylist[i]);
            }
            else
            {
                Go_RewardArr[i].SetActive(false);
            }
        }
    }

    //设置奖励预览的物品
    void SetItemChestPreview(List<int> _itemIdlist, List<int> _quanlitylist)
    {
        // Same pairing as SetChestPreview, but for the three fixed slots of the chapter chest
        // popup.
        for (int i = 0; i < itemRewardArr.Length; i++)
        {
            if (i < _itemIdlist.Count)
            {
                itemRewardArr[i].SetActive(true);
                SetReward(itemRewardArr[i], _itemIdlist[i], _quanlitylist[i]);
            }
            else
            {
                itemRewardArr[i].SetActive(false);
            }
        }
    }

    //设置宝箱的物品
    void SetReward(GameObject _go, int _itemId, int _quantity)
    {
        // A slot without an ItemSlotCtrl is skipped; it stays active but shows no item.
        var itemslot = _go.GetComponent<ItemSlotCtrl>();
        if (itemslot != null)
        {
            itemslot.Init(_itemId, _quantity)
                .ShowCount(true)
                .ShowName(true)
                .ShowToolTip(true);
        }
    }
    /// <summary>
    /// 领取章节星级奖励
    /// </summary>
    public void SendGetChapterReward(int _chapterid, ChapterLevelType _type, Action<bool> _callBack)
    {
        // Public, so objects that hold this window, such as the chapter controllers it passes
        // itself to in RefreshUI, can send the chapter star claim through the biz.
        biz.SendGetChapterStarReward(_chapterid, _type, _callBack);
    }

    /// <summary>
    /// 显示章节宝箱预览
    /// </summary>
    public void ShowChapterChestReward(List<int> _itemIdlist, List<int> _quanlitylist)
    {
        // Fills the slots first and then shows the popup; Btn_Bg and OnPreClose hide it again.
        SetItemChestPreview(_itemIdlist, _quanlitylist);
        Go_RewardPreview.SetActive(true);
    }
}
