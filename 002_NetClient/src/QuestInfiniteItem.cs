/*
 * Fills one recycled row of a scrolling quest list with a quest's name, description, icon,
 * progress or completed state, up to three rewards and, for daily quests, vitality points. Awake
 * finds the child controls by path. Init must come before SetContent: it stores the QuestBiz and
 * subscribes to its progress event. SetContent fills the row for a quest id, and when the scroll
 * view recycles the row, DoFirstToLast and DoLastToFirst fetch the next or previous id from the
 * QuestScrollRect. The Go button moves to the quest, the reward button claims through QuestBiz,
 * and a successful claim rebuilds the list. Progress events refresh only the progress parts of the
 * row.
 */
using UnityEngine.UI;
using UnityEngine;

public class QuestInfiniteItem : InfiniteItem {

    private Text txtName;
    private Text txtDescription;
    private Text txtComplete;
    private Text txtProgress;
    private Image imgIcon;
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
    private GameObject goLiveness;
    private Text txtLiveness;
    private Button btnGoto;
    private Button btnAward;
    
    /// <summary>
    /// Stays 0 until SetContent runs; OnQuestProgressUpdate ignores ids of 0 or less.
    /// </summary>
    public int questId;
    private QuestBiz biz;
    private QuestScrollRect questScrollRect;
    
    public void Init(QuestBiz _biz)
    {
        this.biz = _biz;
        // A direct cast, so an InvalidCastException is thrown if the base scrollRect is not a
        // QuestScrollRect.
        this.questScrollRect = (QuestScrollRect)this.scrollRect;
        // Removing before adding keeps a single subscription if Init is called again on the same
        // row; removing a handler that is not attached does nothing.
        biz.QuestProgressUpdateEvent -= OnQuestProgressUpdate;
        biz.QuestProgressUpdateEvent += OnQuestProgressUpdate;
    }

