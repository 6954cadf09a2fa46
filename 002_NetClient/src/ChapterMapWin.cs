/*
 * Shows the map for the current chapter. On open it reads the chapter's ref row: gameplay-type
 * chapters show the challenge title and hide the reward area, and the others show the chapter-map
 * title and the reward button. A new StageStarRewardBiz is built on each open, passed to the
 * reward window and used by the red-point check, which runs again whenever a
 * GetStageStarRewardSuccess message arrives. Button listeners and the message registration are
 * added after open and removed before close.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节地图界面
/// </summary>
public class ChapterMapWin : UIBaseWindow
{
    Button Button_ReturnToWorld;
    Button Btn_Reward;
    Text ChapterName;
    Image Img_RedPoint;
    GameObject Go_Reward;
    StageStarRewardBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Button_ReturnToWorld = UGUITool.GetChildControl<Button>(gameObject, "Button_ReturnToWorld");
        Btn_Reward = UGUITool.GetChildControl<Button>(gameObject, "Go_Reward/Btn_Reward");
        Img_RedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Img_RedPoint");
        ChapterName = UGUITool.GetChildControl<Text>(Button_ReturnToWorld.gameObject, "Txt_SystemName");
        Go_Reward = transform.Find("Go_Reward").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        var model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        RefChapter tempRef = RefChapter.GetRefData(model.GetCurChapterId());
        if (tempRef.ChapterType == WorldBuildType.GamePlay)
        {
            ChapterName.text = GameMessage.GetLang("title_challenge");
            Go_Reward.SetActive(false);
        }
        else
        {
            ChapterName.text = GameMessage.GetLang("$Win_ChapterMap_01");
            Go_Reward.SetActive(true);
        }
        // The biz must exist before CheckRedPoint, which reads it.
        biz = new StageStarRewardBiz();
        CheckRedPoint();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Button_ReturnToWorld.onClick.AddListener(BtnWorldMap_OnClick);
        Btn_Reward.onClick.AddListener(Btn_Reward_OnClick);
        MsgSender.RegisterMsg(SendType.GetStageStarRewardSuccess, OnGetRewardSuccess);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // The message handler is unregistered in the same step, so no red-point check runs after
        // biz is cleared.
        biz = null;
        Button_ReturnToWorld.onClick.RemoveAllListeners();
        Btn_Reward.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.GetStageStarRewardSuccess, OnGetRewardSuccess);
    }

   
    private void OnGetRewardSuccess(params object[] _objs)//领取奖励成功
    {
        CheckRedPoint();
    }
    
    private void BtnWorldMap_OnClick()
    {
        // Does nothing while WorldMapChapter.isShowLast is set.
        if(WorldMapChapter.isShowLast)
        {
            return;
        }
        // The chapter-to-world conversion runs only when the current stage is a MainStage, but
        // curAreaIndex is reset to 0 either way.
        var stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(stage != null)
             stage.AreaConverter.ConvertChapterToWorld(null);

        CharacterMgr.Instance.curAreaIndex.Value = 0;
    }

    private void Btn_Reward_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("StageStarRewardWin", biz);
    }


    //检查是否有红点
    private void CheckRedPoint()
    {
        ChapterModel model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // The red point shows when total stars reach nextStar of the reward row keyed by
        // GetStarRewardFlag (e.g. 30 stars against nextStar 24), or when the biz reports a red
        // point on the world map.
        bool showRedPoint = this.biz.totalStar >= RefchallengeStarReward.GetRefData(model.GetStarRewardFlag()).nextStar|| this.biz.HaveRedPointInWorldMap();
        Img_RedPoint.gameObject.SetActive(showRedPoint);
    }
}
