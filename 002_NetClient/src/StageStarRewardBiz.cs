/*
 * Tracks star rewards for every chapter-type chapter and sends the two kinds of reward claim
 * requests. The constructor fills starRewardDict with one StageStarRewardData per chapter from
 * ChapterModel, sums the earned normal and elite stars into totalStar, and reads the persisted
 * milestone flag. SendGetStarReward and SendGetChapterStarReward save their callback and arguments
 * in fields for the matching response handler, which calls the callback once and then clears it.
 * HaveRedPointInWorldMap combines the milestone check with a per-chapter scan that also records
 * redChapterID.
 */
using System.Collections.Generic;

public class StageStarRewardBiz : CatBizBase
{
    /// <summary>
    /// Key into RefchallengeStarReward for the current milestone; its nextStar is both the star
    /// count sent in the claim and the flag value after a successful claim.
    /// </summary>
    public int                         stageStarRewardFlag;
    //总星数
    public int totalStar=0;

    /// <summary>
    /// Keyed by chapter id; Init reuses an existing entry for the same id instead of adding a
    /// second one.
    /// </summary>
    public Dictionary<int, StageStarRewardData> starRewardDict = new Dictionary<int, StageStarRewardData>();
    
    ChapterModel         chapterModel;
    System.Action<bool>  getStarRewardCallBack;
    System.Action<bool>  getChapterStarRewardCallBack;
    int                  chapterId;
    ChapterLevelType     type;

    /// <summary>
    /// Set by haveChapterItemRedPoint to the first claimable chapter, or to the current chapter
    /// when none is claimable; stays -1 until that runs.
    /// </summary>
    public int redChapterID=-1;
    public StageStarRewardBiz()
    {
        chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        List<RefChapter> chapterlist = chapterModel.GetChapterList();
        foreach (RefChapter it in chapterlist)
        {
            // Only chapters of type Chapter get an entry, so starRewardDict can hold fewer
            // chapters than the list.
            if (it.ChapterType == WorldBuildType.Chapter)
            {
                Init(it);
            }
        }

        // Read after the chapter loop; Init does not depend on it.
        stageStarRewardFlag = chapterModel.GetStarRewardFlag();
    }

    public void Init(RefChapter _chapterInfo)
    {
        bool isNormalUnLock = false;
        bool isHardUnLock = false;

        isNormalUnLock = chapterModel.CheckChapterIsUnlock(_chapterInfo.ChapterId, ChapterLevelType.Normal);         
        isHardUnLock = chapterModel.CheckChapterIsUnlock(_chapterInfo.ChapterId, ChapterLevelType.Elite);

        StageStarRewardData data = null; 
        if (!starRewardDict.TryGetValue(_chapterInfo.ChapterId, out data))
        {
            //add
            data = new StageStarRewardData();
            starRewardDict.Add(_chapterInfo.ChapterId, data);
        }

        data.refdata = _chapterInfo;
        data.isNormalUnLock = isNormalUnLock;
        data.isHardUnLock = isHardUnLock;
        // Earned and maximum star counts per difficulty; a chapter reward counts as claimable when
        // earned reaches the maximum and the matching claimed flag is false.
        data.normalStageStarNum = chapterModel.GetChapterHaveStar(_chapterInfo.ChapterId, ChapterLevelType.Normal);
        data.hardStageStarNum = chapterModel.GetChapterHaveStar(_chapterInfo.ChapterId, ChapterLevelType.Elite);
        data.totalStarNum = chapterModel.GetChapterAllStar(_chapterInfo.ChapterId, ChapterLevelType.Normal);
        data.eliteTotalStarNum = chapterModel.GetChapterAllStar(_chapterInfo.ChapterId, ChapterLevelType.Elite);
        data.isNormalGetReward = chapterModel.IsGetChapterReward(_chapterInfo.ChapterId, ChapterLevelType.Normal);
        data.isHardGetReward = chapterModel.IsGetChapterReward(_chapterInfo.ChapterId, ChapterLevelType.Elite);          

        // Example: 12 normal and 5 elite stars raise totalStar by 17.
        totalStar += data.normalStageStarNum;
        totalStar += data.hardStageStarNum;

    }

    //请求领取星级奖励 
    public void SendGetStarReward(System.Action<bool> _callback)
    {
        // Only one request is tracked at a time; a second call before the response replaces the
        // stored callback.
        getStarRewardCallBack = _callback;
        // Sends the current flag entry's nextStar as the milestone to claim.
        Stage_ProtoSender.Send_CustomPassStarReward(RefchallengeStarReward.GetRefData(stageStarRewardFlag).nextStar, OnResp_CustomPassStarReward);
    }

