/*
 * Holds the current chapter and selected stage behind the stage list, and answers list, lock and
 * star queries from reference data and ChapterModel. The constructor takes the difficulty from
 * DungeonMgr and picks a start selection: the given id, or else the one
 * CheckChallengeUnlockForType returns. TrySelectStage changes the selection and raises
 * SelectStageEvent, which the list entries subscribe to. OnNextChapter and OnLastChapter switch
 * chapters, recenter the world map camera, pick a new selection, initialise StageInfoMgr and play
 * feedback sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// 章节UI管理控制类
/// </summary>
public class StageListBiz : CatBizBase
{

    public delegate void StageListHandler();

    private ChapterModel chapterModel;

    /// <summary>
    /// Raised only by TrySelectStage. Chapter switching sets selectedStageId directly without
    /// raising it.
    /// </summary>
    public event StageListHandler SelectStageEvent;

    private int _chapterId;

    private int _selectedStageId;

    private ChapterLevelType _chapterLevelType;

    public StageListBiz(int _chapterId,int selId = 0)
    {
        chapterId = _chapterId;
        // Stays 0 when no list exists, meaning the chapter is missing or the difficulty is neither
        // Normal nor Elite.
        selectedStageId = 0;
        chapterLevelType = Singleton<DungeonMgr>.Instance.ChallengeDifficulty;
        chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        List<int> tempList;

        if (TryGetStageList(chapterLevelType,out tempList))
        {
            // A selId of 0 means no preference, so the model picks the stage.
            if (selId != 0)
            {
                selectedStageId = selId;
            }else
            {
            selectedStageId = chapterModel.CheckChallengeUnlockForType(chapterLevelType, chapterId);
}
        }
        // Recorded even when no stage list was found.
        chapterModel.SetCurChapterId(chapterId);

    }

    public int chapterId
    {
        get
        {
            return _chapterId;
        }

        private set
        {
            _chapterId = value;
        }
    }

    public int selectedStageId
    {
        get
        {
            return _selectedStageId;
        }

        private set
        {
            _selectedStageId = value;
        }
    }

    public ChapterLevelType chapterLevelType
    {
        get
        {
            return _chapterLevelType;
        }

        private set
        {
            _chapterLevelType = value;
        }
    }

    /// <summary>
    /// Returns false only for a missing chapter or an unhandled type. A chapter with no matching
    /// stages still returns true with an empty list.
    /// </summary>
    public bool TryGetStageList(ChapterLevelType _type, out List<int> _list)
    {
        _list = null;
        RefChapter chapter = RefChapter.GetRefData(chapterId);
        if (chapter == null)
        {
            _list = null;
            return false;
        }

        switch (_type)
        {
            case ChapterLevelType.Normal:
                // Normal reads ChallengeIds and Elite reads EliteID. Both are then filtered by
                // each stage's own type.
                _list = PickOutStage(ChapterLevelType.Normal, chapter.ChallengeIds);
                break;
            case ChapterLevelType.Elite:
                _list = PickOutStage(ChapterLevelType.Elite, chapter.EliteID);
                break;
            default:
                _list = null;
                break;
        }
        return _list != null;
    }

    public bool CheckStageUnLock(int _stageId)
    {
        return chapterModel.CheckChallengeUnlockForChallengeId(_stageId);
    }

    public bool TryGetStageStar(int _stageId, out int _star)
    {
        _star = chapterModel.GetChallengeStarData(_stageId);
        return true;
    }

    public bool TrySelectStage(int _stageId)
    {
        // 0 skips every check. It clears the selection and still notifies subscribers.
        if (_stageId == 0)
        {
            selectedStageId = _stageId;
            if (SelectStageEvent != null)
            {
                SelectStageEvent();
            }
            return true;
        }

        RefChallenge challenge = RefChallenge.GetRefdata(_stageId);
        if (challenge == null)
        {
            return false;
        }
        RefChapter chapter = RefChapter.GetRefData(chapterId);
        if (chapter == null)
        {
            return false;
        }
        switch (challenge.challengeType)
        {
            case ChapterLevelType.Normal:
                // A stage must both belong to this chapter's list for its type and be unlocked.
                // Otherwise the selection is left as it was.
                if (chapter.ChallengeIds.Contains(_stageId) && CheckStageUnLock(_stageId))
                {
                    selectedStageId = _stageId;
                    if (SelectStageEvent != null)
                    {
                        SelectStageEvent();
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            case ChapterLevelType.Elite:
                if (chapter.EliteID.Contains(_stageId) && CheckStageUnLock(_stageId))
                {
                    selectedStageId = _stageId;
                    if (SelectStageEvent != null)
                    {
                        SelectStageEvent();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
        }
        // Stage types other than Normal and Elite are never selectable.
        return false;
    }

    /// <summary>
    /// Keeps the original order. For ids [11,12,13] where only 12 is Elite, Normal yields [11,13].
    /// </summary>
    private List<int> PickOutStage(ChapterLevelType _type, List<int> _originalList)
    {
        List<int> tempList = new List<int>();
        RefChallenge refdata;
        for (int i = 0; i < _originalList.Count; i++)
        {
            refdata = RefChallenge.GetRefdata(_originalList[i]);
            if (refdata.challengeType == _type)
            {
                tempList.Add(_originalList[i]);
            }
        }
        return tempList;
    }

    public bool OnNextChapter()
    {
        RefChapter refData = RefChapter.GetRefData(chapterId);
        // A PostChapterId of 0 marks the last chapter.
        if (refData.PostChapterId != 0)
        {
            // The next chapter must be unlocked at the current difficulty before the move happens.
            bool isCl = chapterModel.CheckChapterIsUnlock(refData.PostChapterId, chapterLevelType);
            if (isCl)
            {
                // The camera lookup and the stage list below both read chapterId, so it is changed
                // first.
                chapterId = refData.PostChapterId;
                MainStage curChapterMap = Singleton<StageMgr>.Instance.Stage as MainStage;
                WorldMapModel mapdata = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                int cameraPos = mapdata.GetChapterBuildIdInFog(chapterId, WorldBuildType.Chapter);
                curChapterMap.WorldMapBiz.SetCameraPosition(cameraPos, true);
                List<int> tempList;
                if (TryGetStageList(chapterLevelType, out tempList))
                {
                    // The new selection comes straight from the model for the new chapter.
                    selectedStageId = chapterModel.CheckChallengeUnlockForType(chapterLevelType, chapterId);
                    Singleton<StageInfoMgr>.Instance.Init(selectedStageId);
                }
                chapterModel.SetCurChapterId(chapterId);
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_gearup");
                return true;
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_UI_nop");
                GameMessage.TipsMessage(GameMessage.GetLang("NextLevelTips"), 200, 1f);
            }
        }else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_UI_nop");
            GameMessage.TipsMessage(GameMessage.GetLang("EndLevelTips"), 200, 1f);
        }
        return false;
    }

    public bool OnLastChapter()
    {
        RefChapter refData = RefChapter.GetRefData(chapterId);
        // Unlike OnNextChapter, moving back checks only that a previous chapter exists, not
        // whether it is unlocked.
        if (refData.ReqChapterId != 0)
        {
            chapterId = refData.ReqChapterId;
            MainStage curChapterMap = Singleton<StageMgr>.Instance.Stage as MainStage;
            WorldMapModel mapdata = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            int cameraPos = mapdata.GetChapterBuildIdInFog(chapterId, WorldBuildType.Chapter);
            curChapterMap.WorldMapBiz.SetCameraPosition(cameraPos, true);
            List<int> tempList;
            if (TryGetStageList(chapterLevelType, out tempList))
            {
                // Same reselection as OnNextChapter, without SelectStageEvent.
                selectedStageId = chapterModel.CheckChallengeUnlockForType(chapterLevelType, chapterId);
                Singleton<StageInfoMgr>.Instance.Init(selectedStageId);
            }
            chapterModel.SetCurChapterId(chapterId);
            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_gearup");
            return true;
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_UI_nop");
            GameMessage.TipsMessage(GameMessage.GetLang("LastLevelTips"), 200, 1f);
        }
        return false;
    }

}
