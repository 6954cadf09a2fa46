using System.Collections.Generic;

/// <summary>
/// Backs the world map's chapters: the chapter view, the islands it built (one WorldMapChapter
/// per chapter) and the chapter progress they read (mChapterData).
/// </summary>
public class ChapterBiz : CatBizBase
{
    /// <summary> 章节进度 </summary>
    public ChapterData mChapterData;

    /// <summary> 章节视图 </summary>
    public ChapterView mChapterView;

    /// <summary> 地图上的章节岛屿 </summary>
    public List<WorldMapChapter> mapChapterList = new List<WorldMapChapter>();

    private ChapterModel model;

    public bool CheckChapterUnlock(int _chapterId, ChapterLevelType _type)
    {
        return model.CheckChapterIsUnlock(_chapterId, _type);
    }

    public bool CheckChallengeUnlock(int _challengeId)
    {
        return mChapterData.CheckChallengeUnlock(_challengeId);
    }

    public int GetChallengeStarData(int _challengeId)
    {
        return mChapterData.GetChallengeStarData(_challengeId);
    }

    /// <summary>
    /// The island of a chapter, or null when the map has none for it.
    /// </summary>
    public WorldMapChapter GetWorldMapChapter(int _chapterId)
    {
        for (int i = 0; i < mapChapterList.Count; i++)
        {
            if (mapChapterList[i] != null && mapChapterList[i].ChapterId == _chapterId)
            {
                return mapChapterList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The island of the chapter the player is on.
    /// </summary>
    public WorldMapChapter GetCurWorldMapChapter()
    {
        return GetWorldMapChapter(mChapterData.GetCurChapterId().Value);
    }
}
