using System.Collections.Generic;
using UniRx;

/// <summary>
/// The world map's view of the chapter progress (ChapterBiz.mChapterData): the chapter and stage
/// the player is on, as properties the map follows, and the questions the map's islands ask about
/// chapters and stages. The progress itself is ChapterModel's; which stage reveals were played is
/// kept on this device.
/// </summary>
public class ChapterData
{
    // 关卡揭示动画是否已播放
    private const string CHALLENGE_SHOW_KEY = "ChapterChallengeShow_";

    private ChapterModel model;
    private ReactiveProperty<int> curChapterId;
    private ReactiveProperty<int> curChallengeId;
    private Dictionary<int, int> passChallengeDict = new Dictionary<int, int>();
    private StageStarRewardBiz starRewardBiz;

    public ChapterData()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        curChapterId = new ReactiveProperty<int>(model.GetCurChapterId());
        curChallengeId = new ReactiveProperty<int>(model.GetCurChallengeId());
    }

    /// <summary>
    /// The chapters' star rewards (its total stars count the chapters the map shows).
    /// </summary>
    public StageStarRewardBiz biz
    {
        get { return starRewardBiz ?? (starRewardBiz = new StageStarRewardBiz()); }
    }

    public ReactiveProperty<int> GetCurChapterId()
    {
        return curChapterId;
    }

    public void SetCurChapterId(int _chapterId)
    {
        model.SetCurChapterId(_chapterId);
        curChapterId.Value = _chapterId;
    }

    public ReactiveProperty<int> GetCurChallengeId()
    {
        return curChallengeId;
    }

    public void SetCurChallengeId(int _challengeId)
    {
        model.SetCurChallengeId(_challengeId);
        curChallengeId.Value = _challengeId;
    }

    public List<RefChapter> GetChapterList()
    {
        return model.GetChapterList();
    }

    public int GetChallengeStarData(int _challengeId)
    {
        return model.GetChallengeStarData(_challengeId);
    }

    public bool GetGamePlayChanllgeIsOpen()
    {
        return model.GetGamePlayChanllgeIsOpen();
    }

    public bool ChapterIsPass(int _chapterId, ChapterLevelType _type)
    {
        return model.CheckChapterIsPass(_chapterId, _type);
    }

    public bool CheckChallengeUnlock(int _challengeId)
    {
        return model.CheckChallengeUnlockForChallengeId(_challengeId);
    }

    public bool CheckEliteChapterUnlock(int _chapterId)
    {
        return model.CheckChapterIsUnlock(_chapterId, ChapterLevelType.Elite);
    }

    /// <summary>
    /// Remembers the stage the player can play next in the chapter at the difficulty.
    /// </summary>
    public void SetChapterPassChanllenge(int _chapterId, ChapterLevelType _type)
    {
        passChallengeDict[_chapterId] = model.CheckChallengeUnlockForType(_type, _chapterId);
    }

    /// <summary>
    /// The stage SetChapterPassChanllenge remembered for the chapter, 0 when none.
    /// </summary>
    public int GetChapterPassChanllengeId(int _chapterId)
    {
        int challengeId;
        passChallengeDict.TryGetValue(_chapterId, out challengeId);
        return challengeId;
    }

    /// <summary>
    /// The chapter's stages at the difficulty of the stage the player is on: the elite list for
    /// elite stages, the main list otherwise.
    /// </summary>
    private List<int> GetChallengeList(int _chapterId, int _challengeId)
    {
        RefChapter chapter = RefChapter.GetRefData(_chapterId);
        if (chapter == null)
        {
            return new List<int>();
        }
        RefChallenge challenge = RefChallenge.GetRefdata(_challengeId);
        bool elite = challenge != null && challenge.challengeType == ChapterLevelType.Elite;
        List<int> list = elite ? chapter.EliteID : chapter.ChallengeIds;
        return list ?? new List<int>();
    }

    /// <summary>
    /// The place of the current stage among the chapter's stages (0 when it is not one of them).
    /// </summary>
    public int GetSelChanllengeIndex(int _chapterId)
    {
        int index = GetChallengeList(_chapterId, curChallengeId.Value).IndexOf(curChallengeId.Value);
        return index < 0 ? 0 : index;
    }

    /// <summary>
    /// The place of the stage the player went into battle on, in its chapter.
    /// </summary>
    public int GetPassIndexBeforBattle()
    {
        return GetSelChanllengeIndex(curChapterId.Value);
    }

    public bool IsLastChallengeOfChapter(int _challengeId)
    {
        RefChallenge challenge = RefChallenge.GetRefdata(_challengeId);
        if (challenge == null)
        {
            return false;
        }
        List<int> list = GetChallengeList(challenge.chapterId, _challengeId);
        return list.Count > 0 && list[list.Count - 1] == _challengeId;
    }

    /// <summary>
    /// Whether the stage's reveal on the map was already played.
    /// </summary>
    public bool GetChallengeShow(int _chapterId, int _challengeId)
    {
        return LocalSave.GetBool(StringUtil.StringBuild(CHALLENGE_SHOW_KEY, _chapterId, "_", _challengeId));
    }

    public void SetChallengeShow(int _chapterId, int _challengeId)
    {
        LocalSave.SetBool(StringUtil.StringBuild(CHALLENGE_SHOW_KEY, _chapterId, "_", _challengeId), true);
    }
}
