/*
 * Drives a trial info window with two panels: a list of difficulties and a detail panel for one
 * difficulty. AddSubscribe creates a TrialBiz and InitWindowInfo fills the difficulty slots,
 * passing this window to each slot. The public SetTrialsInfo switches to the detail panel and
 * stores the chosen TrialData and its remaining times. The Challenge and Rush handlers read that
 * stored state, so they depend on SetTrialsInfo having run. Rush sends a sweep request, and
 * RushCallBack refreshes the remaining times and the gray state of the Rush button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UniRx;

public class TrialsInfoWin : UIBaseWindow,IEscapeClickHandler
{
    #region 界面控件
    
    GameObject goDifficultySelect;
    Button btnClose;
    ScrollRect scrollRect;
    

    GameObject goDetail;
    Button btnDetailClose;
    Button btnChallenge;
    Button btnRush;
    ImageEffect imageEffectRush;
    Text txtNum;  //挑战剩余次数
    Text txtTitle1;
    Text txtTitle2;
    Text txtCostNum;
    Text txtDescription;
    Text txtFreeTimes;
    GameObject goGoals;     //技巧要求
    GameObject goGoldReward;    //特殊奖励
    Text txtReward;
    GameObject goReward1;
    Text txtKillNum;
    Text txtNumPower;
    Text txtLimit;
    TrialBiz biz;
    ITrialModel trialModel;
    TrialData data;
    /// <summary>
    /// Remaining challenge count for the current trial's type, copied from the trial client list.
    /// If no list entry matches the type, it keeps its previous value.
    /// </summary>
    int times;
    /// <summary>
    /// Ten fixed slots; slots beyond biz.dataList.Count are hidden in InitWindowInfo.
    /// </summary>
    TrialDifficultyCtr[] DifficultyList = new TrialDifficultyCtr[10];
    ItemSlotCtrl[] rewardList = new ItemSlotCtrl[4];
    Text[] txtDescList = new Text[3];
    /// <summary>
    /// Set from refData.difficulty in SetTrialsInfo; being a public ReactiveProperty, code outside
    /// the class can subscribe to changes.
    /// </summary>
    public ReactiveProperty<int> curDifficulty = new ReactiveProperty<int>(0);
    HeroPortraitCtrl[] heroLists = new HeroPortraitCtrl[6];
    HeroPressTipTrigger[] tipTriggers = new HeroPressTipTrigger[6];

    #endregion

    #region 系统函数
    /// <summary>
    /// Controls are found by hierarchy path, and indexed children are named by their array index,
    /// so the array lengths must match the prefab children.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goDifficultySelect = transform.Find("Go_DifficultyList").gameObject;
        btnClose = goDifficultySelect.GetChildControl<Button>("Btn_Back");	
        scrollRect = goDifficultySelect.GetChildControl<ScrollRect>("Go_ScrollRect");
        for (int i = 0; i < DifficultyList.Length; i++)
        {
            DifficultyList[i] = goDifficultySelect.GetChildControl<TrialDifficultyCtr>("Go_ScrollRect/Go_List/Go_Difficulty" + i);
        }

        goDetail = transform.Find("Go_TrialsInfo").gameObject;
        btnDetailClose = UGUITool.GetChildControl<Button>(gameObject, "Go_TrialsInfo/Btn_Back");
        btnChallenge = UGUITool.GetChildControl<Button>(gameObject, "Go_TrialsInfo/Btn_Challenge");
        btnRush = UGUITool.GetChildControl<Button>(gameObject, "Go_TrialsInfo/Btn_Rush");
        imageEffectRush = UGUITool.AddMissingComponent<ImageEffect>(btnRush.gameObject);
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Go_TrialsInfo/Go_Times/Txt_Num");
        txtTitle1 = UGUITool.GetChildControl<Text>(gameObject, "Go_DifficultyList/Txt_Title");
        txtTitle2 = UGUITool.GetChildControl<Text>(gameObject, "Go_TrialsInfo/Go_Title/Txt_Title");
        txtCostNum = UGUITool.GetChildControl<Text>(gameObject, "Go_TrialsInfo/Go_ItemCost/Txt_CostNum");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_TrialsInfo/Go_Info/Go_MobInfo/Txt_DesCription");
        for (int i = 0; i < rewardList.Length; i++)
        {
            rewardList[i] = gameObject.GetChildControl<ItemSlotCtrl>(string.Format("Go_TrialsInfo/Go_RewardList/Go_Reward{0}", i)); 
        }
        txtFreeTimes = UGUITool.GetChildControl<Text>(gameObject, "Go_TrialsInfo/Go_FreeTimes/Txt_Num");
        goGoals = transform.Find("Go_TrialsInfo/Go_Info/Go_Goals").gameObject;
        for (int i = 0; i < txtDescList.Length; i++)
        {
            // The lookup is relative to goGoals, so the path starts with a nested Go_Goals child.
            txtDescList[i] = UGUITool.GetChildControl<Text>(goGoals, "Go_Goals/Go_Goals"+i+"/Txt_Des");
        }
        goGoldReward = transform.Find("Go_TrialsInfo/Go_Info/Go_Reward").gameObject;
        txtReward = UGUITool.GetChildControl<Text>(goGoldReward, "Txt_Reward");
        goReward1 = transform.Find("Go_TrialsInfo/Go_Info/Go_RewardList1").gameObject;
        txtKillNum = UGUITool.GetChildControl<Text>(goReward1, "Go_Record/Txt_Num");
        txtNumPower = UGUITool.GetChildControl<Text>(goReward1, "Go_Power/Txt_Num");
        txtLimit = UGUITool.GetChildControl<Text>(goReward1, "Go_Record/Txt_Limit");

        // The window always starts on the difficulty list with the detail panel hidden.
        goDifficultySelect.SetActive(true);
        goDetail.SetActive(false);

        for (int i = 0; i < heroLists.Length; i++)
        {
            heroLists[i] = transform.GetChildControl<HeroPortraitCtrl>(string.Format("Go_TrialsInfo/Go_Info/Go_Herolist/Go_HeroList/Hero{0}", i));
        }
        for (int i = 0; i < tipTriggers.Length; i++)
        {
            // Same paths as heroLists, so index i in both arrays refers to the same portrait
            // object.
            tipTriggers[i] = transform.GetChildControl<HeroPressTipTrigger>(string.Format("Go_TrialsInfo/Go_Info/Go_Herolist/Go_HeroList/Hero{0}", i));
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // trialModel is fetched on each open; SetTrialsInfo and the Rush path both rely on it.
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on open and cleared in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnDetailClose.onClick.AddListener(BtnDetailClose_OnClick);
        btnChallenge.onClick.AddListener(Btn_Challenge_OnClick);
        btnRush.onClick.AddListener(Btn_Rush_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnDetailClose.onClick.RemoveAllListeners();
        btnChallenge.onClick.RemoveAllListeners();
        btnRush.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // biz is rebuilt on every subscribe, so the difficulty list reflects the data at that
        // time.
        biz = new TrialBiz();
        InitWindowInfo();
    }

    #endregion

    #region 回调函数
    /// <summary>
    /// Returns false when only the detail panel was closed, so the window stays open. Returns true
    /// when the window itself closes. Also returns false when the window is not in the Opened
    /// state.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            if (goDetail.activeInHierarchy)
            {
                BtnDetailClose_OnClick();
                return false;
            }
            else
            {
                BtnClose_OnClick();
                return true;
            }
        }
        return false;
    }


    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    void BtnDetailClose_OnClick()
    {
        goDifficultySelect.SetActive(true);
        goDetail.SetActive(false);
    }


    void Btn_Challenge_OnClick()
    {
        // Runs before any check, so the button is throttled even when a check fails. Checks then
        // run in order: energy, remaining times, backpack space. Only the energy shortage also
        // calls ProcessCurrencyLack.
        UGUITool.IgnoreRaycast(btnChallenge.gameObject,0.5f);
        if (Singleton<CurrencyMgr>.Instance.Energy.Value < data.refData.energy)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyLack").Content, 200f, 1f);
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Energy);
            return;
        }

        if (times == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialNoChance"),200f, 1f); 
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"),200f, 1f);
            return;
        }
        // The dungeon type is set before both trial windows close and TeamEditWin opens with bizc
        // as its argument.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Trial;
        TeamEditBiz bizc = new TeamEditBiz(true, EDungeonType.LevelChallenge, EDungeonTeamType.Attacker,TeamEditType.Trial, 0);
        Singleton<UIWindowController>.Instance.CloseWindow("TrialsInfoWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("TrialsSelectionWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", bizc, null);
    }

    void Btn_Rush_OnClick()
    {
        UGUITool.IgnoreRaycast(btnRush.gameObject, 0.5f);
        // Rush rules depend on the trial type. Physical-only and magic-only trials need a kill
        // count above zero. The four status trials need exactly 3 stars. Any other type skips this
        // check and goes straight to the common checks below.
        switch (data.refData.type)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                if (data.killNum == 0)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("TrialsRushTip01"),200f, 1f);
                    return;
                }
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                if (data.star != 3)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("TrialsRushTip02"),200f, 1f);
                    return;
                }
                break;
        }
        if (times == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialsRushTip03"),200f, 1f);
            return;
        }

        if (Singleton<CurrencyMgr>.Instance.Energy.Value < data.refData.energy)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyLack").Content, 200f, 1f);
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Energy);
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"),200f, 1f);
            return;
        }
        // Requests a sweep count of 1 for the trial id, narrowed to ushort; the result arrives in
        // RushCallBack.
        trialModel.SendTrialQuerySweep((ushort)data.refData.id,1, RushCallBack);
        
    }

    /// <summary>
    /// On failure nothing changes. On success, times is re-read from the client list entry whose
    /// _type matches. The Rush button turns gray when times reaches 0.
    /// </summary>
    void RushCallBack(bool _isOK)
    {
        if (_isOK)
        {
            var lists = trialModel.GetTrialClientList();
            for (int i = 0; i < lists.Count; i++)
            {
                if (lists[i]._type == (byte)data.refData.type)
                {
                    txtNum.text = lists[i]._times.ToString();
                    times = lists[i]._times;
                    break;
                }
            }

            if (times == 0)
            {
                imageEffectRush.BeginGray();
            }
            else
            {
                imageEffectRush.EndGray();
            }
        }
    }

    /// <summary>
    /// The panels switch first. The current trial id is stored on trialModel before the texts are
    /// filled. times is set only if an entry in the client list matches the trial type.
    /// </summary>
    public void SetTrialsInfo(TrialData _data)
    {
        goDifficultySelect.SetActive(false);
        goDetail.SetActive(true);
        SetSuitableHero(_data);
        data = _data;
        curDifficulty.Value = data.refData.difficulty;
        var lists = trialModel.GetTrialClientList();
        trialModel.SetCurTrialId(_data.refData.id);
        txtTitle2.text = GameMessage.GetLang(_data.refData.name);

        txtCostNum.text = _data.refData.energy.ToString();
        for (int i = 0; i < lists.Count; i++)
        {
            if (lists[i]._type == (byte)_data.refData.type)
            {
                txtNum.text = lists[i]._times.ToString();
                times = lists[i]._times;
                break;
            }
        }

        txtDescription.text = GameMessage.GetLang(data.refData.Tips);

        // Up to four reward slots are used; if rewardForClient has two entries, slots 2 and 3 are
        // hidden.
        for (int i = 0; i < rewardList.Length; i++)
        {
            if (i < _data.refData.rewardForClient.Count)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init(_data.refData.rewardForClient[i], 0).ShowToolTip(true);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }
        // Two layouts. Physical-only and magic-only trials show the kill record and power. Status
        // trials show the three star conditions. Any other type leaves the previous layout and the
        // Rush gray state unchanged.
        switch (_data.refData.type)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                if (data.killNum > 0)
                {
                    imageEffectRush.EndGray();
                }
                else
                {
                    imageEffectRush.BeginGray();
                }
                goGoals.SetActive(false);
                goGoldReward.SetActive(true);
                goReward1.SetActive(true);
                txtReward.text = GameMessage.GetLang(data.refData.RewardTips);
                // The displayed kill count is capped at the limit: killNum 15 with monsterMaxCount
                // 10 shows 10 of 10.
                if (_data.killNum > _data.refData.monsterMaxCount)
                {
                    txtKillNum.text = _data.refData.monsterMaxCount.ToString();
                }
                else
                {
                    txtKillNum.text = _data.killNum.ToString();
                }
                txtLimit.text = _data.refData.monsterMaxCount.ToString();
                txtNumPower.text = _data.power.ToString();
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                if (data.star == 3)
                {
                    imageEffectRush.EndGray();
                }
                else
                {
                    imageEffectRush.BeginGray();
                }
                goGoals.SetActive(true);
                goGoldReward.SetActive(false);
                goReward1.SetActive(false);
                txtDescList[0].text = GameMessage.GetConditionString(_data.refData.Star_1_Type, 
                    _data.refData.Star_1_Condition);
                txtDescList[1].text = GameMessage.GetConditionString(_data.refData.Star_2_Type, 
                    _data.refData.Star_2_Condition);
                txtDescList[2].text = GameMessage.GetConditionString(_data.refData.Star_3_Type, 
                    _data.refData.Star_3_Condition);
                break;
        }

    }

    /// <summary>
    /// Fills the slots in reverse order. With count 3, slot 0 shows dataList[2] and slot 2 shows
    /// dataList[0]. With count 12, only dataList[11] down to dataList[2] get slots. The title uses
    /// dataList[0] and is empty when the list is empty.
    /// </summary>
    void InitWindowInfo()
    {
        int count = biz.dataList.Count;
        for (int i = 0; i < DifficultyList.Length; i++)
        {
            if (i < count)
            {
                DifficultyList[i].gameObject.SetActive(true);
                DifficultyList[i].Init(biz.dataList[count - i - 1],this);
            }
            else
            {
                DifficultyList[i].gameObject.SetActive(false);
            }
        }
        txtTitle1.text = biz.dataList.Count <= 0 ? string.Empty : GameMessage.GetLang(biz.dataList[0].refData.name);

        goDifficultySelect.SetActive(true);
        // Starts scrolled to the middle vertically; horizontal scrolling is enabled only when
        // there are more than four entries.
        scrollRect.normalizedPosition = new Vector2(0, 0.5f);
        scrollRect.horizontal = count > 4;
        goDetail.SetActive(false);
    }


    /// <summary>
    /// Fills up to six portraits from the suitable-hero list of the trial's type. A hero whose ref
    /// id is 0 hides its slot. A hero that is not activated is shown with rank, level and star all
    /// 0. The tip trigger's heroId is updated only for slots that are shown.
    /// </summary>
    void SetSuitableHero(TrialData _data)
    {
        RefTrialType rdata =  RefTrialType.GetRefdata((int)_data.refData.type);
        for (int i = 0; i < heroLists.Length; i++)
        {
            if(i < rdata.suitableHero.Count)
            {
                var refhero = RefActor.GetRefData(rdata.suitableHero[i]);
                int id = refhero.Id;

                if (id != 0)
                {
                    var item =  HeroModule.BizHero.GetBoHeroData(id);

                    heroLists[i].gameObject.SetActive(true);
                    if(item.actived)
                        heroLists[i].SetContent(item.id, item.rankLevel, item.level,item.starLevel);
                    else
                        heroLists[i].SetContent(item.id, 0, 0, 0);
                    tipTriggers[i].heroId = id;
                    
                }
                else
                {
                    heroLists[i].gameObject.SetActive(false);

                }
			}
			else
			{
				heroLists [i].gameObject.SetActive (false);
			}
		}
    }   

    #endregion 
}
