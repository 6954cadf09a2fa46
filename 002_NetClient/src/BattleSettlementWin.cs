using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end window of a won dungeon, tower floor or trial (BattleSettlementWinbiz): a star for each
/// star goal the fight met (bit i of the star value is goal i + 1) beside the stage's goals and
/// their count, the
/// items of the reward batches, and in the trial the attempts left. Leaving goes back through the
/// stage's quit.
/// </summary>
public class BattleSettlementWin : UIBaseWindow
{
    private Button btnQuit;
    private GameObject[] goStarSet = new GameObject[3];
    private Text txtStarNum;
    private Text[] txtConditionSet = new Text[3];
    private ItemSlotCtrl[] itemSlotSet = new ItemSlotCtrl[5];
    private GameObject goLeftTime;
    private Text txtLeftTime;

    private BattleSettlementWinbiz biz;

    #region Init

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnQuit = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Quit");
        for (int i = 0; i < goStarSet.Length; i++)
        {
            goStarSet[i] = transform.Find(string.Format("Go_Star/Go_Condition{0}/Img_Star", i)).gameObject;
            txtConditionSet[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_Star/Go_Condition{0}/Txt_Condition", i));
        }
        for (int i = 0; i < itemSlotSet.Length; i++)
        {
            itemSlotSet[i] = UGUITool.GetChildControl<ItemSlotCtrl>(gameObject, string.Format("Go_Reward/Go_Item{0}/Go_Icon", i));
        }
        txtStarNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Star/Txt_StarNum");
        goLeftTime = transform.Find("Go_LeftTime").gameObject;
        txtLeftTime = UGUITool.GetChildControl<Text>(goLeftTime, "Txt_Num");
    }

    #endregion

    #region Logic

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BattleSettlementWinbiz;

        // The goals are the challenge's in a campaign stage; other modes show the stars alone.
        RefChallenge challenge = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge ? DungeonStage.challenge : null;
        int starCount = 0;
        for (int i = 0; i < goStarSet.Length; i++)
        {
            goStarSet[i].SetActive(((biz.star >> i) & 1) > 0);
            starCount += ((biz.star >> i) & 1);
            txtConditionSet[i].text = string.Empty;
        }
        txtStarNum.text = starCount + "/" + goStarSet.Length;
        if (challenge != null)
        {
            txtConditionSet[0].text = GameMessage.GetConditionString(challenge.Star_1_Type, challenge.Star_1_Condition);
            txtConditionSet[1].text = GameMessage.GetConditionString(challenge.Star_2_Type, challenge.Star_2_Condition);
            txtConditionSet[2].text = GameMessage.GetConditionString(challenge.Star_3_Type, challenge.Star_3_Condition);
        }

        // Items and equipment of all batches, in the order sent, as many as there are slots.
        List<int> itemIds = new List<int>();
        List<int> itemCounts = new List<int>();
        for (int i = 0; i < biz.rewards.Count; i++)
        {
            for (int j = 0; j < biz.rewards[i]._item_set.Count; j++)
            {
                itemIds.Add(biz.rewards[i]._item_set[j]._item_id);
                itemCounts.Add((int)biz.rewards[i]._item_set[j]._quantity);
            }
            for (int j = 0; j < biz.rewards[i]._equip_set.Count; j++)
            {
                itemIds.Add(biz.rewards[i]._equip_set[j]._item_id);
                itemCounts.Add(1);
            }
        }
        for (int i = 0; i < itemSlotSet.Length; i++)
        {
            itemSlotSet[i].gameObject.SetActive(i < itemIds.Count);
            if (i < itemIds.Count)
            {
                itemSlotSet[i].Init(itemIds[i], itemCounts[i]);
            }
        }

        goLeftTime.SetActive(biz.leftTime >= 0);
        txtLeftTime.text = biz.leftTime.ToString();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnQuit.onClick.AddListener(BtnQuit_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnQuit.onClick.RemoveAllListeners();
    }

    #endregion

    #region UI Event

    private void BtnQuit_OnClick()
    {
        // A team level-up the win brought opens its window first, as the other result windows
        // open it (BattleDrawWin.OpenTeamLevelUp): its return button quits the stage, a tap
        // elsewhere comes back here.
        if (Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior)
        {
            NetClient.GainItemBatch itemBatch = Singleton<CharacterMgr>.Instance.teamLevelUpItemBatch;
            Singleton<UIWindowController>.Instance.OpenWindow("TeamLevelUPWin", new TeamLevelUpBiz(itemBatch._hero_set, itemBatch._equip_set, itemBatch._item_set));
            Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior = false;
            return;
        }
        MsgSender.SendMsg(SendType.QuitStage);
    }

    #endregion
}
