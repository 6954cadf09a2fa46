/*
 * Holds the logic behind the play mode selection screen: which modes exist and in what order,
 * whether each is unlocked, whether each shows a red point, and what opening one does. A mode's
 * unlock state combines its function-open switch with the team level requirement from the
 * function-open row of the matching function type. Opening a locked mode shows a level tip
 * instead. Opening an unlocked mode either opens its window directly or sends a request through
 * the mode's persistent model and opens the window in the callback. Except for the tower, which is
 * handed to TowerBiz, each window opened this way then closes all other windows.
 */
using UnityEngine;
using System.Collections.Generic;



public class PlayModeSelectionBiz : CatBizBase{

    /// <summary>
    /// Returns every play mode id sorted by ascending unlock team level, so the modes that open
    /// earliest are listed first.
    /// </summary>
    public List<int> GetGamePlaySet()
    {
        List<int> playSet = RefGamePlay.GetAllGamePlay();
        playSet.Sort((a, b) =>
         {
             RefGamePlay gamePlayA = RefGamePlay.GetRefData(a);
             RefGamePlay gamePlayB = RefGamePlay.GetRefData(b);

             // Example: modes needing levels 10, 25 and 15 are ordered 10, 15, 25.
             if (GetUnLockLevel(gamePlayA.type) < GetUnLockLevel(gamePlayB.type))
             {
                 return -1;
             }
             else return 1;

         });

        return playSet;
    }

    public void OpenPlayMode(PlayModeType _type)
    {
        // The lock is checked again here and not only in the list entry, so a call for a locked
        // mode shows the required-level tip and opens nothing.
        if (!CheckUnLock(_type)) 
        {
            ShowUnLockTip(_type);
            return;
        }
        switch (_type)
        {
            case PlayModeType.asyncArena:
                {
                    IAsyncArenaData asyncArenaModel = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                    // The arena window opens first, and the opponent list request is sent right
                    // after it with no callback; the other windows are closed only in the arena
                    // window's open callback.
                    Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin", null, (_win) =>
                    {
                        Singleton<UIWindowController>.Instance.CloseAllOtherWindow("ArenaBgWin");
                    });
                    asyncArenaModel.RequestOpponentList(null);
                    break;
                }

            case PlayModeType.boss:
                {
                    BossChallengeModel bossChallengeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
                    // The boss selection window opens only after the server answers; see
                    // QueryBossChallengeCallBack.
                    bossChallengeModel.RequestQueryBossChallengeInfo(QueryBossChallengeCallBack);
                    break;
                }

            case PlayModeType.trial:
                {
                    ITrialModel trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                    trialModel.RequestTrialDailyActivity(RequestTrialDailyCallBack);
                    break;
                }

            case PlayModeType.rob:
                {
                    // The shards the player holds come first: RobBiz reads the treasure list.
                    RobModel robModel = Singleton<PersistentMgr>.Instance.GetInterface<RobModel>();
                    robModel.GetShardOwnerListReq(GetShardOwnerListCallBack);
                    break;
                }
            case PlayModeType.tower:
                {
                    TowerBiz.OpenTowerWin();
                    break;
                }
            case PlayModeType.duelist:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattlePageWin");
                    // Here the other windows are closed right after the open call, not in an open
                    // callback.
                    Singleton<UIWindowController>.Instance.CloseAllOtherWindow("MeleeBattlePageWin");
                    break;
                }

