/*
 * Drives the boss rank window. It binds its controls once, then on subscribe builds one tab per
 * boss id held by the shared BossInvadeRankBiz and listens to that biz's curBossId. Each change of
 * curBossId that has cached data fills the rank list, the player's rank and score, the
 * score-reward slots and the helper's rank-reward rows, and restarts the countdown. A tab click
 * either switches curBossId directly or asks the biz to query first, and the query callback then
 * sets curBossId. Listeners, the reward event, the success message and the timer callback are
 * attached while the window opens and removed in OnPreClose.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class BossInvadeRankWin : UIBaseWindow, IEscapeClickHandler
{
    Text Txt_RankName;
    Text Txt_CountDown;
    Button Btn_Helper;
    Button Btn_Get;
    Text Txt_Score;
    Text Txt_Require;

    ItemSlotCtrl[] Go_RewardList = new ItemSlotCtrl[3];

    Text Txt_Current;
    Text Txt_Num_RankLv;
    Text Txt_Num_MyScore;

    GameObject Go_RankHelper;

    Button Btn_Mask;
    Text Txt_Describe;
    GameObject[] Go_RankHelperListItemList = new GameObject[6];

    List<Button> ButtonList = new List<Button>();
    List<Image> Img_RedPointList = new List<Image>();
    List<Image> Img_ButtonSelectedList = new List<Image>();

    private ImageEffect IE_Btn_Get;

    private BossInvadeRankScrollView BossInvadeRankScrollView;

    private BossInvadeRankBiz biz;
    private double remainingTime;

    /// <summary>
    /// Binds controls by fixed child paths. The reward slots must be named Go_Reward0 to Go_Reward2
    /// and the helper list needs at least six children. Each toggle child index i needs a button
    /// Btn_Rank_i with Img_RedPoint and Checkmark children.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Txt_RankName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_RankName/Txt_RankName");
        Txt_CountDown = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_RankName/Go_ResetCountDown/Txt_CountDOwn");
        Btn_Helper = UGUITool.GetChildControl<Button>(this.gameObject, "Go_BossAttackRank/Go_RankName/Btn_Helper");
        Btn_Get = UGUITool.GetChildControl<Button>(this.gameObject, "Go_BossAttackRank/Go_Info/Btn_Get");
        Txt_Score = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_Info/Go_ScroeRequire/Txt_Score");
        Txt_Require = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_Info/Go_ScroeRequire/Txt_Require");

        for (int i = 0; i < Go_RewardList.Length; i++)
        {
            Go_RewardList[i] = transform.Find("Go_BossAttackRank/Go_Info/Go_RewardList/Go_Reward" + i).gameObject.GetComponent<ItemSlotCtrl>();
        }

        Txt_Current = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_RankList/Go_CurrentScore/Go_CurrentRank/Txt_Current");
        Txt_Num_RankLv = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_RankList/Go_CurrentScore/Go_CurrentRank/Txt_Num");
        Txt_Num_MyScore = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BossAttackRank/Go_RankList/Go_CurrentScore/Go_CurrentScore/Txt_Num");

        Go_RankHelper = transform.Find("Go_RankHelper").gameObject;
        Btn_Mask = UGUITool.GetChildControl<Button>(Go_RankHelper, "Btn_Mask");
        Txt_Describe = UGUITool.GetChildControl<Text>(Go_RankHelper, "Go_Helper/Go_Layout/Go_Describe/Txt_Describe");
        GameObject Go_List = transform.Find("Go_RankHelper/Go_Helper/Go_Layout/Go_ScrollectList/Go_List").gameObject;

        for (int i = 0; i < Go_RankHelperListItemList.Length; i++)
        {
            Go_RankHelperListItemList[i] = Go_List.transform.GetChild(i).gameObject;
        }

        GameObject Go_ToggleGroup=transform.Find("Go_BossAttackRank/Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup").gameObject;
        for (int i = 0; i < Go_ToggleGroup.transform.childCount; i++)
        {
            ButtonList.Add(UGUITool.GetChildControl<Button>(Go_ToggleGroup, "Btn_Rank_" + i));
            Img_RedPointList.Add(UGUITool.GetChildControl<Image>(ButtonList[i].gameObject, "Img_RedPoint"));
            Img_ButtonSelectedList.Add(UGUITool.GetChildControl<Image>(ButtonList[i].gameObject, "Checkmark"));
        }
        // The get button's ImageEffect is used later to gray the button after a reward is claimed.
        IE_Btn_Get = UGUITool.AddMissingComponent<ImageEffect>(Btn_Get);

        BossInvadeRankScrollView = UGUITool.GetChildControl<BossInvadeRankScrollView>(this.gameObject, "Go_BossAttackRank/Go_RankList/Go_ScrollRect");
    }

    /// <summary>
    /// The reward event is hooked here and unhooked in OnPreClose, so opens and closes stay paired.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        BossInvadeModel BossInvadeModel = PersistentMgr.Instance.GetInterface<BossInvadeModel>();
        BossInvadeModel.GetScoreRewardsEvent += GetScoreRewardsCallBack;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Helper.onClick.AddListener(Btn_Helper_OnClick);
        Btn_Get.onClick.AddListener(Btn_Get_OnClick);
        Btn_Mask.onClick.AddListener(Btn_Mask_OnClick);

        MsgSender.RegisterMsg(SendType.BossGetScoreRewardsSuccess, OnBossGetScoreRewardsSuccess);
    }

    /// <summary>
    /// Undoes what OnPreOpen, OnAfterOpen and OnBossAttackRankIndexChange attached, including the
    /// per-frame countdown callback.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Helper.onClick.RemoveAllListeners();
        Btn_Get.onClick.RemoveAllListeners();
        Btn_Mask.onClick.RemoveAllListeners();

        GameTimer.Instance.UpdateCallBack.Del(CountDown);
        BossInvadeModel BossInvadeModel = PersistentMgr.Instance.GetInterface<BossInvadeModel>();
        BossInvadeModel.GetScoreRewardsEvent -= GetScoreRewardsCallBack;

        MsgSender.UnregisterMsg(SendType.BossGetScoreRewardsSuccess, OnBossGetScoreRewardsSuccess);
    }
    protected override void AddSubscribe()
    {

        base.AddSubscribe();

        // The other handlers read biz, which is set here from windowBiz.
        biz = windowBiz as BossInvadeRankBiz;
        for (int i = 0; i < ButtonList.Count; i++)
        {
            // Only tabs that have a matching boss id are shown and clickable, which keeps the
            // BossIdList[i] lookups in OnButtonClick in range.
            if (i < biz.BossIdList.Count)
            {
                ButtonList[i].gameObject.SetActive(true);
                UGUITool.GetChildControl<Text>(ButtonList[i].gameObject, "Text").text=GameMessage.GetLang(RefbossRankBaseInfo.GetRefData(biz.BossIdList[i]).rankName);
                subscribe.Add(ButtonList[i].OnClickAsObservable2().Subscribe(x =>
                {
                    OnButtonClick(x);
                }));
            }
            else
            { 
                ButtonList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < Img_RedPointList.Count; i++)
        {
            // Red points follow BossRewardFlagList by position, and tabs past its end show none.
            if (i < biz.BossRewardFlagList.Count)
            {
                Img_RedPointList[i].gameObject.SetActive(biz.BossRewardFlagList[i]);
            }
            else
            {
                Img_RedPointList[i].gameObject.SetActive(false);
            }
        }

        // UniRx's ReactiveProperty pushes its current value on subscribe, so the panel fills at
        // once if that boss's data is cached. When the dictionary has no entry for the current id,
        // nothing is drawn.
        subscribe.Add(biz.curBossId.Subscribe(x =>
         {
             OnBossAttackRankIndexChange(x);
         }));
    }

    /// <summary>
    /// Escape first closes the helper overlay and returns false. Only a second press closes the
    /// window and returns true. Nothing happens unless the window is fully opened.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == UIBaseWindow.WindowState.Opened)
        {
            if (Go_RankHelper.activeInHierarchy)
            {
                Go_RankHelper.SetActive(false);
                return false;
            }
            Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeRankWin", true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the entry for the current boss, so it throws if curBossId has no cached data. It then
    /// hides that tab's red point and grays the get button.
    /// </summary>
    private void OnBossGetScoreRewardsSuccess(params object[] _objs)
    {
        BossRankListData _bossRankListData = new BossRankListData();
        _bossRankListData = biz.bossRankDataDict[biz.curBossId.Value];
        biz.bossRankDataDict[biz.curBossId.Value] = _bossRankListData;
        int bossIndex = biz.BossIdList.IndexOf(biz.curBossId.Value);
        if (bossIndex >= 0 && bossIndex < Img_RedPointList.Count)
        {
            Img_RedPointList[bossIndex].gameObject.SetActive(false);
        }
        IE_Btn_Get.BeginGray();
    }

    /// <summary>
    /// Compares every tab with the clicked one, and the other tabs lose their checkmark. The
    /// clicked tab switches curBossId when its data is cached; otherwise it only starts a query.
    /// Its checkmark is then set when the query callback changes curBossId and
    /// OnBossAttackRankIndexChange runs.
    /// </summary>
    private void OnButtonClick(Button _button)
    {
        for (int i = 0; i < ButtonList.Count; i++)
        {
            if (ButtonList[i].Equals(_button))
            {
                if (biz.bossRankDataDict.ContainsKey(biz.BossIdList[i]))
                {
                    biz.curBossId.Value = biz.BossIdList[i];
                    Img_ButtonSelectedList[i].gameObject.SetActive(true);
                }
                else
                {
                    biz.QueryRankList(biz.BossIdList[i]);
                }
            }
            else
            {
                Img_ButtonSelectedList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Receives a boss id from curBossId and redraws the panel only when bossRankDataDict has that
    /// id. RankDataDict must then hold the same id.
    /// </summary>
    private void OnBossAttackRankIndexChange(int _index)
    {
        if (biz.bossRankDataDict.ContainsKey(_index))
        {
            for (int i = 0; i < biz.BossIdList.Count; i++)
            {
                if (biz.BossIdList[i] == _index)
                {
                    Img_ButtonSelectedList[i].gameObject.SetActive(true);
                }
                else
                {
                    Img_ButtonSelectedList[i].gameObject.SetActive(false);
                }
            }

            BossInvadeRankScrollView.RefreshContent(biz.RankDataDict[_index]);

            RefbossRankBaseInfo _refBossRanInfo = RefbossRankBaseInfo.GetRefData(_index);
            Txt_RankName.text = GameMessage.GetLang(_refBossRanInfo.rankName);
            Txt_Describe.text = GameMessage.GetLang(_refBossRanInfo.rankDes);
            // A rank of 0 means unranked: the label is hidden and a localized no-rank text is
            // shown instead.
            if (biz.bossRankDataDict[_index].myRank == 0)
            {
                Txt_Current.gameObject.SetActive(false);
                Txt_Num_RankLv.text = GameMessage.GetLang("BossInvadeNoRank");
            }
            else
            {
                Txt_Current.gameObject.SetActive(true);
                Txt_Num_RankLv.text = biz.bossRankDataDict[_index].myRank.ToString();
            }
            Txt_Num_MyScore.text = biz.bossRankDataDict[_index].myHurt.ToString();

            Txt_Require.text = "/" + _refBossRanInfo.baseRankRewardScore.ToString();
            Txt_Score.text = biz.bossRankDataDict[_index].myHurt.ToString();
            // The score turns green when it reaches the reward threshold, for example 5000 against
            // 4000, and red below it. Btn_Get_OnClick applies the same test.
            if (biz.bossRankDataDict[_index].myHurt >= _refBossRanInfo.baseRankRewardScore)
            {
                Txt_Score.color = Constant.CatColorGreen;
            }
            else
            {
                Txt_Score.color = Constant.CatColorRed;
            }

            // With remainingTime at 0, SetIntervalTime returns 0 and the text shows 0 seconds. The
            // first CountDown tick then drops below zero, stops the timer and queries the current
            // boss's rank list again.
            remainingTime = 0;
            intervalSec = SetIntervalTime(remainingTime);
            SetRankReward(_index);
            SetTimeText(remainingTime);
            // Removing the callback before adding it keeps a single CountDown registration when
            // the boss changes.
            GameTimer.Instance.UpdateCallBack.Del(CountDown);
            GameTimer.Instance.UpdateCallBack.Add(CountDown);

            for (int i = 0; i < Go_RewardList.Length; i++)
            {
                // baseRankReward and quanlity are read by the same index, so quanlity needs at
                // least as many entries. At most three rewards are shown.
                if (i < _refBossRanInfo.baseRankReward.Count)
                {
                    Go_RewardList[i].gameObject.SetActive(true);
                    Go_RewardList[i].Init(_refBossRanInfo.baseRankReward[i], _refBossRanInfo.quanlity[i]);
                }
                else
                {
                    Go_RewardList[i].gameObject.SetActive(false);
                }
            }
        }
    }


    void Btn_Helper_OnClick()
    {
        Go_RankHelper.SetActive(true);
    }

    /// <summary>
    /// Checks the score threshold again before asking the biz to claim. The window reacts to the
    /// outcome in GetScoreRewardsCallBack and OnBossGetScoreRewardsSuccess.
    /// </summary>
    void Btn_Get_OnClick()
    {
        if (biz.bossRankDataDict[biz.curBossId.Value].myHurt >= RefbossRankBaseInfo.GetRefData(biz.curBossId.Value).baseRankRewardScore)
        {
            biz.GetScoreRewards(biz.curBossId.Value);
            
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeRankScoreLack"), 200f, 1f);
        }

    }

    void Btn_Mask_OnClick()
    {
        Go_RankHelper.SetActive(false);
    }

    /// <summary>
    /// Fills one reward cell: the background and frame sprite names are built from the item's
    /// quality, the icon comes from the item data, and the count is shown as text.
    /// </summary>
    private void SetReward(GameObject _go, int _itemId, int quantity)
    {
        Image Img_Bg = UGUITool.GetChildControl<Image>(_go, "Img_Bg");
        Image Img_Icon = UGUITool.GetChildControl<Image>(_go, "Img_Icon");
        Image Img_Frame = UGUITool.GetChildControl<Image>(_go, "Img_Frame");
        Text Txt_Num = UGUITool.GetChildControl<Text>(_go, "Txt_Num");

        RefUniformItem _dataItemUI = RefUniformItem.GetRefdata(_itemId);
        RefIcon.SetSprite(Img_Bg, "equipQualityBG_" + _dataItemUI.Quality);
        RefIcon.SetSprite(Img_Frame, "equipQualityFrame_" + _dataItemUI.Quality);
        RefIcon.SetSprite(Img_Icon, _dataItemUI.Icon);
        Txt_Num.text = quantity.ToString();
    }

    /// <summary>
    /// Fills all six helper rows from BossBonusIds by position, so the boss entry needs at least
    /// six bonus ids.
    /// </summary>
    private void SetRankReward(int _bossId)
    {
        RefbossRankBaseInfo _refBossRanInfo =
            RefbossRankBaseInfo.GetRefData(_bossId);
        for (int i = 0; i < Go_RankHelperListItemList.Length; i++)
        {
            RefbossRankReward _refbossRankReward =
                RefbossRankReward.GetRefData(_refBossRanInfo.BossBonusIds[i]);

            Text Txt_Rank = UGUITool.GetChildControl<Text>(
                Go_RankHelperListItemList[i], "Txt_Rank");

            Image Img_Rank = UGUITool.GetChildControl<Image>(
                Go_RankHelperListItemList[i], "Img_Rank");

            // Single-rank rows for ranks 1 to 3 show a medal sprite. Other single ranks use
            // BossInvadeRank_1 with that rank, and ranges such as 4 to 10 use BossInvadeRank_2
            // with both ends.
            if (_refbossRankReward.rankMin == _refbossRankReward.rankMax)
            {
                if (_refbossRankReward.rankMin == 1)
                {
                    Txt_Rank.gameObject.SetActive(false);
                    Img_Rank.gameObject.SetActive(true);
                    RefIcon.SetSprite(Img_Rank,"Adorn_Rank_01");
                }
                else if (_refbossRankReward.rankMin == 2)
                {
                    Txt_Rank.gameObject.SetActive(false);
                    Img_Rank.gameObject.SetActive(true);
                    RefIcon.SetSprite(Img_Rank, "Adorn_Rank_02");
                }
                else if (_refbossRankReward.rankMin == 3)
                {
                    Txt_Rank.gameObject.SetActive(false);
                    Img_Rank.gameObject.SetActive(true);
                    RefIcon.SetSprite(Img_Rank, "Adorn_Rank_03");
                }
                else
                {
                    Txt_Rank.gameObject.SetActive(true);
                    Img_Rank.gameObject.SetActive(false);
                    Txt_Rank.text = string.Format(GameMessage.GetLang("BossInvadeRank_1"), _refbossRankReward.rankMax);
                }
            }
            else
            {
                Txt_Rank.gameObject.SetActive(true);
                Img_Rank.gameObject.SetActive(false);
                Txt_Rank.text = string.Format(GameMessage.GetLang("BossInvadeRank_2"), _refbossRankReward.rankMin, _refbossRankReward.rankMax);
            }

            // Each row has three reward cells under Go_RewardList. rankReward and rankRewardNum
            // are read in parallel, and unused cells are hidden.
            for (int j = 0; j < 3; j++)
            {
                ItemSlotCtrl Img_Reward = Go_RankHelperListItemList[i].transform.
                    Find("Go_RewardList").GetChild(j).gameObject.GetComponent<ItemSlotCtrl>();
                if (j < _refbossRankReward.rankReward.Count)
                {
                    Img_Reward.gameObject.SetActive(true);
                    Img_Reward.Init(_refbossRankReward.rankReward[j], _refbossRankReward.rankRewardNum[j]);
                }
                else
                {
                    Img_Reward.gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Holds the time since the countdown text last changed and is seeded by SetIntervalTime.
    /// </summary>
    float intervalSec = 0;

    /// <summary>
    /// Refreshes the text at a rate that matches its unit: every second under a minute, every 60
    /// seconds up to a day, and every hour beyond a day. The bounds are strict, so frames that land
    /// exactly on 60, 3600 or 86400 seconds update nothing.
    /// </summary>
    private void CountDown(float _deltaTimie)
    {
        remainingTime -= _deltaTimie;
        intervalSec += _deltaTimie;
        // On expiry the callback removes itself and queries the current boss's rank list again.
        if (remainingTime < 0)
        {
            GameTimer.Instance.UpdateCallBack.Del(CountDown);
            SetTimeText(0);
            remainingTime = 0;
            biz.QueryRankList(biz.curBossId.Value);
        }
        else if (remainingTime > 0 && remainingTime < 60)
        {
            if (intervalSec > 1)
            {
                SetTimeText(remainingTime);
                intervalSec -= 1;
            }
        }
        else if (remainingTime > 60 && remainingTime < 3600)
        {
            if (intervalSec > 60)
            {
                intervalSec -= 60;
                SetTimeText(remainingTime);
            }
        }
        else if (remainingTime > 3600 && remainingTime < 24 * 3600)
        {
            if (intervalSec > 60)
            {
                intervalSec -= 60;
                SetTimeText(remainingTime);
            }
        }
        else if (remainingTime > 24 * 3600)
        {
            if (intervalSec > 3600)
            {
                intervalSec -= 3600;
                SetTimeText(remainingTime);
            }
        }
    }

    /// <summary>
    /// Seeds intervalSec with the remainder in the current unit. For 125 seconds it returns 5, so
    /// the first minute-scale refresh comes about 55 seconds later. Under a minute it returns 0.
    /// </summary>
    private float SetIntervalTime(double _remainingTime)
    {
        float interval = 0;
        if (_remainingTime > 60 && _remainingTime < 3600)
        {
            interval = (float)(_remainingTime % 60);
        }
        else if (_remainingTime > 3600 && _remainingTime < 24 * 3600)
        {
            interval = (float)(_remainingTime % 60);
        }
        else if (_remainingTime > 24 * 3600)
        {
            interval = (float)(_remainingTime % 3600);
        }
        return interval;
    }

    /// <summary>
    /// Truncates to the two largest units: 45.7 s shows 45 seconds, 3725 s shows 1 hour 2 minutes,
    /// and 90000 s shows 1 day 1 hour. Values of exactly 60, 3600 or 86400 leave the text
    /// unchanged.
    /// </summary>
    private void SetTimeText(double remainingTime)
    {
        if (remainingTime <= 0)
        {
            Txt_CountDown.text = " " + 0 + " " + GameMessage.GetLang("Second");
        }
        else if (remainingTime > 0 && remainingTime < 60)
        {
            Txt_CountDown.text = " " + (int)remainingTime + " " + GameMessage.GetLang("Second");
        }
        else if (remainingTime > 60 && remainingTime < 3600)
        {
            Txt_CountDown.text = " " + (int)(remainingTime / 60) + GameMessage.GetLang("Minute");
        }
        else if (remainingTime > 3600 && remainingTime < 24 * 3600)
        {
            Txt_CountDown.text = " " + (int)(remainingTime / 3600) + " " + GameMessage.GetLang("Hour") + " " + (int)(remainingTime % 3600 / 60) + " " + GameMessage.GetLang("Minute");
        }
        else if (remainingTime > 24 * 3600)
        {
            Txt_CountDown.text = " " + (int)(remainingTime / (3600 * 24)) + " " + GameMessage.GetLang("Day") + " " + (int)(remainingTime % (24 * 3600) / 3600) + " " + GameMessage.GetLang("Hour");
        }
    }

    /// <summary>
    /// On success, hides the red point of the tab whose id matches, so Img_RedPointList needs an
    /// entry for each boss id. A failed claim changes nothing.
    /// </summary>
    private void GetScoreRewardsCallBack(bool _isOK, List<NetClient.OtherItem2> _itemList,int _bossId)
    {
        if (_isOK)
        {
            for (int i = 0; i < biz.BossIdList.Count; i++)
            {
                if (biz.BossIdList[i] == _bossId)
                {
                    Img_RedPointList[i].gameObject.SetActive(false);
                }
            }
        }

    }

}