    public void SetContent(int _id)
    {
        this.questId = _id;
        QuestProgress progress = this.biz.GetQuestProgress(this.questId);
        RefQuest refQuest = RefQuest.GetRefData(this.questId);

        //Set Text Info
        this.txtName.text = RefQuest.GetQuestName(_id);
        this.txtDescription.text = RefQuest.GetQuestDescription(_id);

        // The vitality badge shows only for daily quests with a positive value, and is hidden
        // otherwise so a recycled row does not keep an old value.
        if (refQuest.questType == QuestType.daily && refQuest.vitality > 0)
        {
            goLiveness.gameObject.SetActive(true);
            this.txtLiveness.text = refQuest.vitality.ToString();
        }
        else
        {
            goLiveness.gameObject.SetActive(false);
        }

        RefIcon.SetSprite(this.imgIcon, refQuest.questIcon);

        // Example: at 5/5 the completed label and reward button show, and the progress text and Go
        // button hide; at 3/5 the text reads "3/5".
        bool _isCompleted = progress.Current >= progress.Total;
        this.txtComplete.gameObject.SetActive(_isCompleted);
        this.txtProgress.gameObject.SetActive(!_isCompleted);

        // goBtnHide keeps Go hidden in every state; otherwise Go shows only while the quest is
        // incomplete.
        if (refQuest.goBtnHide)
        {
            this.btnGoto.gameObject.SetActive(false);
        }
        else
        {
            this.btnGoto.gameObject.SetActive(!_isCompleted);
        }
        this.btnAward.gameObject.SetActive(_isCompleted);
        if (!_isCompleted)
        {
            this.txtProgress.text = StringUtil.StringBuild(progress.Current, "/", progress.Total);
        }

        //Set Reward Info
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(refQuest.rewardId[0]);
        RefIcon.SetSprite(this.imgRewardIcon01, refUniformItem.Icon);
        // The background sprite name is the prefix plus the quality, e.g. quality 3 gives
        // "equipQualityBG_3".
        RefIcon.SetSprite(this.imgRewardBg01, StringUtil.StringBuild("equipQualityBG_", refUniformItem.Quality));
        switch ((ItemFrameType)refUniformItem.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(this.imgRewardFrame01, Constant.itemFrameKeySet[refUniformItem.Quality]);
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(this.imgRewardFrame01, Constant.itemShardFrameKeySet[refUniformItem.Quality]);
                break;
        }
        this.txtRewardNum01.text = refQuest.rewardNum[0].ToString();

        // Slots two and three show only when rewardId has more than one or two entries; otherwise
        // they are hidden so a recycled row drops rewards from its previous quest.
        if (refQuest.rewardId.Count > 1)
        {
            goReward02.SetActive(true);
            this.txtRewardNum02.gameObject.SetActive(true);
            refUniformItem = RefUniformItem.GetRefdata(refQuest.rewardId[1]);
            RefIcon.SetSprite(this.imgRewardIcon02, refUniformItem.Icon);
            RefIcon.SetSprite(this.imgRewardBg02, StringUtil.StringBuild("equipQualityBG_", refUniformItem.Quality));
            switch ((ItemFrameType)refUniformItem.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(this.imgRewardFrame02, Constant.itemFrameKeySet[refUniformItem.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(this.imgRewardFrame02, Constant.itemShardFrameKeySet[refUniformItem.Quality]);
                    break;
            }
            this.txtRewardNum02.text = refQuest.rewardNum[1].ToString();
        }
        else
        {
            goReward02.SetActive(false);
            this.txtRewardNum02.gameObject.SetActive(false);
        }

        if (refQuest.rewardId.Count > 2)
        {
            goReward03.SetActive(true);
            this.txtRewardNum03.gameObject.SetActive(true);
            refUniformItem = RefUniformItem.GetRefdata(refQuest.rewardId[2]);
            RefIcon.SetSprite(this.imgRewardIcon03, refUniformItem.Icon);
            RefIcon.SetSprite(this.imgRewardBg03, StringUtil.StringBuild("equipQualityBG_", refUniformItem.Quality));
            switch ((ItemFrameType)refUniformItem.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(this.imgRewardFrame03, Constant.itemFrameKeySet[refUniformItem.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(this.imgRewardFrame03, Constant.itemShardFrameKeySet[refUniformItem.Quality]);
                    break;
            }
            this.txtRewardNum03.text = refQuest.rewardNum[2].ToString();
        }
        else
        {
            goReward03.SetActive(false);
            this.txtRewardNum03.gameObject.SetActive(false);
        }

        // SetContent runs on every recycle, so clearing first leaves exactly one handler per
        // button. RemoveAllListeners removes only listeners added from script, not ones set in the
        // inspector.
        this.RemoveButtonListener();
        this.AddButtonListener();
    }
    public void AddButtonListener()
    {
        this.btnAward.onClick.AddListener(this.BtnAward_OnClick);
        this.btnGoto.onClick.AddListener(this.BtnGoto_OnClick);
    }

    public void RemoveButtonListener()
    {
        this.btnAward.onClick.RemoveAllListeners();
        this.btnGoto.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// After the base step, the row is refilled with the id from GetNext; DoLastToFirst below does
    /// the same with GetLast.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        this.SetContent(this.questScrollRect.GetNext());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        this.SetContent(this.questScrollRect.GetLast());
    }

    private void BtnGoto_OnClick()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.QGuideProcessor != null)
        {
            mainStage.QGuideProcessor.GotoQuest(this.questId);
        }
    }

    private void BtnAward_OnClick()
    {
        // The bag-full check runs before the completion check; either failure shows a tip and
        // returns without asking for the reward.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        QuestProgress questProgress = this.biz.GetQuestProgress(this.questId);
        // This uses IsCompleted, while the row's visible state comes from Current >= Total.
        if (!questProgress.IsCompleted())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("QuestNotCompleted"), 200f, 1f);
            return;
        }
        else
        {
            this.biz.GetQuestReward(this.questId, AwardCallBack);
        }
    }
    