            // An unknown type does nothing.
            default:
                break;
        }

    }

    /// <summary>
    /// Besides returning the flag, each call broadcasts GamePlayerIsRedPoint with the type and the
    /// flag, so listeners of that message get the state too. Arena, duelist and unknown types
    /// always report false.
    /// </summary>
    public bool CheckRedPoint(PlayModeType _type)
    {
        bool redPointFlag = false;
        switch (_type)
        {
            case PlayModeType.asyncArena:
                break;
            // The boss red point is on when the rank award flag of BossInvadeModel is above zero.
            case PlayModeType.boss:
                //检查boss挑战的红点
                redPointFlag = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>().bossRankAwardFlag > 0;
                break;
            case PlayModeType.trial:
                ITrialModel trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                redPointFlag = trialModel.GetRedPointFlag();
                break;
            case PlayModeType.rob:
                RobModel robModel = Singleton<PersistentMgr>.Instance.GetInterface<RobModel>();
                redPointFlag = robModel.haveRedPoint();
                break;
            case PlayModeType.tower:
                // The tower red point requires the current stage to be a MainStage, because the
                // cast result is used directly; it is on if either the sweep flag or the stars
                // reward flag is set.
                MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
                bool sweepFlag = stage.TowerRedPoint.TowerRedPointSweep.Value;
                bool starsFlag = stage.TowerRedPoint.TowerRedPointStarsReward.Value;
                redPointFlag = sweepFlag || starsFlag;
                break;
            case PlayModeType.duelist:

                break;
            default:
                break;
        }
        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, _type, redPointFlag);
        return redPointFlag;
    }

    /// <summary>
    /// A mode is unlocked only when its function is switched open and the team level is at least
    /// the required level. An unknown type is always locked because its checkFlag stays false.
    /// </summary>
    public bool CheckUnLock(PlayModeType _type)
    {
        bool checkFlag = false;
        int unlockLevel =  GetUnLockLevel(_type);
        switch(_type)
        {
            case PlayModeType.asyncArena:
                checkFlag =  RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.AsyncPVP);
                break;
            case PlayModeType.boss:
                checkFlag = RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.BossInvasion);
                break;
            case PlayModeType.trial:
                checkFlag = RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.Audition);
                break;
            case PlayModeType.rob:
                checkFlag = RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.Rob);
                break;
            case PlayModeType.tower:
                checkFlag = RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.Tower);
                break;
            case PlayModeType.duelist:
                checkFlag = RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.Duelist);
                break;
            default:
                break;
        }

        // Example: with a required level of 20 and a team level of 19, the mode stays locked even
        // though the function is open.
        return (checkFlag && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= unlockLevel);
    }


    /// <summary>
    /// Reads TeamLevelNeed from the function-open row for the mode; an unknown type returns 0.
    /// </summary>
    public int GetUnLockLevel(PlayModeType _type)
    {
        int unlockLevel = 0;
        switch (_type)
        {
            case PlayModeType.asyncArena:
                unlockLevel = RefFunctionOpen.GetRefData((int)FunctionOpenType.AsyncPVP).TeamLevelNeed;
                break;
            case PlayModeType.boss:
                unlockLevel = RefFunctionOpen.GetRefData((int)FunctionOpenType.BossInvasion).TeamLevelNeed;
                break;
            case PlayModeType.trial:
                unlockLevel = RefFunctionOpen.GetRefData((int)FunctionOpenType.Audition).TeamLevelNeed;
                break;
            case PlayModeType.rob:
                unlockLevel = RefFunctionOpen.GetRefData((int)FunctionOpenType.Rob).TeamLevelNeed;
                break;
            case PlayModeType.tower:
                unlockLevel = RefFunctionOpen.GetRefData((int)FunctionOpenType.Tower).TeamLevelNeed;
                break;
            case PlayModeType.duelist:
                unlockLevel = RefFunctionOpen.GetRefData((int)FunctionOpenType.Duelist).TeamLevelNeed;
                break;
            default:
                break;
        }
        return unlockLevel;
    }

    void ShowUnLockTip(PlayModeType _type)
    {
        int level = GetUnLockLevel(_type);
        // Shows the same localized level-limit text that a locked list entry displays.
        GameMessage.TipsMessage(GameMessage.GetLang("FunctionOpenLevelLimit", level), 200, 1f);
    }

    /// <summary>
    /// On success, opens the boss selection window with a new BossChallengeSelectBiz; on failure it
    /// only logs.
    /// </summary>
    void QueryBossChallengeCallBack(bool _ok)
    {
        if (_ok)
        {
            BossChallengeModel bossChallengeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
            BossChallengeSelectBiz bossChallengeSelect = new BossChallengeSelectBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeSelectWin",bossChallengeSelect,(_win)=> {
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeSelectWin");
            });
        }
        else
        {
            CatDebugger.Log("请求boss挑战信息失败");
        }
    }
    /// <summary>
    /// Opens RobWin with a new RobBiz whether or not the shard owner request succeeded.
    /// </summary>
    void GetShardOwnerListCallBack(bool _ok)
    {
        RobBiz robBiz = new RobBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("RobWin", robBiz,(_win)=> {
            Singleton<UIWindowController>.Instance.CloseAllOtherWindow("RobWin");
        });
    }
    /// <summary>
    /// On failure nothing opens and no message is shown.
    /// </summary>
    void RequestTrialDailyCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin", null, (_win) =>
            {
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("TrialsSelectionWin");
            });
        }
    }
}
