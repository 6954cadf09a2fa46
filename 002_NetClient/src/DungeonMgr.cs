/*
 * Keeps dungeon-wide state for the client as a singleton: the chosen chapter difficulty with a
 * change event, the current dungeon type and the rules derived from it. CurrentGameplayType maps
 * each dungeon type to standalone or online play, and TeamSkillAllowable builds on it together
 * with chapter progress. GetCurrentDungeonStage and CurrenCompleteType read the stage that
 * StageMgr currently holds, giving null or None when it is not a DungeonStage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonMgr : Singleton<DungeonMgr>
{
    public Action changeTypeEvent;
    private ChapterLevelType type = ChapterLevelType.Normal;
    public float curZoom;
    public Vector3 curPosition = Vector3.zero;
    public int[] starList = new int[] { 1, 2, 3 };
    public bool isNextChallenge;
    public bool isDungeonOut;
    private EDungeonType eDugeonType = EDungeonType.LevelChallenge;

    public ChapterLevelType ChallengeDifficulty
    {
        get { return type; }
        // changeTypeEvent fires only when the value actually changes and a handler is subscribed;
        // setting the same difficulty again is silent.
        set
        {
            var lastValue = type;
            type = value;

            if (changeTypeEvent != null
                && lastValue != type)
            {
                changeTypeEvent();
            }
        }
    }

    public GameplayType CurrentGameplayType
    {
        get
        {
            var result = GameplayType.None;

            // Any dungeon type not listed here yields GameplayType.None.
            switch (EDungeonType)
            {
                case EDungeonType.LevelChallenge:
                case EDungeonType.AsyncBattle:
                case EDungeonType.UGCMode:
                case EDungeonType.Tower:
                case EDungeonType.Trial:
                case EDungeonType.Novice:
                case EDungeonType.NewHero:
                    {
                        result = GameplayType.Standalone;
                        break;
                    }
                case EDungeonType.Duelist:
                case EDungeonType.N_3V3:
                case EDungeonType.N_PVE:
                case EDungeonType.BossInvade:
                case EDungeonType.GlobalDungeon:
                case EDungeonType.GuildWar5V5:
                case EDungeonType.WorldBoss:
                case EDungeonType.MeleeBattle:
                    {
                        result = GameplayType.Online;
                        break;
                    }
            }

            return result;
        }
    }

    public CompleteType CurrenCompleteType
    {
        get
        {
            if (Singleton<StageMgr>.Instance.Stage != null && Singleton<StageMgr>.Instance.Stage is DungeonStage)
            {
                // Reads the static stage data of DungeonStage, not a field of the current stage
                // instance.
                return DungeonStage.stageData.completeType;
            }

            return CompleteType.None;
        }
    }

    public EDungeonType EDungeonType
    {
        get { return eDugeonType; }
        set { eDugeonType = value; }
    }

    public bool TeamSkillAllowable
    {
        // The checks run in order and the first match decides. Online play and UGC mode forbid, a
        // unit test allows before the later checks, a MovingTestStage forbids, and then chapter
        // progress decides.
        get
        {
            var isOnlineGameplay = CurrentGameplayType == GameplayType.Online;
            if (isOnlineGameplay)
            {
                return false;
            }

            var isUGCMode = EDungeonType == EDungeonType.UGCMode;
            if (isUGCMode)
            {
                return false;
            }

            if (CatGame.IsUnitTest())
            {
                return true;
            }

            var isMovingTest = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() is MovingTestStage;
            if (isMovingTest)
            {
                return false;
            }

            var model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            var defautNormalChapterID = model.GetNewChapterId(ChapterLevelType.Normal);
            var defNormalStageIndex = model.CheckChallengeUnlockForType(ChapterLevelType.Normal, defautNormalChapterID);
            var comboSkillOpenTime = RefGeneral.GetIntValue("ComboSkillUnlock", 0);
            // Forbidden while the ComboSkillUnlock value is greater than the normal-chapter stage
            // index. For example, a value of 5 with index 3 forbids, while index 5 allows; with a
            // value of 0, any index of 0 or more allows.
            var isTurnOnApproval = comboSkillOpenTime > defNormalStageIndex;
            if (isTurnOnApproval)
            {
                return false;
            }

            return true;
        }
    }

    public void Init()
    {
        RegisterMsg();
    }

    public void Clear()
    {
        UnregisterMsg();
    }

    public void RegisterMsg()
    {
    }

    public void UnregisterMsg()
    {
    }

    public int GetDungeonStar(List<int> starList)
    {
        int star = 0;
        for (int i = 0; i < starList.Count; i++)
        {
            // Parses as star | (1 << (starList[i] - 1)), so star n sets bit n-1: stars [1, 3] give
            // 1 | 4 = 5, and a repeated star sets the same bit again. This uses the parameter,
            // which hides the starList field.
            star = 1 << starList[i] - 1 | star;
        }

        return star;
    }

    public DungeonStage GetCurrentDungeonStage()
    {
        // Returns null when StageMgr holds no stage or holds a stage of another type.
        if (Singleton<StageMgr>.Instance.Stage != null)
        {
            var stage = Singleton<StageMgr>.Instance.Stage;
            if (stage is DungeonStage)
            {
                return stage as DungeonStage;
            }
        }
        return null;
    }
}
