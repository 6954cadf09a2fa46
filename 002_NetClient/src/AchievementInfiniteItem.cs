/*
 * Draws one recycled row in the achievement list: quest name, description, points, icon, up to two
 * reward slots, and a state that is cleared, completed (award button) or in progress (progress
 * text and optional go button). Init must run before SetContent, because SetContent and the
 * handlers read the biz object that Init stores. The list calls DoFirstToLast or DoLastToFirst as
 * rows wrap around, and each redraws the row through SetContent. Progress events from biz update
 * matching rows in place. A successful reward claim rebuilds the whole list for the quest's
 * category.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementInfiniteItem : InfiniteItem {

    Text txtName;
    Text txtDescription;
    Text txtAchievementPoint;
    Text txtComplete;
    Text txtProgress;
    Image imgIcon;

    GameObject goReward01;
    Image imgRewardIcon01;
    Image imgRewardBg01;
    Image imgRewardFrame01;
    Text txtRewardNum01;

    GameObject goReward02;
    Image imgRewardIcon02;
    Image imgRewardBg02;
    Image imgRewardFrame02;
    Text txtRewardNum02;

    Button btnGoto;
    Button btnAward;
    GameObject goClear;

    /// <summary>
    /// The inherited scrollRect, cast in Init so the wrap handlers can ask it for the next or
    /// previous quest id.
    /// </summary>
    AchievementScrollRect questScrollRect;
    /// <summary>
    /// Stays 0 until SetContent runs; OnQuestProgressUpdate uses this to ignore rows that have no
    /// content yet.
    /// </summary>
    int achievementId;
    AchievementBiz biz;

    /// <summary>
    /// Removing the handler before adding it keeps exactly one subscription, even if a pooled row
    /// is initialised more than once.
    /// </summary>
    public void Init(AchievementBiz _biz) {
        biz = _biz;
        questScrollRect = (AchievementScrollRect)scrollRect;
        biz.QuestProgressUpdateEvent -= OnQuestProgressUpdate;
        biz.QuestProgressUpdateEvent += OnQuestProgressUpdate;
    }

    /// <summary>
    /// Assumes the quest's rewardId list has at least one entry, and that rewardNum lines up with
    /// it by index.
    /// </summary>
    public void SetContent(int _id) {
        achievementId = _id;
        var _refData = RefQuest.GetRefData(achievementId);
        txtName.text = RefQuest.GetQuestName(_id);
        txtDescription.text = RefQuest.GetQuestDescription(_id);
        txtAchievementPoint.text = _refData.achievementPoint.ToString();
        RefIcon.SetSprite(imgIcon, _refData.questIcon);

        var _item = RefUniformItem.GetRefdata(_refData.rewardId[0]);
        RefIcon.SetSprite(imgRewardIcon01, _item.Icon);
        RefIcon.SetSprite(imgRewardBg01, StringUtil.StringBuild("equipQualityBG_", _item.Quality));
        // Quality is used as an index into the frame key arrays. For any frame type other than
        // Normal or Shard, the frame image keeps whatever sprite it had before.
        switch((ItemFrameType)_item.FrameType) {
            case ItemFrameType.Normal:
            RefIcon.SetSprite(imgRewardFrame01, Constant.itemFrameKeySet[_item.Quality]);
            break;
            case ItemFrameType.Shard:
            RefIcon.SetSprite(imgRewardFrame01, Constant.itemShardFrameKeySet[_item.Quality]);
            break;
        }
        txtRewardNum01.text = _refData.rewardNum[0].ToString();

        // The second reward slot and its count are hidden when the quest lists a single reward, so
        // a reused row never shows a stale second reward.
        if(_refData.rewardId.Count > 1) {
            goReward02.SetActive(true);
            txtRewardNum02.gameObject.SetActive(true);
            _item = RefUniformItem.GetRefdata(_refData.rewardId[1]);
            RefIcon.SetSprite(imgRewardIcon02, _item.Icon);
            RefIcon.SetSprite(imgRewardBg02, StringUtil.StringBuild("equipQualityBG_", _item.Quality));
            switch((ItemFrameType)_item.FrameType) {
                case ItemFrameType.Normal:
                RefIcon.SetSprite(imgRewardFrame02, Constant.itemFrameKeySet[_item.Quality]);
                break;
                case ItemFrameType.Shard:
                RefIcon.SetSprite(imgRewardFrame02, Constant.itemShardFrameKeySet[_item.Quality]);
                break;
            }
            txtRewardNum02.text = _refData.rewardNum[1].ToString();
        }
        else {
            goReward02.SetActive(false);
            txtRewardNum02.gameObject.SetActive(false);
        }

        // A quest for which IsOverCover is true shows only the clear marker, with every button and
        // text hidden.
        var _isOverCover = biz.IsOverCover(_refData.questContent);
        if(_isOverCover) {
            goClear.SetActive(true);
            btnGoto.gameObject.SetActive(false);
            txtComplete.gameObject.SetActive(false);
            txtProgress.gameObject.SetActive(false);
            btnAward.gameObject.SetActive(false);
        }
        else {
            // Everything is switched on first and then narrowed by completion: a completed quest
            // shows the complete text and award button, and an unfinished one shows progress and,
            // unless goBtnHide is set, the go button.
            goClear.SetActive(false);
            btnGoto.gameObject.SetActive(true);
            txtComplete.gameObject.SetActive(true);
            txtProgress.gameObject.SetActive(true);
            btnAward.gameObject.SetActive(true);

            var _questProgress = biz.GetQuestProgress(achievementId);
            var _isCompleted = _questProgress.IsCompleted();
            txtComplete.gameObject.SetActive(_isCompleted);
            txtProgress.gameObject.SetActive(!_isCompleted);
            if(_refData.goBtnHide) {
                btnGoto.gameObject.SetActive(false);
            }
            else {
                btnGoto.gameObject.SetActive(!_isCompleted);
            }
            btnAward.gameObject.SetActive(_isCompleted);
            if(!_isCompleted) {
                // The progress text is built as Current/Total, so 3 of 10 reads "3/10".
                txtProgress.text = StringUtil.StringBuild(_questProgress.Current, "/", _questProgress.Total);
            }
        }

        // Rows are reused, so old listeners are removed before new ones are added; otherwise one
        // click would fire once for each content the row has shown.
        RemoveButtonListener();
        AddButtonListener();
    }

    public void AddButtonListener() {
        btnAward.onClick.AddListener(BtnAward_OnClick);
        btnGoto.onClick.AddListener(BtnGoto_OnClick);
    }

    public void RemoveButtonListener() {
        btnAward.onClick.RemoveAllListeners();
        btnGoto.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// When the row wraps from the front of the list to the end, it takes the following quest id
    /// from the scroll rect and redraws.
    /// </summary>
    public override void DoFirstToLast() {
        base.DoFirstToLast();
        var questId = questScrollRect.GetNext();
        SetContent(questId);
    }

    public override void DoLastToFirst() {
        base.DoLastToFirst();
        var questId = questScrollRect.GetLast();
        SetContent(questId);
    }

    private void BtnGoto_OnClick() {
        var _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(_mainStage != null && _mainStage.QGuideProcessor != null) {
            _mainStage.QGuideProcessor.GotoQuest(achievementId);
        }
    }

    /// <summary>
    /// The checks run in order: a full backpack blocks the claim first, then an unfinished quest,
    /// and only then is the reward requested from biz.
    /// </summary>
    private void BtnAward_OnClick() {
        if(Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit()) {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }
        if(!biz.GetQuestProgress(achievementId).IsCompleted()) {
            GameMessage.TipsMessage(GameMessage.GetLang("AchievementNotCompleted"), 200f, 1f);
            return;
        }

        biz.GetReward(achievementId, AwardCallBack);
    }

    /// <summary>
    /// On success the list is rebuilt for the quest's category, with regular achievements first and
    /// over-covered ones after them, so the claimed quest can move into its new group.
    /// </summary>
    private void AwardCallBack(bool _isOk) {
        if(_isOk) {
            var _questCatrgory = RefQuest.GetRefData(achievementId).category;
            var _questIdList = new List<int>();
            _questIdList.AddRange(biz.GetAchievementListByPart(_questCatrgory));
            _questIdList.AddRange(biz.GetOverCoverAchievementListByPart(_questCatrgory));
            questScrollRect.RefreshContent(biz, _questIdList);
        }
    }

    /// <summary>
    /// Handles progress events for every row, but redraws only rows whose quest content matches the
    /// event. Here completion is worked out directly as Current &gt;= Total.
    /// </summary>
    void OnQuestProgressUpdate(QuestContent _content) {
        if(achievementId <= 0) {
            return;
        }
        var _refData = RefQuest.GetRefData(achievementId);
        if(_refData.questContent == _content) {
            var _questProgress = biz.GetQuestProgress(achievementId);
            var _isCompleted = _questProgress.Current >= _questProgress.Total;
            txtComplete.gameObject.SetActive(_isCompleted);
            txtProgress.gameObject.SetActive(!_isCompleted);
            if(_refData.goBtnHide) {
                btnGoto.gameObject.SetActive(false);
            }
            else {
                btnGoto.gameObject.SetActive(!_isCompleted);
            }
            btnAward.gameObject.SetActive(_isCompleted);
            if(!_isCompleted) {
                txtProgress.text = StringUtil.StringBuild(_questProgress.Current, "/", _questProgress.Total);
            }
        }
    }

    /// <summary>
    /// Looks up child controls by fixed hierarchy paths, so the prefab must contain all of these
    /// paths, or the later field uses fail.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        txtName = gameObject.GetChildControl<Text>("Go_Name/Txt_Name");
        txtDescription = gameObject.GetChildControl<Text>("Go_Description/Txt_Description");
        txtAchievementPoint = gameObject.GetChildControl<Text>("Go_Description/Txt_Num");
        txtComplete = gameObject.GetChildControl<Text>("Txt_Complete");
        txtProgress = gameObject.GetChildControl<Text>("Txt_Times");
        imgIcon = gameObject.GetChildControl<Image>("Img_Icon");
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
        btnGoto = gameObject.GetChildControl<Button>("Btn_Go");
        btnAward = gameObject.GetChildControl<Button>("Btn_Reward");
        goClear = transform.Find("Go_Clear").gameObject;
    }

    /// <summary>
    /// biz is null if Init never ran. In that case there is nothing to unsubscribe.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if(biz != null) {
            biz.QuestProgressUpdateEvent -= OnQuestProgressUpdate;
        }
    }
}
