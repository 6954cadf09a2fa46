/*
 * Shows one chapter on the world map as a clickable name bubble plus a star bubble, and on click
 * either explains why the chapter is locked or opens its stage list. Init runs once per building:
 * it reads the chapter id, builds both bubbles, subscribes to the DungeonMgr difficulty-change
 * event, and calls OnNormalOrEliteChapter once. That handler recomputes the cached isUnlock and
 * the star counts for the current difficulty. OnClick depends on that cached value, and OnDestroy
 * and ReycleAllBubble hand the star bubble back to WorldMapBuildingNameCtrlMgr.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChapterBuild : WorldMapBuild
{
    /// <summary>
    /// Taken from refData.itemType in Init and used as the chapter key for every RefChapter and
    /// ChapterModel lookup.
    /// </summary>
    private int mChapterId;
    private Action changeTypeEvent;
    /// <summary>
    /// Cached result of the last OnNormalOrEliteChapter run for the current difficulty; OnClick
    /// reads it rather than asking ChapterModel again.
    /// </summary>
    private bool isUnlock;
    /// <summary>
    /// True only between creating the star bubble and the first OnNormalOrEliteChapter call, so the
    /// first display plays the idle clip rather than a switch animation.
    /// </summary>
    private bool isInit;
    private ChapterStarBubble mStarBubble;
    private ChapterStarBubble starBubble
    {
        get
        {
            return mStarBubble;
        }
        set
        {
            mStarBubble = value;
        }
    }

    /// <summary>
    /// Overridden with an empty body, so the base Awake does not run for chapter buildings.
    /// </summary>
    protected override void Awake()
    {
    }

    /// <summary>
    /// Recycles the star bubble and clears the reference before base cleanup, then unsubscribes so
    /// DungeonMgr no longer calls into a destroyed building.
    /// </summary>
    protected override void OnDestroy()
    {
        WorldMapBuildingNameCtrlMgr.Reycle(starBubble);
        starBubble = null;
        base.OnDestroy();
        Singleton<DungeonMgr>.Instance.changeTypeEvent -= OnNormalOrEliteChapter;
    }

    public void ReycleAllBubble()
    {
        // Recycles the base bubbles first, then the star bubble; nulling starBubble lets a later
        // Init build a fresh one, and it turns OnNormalOrEliteChapter into a no-op meanwhile.
        base.ReycleAllBubble();
        WorldMapBuildingNameCtrlMgr.Reycle(starBubble);
        starBubble = null;
    }

    public void Init(RefWorldBuilds refData, GameObject nameFixGo, GameObject iconFixGo)
    {
        // For example, an itemType of 3 makes this building chapter 3.
        mChapterId = (int)refData.itemType;

        //构造章节名称气泡
        if (nameCtrl == null)
        {
            RefChapter refChapter = RefChapter.GetRefData(mChapterId);
            string title = GameMessage.GetLang(refChapter.Name);
            nameCtrl = WorldMapBuildingNameCtrlMgr.RequireBuildingNameCtrl();
            nameCtrl.Init(title, nameFixGo.transform, OnClick);
            nameCtrl.gameObject.name = refData.buildGoName;
        }

        //构造章节星级气泡
        if (starBubble == null)
        {
            isInit = true;
            ChapterModel Model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

            starBubble = WorldMapBuildingNameCtrlMgr.RequireChapterStarBubble();
            starBubble.Init(iconFixGo.transform);
            starBubble.gameObject.name = StringUtil.StringBuild(refData.buildGoName, "_star");
            Singleton<DungeonMgr>.Instance.changeTypeEvent += OnNormalOrEliteChapter;

            // Run once now so that isUnlock and the star text are valid before any difficulty
            // change or click happens.
            OnNormalOrEliteChapter();
        }
    }

    /// <summary>
    /// Handler for DungeonMgr.changeTypeEvent, and also called once from Init. Every lookup uses
    /// DungeonMgr.ChallengeDifficulty, so it always reflects the difficulty that is selected now.
    /// </summary>
    private void OnNormalOrEliteChapter()
    {
        if (starBubble != null)
        {
            ChapterModel Model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            isUnlock = Model.CheckChapterIsUnlock(mChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty);
            if (isUnlock)
            {
                if (!starBubble.gameObject.activeSelf)
                    starBubble.gameObject.SetActive(true);

                // For example, all = 9 and have = 5 makes the bubble show "5/9".
                int all = Model.GetChapterAllStar(mChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty);
                int have = Model.GetChapterHaveStar(mChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty);
                starBubble.SetChapterLevelType(Singleton<DungeonMgr>.Instance.ChallengeDifficulty, have, all, isInit);
            }
            else if (starBubble.gameObject.activeSelf)
                starBubble.gameObject.SetActive(false);
            // Cleared after the first run, so later difficulty switches pass false and play the
            // transition clips.
            isInit = false;
        }
    }

    override protected bool OnClick()
    {
        // If the base click handling reports true, this method stops and returns false without
        // opening anything.
        if (base.OnClick())
            return false;

        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Elite)
        {
            // Elite chapters first need a team level at least equal to the configured
            // "MLToughStageUnlockLevel" (default 0). For example, with 30 configured, a team at
            // level 29 only gets the tip.
            int unlockLevel = RefGeneral.GetIntValue("MLToughStageUnlockLevel", 0);
            bool islevelUnlock = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= unlockLevel;
            if (!islevelUnlock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("MLToughStageUnlockTips", unlockLevel), 200, 1);
                return false;
            }

            // Checked only after the level gate passes, so a player below the level always sees
            // the level tip rather than the chapter-lock tip.
            if (!isUnlock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ThoughLevelUnlock"), 200, 1);
                return false;
            }
        }
        else
        {
            if (!isUnlock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ThoughLevelTips"), 200, 1);
                return false;
            }
        }

        // The resource and main windows are closed before the stage windows open.
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", false);

        // Stage index 0 is passed for the chapter; StageInfoMgr is then set up from the stage the
        // StageListBiz selected, and StageInfoWin opens only after that.
        StageListBiz stageListBiz = new StageListBiz(mChapterId, 0);
        Singleton<UIWindowController>.Instance.OpenWindow("StageListWin", stageListBiz);
        Singleton<StageInfoMgr>.Instance.Init(stageListBiz.selectedStageId);
        Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");

        return true;
    }
}
