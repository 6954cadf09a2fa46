/*
 * One row in the seven-day window's task list. Init shows a task's progress, up to four reward
 * slots and, depending on the task state and whether the day is unlocked, a claim button, a go
 * button or a received mark. Claiming asks the window's biz for the reward and redraws the whole
 * window through RefreshUi when it returns. Going jumps to a screen chosen by the task's
 * configured activity type and closes the window if the jump succeeds. Controls and click
 * listeners are set up once in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameConfigData;

public class ActivityOpenServiceListItem : MonoBehaviour
{
    private Button Btn_Reward;
    private Button Btn_Go;
    private GameObject Go_Received;
    private Text Txt_Target;
    private Text Txt_Num;
    private Text Txt_UnlockedTips;

    /// <summary>
    /// Four reward slots; configured rewards beyond four are not shown.
    /// </summary>
    private ItemSlotCtrl[] itemSlotSet = new ItemSlotCtrl[4];

    /// <summary>
    /// Set by Init and read by both click handlers, so Init must run before either button is
    /// clicked.
    /// </summary>
    private OpenServerTaskData data;
    private RefActivityOpenService refdata;
    private ActivityGiftWeekWin parent;

    void Awake()
    {
        for(int i = 0; i < itemSlotSet.Length; i++)
        {
            this.itemSlotSet[i]=this.gameObject.GetChildControl<ItemSlotCtrl>(string.Format("Go_ItemList/Go_Item{0}",i));
        }

        Btn_Reward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Reward");
        Btn_Go = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
        Go_Received = transform.FindChild("Go_Received").gameObject;
        Txt_Target = UGUITool.GetChildControl<Text>(gameObject, "Txt_Target");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        Btn_Reward.onClick.AddListener(Btn_Reward_OnClick);
        Btn_Go.onClick.AddListener(Btn_Go_OnClick);

        Txt_UnlockedTips = UGUITool.GetChildControl<Text>(gameObject, "Txt_UnlockedTips");
        // The locked tip text is set once here; Init only toggles its visibility.
        Txt_UnlockedTips.text=GameMessage.GetLang("UnlockedTips");
    }

    void OnDestroy()
    {
        Btn_Reward.onClick.RemoveAllListeners();
        Btn_Go.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// _isOpen means the day is unlocked. A data.s of 1 shows Go, 2 shows Reward and 3 shows
    /// Received; on a locked day all three stay hidden and the locked tip shows. If no config
    /// exists for _data.t, nothing is updated and the row keeps its previous contents.
    /// </summary>
    public void Init(OpenServerTaskData _data,ActivityGiftWeekWin _parent,bool _isOpen)
    {
        this.refdata = RefActivityOpenService.GetRefData(_data.t);
        this.data = _data;
        this.parent = _parent;
        if(this.refdata!=null&&this.data!=null)
        {
            Txt_UnlockedTips.gameObject.SetActive(!_isOpen);
            Btn_Reward.gameObject.SetActive(data.s == 2 ? _isOpen :false);
            Btn_Go.gameObject.SetActive(data.s == 1?_isOpen : false);
            Go_Received.SetActive(data.s == 3? _isOpen : false);
            // Progress against the configured target, for example "3/10".
            Txt_Num.text = string.Format("{0}/{1}", this.data.p, this.refdata.requireNum);
            Txt_Target.text = refdata.GetTaskDes();
            for (int i = 0; i < this.itemSlotSet.Length; i++)
            {
                // rewardNum is read in parallel with rewardId.
                if (i < this.refdata.rewardId.Count)
                {
                    itemSlotSet[i].gameObject.SetActive(true);
                    itemSlotSet[i].Init(this.refdata.rewardId[i], this.refdata.rewardNum[i]);
                }
                else
                {
                    itemSlotSet[i].gameObject.SetActive(false);
                }
            }
        }
        
    }

    #region 事件回调
    private void Btn_Reward_OnClick()
    {
        // Bag space is checked before any request is sent.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1.0f);
            return;
        }
        // Claims by task id and config tab; the callback redraws the whole window.
        parent.biz.GetTaskRaward(data.t, refdata.tab, GetTaskRawardCallBack);
    }

    private void GetTaskRawardCallBack()
    {
        parent.RefreshUi();
    }


    private void Btn_Go_OnClick()
    {
        // The main stage's activity window list is cleared before jumping, but only when the
        // current stage is a MainStage.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.CleanActivityWinList();
        }


        // ret stays false for types not listed, so the window stays open.
        bool ret = false;
        // Several types share a destination: ArenaGrade and ArenaRank both go to the async arena,
        // and NormalLevelStar and TeamLevel both go to normal chapters.
        switch(refdata.activityType)
        {
            case OpenServiceActivityTaskType.EquipUp:
                ret = QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            case OpenServiceActivityTaskType.ArenaGrade:
                ret = QuicklySkipProcessor.GotoAsyncArea();
                break;
            case OpenServiceActivityTaskType.ArenaRank:
                ret = QuicklySkipProcessor.GotoAsyncArea();
                break;
            case OpenServiceActivityTaskType.HeroBreak:
                ret = QuicklySkipProcessor.GotoHeroBreak();
                break;
            case OpenServiceActivityTaskType.HeroRuneLevel:
                ret = QuicklySkipProcessor.GotoHeroRune();
                break;
            case OpenServiceActivityTaskType.EquipRefine:
                ret = QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case OpenServiceActivityTaskType.BuildingLevel:
                ret = QuicklySkipProcessor.GotoBuildingLevelUp();
                break;
            case OpenServiceActivityTaskType.ObtainPyx:
                ret = QuicklySkipProcessor.GotoRob();
                break;
            case OpenServiceActivityTaskType.UgcCard:
                // UgcCard and UgcTrap pass the same arguments; UgcPoint differs only in the
                // second.
                ret = QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false,true, false);
                break;
            case OpenServiceActivityTaskType.UgcTrap:
                ret = QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false,true, false);
                break;
            case OpenServiceActivityTaskType.UniqueWeapon:
                ret=QuicklySkipProcessor.GotoHeroUniqueWeapon();
                break;
            case OpenServiceActivityTaskType.EquipStarUp:
                ret = QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            case OpenServiceActivityTaskType.HeroStar:
                ret=QuicklySkipProcessor.GotoHeroStarUp();
                break;
            case OpenServiceActivityTaskType.EquipCompound:
                ret=QuicklySkipProcessor.GotoSmelterViewWin(SmelterOpenType.CombineWin);
                break;
            case OpenServiceActivityTaskType.NormalLevelStar:
                ret=QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Normal);
                break;
            case OpenServiceActivityTaskType.ToughLevel:
                ret=QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Elite);
                break;
            case OpenServiceActivityTaskType.Power:
                ret=QuicklySkipProcessor.GotoHeroLevelUp();
                break;
            case OpenServiceActivityTaskType.Trial:
                ret=QuicklySkipProcessor.GotoTrial();
                break;
            case OpenServiceActivityTaskType.Tower:
                ret=QuicklySkipProcessor.GotoTower();
                break;
            case OpenServiceActivityTaskType.Boss:
                ret=QuicklySkipProcessor.GotoBossChallenge();
                break;
            case OpenServiceActivityTaskType.StationHeroNum:
                ret=QuicklySkipProcessor.GotoBuildingStationHero();
                break;
            case OpenServiceActivityTaskType.UgcPoint:
                ret = QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, false, false);
                break;
            case OpenServiceActivityTaskType.DuelWin:
                ret = QuicklySkipProcessor.GotoDuelist();
                break;
            case OpenServiceActivityTaskType.TeamLevel:
                ret = QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Normal);
                break;
        }

        // The window closes only when the jump reports success.
        if (ret)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(WindowID.ActivityGiftWeekWin.ToString(), true);
        }
    }
    #endregion
}
