/*
 * Fills one row of the melee battle daily task list and handles its two buttons. InitInfo reads
 * the task's static definition by index and the player's progress from MeleeBattleTaskBiz. From
 * these it sets the icon, texts, completion state and up to three reward slots. The Go button
 * checks the challenge status and then opens team editing, offers an energy purchase or shows a
 * locked tip. The Reward button sends a claim through the stored biz, and its callback opens the
 * award window with the granted items. Awake must run before InitInfo, because it looks up every
 * child control that InitInfo writes to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_MeleeBattleTaskItem : MonoBehaviour 
{
    /// <summary>
    /// Set by InitInfo and null until then, which is why the reward click checks it before
    /// claiming.
    /// </summary>
    private MeleeBattleTaskBiz biz = null;

    private Image imgIcon;
    private Text txtName;
    private Text txtDescription;
    private Text txtComplete;
    private Text txtTimes;

    private Button btnGo;
    private Button btnReward;

    /// <summary>
    /// Each reward slot is an icon object with background and frame images, plus a count text that
    /// sits beside the icon object and is toggled separately.
    /// </summary>
    private GameObject goReward01;
    private Image imgRewardIcon01;
    private Image imgRewardBg01;
    private Image imgRewardFrame01;
    private Text txtRewardNum01;

    private GameObject goReward02;
    private Image imgRewardIcon02;
    private Image imgRewardBg02;
    private Image imgRewardFrame02;
    private Text txtRewardNum02;

    private GameObject goReward03;
    private Image imgRewardIcon03;
    private Image imgRewardBg03;
    private Image imgRewardFrame03;
    private Text txtRewardNum03;

    /// <summary>
    /// Task index, sent back through the biz when this row's reward is claimed.
    /// </summary>
    private int index = 0;


    /// <summary>
    /// The child paths must match the prefab, since transform.Find returns null for a missing path
    /// and the following .gameObject then throws. Listeners are added only here, so calling
    /// InitInfo again does not stack handlers.
    /// </summary>
    private void Awake()
    {
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Name/Txt_Name");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_Description/Txt_Description");
        txtComplete = UGUITool.GetChildControl<Text>(gameObject, "Txt_Complete");
        txtTimes = UGUITool.GetChildControl<Text>(gameObject, "Txt_Times");

        btnGo = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
        btnReward = UGUITool.GetChildControl<Button>(gameObject, "Btn_Reward");

        goReward01 = transform.Find("Go_ItemList/Go_Icon0").gameObject;
        imgRewardIcon01 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_Icon");
        imgRewardBg01 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_BG");
        imgRewardFrame01 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_Frame");
        txtRewardNum01 = gameObject.GetChildControl<Text>("Go_ItemList/Txt_Num0");
        goReward02 = transform.Find("Go_ItemList/Go_Icon1").gameObject;
        imgRewardIcon02 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon1/Img_Icon");
        imgRewardBg02 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon1/Img_BG");
        imgRewardFrame02 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon1/Img_Frame");
        txtRewardNum02 = gameObject.GetChildControl<Text>("Go_ItemList/Txt_Num1");
        goReward03 = transform.Find("Go_ItemList/Go_Icon2").gameObject;
        imgRewardIcon03 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon2/Img_Icon");
        imgRewardBg03 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon2/Img_BG");
        imgRewardFrame03 = gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon2/Img_Frame");
        txtRewardNum03 = gameObject.GetChildControl<Text>("Go_ItemList/Txt_Num2");

        btnGo.onClick.AddListener(BtnGoOnClick);
        btnReward.onClick.AddListener(BtnRewardOnClick);
    }

    /// <summary>
    /// Can be called again on the same row to show another task. It resets every display except the
    /// first slot's visibility and any frame whose type is neither Normal nor Shard.
    /// </summary>
    public void InitInfo(int _index, MeleeBattleTaskBiz _biz)
    {
        biz = _biz; 
        index = _index;

        RefFreePvPTask refInfo = RefFreePvPTask.GetRefData(_index);
        FreePvPDailyTask progressInfo = _biz.GetFreePvPDailyTaskInfo(_index);

        RefIcon.SetSprite(imgIcon, refInfo.questIcon);
        txtName.text = GameMessage.GetLang(refInfo.questName);
        txtDescription.text = GameMessage.GetLang(refInfo.questDes, refInfo.requireNum);
        // Progress below requireNum shows the count and the Go button, and progress at or above it
        // shows the completed mark. The Reward button appears only when progress equals requireNum
        // exactly: 3/3 shows it, while 2/3 shows Go instead.
        txtTimes.gameObject.SetActive(progressInfo.progress < refInfo.requireNum);
        txtTimes.text = StringUtil.StringBuild(progressInfo.progress, "/", refInfo.requireNum);
        txtComplete.gameObject.SetActive(progressInfo.progress >= refInfo.requireNum);
        btnGo.gameObject.SetActive(progressInfo.progress < refInfo.requireNum);
        btnReward.gameObject.SetActive(progressInfo.progress == refInfo.requireNum);

        // The first reward is always drawn, so rewardId and rewardNum need at least one entry.
        // Quality picks the background sprite name, so quality 2 gives "equipQualityBG_2", and it
        // also indexes the frame key arrays.
        RefUniformItem itemInfo01 = RefUniformItem.GetRefdata(refInfo.rewardId[0]);
        RefIcon.SetSprite(imgRewardIcon01, itemInfo01.Icon);
        RefIcon.SetSprite(imgRewardBg01, StringUtil.StringBuild("equipQualityBG_", itemInfo01.Quality));

        // Only the Normal and Shard frame types set a frame sprite; any other type leaves the
        // previous sprite in place.
        switch ((ItemFrameType)itemInfo01.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgRewardFrame01, Constant.itemFrameKeySet[itemInfo01.Quality]);
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgRewardFrame01, Constant.itemShardFrameKeySet[itemInfo01.Quality]);
                break;
        }

        txtRewardNum01.text = refInfo.rewardNum[0].ToString();

        // Slots two and three are shown only when the definition lists that many rewards.
        // Otherwise they are hidden, so a reused row drops stale rewards. rewardNum is read at the
        // same index, so it must be at least as long as rewardId.
        if (refInfo.rewardId.Count > 1)
        {
            goReward02.SetActive(true);
            txtRewardNum02.gameObject.SetActive(true);

            RefUniformItem itemInfo02 = RefUniformItem.GetRefdata(refInfo.rewardId[1]);
            RefIcon.SetSprite(imgRewardIcon02, itemInfo02.Icon);
            RefIcon.SetSprite(imgRewardBg02, StringUtil.StringBuild("equipQualityBG_", itemInfo02.Quality));

            switch ((ItemFrameType)itemInfo02.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgRewardFrame02, Constant.itemFrameKeySet[itemInfo02.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgRewardFrame02, Constant.itemShardFrameKeySet[itemInfo02.Quality]);
                    break;
            }

            txtRewardNum02.text = refInfo.rewardNum[1].ToString();
        }
        else
        {
            goReward02.SetActive(false);
            txtRewardNum02.gameObject.SetActive(false);
        }

        if (refInfo.rewardId.Count > 2)
        {
            goReward03.SetActive(true);
            txtRewardNum03.gameObject.SetActive(true);

            RefUniformItem itemInfo03 = RefUniformItem.GetRefdata(refInfo.rewardId[2]);
            RefIcon.SetSprite(imgRewardIcon03, itemInfo03.Icon);
            RefIcon.SetSprite(imgRewardBg03, StringUtil.StringBuild("equipQualityBG_", itemInfo03.Quality));

            switch ((ItemFrameType)itemInfo03.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgRewardFrame03, Constant.itemFrameKeySet[itemInfo03.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgRewardFrame03, Constant.itemShardFrameKeySet[itemInfo03.Quality]);
                    break;
            }

            txtRewardNum03.text = refInfo.rewardNum[2].ToString();
        }
        else
        {
            goReward03.SetActive(false);
            txtRewardNum03.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// The status is read from the shared TangledWarfareModel at click time. Only Ok, NoEnergy and
    /// NoStarted are handled; any other status does nothing.
    /// </summary>
    private void BtnGoOnClick()
    {
        TangledWarfareModel tangledWarfareModel = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
        TangledWarfareModel.E_ChallengeStatu status = tangledWarfareModel.GetChallengeStatu();

        switch (status)
        {
            #region Ok
            case TangledWarfareModel.E_ChallengeStatu.Ok:

                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.MeleeBattle;
                TeamEditBiz team = new TeamEditBiz(true, EDungeonType.MeleeBattle, EDungeonTeamType.Attacker, TeamEditType.MeleeBattle);
                // The back action reopens the task window with a fresh biz, because this window is
                // closed right after the team editor opens.
                team.OnBackAction =
                () =>
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattleTaskWin", new MeleeBattleTaskBiz());
                };
                Singleton<UIWindowController>.Instance.OpenWindow(
                    "TeamEditWin", team);
                Singleton<UIWindowController>.Instance.CloseWindow(
                    "MeleeBattleTaskWin");

                break;
            #endregion

            #region NotEnergy
            case TangledWarfareModel.E_ChallengeStatu.NoEnergy:

                IShopData iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                // Cancel does nothing. Confirm opens the resource purchase window with the shop
                // data fetched above.
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("VigourPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                    () =>
                    {
                    },
                    () =>
                    {
                        ItemPurchaseBiz _biz = new ItemPurchaseBiz(iShopData, 4003);
                        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
                    });

                break;
            #endregion

            case TangledWarfareModel.E_ChallengeStatu.NoStarted:
                GameMessage.TipsMessage(GameMessage.GetLang("UnlockedTips"));
                break;
        }
    }

    /// <summary>
    /// The biz raises its refresh event before calling back here. A failed claim produces no
    /// callback at all.
    /// </summary>
    private void BtnRewardOnClick()
    {
        if (biz != null)
        {
            biz.QueryFreePvPDailyTaskRewards(index, QueryFreePvPDailyTaskRewardsCallBack);
        }
    }

    private void QueryFreePvPDailyTaskRewardsCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Reads the rewards the model stored for the claim that just finished. Only the
            // equipment and item sets are passed to the award window.
            NetClient.GainItemBatch batch = biz.GetFreePvPDailyTaskRewardsItemBatch();         
            AwardReceiveBiz _biz = new AwardReceiveBiz(null, batch._equip_set, batch._item_set, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _biz);
        }
    }
}