    /// <summary>
    /// Only mainLine and daily quests rebuild the list; other types and failed claims leave the
    /// rows as they are.
    /// </summary>
    private void AwardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            RefQuest refquest = RefQuest.GetRefData(this.questId);
            switch (refquest.questType)
            {
                case QuestType.mainLine:
                    this.questScrollRect.RefreshContent(this.biz, this.biz.GetMainLineQuestList());
                    break;
                case QuestType.daily:
                    this.questScrollRect.RefreshContent(this.biz, this.biz.GetDailyQuestList());
                    break;
            }
        }
    }

    /// <summary>
    /// The row updates only when its quest's questContent equals the event's, so one event can
    /// refresh several rows. Name, description, icon and rewards stay as they are.
    /// </summary>
    private void OnQuestProgressUpdate(QuestContent _content)
    {
        if (this.questId <= 0) { return; }
        RefQuest refQuest = RefQuest.GetRefData(this.questId);
        if (refQuest.questContent == _content)
        {
            QuestProgress progress = this.biz.GetQuestProgress(this.questId);
            bool _isCompleted = progress.Current >= progress.Total;
            this.txtComplete.gameObject.SetActive(_isCompleted);
            this.txtProgress.gameObject.SetActive(!_isCompleted);

            if (refQuest.goBtnHide)
            {
                this.btnGoto.gameObject.SetActive(false);
            }
            else
            {
                this.btnGoto.gameObject.SetActive(!_isCompleted);
            }
            this.btnAward.gameObject.SetActive(_isCompleted);
            if (!_isCompleted)
            {
                this.txtProgress.text = StringUtil.StringBuild(progress.Current, "/", progress.Total);
            }
        }
    }

    /// <summary>
    /// Every path must exist under the row: Find(...).gameObject throws a NullReferenceException
    /// when a child is missing.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.txtName = this.gameObject.GetChildControl<Text>("Go_Name/Txt_Name");
        this.txtDescription = this.gameObject.GetChildControl<Text>("Go_Description/Txt_Description");
        this.txtComplete = this.gameObject.GetChildControl<Text>("Txt_Complete");
        this.txtProgress = this.gameObject.GetChildControl<Text>("Txt_Times");
        this.imgIcon = this.gameObject.GetChildControl<Image>("Img_Icon");

        this.goReward01 = this.transform.Find("Go_ItemList/Go_Icon0").gameObject;
        this.imgRewardIcon01 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_Icon");
        this.imgRewardBg01 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_BG");
        this.imgRewardFrame01 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon0/Img_Frame");
        this.txtRewardNum01 = this.gameObject.GetChildControl<Text>("Go_ItemList/Txt_Num0");

        this.goReward02 = this.transform.Find("Go_ItemList/Go_Icon1").gameObject;
        this.imgRewardIcon02 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon1/Img_Icon");
        this.imgRewardBg02 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon1/Img_BG");
        this.imgRewardFrame02 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon1/Img_Frame");
        this.txtRewardNum02 = this.gameObject.GetChildControl<Text>("Go_ItemList/Txt_Num1");

        this.goReward03 = this.transform.Find("Go_ItemList/Go_Icon2").gameObject;
        this.imgRewardIcon03 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon2/Img_Icon");
        this.imgRewardBg03 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon2/Img_BG");
        this.imgRewardFrame03 = this.gameObject.GetChildControl<Image>("Go_ItemList/Go_Icon2/Img_Frame");
        this.txtRewardNum03 = this.gameObject.GetChildControl<Text>("Go_ItemList/Txt_Num2");
        goLiveness = this.transform.Find("Go_ItemList/Go_ActivityPoint").gameObject;
        this.txtLiveness = this.gameObject.GetChildControl<Text>("Go_ItemList/Go_ActivityPoint/Txt_Num1");
        this.btnGoto = this.gameObject.GetChildControl<Button>("Btn_Go");
        this.btnAward = this.gameObject.GetChildControl<Button>("Btn_Reward");
    }

    /// <summary>
    /// biz is null when Init never ran; otherwise the handler is removed so biz no longer calls
    /// into the destroyed row.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (biz != null) { biz.QuestProgressUpdateEvent -= OnQuestProgressUpdate; }
    }
}
