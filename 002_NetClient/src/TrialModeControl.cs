/*
 * Shows one trial mode card in the selection window: its lock state, whether it is open now, the
 * remaining daily attempts, a red point and up to four rewards. Init derives the state from the
 * team level and the passed trial client list, storing isRightTime and times. OnPointerClick
 * checks the same conditions before asking the parent to open the mode. RefreshTimes later updates
 * only the attempt count from the trial model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NetClient;
using System;

public class TrialModeControl : MonoBehaviour, IPointerClickHandler
{
    private Image Img_TrialBg;
    private Image Img_Redpoint;
    private Text Txt_TrialsName;
    private Text Txt_LockCondition;
    private Text Txt_OpenTime;
    private Text Txt_Num;
    private GameObject Go_Times;
    private Image Img_Lock;
    private ItemSlotCtrl[] rewards = new ItemSlotCtrl[4];

    private TrialsSelectionWin parent;
	private RefTrialType data;
	private bool isRightTime;
	private int times;
	private bool isShowRedPoint;
    private ImageEffect IE_bg; 

    void Awake()
    {
        Img_TrialBg = this.GetChildControl<Image>("Img_TrialBg");
        // Added if missing. It grays the background for locked or closed modes.
        IE_bg = UGUITool.AddMissingComponent<ImageEffect>(Img_TrialBg);
        Img_Redpoint = this.GetChildControl<Image>("Img_Redpoint");
        Txt_TrialsName = this.GetChildControl<Text>("Txt_TrialsName");
        Txt_LockCondition = this.GetChildControl<Text>("Txt_LockCondition");
        Txt_OpenTime = this.GetChildControl<Text>("Txt_OpenTime");
        Go_Times = transform.Find("Go_Times").gameObject;
        Txt_Num = Go_Times.GetChildControl<Text>("Txt_Num");
        Img_Lock = this.GetChildControl<Image>("Img_Lock");
        for (int i = 0; i < rewards.Length; i++)
        {
            rewards[i] = this.GetChildControl<ItemSlotCtrl>(StringUtil.StringBuild("Go_RewardList/Go_Reward", i));
        }
    }

    public void Init(RefTrialType _data, TrialsSelectionWin _parent, List<TrialClient> trialClientList)
    {
        parent = _parent;
        data = _data;

        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= data.openLevel)
        {
            Img_Lock.gameObject.SetActive(false);
            Txt_LockCondition.gameObject.SetActive(false);
            // A mode counts as open only when the list holds an entry with its type, so with an
            // empty list every unlocked mode shows as closed.
            isRightTime = false;
            for (int i=0;i< trialClientList.Count;i++)
            {
                //给出正确的模式
                if (trialClientList[i]._type == (int)_data.type)
                {
                    isRightTime = true;
                    break;
                }
            }
            if (isRightTime)
            {
                IE_bg.EndGray();
                Go_Times.SetActive(true);
                Txt_OpenTime.gameObject.SetActive(false);
                // A second pass over the list picks up the attempt count of the matching entry
                // found above.
                for (int i = 0; i < trialClientList.Count; i++)
                {
                    if (trialClientList[i]._type == (int)_data.type)
                    {
                        times = trialClientList[i]._times;
                        break;
                    }
                }
                // Shows remaining attempts over daily attempts, for example 2/3. Zero turns the
                // count red and hides the red point, and any other value turns it green and shows
                // it.
                Txt_Num.text = string.Format("{0}/{1}", times, _data.dailyNum);
                if(times == 0)
                {
                    isShowRedPoint = false;
                    Txt_Num.color = Constant.CatColorRed;
                }
                else
                {
                    isShowRedPoint = true;
                    Txt_Num.color = Constant.CatColorGreen;
                }
            }
            else
            {
                IE_bg.BeginGray();
                isShowRedPoint = false;
                Go_Times.SetActive(false);
                Txt_OpenTime.gameObject.SetActive(true);

            }
        }
        else
        {
            // Below the open level the card is grayed and shows the lock, whatever the list
            // contains.
            IE_bg.BeginGray();
            Img_Lock.gameObject.SetActive(true);
            isShowRedPoint = false;
            Go_Times.SetActive(false);
            Txt_OpenTime.gameObject.SetActive(false);
            Txt_LockCondition.gameObject.SetActive(true);
			// push cooming soon
			if( data.openLevel >= 100 )
			{
				Txt_LockCondition.text = GameMessage.GetLang("CoomingSoon");
			}
			else
			{
				Txt_LockCondition.text = GameMessage.GetLang("FunctionOpenLevelLimit", data.openLevel);
			}
        }
        // Rewards are shown in every state, and the red point is applied last, from whichever
        // branch set it.
        DisplayRewards();
        Img_Redpoint.gameObject.SetActive(isShowRedPoint);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
		// The checks run in a fixed order, so only a card that is available, unlocked, open and
		// has attempts left reaches the parent.
		if( data.openLevel >= 100 )
		{
			GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
			return ;
		}
        // 如果我们的等级小于当前要求的等级
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < data.openLevel)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FunctionOpenLevelLimit", data.openLevel));
            return;
        }

        if (!isRightTime)
        {
            //非开放时间
            GameMessage.TipsMessage(GameMessage.GetLang("TrialNoActivated"));
            return;
        }
        if (times == 0)
        {
            //次数为0
            GameMessage.TipsMessage(GameMessage.GetLang("TrialNoChance"));
            return;
        }
        parent.OpenTrialMode(data.type);
    }

    //当试炼次数刷新时调用
    public void RefreshTimes()
    {
        // Only cards that Init found unlocked and open have their count and color refreshed. A
        // type missing from the fresh list leaves everything unchanged.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < data.openLevel || !isRightTime)
        {
            return;
        }
        ITrialModel trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        List<TrialClient> trialClientList = trialModel.GetTrialClientList();
        for (int i = 0; i < trialClientList.Count; i++)
        {
            if (trialClientList[i]._type == (byte)data.type)
            {
                Txt_Num.text = string.Format("{0}/{1}", trialClientList[i]._times, data.dailyNum);
                times = trialClientList[i]._times;
                if (times == 0)
                {
                    isShowRedPoint = false;
                    Txt_Num.color = Constant.CatColorRed;
                }
                else
                {
                    isShowRedPoint = true;
                    Txt_Num.color = Constant.CatColorGreen;
                }
                Img_Redpoint.gameObject.SetActive(isShowRedPoint);
                break;
            }
        }
    }

    private void DisplayRewards()
    {
        // Rewards come from the RefTrial record for this type with argument 1. With two rewards,
        // slots 0 and 1 show them without names or tooltips, slots 2 and 3 are hidden, and any
        // rewards beyond four are not shown.
        RefTrial refTrial = RefTrial.GetRefdata(data.type, 1);
        for (int i = 0; i < rewards.Length; i++)
        {
            if (i < refTrial.rewardForClient.Count)
            {
                rewards[i].gameObject.SetActive(true);
                rewards[i].Init(refTrial.rewardForClient[i], 0).ShowName(false).ShowToolTip(false);
            }
            else
            {
                rewards[i].gameObject.SetActive(false);
            }
        }
    }
}
