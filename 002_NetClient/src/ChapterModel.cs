/*
 * Tracks one player's chapter progress for the world map: chapter config from RefChapter,
 * per-stage star bitmasks, daily attempt and purchase counts, and chapter reward flags. Init must
 * run first, because it creates the one ChapterItemModel per normal-type chapter that nearly every
 * other member looks up in chapterDict. InitChapterStarDict then fills the stars from server data
 * and derives each chapter's unlock flags and pass markers for the normal and elite stage lists.
 * Later queries recompute missing unlock or pass flags from those stars, and only ever turn flags
 * from false to true. ChapterGetRewardInfo decodes the server's reward bits, and FogUnlockType
 * names the conditions IsChapterUnlock checks.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡数据
/// </summary>
public class ChapterModel : IPersistent
{
    #region Fields
    /// <summary>
    /// Key prefixes of the story progress and the first-pass marks kept on this device; the world
    /// map sets them per player and server (team name + server id + the name) before use.
    /// </summary>
    public static string StoryRecord = "StoryRecord";
    public static string ChapterFristPass = "ChapterFristPass";
    /// <summary>
    /// 进度章节ID
    /// </summary>
    private int mNorChapterId;
    /// <summary>
    /// 精英关卡id
    /// </summary>
    private int mEliteChapterId;

    /// <summary>
    /// 星星奖励禁用标记位
    /// </summary>
    private int starRewardFlag;

    /// <summary>
    /// 是否开启游戏玩法挑战
    /// </summary>
    private bool isGamePlayChanllenge = false;
    /// <summary>
    /// 是否是第一次登录
    /// </summary>
    private bool isLogin = false;

    /// <summary>
    /// 列表 包含策划配置的关卡信息
    /// </summary>
    private List<RefChapter> mChapterList = new List<RefChapter>();
    /// <summary>
    /// 章节奖励信息
    /// </summary>
    private List<ChapterGetRewardInfo> chapterRewardInfoList = new List<ChapterGetRewardInfo>();
    /// <summary>
    /// 存储单个关卡星星信息：repId=>starCount
    /// </summary>
    private Dictionary<int, int> mChallengeStarDict = new Dictionary<int, int>();
    /// <summary>
    /// 每日挑战剩余次数 key: challengeId
    /// </summary>
    private Dictionary<int, int> mDailyChallengeTimesDict = new Dictionary<int, int>();
    /// <summary>
    /// 每日购买的次数
    /// </summary>
    private Dictionary<int, int> mDailyChallengeBuyTimesDict = new Dictionary<int, int>();
    /// <summary>
    /// 章节信息
    /// </summary>
    private Dictionary<int, ChapterItemModel> chapterDict = new Dictionary<int, ChapterItemModel>();
    /// <summary>
    /// 当前章节 用于arena服务器
    /// </summary>
    private int mCurChapterId = 0;
    /// <summary>
    /// 末次打的关卡
    /// </summary>
    private int mCurChallengeId = 0;
    /// <summary>
    /// 游戏总的星功
    /// </summary>
    private int gameAllStar = 0;
    #endregion

    #region constructor
    /// <summary>
    /// The collections are built by their field initializers; nothing is loaded until Init runs.
    /// </summary>
    public ChapterModel()
    {
    }
    #endregion

    #region method
    /// <summary>
    /// Must run before any member that reads chapterDict, since entries are only created here.
    /// chapterDict is not cleared, so a second call makes Add throw on the first chapter id it
    /// already holds, while gameAllStar is reset and recounted.
    /// </summary>
    public void Init()
    {
        mChapterList = RefChapter.GetAllChapter();

        gameAllStar = 0;
        for (int i = 0; i < mChapterList.Count; i++)
        {
            // A model is created on every pass, but only normal-type chapters keep it; other world
            // entries never get a chapterDict entry, so lookups by their ids throw.
            ChapterItemModel itemModel = new ChapterItemModel();
            RefChapter item = mChapterList[i];
            if (item.ChapterType == WorldBuildType.Chapter)
            {
                // Only normal chapters get a model. Each one adds 3 per stage to the game total.
                gameAllStar += 3 * item.ChallengeIds.Count;
                itemModel.chapterId = item.ChapterId;
                // Two config rows with the same ChapterId make Add throw here.
                chapterDict.Add(itemModel.chapterId, itemModel);
            }
        }
    }

    /// <summary>
    /// Clears only the current chapter and the login flag. Stars, daily counts, unlock flags and
    /// reward data stay until they are loaded again. With mCurChapterId back at 0, the next
    /// InitChapterStarDict runs its first-login path.
    /// </summary>
    public void Unit()
    {
        mCurChapterId = 0;
        isLogin = false;
    }

    /// <summary>
    /// 获取章节列表
    /// </summary>
    /// <returns></returns>
    public List<RefChapter> GetChapterList()
    {
        return mChapterList;
    }

    /// <summary>
    /// 设置服务器下发的章节Id
    /// </summary>
    public void SetServerChapterId(int chapterId)
    {
        mNorChapterId = chapterId;
    }

    /// <summary>
    /// Called when a new chapter opens in one mode. The chapter it requires is marked unlocked and
    /// fully passed in that mode, with its pass marker on its last stage. The new chapter is
    /// unlocked with its first stage as marker, so only that stage is playable. Example: opening
    /// chapter 3, which requires chapter 2 with normal stages [201..205]: chapter 2 gets marker 205
    /// and is passed, and chapter 3 gets its first normal stage. Types other than Normal and Elite
    /// change nothing.
    /// </summary>
    public void SetNewChapterId(int chapterId, ChapterLevelType type)
    {
        RefChapter curChapter = RefChapter.GetRefData(chapterId);
        int preChapterId = curChapter.ReqChapterId;
        //当通过一个章节的时候这个章节需要全部解锁
        if (type == ChapterLevelType.Normal)
        {
            // A ReqChapterId of 0 means there is no prerequisite, so only the new chapter is
            // touched.
            if (preChapterId != 0 && chapterDict.ContainsKey(preChapterId))
            {
                var preChapter = RefChapter.GetRefData(preChapterId);
                int challengeCount = preChapter.ChallengeIds.Count;
                var preItemModel = chapterDict[preChapterId];
                preItemModel.isNorUnLock = true;
                preItemModel.isNorPassChapter = true;
                preItemModel.normalPassChallengeId = preChapter.ChallengeIds[challengeCount - 1];
            }
            // Throws if chapterId is not a normal-type chapter registered by Init.
            ChapterItemModel curItemModel = chapterDict[curChapter.ChapterId];
            curItemModel.isNorUnLock = true;
            curItemModel.normalPassChallengeId = curChapter.ChallengeIds[0];
            mNorChapterId = chapterId;
        }
        else if(type == ChapterLevelType.Elite)
        {
            if (preChapterId != 0 && chapterDict.ContainsKey(preChapterId))
            {
                var preChapter = RefChapter.GetRefData(preChapterId);
                int challengeCount = preChapter.EliteID.Count;
                var preItemModel = chapterDict[preChapterId];
                preItemModel.isEliteUnLock = true;
                preItemModel.isElitePassChapter = true;
                preItemModel.elitePassChallengeId = preChapter.EliteID[challengeCount - 1];
            }
            mEliteChapterId = chapterId;
            // The elite marker starts at the first EliteID entry; an empty elite list throws here.
            ChapterItemModel curItemModel = chapterDict[curChapter.ChapterId];
            curItemModel.isEliteUnLock = true;
            curItemModel.elitePassChallengeId = curChapter.EliteID[0];
        }
    }

    /// <summary>
    /// 获取最新的章节
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetNewChapterId(ChapterLevelType type)
    {
        // Returns the furthest chapter reached in the given mode. Any other type logs an error and
        // returns 0, which GetChapterHaveStar treats as "nothing reached".
        if (type == ChapterLevelType.Normal)
        {
            return mNorChapterId;
        }
        else if(type == ChapterLevelType.Elite)
        {
            return mEliteChapterId;
        }
        CatDebugger.LogError("获取最新的章节出错可能跟传入的类型有关：" + type);
        return 0;
    }
    /// <summary>
    /// 设置当前章节Id Mlscene加载的时候设置
    /// </summary>
    /// <param name="chapterId"></param>
    public void SetCurChapterId(int chapterId)
    {
        // A non-zero value here stops InitChapterStarDict from moving the current chapter during
        // its login pass.
        mCurChapterId = chapterId;
    }

    /// <summary>
    /// 获取当前章节
    /// </summary>
    /// <returns></returns>
    public int GetCurChapterId()
    {
        return mCurChapterId;
    }

    /// <summary>
    /// 设置最后打的关卡Id
    /// </summary>
    /// <param name="challengeId"></param>
    public void SetCurChallengeId(int challengeId)
    {
        mCurChallengeId = challengeId;
    }

    /// <summary>
    /// 获取章节奖励数据
    /// </summary>
    /// <returns></returns>
    public List<ChapterGetRewardInfo> GetChapterRewardInfoList()
    {
        return chapterRewardInfoList;
    }

    /// <summary>
    /// 获取最后打的关卡Id
    /// </summary>
    public int GetCurChallengeId()
    {
        return mCurChallengeId;
    }
    /// <summary>
    /// 设置章节奖励信息
    /// </summary>
    /// <param name="_list"></param>
    public void SetChapterRewardInfoList(List<NetClient.CMsg_Chapter> _list)
    {
        // Rebuilds the list with one unclaimed entry per normal chapter, then applies the server
        // entries. Chapters the server omits stay unclaimed, and server ids matching no chapter
        // are dropped. The nested loop compares every server entry with every chapter.
        chapterRewardInfoList.Clear();
        ChapterGetRewardInfo getInfo = null;
        foreach (var _chapterInfo in GetChapterList())
        {
            if (_chapterInfo.ChapterType != WorldBuildType.Chapter)
            {
                continue;
            }
            getInfo = new ChapterGetRewardInfo(_chapterInfo.ChapterId);
            chapterRewardInfoList.Add(getInfo);
        }
        for (int i = 0; i < _list.Count; i++)
        {
            for (int j = 0; j < chapterRewardInfoList.Count; j++)
            {
                if (chapterRewardInfoList[j].chapterId == _list[i]._chapter_id)
                {
                    // Set writes the same chapter id back and replaces both claim flags from the
                    // reward bits.
                    chapterRewardInfoList[j].Set(_list[i]);
                }
            }
        }
    }
    /// <summary>
    /// 判断章节是否领取
    /// </summary>
    /// <param name="_chapterId"></param>
    /// <returns></returns>
    public bool IsGetChapterReward(int _chapterId, ChapterLevelType _type)
    {
        // Returns false for an unknown chapter id, and always for Nightmare, which has no stored
        // flag.
        for (int i = 0; i < chapterRewardInfoList.Count; i++)
        {
            if (chapterRewardInfoList[i].chapterId == _chapterId)
            {
                bool isGet = false;
                switch (_type)
                {
                    case ChapterLevelType.Normal:
                        isGet = chapterRewardInfoList[i].normal_Flag;
                        break;
                    case ChapterLevelType.Elite:
                        isGet = chapterRewardInfoList[i].elit_Flag;
                        break;
                    case ChapterLevelType.Nightmare:
                        isGet = false;
                        break;
                }
                return isGet;
            }
        }
        return false;
    }
    /// <summary>
    /// 设置领取章节状态
    /// </summary>
    /// <param name="_chapterId"></param>
    /// <returns></returns>
    public void SetGetChapterReward(int _chapterId, ChapterLevelType _type)
    {
        // Only the first entry with a matching id is updated. Nightmare leaves every flag
        // unchanged.
        for (int i = 0; i < chapterRewardInfoList.Count; i++)
        {
            if (chapterRewardInfoList[i].chapterId == _chapterId)
            {
                switch (_type)
                {
                    case ChapterLevelType.Normal:
                        chapterRewardInfoList[i].normal_Flag = true;
                        break;
                    case ChapterLevelType.Elite:
                        chapterRewardInfoList[i].elit_Flag = true;
                        break;
                    case ChapterLevelType.Nightmare:
                        break;
                }
                break;
            }
        }
    }
    /// <summary>
    /// 获取星星奖励标记位
    /// </summary>
    /// <returns></returns>
    public int GetStarRewardFlag()
    {
        return starRewardFlag;
    }
    /// <summary>
    /// 设置星星奖励标志位
    /// </summary>
    /// <param name="_value"></param>
    public void SetStarRewardFlag(int _value)
    {
        starRewardFlag = _value;
    }
    /// <summary>
    /// 初始化章节星类型
    /// </summary>
    /// <param name="stageInfo1"> 服务器返回的Challenge信息集合 </param>
    public void InitChapterStarDict(List<NetClient.CustomPassPart1> stageInfo1)
    {
        // Expects SetServerChapterId to have run, because the server chapter read below decides
        // which chapters default to full stars. Chapter flags in chapterDict are not reset here,
        // so flags set by earlier calls remain true.
        mChallengeStarDict.Clear();

        // The raw server value is kept as maxChapter, so a server value of 0 defaults no chapter
        // to stars, while progress below is still clamped to chapter 1.
        int maxChapter = mNorChapterId;
        mNorChapterId = mNorChapterId > 0 ? mNorChapterId : 1;
        // A current chapter of 0 means a first load after Unit. isLogin then lets
        // InitChallengeStarData move the current chapter along with every chapter it finds
        // unlocked, and it is cleared again once the loop ends.
        if (mCurChapterId == 0)
        {
            isLogin = true;
            mCurChapterId = mNorChapterId;
        }

        // Elite progress starts at chapter 1 and is raised by InitChallengeStarData for each
        // chapter whose elite part ends up unlocked.
        mEliteChapterId = 1;//精英关卡第一张一直开启

        for (int i = 0; i < mChapterList.Count; i++)
        {
            var chapter = mChapterList[i];
            if(chapter.ChapterType != WorldBuildType.Chapter)
            {
                continue;
            }
            int chapterId = chapter.ChapterId;
            var challengeIds = chapter.ChallengeIds;

            // The normal pass must come before the elite pass for the same chapter, because the
            // elite unlock checks read isNorPassChapter set by the normal pass. Chapters are
            // visited in list order, so a chapter's required chapter needs to come earlier in the
            // list for its elite flags to be ready.
            InitNormalData(chapterId, maxChapter, challengeIds, stageInfo1);
            challengeIds = chapter.EliteID;
            InitEliteData(chapterId, maxChapter, challengeIds, stageInfo1);
        }
        isLogin = false;
    }

    /// <summary>
    /// 初始化普通模式的数据
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="maxChapter"></param>
    /// <param name="challengeIds"></param>
    /// <param name="stageInfo1"></param>
    private void InitNormalData(int chapterId, int maxChapter, List<int> challengeIds, List<NetClient.CustomPassPart1> stageInfo1)
    {
        // Maximum normal stars are 3 per stage, e.g. 5 stages give 15. The lookup throws for a
        // chapter Init did not register.
        ChapterItemModel itemModel = chapterDict[chapterId];
        itemModel.normalMaxStarNum = 3 * challengeIds.Count;
        InitChallengeStarData(chapterId, maxChapter, challengeIds, stageInfo1, ChapterLevelType.Normal);
    }

    /// <summary>
    /// 初始化精英模式的数据 
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="maxChapter"></param>
    /// <param name="challengeIds"></param>
    /// <param name="stageInfo1"></param>
    private void InitEliteData(int chapterId, int maxChapter, List<int> challengeIds, List<NetClient.CustomPassPart1> stageInfo1)
    {
        ChapterItemModel itemModel = chapterDict[chapterId];
        itemModel.eliteMaxStarNum = 3 * challengeIds.Count;
        InitChallengeStarData(chapterId, maxChapter, challengeIds, stageInfo1, ChapterLevelType.Elite);
    }

    /// <summary>
    /// 初始化关卡的星数据
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="maxChapter"></param>
    /// <param name="challengeIds"></param>
    /// <param name="stageInfo1"></param>
    private void InitChallengeStarData(int chapterId, int maxChapter, List<int> challengeIds, List<NetClient.CustomPassPart1> stageInfo1,
        ChapterLevelType type)
    {
        // An empty stage list throws here, because the last and first entries are read before the
        // loop.
        int challengeIdsNum = challengeIds.Count;
        int lastChallengeId = challengeIds[challengeIdsNum - 1];
        int firtChallengeId = challengeIds[0];
        for (int j = 0; j < challengeIdsNum; j++)
        {//key=value Id=>Star
            int challengeId = challengeIds[j];
            // Records the stage's position in this list, which the unlock check and the story
            // progress compare later.
            SetChallengeIndex(chapterId, challengeId, j);
            int starValue = 0;
            //chapterId<=maxChapter 表示已开启的章节，默认取7
            if (chapterId <= maxChapter)
            {
                // 7 sets the three low bits, which GetChallengeStarData counts as 3 stars. Server
                // data then overrides it: a stored 5 (binary 101) counts as 2 stars. Chapters
                // after maxChapter stay at 0 unless they are touched later.
                starValue = 7;
                //在已开启的关卡里面如果配置了服务器的数据则覆盖
                for (int i = 0; i < stageInfo1.Count; i++)
                {
                    var one = stageInfo1[i];
                    if (one._custom_pass_id == challengeId)
                    {
                        starValue = one._star;
                        break;
                    }
                }
            }

            var challengeData = RefChallenge.GetRefdata(challengeId);  //去关卡参数表中取出当前关卡id对应的关卡数据

            // When a stage id appears twice, the first value stays and later ones are only logged.
            if (!mChallengeStarDict.ContainsKey(challengeId))
            {
                mChallengeStarDict.Add(challengeId, starValue);
            }
            else
            {
                CatDebugger.Log("重复id:" + challengeId);
            }
            ChapterItemModel itemModel = chapterDict[chapterId];
            // IsChapterUnlock is evaluated for every stage of the chapter with the same result.
            // When it holds, normal progress moves to this chapter, so after the loop
            // mNorChapterId is the last chapter in list order whose unlock conditions are met.
            // During a login load the current chapter follows it.
            bool isUnLock = IsChapterUnlock(chapterId);
            if (isUnLock)
            {
                itemModel.isNorUnLock = true;
                mNorChapterId = chapterId;

                if (isLogin)
                {
                    mCurChapterId = mNorChapterId;
                }
            }
            #region
            // Chapter 1's elite part unlocks once its normal part is passed and the team level is
            // high enough. This check runs again during the elite pass, after the normal pass may
            // have set isNorPassChapter.
            if (chapterId == 1)//第一张的处理
            {
                if (itemModel.isNorPassChapter)
                {//解锁精英
                    itemModel.isEliteUnLock = IsLevelEnough();
                }
            }
            else if (firtChallengeId == challengeId && type == ChapterLevelType.Elite)
            {//精英关卡处理
                if (starValue > 0)
                {
                    itemModel.isEliteUnLock = true;
                }
                else
                {
                    bool levelEnough = IsLevelEnough();
                    RefChapter curChapterData = RefChapter.GetRefData(chapterId);
                    // ReqChapterId must name a chapter registered in chapterDict, or the lookup
                    // throws.
                    ChapterItemModel preItemModel = chapterDict[curChapterData.ReqChapterId];
                          
                    if (itemModel.isNorPassChapter && preItemModel.isElitePassChapter)
                    {
                        if (levelEnough)
                        {
                            itemModel.isEliteUnLock = true;
                        }
                    }
                }
            }   
            #endregion
            // Stars are tested on the raw bitmask. Because stages are visited in order, the pass
            // marker ends on the posChallenge of the last starred stage that is not the chapter's
            // last. Example: stages [101,102,103] with 101 and 102 starred give marker 103, if
            // each posChallenge points to the next entry.
            if (starValue > 0)
            {
                if (lastChallengeId != challengeId)//不是章节最后一个关卡
                {
                    //记录该章节上一关已通关的关卡Id
                    if (type == ChapterLevelType.Normal)
                    {
                        itemModel.normalPassChallengeId = challengeData.posChallenge;
                    }
                    else if (type == ChapterLevelType.Elite)
                    {
                        itemModel.elitePassChallengeId = challengeData.posChallenge;
                    }
                }
                else//章节最后一个关卡
                {
                    if (type == ChapterLevelType.Normal)
                    {//记录该章节上一关已通关的关卡Id
                        itemModel.isNorPassChapter = true;
                        itemModel.normalPassChallengeId = lastChallengeId;
                    }
                    else if (type == ChapterLevelType.Elite)
                    {
                        // A fully starred elite part counts as passed only when the team level is
                        // high enough; otherwise its pass flag and marker are left as they were.
                        bool levelEnough = IsLevelEnough();
                        if (levelEnough)
                        {
                            itemModel.isElitePassChapter = true;
                            itemModel.isEliteUnLock = true;
                            itemModel.elitePassChallengeId = lastChallengeId;
                        }
                    }
                }
            }
            else if (firtChallengeId == challengeId && starValue <= 0)
            {
                if (type == ChapterLevelType.Normal && itemModel.isNorUnLock)
                {
                    itemModel.normalPassChallengeId = firtChallengeId;
                }
                else if (type == ChapterLevelType.Elite && itemModel.isEliteUnLock)
                {
                    itemModel.elitePassChallengeId = firtChallengeId;
                }
            }

            // mEliteChapterId ends as the last chapter in list order whose elite part is unlocked.
            if (itemModel.isEliteUnLock)
            {
                mEliteChapterId = chapterId;
            }
        }
    }

    /// <summary>
    /// 初始化今日已通关卡的次数
    /// </summary>
    /// <param name="stageInfo2"> 服务器返回的Challenge信息集合 </param>
    public void InitChallengeDailyTimes(List<NetClient.CustomPassPart2> stageInfo2)
    {
        // Builds a count for every normal and elite stage of every normal chapter, using 0 where
        // the server sends nothing. Server entries for stages not in the config are dropped.
        // Unlike the star dictionary, a stage id listed twice makes Add throw.
        mDailyChallengeTimesDict.Clear();

        for (int i = 0; i < mChapterList.Count; i++)
        {
            var chapter = mChapterList[i];
            if (chapter.ChapterType != WorldBuildType.Chapter)
            {
                continue;
            }
            var challengeIds = chapter.ChallengeIds;

            for (int j = 0; j < challengeIds.Count; j++)
            {
                int challengeId = challengeIds[j];
                int value = 0;
                for (int k = 0; k < stageInfo2.Count; k++)
                {
                    var one = stageInfo2[k];
                    if (challengeId == one._custom_pass_id)
                    {
                        value = one._today_times;
                        break;
                    }
                }

                mDailyChallengeTimesDict.Add(challengeId, value);
            }

            challengeIds = chapter.EliteID;
            for (int j = 0; j < challengeIds.Count; j++)
            {
                int challengeId = challengeIds[j];
                int value = 0;
                for (int k = 0; k < stageInfo2.Count; k++)
                {
                    var one = stageInfo2[k];
                    if (challengeId == one._custom_pass_id)
                    {
                        value = one._today_times;
                        break;
                    }
                }

                mDailyChallengeTimesDict.Add(challengeId, value);
            }
        }
    }

    /// <summary>
    /// Replaces all purchase counts with the server list. A stage id repeated in that list makes
    /// Add throw.
    /// </summary>
    public void InitChallengeDailyBuyTimes(List<NetClient.CustomPassPart3> stageInfo3)
    {
        mDailyChallengeBuyTimesDict.Clear();
        for (int i = 0; i < stageInfo3.Count; i++)
        {
            int challengeId =  stageInfo3[i]._custom_pass_id;
            int buyTimes = stageInfo3[i]._buy_times;
            mDailyChallengeBuyTimesDict.Add(challengeId, buyTimes);
        }
    }

    /// <summary>
    /// Inserts or overwrites the count for one stage.
    /// </summary>
    public void SetChallengeDailyBuyTimes(int challengeId, int times)
    {
        if (!mDailyChallengeBuyTimesDict.ContainsKey(challengeId))
        {
            mDailyChallengeBuyTimesDict.Add(challengeId, times);
            return;
        }
        mDailyChallengeBuyTimesDict[challengeId] = times;
    }

    /// <summary>
    /// Reading an unknown stage inserts a 0 entry, so this getter also grows the dictionary.
    /// </summary>
    public int GetChallengeDailyBuyTimes(int challengeId)
    {
        if (!mDailyChallengeBuyTimesDict.ContainsKey(challengeId))
        {
            mDailyChallengeBuyTimesDict.Add(challengeId, 0);//默认添加一次购买次数0
            return 0;
        }
        return mDailyChallengeBuyTimesDict[challengeId];
    }

    /// <summary>
    /// 通过改变星星数量来加星星数量
    /// ps：手动加星星用，目前用于新手战斗完后更新玩家当前关卡的星级
    /// </summary>
    /// <param name="challengeId"></param>
    /// <param name="starNum"></param>
    public void SetChallengeStarData(int challengeId, int starNum)
    {
        // starNum is stored as the raw bitmask, not as a count: 3 (binary 011) reads back as 2
        // stars and 7 as 3. Only stages already loaded by InitChapterStarDict are updated; others
        // are logged and ignored.
        if (!mChallengeStarDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", challengeId, challengeId));
            return;
        }
        mChallengeStarDict[challengeId] = starNum;
    }

    /// <summary>
    /// 获取关卡星级
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetChallengeStarData(int challengeId)
    {
        // Id 0 returns 0 without logging. Otherwise the three low bits of the stored mask are
        // counted, e.g. 6 (binary 110) gives 2, and any higher bits are ignored.
        if(challengeId == 0)
        {
            return 0;
        }
        RefChallenge data = RefChallenge.GetRefdata(challengeId);
        if (!mChallengeStarDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", challengeId, challengeId));
            return 0;
        }
        int count = 0;
        int challengeStar = mChallengeStarDict[challengeId];
        for (int i = 0; i < 3; i++)
        {
            bool isFinish = (((challengeStar >> i) & 1) > 0);
            count = !isFinish ? count : count + 1;
        }
        return count;
    }

    /// <summary>
    /// 获取当前关卡星级是否完成
    /// </summary>
    /// <param name="challengeId"></param>
    public List<bool> GetChallengeStarFinish(int challengeId)
    {
        // Entry i is bit i of the stored mask, e.g. 5 gives [true, false, true]. Returns null, not
        // an empty list, for an unknown stage, so callers must check for it.
        List<bool> starList = new List<bool>();
        RefChallenge data = RefChallenge.GetRefdata(challengeId);
        if (!mChallengeStarDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", challengeId, challengeId));
            return null;
        }
        int challengeStar = mChallengeStarDict[challengeId];
        for (int i = 0; i < 3; i++)
        {
            bool isFinish = (((challengeStar >> i) & 1) > 0);
            starList.Add(isFinish);
        }
        return starList;
    }
    /// <summary>
    /// 获取玩家所有关卡获得的星星总和
    /// </summary>
    /// <returns></returns>
    public int GetAllChallengeStarCount()
    {
        // Sums the stars over every loaded stage, both normal and elite. GetGameAllStar, by
        // contrast, counts only normal stages.
        int count = 0;
        foreach(var item in mChallengeStarDict.Keys )
        {
            count += GetChallengeStarData(item);
        }
        return count;
    }

    /// <summary>
    /// 设置每日挑战次数
    /// </summary>
    /// <param name="challengeId"></param>
    /// <param name="times"></param>
    public void SetDailyChallengeTimes(int challengeId, int times)
    {
        // The indexer inserts unknown stage ids instead of throwing.
        mDailyChallengeTimesDict[challengeId] = times;
    }

    /// <summary>
    /// 获得每日挑战次数
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetDailyChallengeTimes(int challengeId)
    {
        // The config lookup only supplies the chapter id for the log text, and it runs before the
        // containment check.
        RefChallenge data = RefChallenge.GetRefdata(challengeId);
        int chapterId = data.chapterId;
        if (!mDailyChallengeTimesDict.ContainsKey(challengeId))
        {
            CatDebugger.LogError(string.Format("章节星级数据章节Id = {0} 不包含关卡Id = {1} 的数据。", chapterId, challengeId));
            return 0;
        }
        return mDailyChallengeTimesDict[challengeId];
    }

    /// <summary>
    /// 重置每日挑战数
    /// </summary>
    public void ResetDailyChallengeTimes()
    {
        // Rebuilds the same key set as InitChallengeDailyTimes, with every count at 0. The keys
        // come from each RefChallenge's id, and the indexer overwrites instead of throwing on
        // repeated ids.
        mDailyChallengeTimesDict.Clear();

        for (int i = 0; i < mChapterList.Count; i++)
        {
            var chapter = mChapterList[i];
            if (chapter.ChapterType != WorldBuildType.Chapter)
            {
                continue;
            }
            var challengeIds = chapter.ChallengeIds;

            for (int j = 0; j < challengeIds.Count; j++)
            {
                var challengeId = RefChallenge.GetRefdata(challengeIds[j]);
                mDailyChallengeTimesDict[challengeId.id] = 0;
            }

            challengeIds = chapter.EliteID;
            for (int j = 0; j < challengeIds.Count; j++)
            {
                var challengeId = RefChallenge.GetRefdata(challengeIds[j]);
                mDailyChallengeTimesDict[challengeId.id] = 0;
            }
        }
    }

    /// <summary>
    /// The index is the stage's position in its own list, so a normal and an elite stage at the
    /// same position share a value in this one dictionary. It is overwritten rather than added so
    /// that InitChapterStarDict can run more than once.
    /// </summary>
    private void SetChallengeIndex(int chapterId,int challengeId,int index)
    {
        ChapterItemModel itemModel = chapterDict[chapterId];

        if(!itemModel.chanllengeIndexDict.ContainsKey(challengeId))
        {
            itemModel.chanllengeIndexDict.Add(challengeId, index);
            return;
        }
        itemModel.chanllengeIndexDict[challengeId] = index;
    }
    /// <summary>
    /// Throws if the chapter is not registered or the stage was never indexed by
    /// InitChapterStarDict.
    /// </summary>
    public int GetChallengeIndex(int chapterId, int challengeId)
    {
        ChapterItemModel itemModel = chapterDict[chapterId];
        return itemModel.chanllengeIndexDict[challengeId];
    }

    /// <summary>
    /// Chapters before the current normal chapter are marked fully passed with their last stage as
    /// marker. Later chapters get their unlock and pass state from the unlock conditions and their
    /// stars.
    /// </summary>
    private void InitNormalData(ChapterItemModel model,RefChapter chapter)
    {
        int challengeNum = chapter.ChallengeIds.Count;
        if (model.chapterId < mNorChapterId)
        {
            model.isNorPassChapter = true;
            model.isNorUnLock = true;
            model.normalPassChallengeId = chapter.ChallengeIds[challengeNum-1];
        }
        else
        {
            CheckNormalChapterIsUnlock(model.chapterId);
            CheckNormalChapterPass(model.chapterId);
        }
        
    }

    /// <summary>
    /// 检测关卡是否解锁 当点击章节关卡的时候检测
    /// </summary>
    /// <param name="type"></param>
    /// <param name="chapterId"></param>
    public int CheckChallengeUnlockForType(ChapterLevelType type,int chapterId)
    {
        // Returns the pass marker of the given mode, or 0 if that mode is still locked. For
        // normal, CheckNormalChapterPass unlocks the chapter once its first stage has stars.
        // CheckEliteChapterPass never sets isEliteUnLock, so the elite branch returns 0 until
        // InitChapterStarDict, SetNewChapterId or CheckEliteChapterIsUnlock unlocked it.
        ChapterItemModel itemModel = chapterDict[chapterId];
        if (type == ChapterLevelType.Normal)
        {
            if (!itemModel.isNorUnLock)
            {
                CheckNormalChapterPass(chapterId);
            }
            if (!itemModel.isNorUnLock)
            {
                itemModel.normalPassChallengeId = 0;
            }
            return itemModel.normalPassChallengeId;
        }
        else if(type == ChapterLevelType.Elite)
        {
            if(!itemModel.isEliteUnLock)
            {
                CheckEliteChapterPass(chapterId);
            }
            if(!itemModel.isEliteUnLock)
            {
                itemModel.elitePassChallengeId = 0;
            }
            return itemModel.elitePassChallengeId;
        }
        CatDebugger.LogError(string.Format("改类型{0}章节id为{1}配置有误======",type,chapterId));
        return 0;
    }

    /// <summary>
    /// 检测关卡是否解锁 当点击开始关卡的时候检测
    /// </summary>
    /// <param name="challengeId"></param>
    public bool CheckChallengeUnlockForChallengeId(int challengeId)
    {
        // A stage is playable when its mode is unlocked and either the chapter is passed in that
        // mode or the stage's index is at most the pass marker's index. Example: marker at index
        // 2, stage at index 3 returns false; stage at index 2 returns true.
        RefChallenge challenge = RefChallenge.GetRefdata(challengeId);
        RefChapter chapter = RefChapter.GetRefData(challenge.chapterId);
        ChapterItemModel itemModel = chapterDict[chapter.ChapterId];
        if (challenge.challengeType == ChapterLevelType.Normal)
        {
            if (!itemModel.isNorUnLock)
            {
                CheckNormalChapterPass(chapter.ChapterId);
            }
            if (!itemModel.isNorUnLock)//章节解锁条件判断
            {
                return false;
            }  

            // The marker must be a stage of this chapter with a recorded index, or the lookup
            // throws.
            return itemModel.isNorPassChapter || itemModel.chanllengeIndexDict[itemModel.normalPassChallengeId] >= itemModel.chanllengeIndexDict[challengeId];
        }
        else if(challenge.challengeType == ChapterLevelType.Elite)
        {
            if(!itemModel.isEliteUnLock)
            {
                CheckEliteChapterPass(chapter.ChapterId);
            }
            if(!itemModel.isEliteUnLock)//章节解锁条件判断
            {
                return false;
            }

            return itemModel.isElitePassChapter || itemModel.chanllengeIndexDict[itemModel.elitePassChallengeId] >= itemModel.chanllengeIndexDict[challengeId];
        }
        return false;
    }

    /// <summary>
    /// 判断普通章节是否通关
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    private bool CheckNormalChapterPass(int chapterId)
    {
        // Walks the stages in order. The first stage without stars becomes the marker and the
        // result is false; each starred stage before it unlocks the chapter. Example:
        // [101,102,103] with only 101 starred gives marker 102, unlocked, not passed. Once passed,
        // later calls return at once.
        ChapterItemModel itemModel = chapterDict[chapterId];
        if (itemModel.isNorPassChapter)
        {
            return itemModel.isNorPassChapter;
        }

        RefChapter chapter = RefChapter.GetRefData(chapterId);
        List<int> challengeIds = chapter.ChallengeIds;
        int challengeNum = challengeIds.Count;

        //遍历章节下所有的关卡 任一关卡未获得星则章节未通关
        for (int i = 0; i < challengeNum; i++)
        {
            int challengeId = challengeIds[i];
            RefChallenge model = RefChallenge.GetRefdata(challengeId);
            int starData = GetChallengeStarData(challengeId);
            //星数小于1  表示当前关卡没通过
            if (starData <= 0)
            {
                itemModel.normalPassChallengeId = challengeId;
                return false;
            }
            
            itemModel.isNorUnLock = true;
        }

        // Reached only when every stage has at least one star; an empty stage list throws here.
        itemModel.normalPassChallengeId = challengeIds[challengeNum-1]; //当前章节所有关卡通过
        itemModel.isNorPassChapter = true;
        return true;      //当前章节所有关卡通过
    }

    /// <summary>
    /// 判断精英章节是否通关
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    private bool CheckEliteChapterPass(int chapterId)
    {
        // Same scan as the normal check over EliteID, but it only updates the marker and the pass
        // flag and never the unlock flag.
        ChapterItemModel itemModel = chapterDict[chapterId];
        if (itemModel.isElitePassChapter)
        {
            return itemModel.isElitePassChapter;
        }
        RefChapter chapter = RefChapter.GetRefData(chapterId);
        List<int> challengeIds = chapter.EliteID;
        int challengeNum = challengeIds.Count;

        //遍历章节下所有的关卡 任一关卡未获得星则章节未通关
        for (int i = 0; i < challengeNum; i++)
        {
            int challengeId = challengeIds[i];
            RefChallenge model = RefChallenge.GetRefdata(challengeId);
            int starData = GetChallengeStarData(challengeId);
            //星数小于1  表示当前关卡没通过
            if (starData <= 0)
            {
                itemModel.elitePassChallengeId = challengeId;
                return false;
            }
        }
        itemModel.elitePassChallengeId = challengeIds[challengeNum - 1]; //当前章节所有关卡通过
        itemModel.isElitePassChapter = true;
        return true; //当前章节所有关卡通过
    }

    /// <summary>
    /// 判断章节是否通关
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="type"></param>
    public bool CheckChapterIsPass(int chapterId, ChapterLevelType type)
    {
        // Nightmare and other types return false.
        bool isPass = false;
        ChapterItemModel itemModel = chapterDict[chapterId];
        if (type == ChapterLevelType.Normal)
        {
            if(!itemModel.isNorPassChapter)
            {
                CheckNormalChapterPass(chapterId);
            }
            isPass = itemModel.isNorPassChapter;
        }
        else if (type == ChapterLevelType.Elite)
        {
            if(!itemModel.isElitePassChapter)
            {
                CheckEliteChapterPass(chapterId);
            }
            isPass = itemModel.isElitePassChapter;
        }
        return isPass;
    }

    /// <summary>
    /// 判断普通解锁
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    private bool CheckNormalChapterIsUnlock(int chapterId)
    {
        // Non-chapter entries return false before chapterDict is touched. A chapter with no
        // required chapter, whose first stage has no required stage, counts as the first chapter
        // and is always unlocked. Once unlocked, a chapter is not re-checked.
        var chapter = RefChapter.GetRefData(chapterId);
        if (chapter.ChapterType != WorldBuildType.Chapter)
        {
            return false;
        }
        ChapterItemModel itemModel = chapterDict[chapterId];

        //无前置章节和前置关卡的为第一章
        int challengeId = chapter.ChallengeIds[0];
        RefChallenge tempChallenge = RefChallenge.GetRefdata(challengeId);
        bool isFirstChapter = chapter.ReqChapterId == 0 && tempChallenge.reqChallenge == 0;
        if (isFirstChapter)
        {
            itemModel.isNorUnLock = true;
            return true; //第一章默认解锁
        }

        if (!itemModel.isNorUnLock)//判断解锁条件是否满足
        {
            itemModel.isNorUnLock = IsChapterUnlock(chapterId);
        }
        return itemModel.isNorUnLock;
    }

    /// <summary>
    /// 判断精英解锁
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    private bool CheckEliteChapterIsUnlock(int chapterId)
    {
        var chapter = RefChapter.GetRefData(chapterId);
        if (chapter.ChapterType != WorldBuildType.Chapter)
        {
            return false;
        }
        ChapterItemModel itemModel = chapterDict[chapterId];
       
        //判断前置章节以及章节通关条件满足 才解锁该章精英关卡
        bool unLockNormal = CheckNormalChapterPass(chapterId);
        // Needs three things: this chapter's normal stages all starred, the required chapter's
        // elite stages all starred (or no required chapter), and the level check. If any of them
        // fails, the flag is left as it was rather than set to false.
        bool preChapterPass = false;
        int preChapterId = chapter.ReqChapterId;
        if (preChapterId == 0)
        {
            preChapterPass = true;
        }
        else
        {
            preChapterPass = CheckEliteChapterPass(preChapterId);
        }

        if (unLockNormal)
        {
            if (preChapterPass && IsLevelEnough())
            {
                itemModel.isEliteUnLock = true;
                // The elite part's pass marker (its first unstarred stage), as the login's star data sets it.
                CheckEliteChapterPass(chapterId);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断章节是否解锁
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="type"></param>
    public bool CheckChapterIsUnlock(int chapterId, ChapterLevelType type)
    {
        // A flag already true is returned without any check. Otherwise the matching check may set
        // it, and other types return false.
        bool isUnlock = false;
        ChapterItemModel itemModel = chapterDict[chapterId];
        if (type == ChapterLevelType.Normal)
        {
            if (!itemModel.isNorUnLock)
            {
                CheckNormalChapterIsUnlock(chapterId);
            }
            isUnlock = itemModel.isNorUnLock;
        }
        else if (type == ChapterLevelType.Elite)
        {
            if (!itemModel.isEliteUnLock)
            {
                CheckEliteChapterIsUnlock(chapterId);
            }

            isUnlock = itemModel.isEliteUnLock;
        }
        return isUnlock;
    }

    /// <summary>
    /// 判断游戏玩法挑战开启状态
    /// </summary>
    /// <returns></returns>
    public bool GetGamePlayChanllgeIsOpen()
    {
        // Opens as soon as the team level meets the function-open level of any game-play entry.
        // The cached true is never cleared, not even by Unit.
        if (isGamePlayChanllenge) return true;

        var enumerator = RefGamePlay.GetEnumerator();
        while (enumerator.MoveNext())
        {
            RefGamePlay gamePlayInfo = enumerator.Current;
            RefFunctionOpen functionOpenData = RefFunctionOpen.GetRefData(gamePlayInfo.functionID);
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= functionOpenData.TeamLevelNeed)
            {
                isGamePlayChanllenge = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置通关关卡Id
    /// </summary>
    /// <param name="challengeId"></param>
    public void SetPassChallengeId(int challengeId)
    {
        // Sets the marker directly without changing any unlock or pass flag. Types other than
        // Normal and Elite change nothing.
        RefChallenge refChallenge = RefChallenge.GetRefdata(challengeId);
        ChapterItemModel itemModel = chapterDict[refChallenge.chapterId];
        if (refChallenge.challengeType == ChapterLevelType.Normal)
        {
            itemModel.normalPassChallengeId = challengeId;
        }
        else if (refChallenge.challengeType == ChapterLevelType.Elite)
        {
            itemModel.elitePassChallengeId = challengeId;
        }
    }

    /// <summary>
    /// 获取章节通关关口
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="type"></param>
    public int GetPassChallengeId(int chapterId, ChapterLevelType type)
    {
        ChapterItemModel itemModel = chapterDict[chapterId];
        
        if (type == ChapterLevelType.Normal)
        {
            return itemModel.normalPassChallengeId;
        }
        else if(type == ChapterLevelType.Elite)
        {
            return itemModel.elitePassChallengeId;
        }
        return 0;
    }

    /// <summary>
    /// 是否是无后置关
    /// </summary>
    public bool IsChapterLast(int challengeId)
    {
        // Compares against the last entry of the stage's own list; other stage types return false.
        RefChallenge challenge = RefChallenge.GetRefdata(challengeId);
        RefChapter chapter = RefChapter.GetRefData(challenge.chapterId);
        int challengeNum = 0;
        if (challenge.challengeType == ChapterLevelType.Normal)
        {
            challengeNum = chapter.ChallengeIds.Count;
            return challengeId == chapter.ChallengeIds[challengeNum - 1];
        }
        else if (challenge.challengeType == ChapterLevelType.Elite)
        {
            challengeNum = chapter.EliteID.Count;
            return challengeId == chapter.EliteID[challengeNum - 1];    
        }
        return false;
    }

    /// <summary>
    /// 获取游戏所有星
    /// </summary>
    public int GetGameAllStar()
    {
        // Counts 3 per normal stage only, as summed in Init; elite stages are not included.
        return gameAllStar;
    }

    /// <summary>
    /// 获取章节最大星数
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="type"></param>
    public int GetChapterAllStar(int chapterId,ChapterLevelType type)
    {
        ChapterItemModel itemModel = chapterDict[chapterId];
        if (type == ChapterLevelType.Normal)
        {
            return itemModel.normalMaxStarNum;
        }
        else if (type == ChapterLevelType.Elite)
        {
            return itemModel.eliteMaxStarNum;
        }
        return 0;
    }

    /// <summary>
    /// 获取章节当前星级数量
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetChapterHaveStar(int chapterId, ChapterLevelType type)
    {
        // Chapters beyond the furthest one reached in this mode report 0 without reading stars.
        // Otherwise the stars of each stage are summed and cached on the model, e.g. masks 7, 3
        // and 0 give 3 + 2 + 0 = 5. Nightmare makes GetNewChapterId return 0, so any positive
        // chapter id yields 0.
        ChapterItemModel itemModel = chapterDict[chapterId];
        int curChapterId = GetNewChapterId(type);
        if(chapterId > curChapterId)
        {
            if(type == ChapterLevelType.Normal)
            {
                itemModel.normalCurStarNum = 0;
            }
            else if(type == ChapterLevelType.Elite)
            {
                 itemModel.eliteCurStarNum = 0;
            }
        }
        else
        {
            RefChapter curChapter = RefChapter.GetRefData(chapterId);
            if (type == ChapterLevelType.Normal)
            {
                List<int> ids = curChapter.ChallengeIds;
                itemModel.normalCurStarNum = 0;
                for (int i = 0; i < ids.Count; i++)
                {
                    itemModel.normalCurStarNum += GetChallengeStarData(ids[i]);
                }
            }
            else if (type == ChapterLevelType.Elite)
            {
                List<int> ids = curChapter.EliteID;
                itemModel.eliteCurStarNum = 0;
                for(int i = 0;i < ids.Count;i++)
                {
                    itemModel.eliteCurStarNum += GetChallengeStarData(ids[i]);
                }
            }   
        }
        if (type == ChapterLevelType.Normal)
        {
            return itemModel.normalCurStarNum;
        }
        else if (type == ChapterLevelType.Elite)
        {
            return itemModel.eliteCurStarNum;
        }
        return 0;
    }

    /// <summary>
    /// 获取当前关卡的后置关
    /// </summary>
    /// <param name="challengeId"></param>
    /// <param name="type"></param>
    public int GetNextChallengeId(int challengeId, ChapterLevelType type = ChapterLevelType.Normal)
    {
        // Uses the stage's posChallenge if set. Otherwise it takes the first stage of the next
        // chapter in the requested mode, where any type other than Normal uses EliteID. With no
        // next chapter it returns the stage itself, so callers can tell the end by comparing ids.
        int nextChallengeId = 0;
        RefChallenge tempChallenge = RefChallenge.GetRefdata(challengeId);
        if (tempChallenge.posChallenge != 0)
        {
            nextChallengeId = tempChallenge.posChallenge;
        }
        else
        {
            RefChapter tempChapter = RefChapter.GetRefData(tempChallenge.chapterId);
            if (tempChapter.PostChapterId != 0)
            {
                RefChapter nextChapter = RefChapter.GetRefData(tempChapter.PostChapterId);
                if(type == ChapterLevelType.Normal)
                {
                    nextChallengeId = nextChapter.ChallengeIds[0]; 
                }
                else
                {
                    nextChallengeId = nextChapter.EliteID[0];
                }
            }
            else
            {
                nextChallengeId = challengeId;
            }
        }
        return nextChallengeId;
    }

    /// <summary>
    /// 判断章节是否加载出来（玩家主角等级如达到章节解锁不代表章节就显示了）
    /// </summary>
    /// <param name="chapterId"></param>
    public bool IsChapterUnlock(int chapterId)
    {
        // Every listed condition must hold, and checking stops at the first one that fails.
        // unlockValue is read at the same index as unlockList. Example: [Level, Challenge] with
        // [20, 1005] is true only if the team level is at least 20 and stage 1005 has a star. An
        // empty list returns false, and a type with no case keeps the previous condition's result.
        RefChapterUnlock unlockData = RefChapterUnlock.GetRefData(chapterId);
        bool isLock = false;
        for (int i = 0; i < unlockData.unlockList.Count; i++)
        {
            //根据index取出对应类型 解锁章节类型unlockList是同步填写传奇的，后台可能要改
            switch (unlockData.unlockList[i])
            {
                case FogUnlockType.Level:
                    isLock = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= unlockData.unlockValue[i];
                    break;
                case FogUnlockType.Challenge:
                    isLock = GetChallengeStarData(unlockData.unlockValue[i]) > 0;
                    break;
                case FogUnlockType.UgcBaseIslandPrefabStep:
                    WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>() as WorldMapModel;
                    isLock = _worldMapModel.Baseislandstep >= unlockData.unlockValue[i];
                    break;
            }
            //如果不满足直接返回，不再进行判断
            if (!isLock)
                return isLock;
        }
        return isLock;
    }

    /// <summary>
    /// 等级是否足够判断精英、 传奇解锁
    /// </summary>
    /// <returns></returns>
    public bool IsLevelEnough()
    {
        // Reads the configured level with 0 as the default when the key is missing.
        int unlockLevel = RefGeneral.GetIntValue("MLToughStageUnlockLevel", 0);
        return Singleton<CharacterMgr>.Instance.TeamLevel.Value >= unlockLevel;
    }

    /// <summary>
    /// 能否看过剧情
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public bool isReadStory(int chapterId, int challengeId)
    {
        // Story progress is saved as a chapter plus a stage index: every earlier chapter counts as
        // read, and in the saved chapter every index up to the saved one. Stages with no recorded
        // index return false.
        ChapterItemModel itemModel = chapterDict[chapterId];
        int index = 0;
        //根据已保存的剧情章节和进度判断是否看过剧情
        if(itemModel.chanllengeIndexDict.TryGetValue(challengeId,out index))
        {
            int storyProcess = Singleton<GameGuideManager>.Instance.GetSaveStoryProcess();
            int storyChapter = Singleton<GameGuideManager>.Instance.GetStoryChapter();
            if (chapterId < storyChapter)
            {
                return true;
            }
            else if (chapterId == storyChapter && index <= storyProcess)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// 保存剧情阅读进度
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="challengeId"></param>
    public void SaveStoryIndex(int chapterId,int challengeId)
    {
        // Both values are narrowed to byte, so numbers above 255 wrap (256 becomes 0). The stage
        // must have been indexed, or the lookup throws.
        ChapterItemModel itemModel = chapterDict[chapterId];
        int index = itemModel.chanllengeIndexDict[challengeId];
        Singleton<GameGuideManager>.Instance.SaveStoryProcess((byte)index);
        Singleton<GameGuideManager>.Instance.SaveStoryChapter((byte)chapterId);
        Singleton<GameGuideManager>.Instance.SaveToServer();
    }
    #endregion
}

/// <summary>
/// Mutable state of one normal-type chapter, created in Init and filled by the unlock and star code
/// above. A pass marker is the furthest stage reachable in that mode, not just the last stage
/// cleared.
/// </summary>
public class ChapterItemModel
{
    //章节id
    public int chapterId;
    //普通章节最高通过的关卡Id和精英的首关卡ID
    public int normalPassChallengeId;
    //精英章节最高通过的关卡id和传奇的首关卡ID
    public int elitePassChallengeId;
    //普通章节是否已通关最后一关
    public bool isNorPassChapter = false;
    //精英章节是否已通关最后一关
    public bool isElitePassChapter = false;

    //普通章节是否已解锁
    public bool isNorUnLock = false;
    //精英章节是否已解锁
    public bool isEliteUnLock = false;

    //章节最大星星数
    public int normalMaxStarNum = 0;
    //章节当前星星数
    public int normalCurStarNum = 0;

    public int eliteMaxStarNum = 0;
    public int eliteCurStarNum = 0;

    /// <summary>
    /// Stage id to position in its own list; normal and elite ids share this dictionary.
    /// </summary>
    public Dictionary<int,int> chanllengeIndexDict = new Dictionary<int, int>();
}

/// <summary>
/// 章节奖励模型
/// </summary>
public class ChapterGetRewardInfo
{
    public int chapterId;
    //普通是否已领取
    public bool normal_Flag;
    //精英是否已领取
    public bool elit_Flag;
    public ChapterGetRewardInfo(int _chapterId)
    {
        chapterId = _chapterId;
        normal_Flag = false;
        elit_Flag = false;
    }
    public void Set(NetClient.CMsg_Chapter _data)
    {
        chapterId = _data._chapter_id;
        // Bit 0 is the normal claim and bit 1 the elite claim: 3 means both are claimed, 2 only
        // elite.
        normal_Flag = (_data._reward & 1) > 0;
        elit_Flag = (_data._reward & 2) > 0;
    }
}

/// <summary>
/// 关口开启条件类型
/// </summary>
public enum FogUnlockType
{
    /// <summary>
    /// Only Level, Challenge and UgcBaseIslandPrefabStep have a case in IsChapterUnlock; the other
    /// values are not evaluated there.
    /// </summary>
    Chapter = 1,
    Level = 2,
    Quest = 3,
    Get = 4,
    Gym = 5,
    Elite = 6,
    Pokedex = 7,
    Challenge = 8,
    SpecificLevel = 9,
    TeamLevel = 10,
    UgcBaseIslandPrefabStep = 11
}