    //返回领取星级奖励
    void OnResp_CustomPassStarReward(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        bool isOk = false;

        // Any code other than the success code leaves isOk false, the same as OpNg.
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.CustomPassStarRewardOk:
                NetClient.CustomPassStarRewardOk _ret = new NetClient.CustomPassStarRewardOk();
                _protoRecv.UnPack(_ret);
                AwardReceiveBiz biz2 = new AwardReceiveBiz(_ret._reward._hero_set, _ret._reward._equip_set, _ret._reward._item_set);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz2); 
                Singleton<ItemManager>.Instance.AddEquipList(_ret._reward._equip_set);
                // Advances the flag to the claimed milestone; a nextStar of 0 means no further
                // milestone and is kept in memory but not persisted.
                stageStarRewardFlag = RefchallengeStarReward.GetRefData(stageStarRewardFlag).nextStar;
                if (stageStarRewardFlag != 0)
                {
                    //记录next
                    ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                    chapterModel.SetStarRewardFlag(stageStarRewardFlag);
                }
                isOk = true;
                break;
            case NetClient.InCodes.OpNg:
                isOk = false;
                break;
        }
        if ( getStarRewardCallBack != null)
        {
            getStarRewardCallBack(isOk);
            // Cleared so a later response cannot call it a second time.
            getStarRewardCallBack = null;
        }
            if(isOk)
            {
                // Return value unused; it runs for its side effect on redChapterID, which only
                // happens when haveStarRewardAtAll returns false because of the || short circuit.
                HaveRedPointInWorldMap();
            }
        

    }

    //请求领取章节星级奖励 
    public void SendGetChapterStarReward(int _chapterId, ChapterLevelType _type,System.Action<bool> _callback)
    {
        getChapterStarRewardCallBack = _callback;
        // Saved so the response handler can mark this chapter and difficulty as claimed in
        // ChapterModel.
        chapterId = _chapterId;
        type = _type;
        Stage_ProtoSender.Send_ChapterStarReward(_chapterId, _type, OnResp_ChapterStarReward);
    }

    //返回领取章节星级奖励
    void OnResp_ChapterStarReward(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        bool isOk = false;

        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ChapterStarRewardOk:
                NetClient.ChapterStarRewardOk _ret = new NetClient.ChapterStarRewardOk();
                _protoRecv.UnPack(_ret);
                AwardReceiveBiz biz2 = new AwardReceiveBiz(_ret._reward._hero_set, _ret._reward._equip_set, _ret._reward._item_set);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz2);
                Singleton<ItemManager>.Instance.AddEquipList(_ret._reward._equip_set);

                //记录章节已经领取
                ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                // Only ChapterModel is updated; the entry in starRewardDict keeps its old claimed
                // flags until Init runs again for this chapter.
                chapterModel.SetGetChapterReward(chapterId, type);
                isOk = true;
                break;
            case NetClient.InCodes.OpNg:
                isOk = false;
                break;
        }
        if (getChapterStarRewardCallBack != null)
        {
            getChapterStarRewardCallBack(isOk);
            getChapterStarRewardCallBack = null;
        }
    }
    bool haveChapterItemRedPoint()
    {
        bool isRed = false;
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // Default target when no chapter has a claimable reward.
        redChapterID = chapterModel.GetCurChapterId();

        // Reads keys 1 through Count, so chapter ids in starRewardDict must be the contiguous
        // range starting at 1.
        for (int i=1;i<starRewardDict.Count+1;i++)
        {
            StageStarRewardData data = starRewardDict[i];

            // Claimable means all stars earned, reward not taken and at least one star; normal is
            // checked before elite, and the scan stops at the first hit in id order.
            if (data.normalStageStarNum >= data.totalStarNum && !data.isNormalGetReward&& data.normalStageStarNum >0)
            {
                isRed = true;
                redChapterID = data.refdata.ChapterId;
                return isRed;
            }
            else if (data.hardStageStarNum >= data.eliteTotalStarNum && !data.isHardGetReward && data.hardStageStarNum>0)
            {
                isRed = true;
                redChapterID = data.refdata.ChapterId;
                return isRed;

            }
        }

        return isRed;


    }
    //是否有星级奖励
    public bool haveStarRewardAtAll()
    {
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        RefchallengeStarReward nextRev =  RefchallengeStarReward.GetRefData(stageStarRewardFlag);

        bool isRed = false;
        // Example: totalStar 25 with nextStar 20 gives true; nextStar 0 means no milestone is
        // left, so false.
        if (totalStar > 0 && totalStar >= nextRev.nextStar&& nextRev.nextStar!=0)
        {
           
            isRed = true;
        }
        return isRed;
    }

    //地图上需要呈现红点情况  星级奖励未领取  章节奖励未领取
    public bool HaveRedPointInWorldMap()
    {
        bool isRed = false;
        // Because of the short circuit, haveChapterItemRedPoint and its redChapterID update run
        // only when no milestone reward is pending.
        isRed = haveStarRewardAtAll() || haveChapterItemRedPoint();


        return isRed;
    }












}
