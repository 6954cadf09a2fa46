/*
 * Static jump routines that move the player straight to a game feature: a chapter's stage list, a
 * hero screen, a shop, a building view, a world-map island or a mode window. Most follow one
 * sequence: test a gate (a function-open entry plus team level, a building level, or model state)
 * and show a localized tip on failure; otherwise call RecordQuicklySkip, switch the scene area or
 * camera, close windows, open the target window, then call TryAddQuicklySkipEscapeHandler. Several
 * wait for a server reply before opening anything, and hero jumps call SetCurrentHero before
 * opening HeroInfoWin. World-map jumps branch on, then set, the static
 * MainStageAreaConverter.CurrentMainStageArea.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LuaFramework;


/// <summary>
/// Has no fields; being a static class, every method is static and reaches state only through
/// singletons, PersistentMgr interfaces and static members of other classes, so a jump can be
/// started from any screen without an instance.
/// </summary>
public static class QuicklySkipProcessor
{
    /// <summary>
    /// Jumps to the stage list of one challenge. A locked chapter either redirects (elite), shows a
    /// tip, or pans the world map to the chapter's unlock camera position; an unlocked one is
    /// clamped to the challenge the model reports for that type before the stage list opens.
    /// Returns true after opening the stage list or making the elite redirect, and false for a
    /// locked non-elite chapter or when no challenge in it is reachable.
    /// </summary>
    public static bool GotoSinglePlayerChallenge(int _challengeId)
    {
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // Ref data supplies the chapter id and the challenge type that the unlock check, the clamp
        // and the difficulty below all work from.
        RefChallenge _refChallenge = RefChallenge.GetRefdata(_challengeId);
        bool _isChapterUnlock = chapterModel.CheckChapterIsUnlock(_refChallenge.chapterId, _refChallenge.challengeType);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(!_isChapterUnlock)
        {
            // A locked elite chapter is not reported here; the ChapterLevelType overload is called
            // to open the newest elite chapter instead. True is returned whatever that overload
            // returns, so a caller cannot tell whether the redirect itself opened anything.
            if(_refChallenge.challengeType == ChapterLevelType.Elite)
            {
                GotoSinglePlayerChallenge(ChapterLevelType.Elite); 
                return true;            
            }
            
            // Chapters numbered below 3 only get the generic stage-lock tip, with no camera move
            // and no window change; from chapter 3 upward the world map is panned to show where
            // the chapter unlocks.
            if(_refChallenge.chapterId < 3)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("m_stageLock"));
            }
            else
            {
                // All windows are closed first, then the world-map camera moves to the cameraPos
                // stored for this chapter in RefChapterUnlock, with the second argument true.
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                RefChapterUnlock _refData = RefChapterUnlock.GetRefData(_refChallenge.chapterId);
                mainStage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(_refData.cameraPos, true);
                // The tip key is built by appending the chapter id, so chapter 5 reads the text
                // under "chapterUnlockError5"; each chapter from 3 upward needs its own key in the
                // language data.
                GameMessage.TipsMessage(GameMessage.GetLang("chapterUnlockError" + _refChallenge.chapterId));
                // RecordQuicklySkip comes before the area switch and
                // TryAddQuicklySkipEscapeHandler after it, the same bracket the success path uses,
                // even though this path returns false.
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                // Branches on the area the player is in now: from the airship the scene is
                // converted to the world map; already on the world map, MainWin and ResourceWin
                // are reopened because all windows were closed just above.
                switch (MainStageAreaConverter.CurrentMainStageArea)
                {
                    case MainStageAreaType.AirShip:
                        mainStage.AreaConverter.ConvertAirShipToWorld();
                        // The stage is fetched again after the conversion and null-checked; any
                        // building the city view was still looking at is released immediately
                        // rather than left in its look-at state.
                        MainStage _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                        if (_mainStage != null && _mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
                        {
                            _mainStage.MainCityPresent.StopLookAtBuildingImmediately(_mainStage.MainCityPresent.viewingBuildingType);
                        }
                        break;
                    case MainStageAreaType.WorldMap:
                        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                        break;
                }
                // The area is set to WorldMap after the switch whichever branch ran, so the next
                // jump reads WorldMap.
                MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.WorldMap;
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            }
            return false;
        }
        
        ChapterLevelType _chapterType = _refChallenge.challengeType;
        
        // Asks the model for the reachable challenge id of this type inside the chapter; that id
        // is compared with the requested one next.
        int _unlockChallengeId = chapterModel.CheckChallengeUnlockForType(_chapterType, _refChallenge.chapterId);
        // Clamps the target so it never passes what the model reports: if the model returns 1005
        // and 1010 was requested, 1005 is used; a request for 1003 keeps 1003.
        int _realChallengeId = Mathf.Min(_unlockChallengeId, _challengeId);
        
        // Zero or below, from either the model or the caller, means no challenge can be opened;
        // the method leaves before recording a skip or touching the scene.
        if (_realChallengeId <= 0){
            return false;
        }
        
        // From here the jump is committed: the skip is recorded before any scene or window change.
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        // Only the airship needs work here; on the world map nothing is reopened because all
        // windows are closed further down and the stage list opens in their place.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                mainStage.AreaConverter.ConvertAirShipToWorld();
                MainStage _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                if (_mainStage != null && _mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
                {
                    _mainStage.MainCityPresent.StopLookAtBuildingImmediately(_mainStage.MainCityPresent.viewingBuildingType);
                }
                break;
            case MainStageAreaType.WorldMap:
                break;
        }
        // Ref data is read again for the clamped id, and its chapter, not the requested one's,
        // drives the current chapter, camera and stage list below.
        RefChallenge _realRefChallenge = RefChallenge.GetRefdata(_realChallengeId);
        // SetCurChapterId has to run before GetCurChapterId two lines down, which reads it back to
        // find the chapter's world-map building in the fog layer; the camera is then positioned on
        // that building.
        chapterModel.SetCurChapterId(_realRefChallenge.chapterId);
        ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        int buildingId = _worldMapModel.GetChapterBuildIdInFog(_chapterModel.GetCurChapterId(), WorldBuildType.Chapter);
        mainStage.WorldMapBiz.SetCameraPosition(buildingId);
        
        // DungeonMgr keeps the difficulty as shared state; it is set from the requested
        // challenge's type before the stage list opens.
        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = _chapterType;
        MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.WorldMap;
        // All windows close before OpenStageListWin, which then opens StageListWin and
        // StageInfoWin with nothing else open.
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        // The escape handler is added only once StageListWin reports it has opened, through the
        // callback that OpenStageListWin forwards to OpenWindow.
        OpenStageListWin(_realRefChallenge.chapterId, _realChallengeId, delegate{
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Opens the newest chapter of a challenge type, defaulting to Normal. A locked chapter shows a
    /// tip (elite) or pans to the chapter's unlock position with a tip (other types) and returns
    /// false; otherwise the camera, difficulty and stage list are set up as in the id overload,
    /// using the challenge id the model reports for that chapter.
    /// </summary>
    public static bool GotoSinglePlayerChallenge(ChapterLevelType _type = ChapterLevelType.Normal)
    {
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // GetNewChapterId gives the chapter to open for this type; the unlock check that follows
        // uses the same chapter id and type.
        int _newChapterId = chapterModel.GetNewChapterId(_type);
        bool _isChapterUnlock = chapterModel.CheckChapterIsUnlock(_newChapterId, _type);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (!_isChapterUnlock)
        {
            // The elite branch shows only a tip, with no camera move; this is also where the id
            // overload's elite redirect ends when the newest elite chapter is still locked.
            if (_type == ChapterLevelType.Elite)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("StageRewardNeedunLock"));
            }
            else
            {
                // Unlike the id overload, this path neither closes windows nor records a skip and
                // has no chapter-number shortcut; it moves the camera to the chapter's unlock
                // position and shows a tip keyed by chapter, e.g. "chapterUnlockError7" for
                // chapter 7.
                RefChapterUnlock _refData = RefChapterUnlock.GetRefData(_newChapterId);
                mainStage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(_refData.cameraPos, true);
                GameMessage.TipsMessage(GameMessage.GetLang("chapterUnlockError" + _newChapterId));
            }
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        // From the airship the scene converts to the world map and any building focus is dropped;
        // on the world map nothing happens here since windows are closed further down.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                mainStage.AreaConverter.ConvertAirShipToWorld();
                MainStage _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                if (_mainStage != null && _mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
                {
                    _mainStage.MainCityPresent.StopLookAtBuildingImmediately(_mainStage.MainCityPresent.viewingBuildingType);
                }
                break;
            case MainStageAreaType.WorldMap:
                break;
        }
        // The returned challenge id goes straight into the RefChallenge lookup with no clamp or
        // zero test; the chapter of that challenge becomes the current chapter.
        int challengeId = chapterModel.CheckChallengeUnlockForType(_type, _newChapterId);
        RefChallenge _refChallenge = RefChallenge.GetRefdata(challengeId);
        chapterModel.SetCurChapterId(_refChallenge.chapterId);
        ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        int buildingId = _worldMapModel.GetChapterBuildIdInFog(_chapterModel.GetCurChapterId(), WorldBuildType.Chapter);
        mainStage.WorldMapBiz.SetCameraPosition(buildingId);
        // Difficulty comes from the ref data of the chosen challenge rather than from the _type
        // parameter.
        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = _refChallenge.challengeType;
        MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.WorldMap;
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        // As in the id overload, the escape handler waits for StageListWin to report it has
        // opened.
        OpenStageListWin(_refChallenge.chapterId, challengeId,delegate{
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Opens the stage list for a chapter plus the stage info panel for one stage. selId picks the
    /// stage and 0 lets StageListBiz choose; the optional callback runs once StageListWin has
    /// opened.
    /// </summary>
    public static void OpenStageListWin(int chapterID , int selId = 0 , Action _windowOpenedCallBack = null){
        // The world camera is enabled and the city camera disabled before any window opens; each
        // is null-checked, so a scene lacking one of them still gets the other switched.
        if (CameraManager.MainWorldCamera != null)
            CameraManager.MainWorldCamera.enabled = true;
        if (CameraManager.MainCityCamera != null)
            CameraManager.MainCityCamera.enabled = false;
        StageListBiz _stageListBiz = new StageListBiz(chapterID , selId);
        // The wrapper ignores the window argument and tolerates a null callback, so callers may
        // omit it.
        Singleton<UIWindowController>.Instance.OpenWindow("StageListWin",_stageListBiz,delegate(UIBaseWindow win) {
            if(_windowOpenedCallBack != null){
                _windowOpenedCallBack();
            }
        });
        // Stage info is initialised with the requested stage when one was given, else with the
        // stage the new StageListBiz has selected: selId 1010 gives 1010, selId 0 gives
        // _stageListBiz.selectedStageId. This runs right after the OpenWindow call, not inside its
        // callback.
        int initStageId = 0;
        if (selId != 0)
        {
            initStageId = selId;
        }
        else
        {
            initStageId = _stageListBiz.selectedStageId;
        }
        Singleton<StageInfoMgr>.Instance.Init(initStageId);
        Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
    }

    /// <summary>
    /// Moves the world-map camera to the player's own UGC base. Without _force the jump is refused
    /// with a tip when the model says the base cannot be opened. isAuto is handed to the camera
    /// move, and isOpenUgcBase makes the move's completion callback click the base build through
    /// OpenUgcMyselfBaseBuild.
    /// </summary>
    public static bool GotoUgcMyselfBaseBuild(bool isAuto = false, bool isOpenUgcBase = false,bool _force = false)
    {
        WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        if (!_worldMapModel.IsCanOpenMyselfUgcBase()&&!_force)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SystemOpenTips"));
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // From the airship the scene converts to the world map; on the world map all windows close
        // and MainWin and ResourceWin reopen. This switch neither drops building focus nor sets
        // CurrentMainStageArea.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                mainStage.AreaConverter.ConvertAirShipToWorld();
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                break;
        }
        // The escape handler is added here, before the camera move starts, not after it finishes.
        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        // Stays null when isOpenUgcBase is false, so the camera move then gets no completion
        // callback.
        Action _delegate = null;
        if (isOpenUgcBase)
        {
            _delegate = delegate
            {
                OpenUgcMyselfBaseBuild();
            };
        }
        // The camera target is a fixed world position written in code, not read from data.
        mainStage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(50f, 0f, -61f), isAuto, _delegate);
        return true;
    }

    /// <summary>
    /// Returns the player to the world map at a fixed camera point and always returns true. It
    /// follows GotoUgcMyselfBaseBuild's flow, except that the airship branch also drops building
    /// focus and the camera move is non-auto with no completion callback.
    /// </summary>
    public static bool AirShipGotoWorldMapGamePlay()
    {
        
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                mainStage.AreaConverter.ConvertAirShipToWorld();
                MainStage _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                if (_mainStage != null && _mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
                {
                    _mainStage.MainCityPresent.StopLookAtBuildingImmediately(_mainStage.MainCityPresent.viewingBuildingType);
                }
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                break;
        }
        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        mainStage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(39.5f, 0f, -61.8f), false);
        return true;
    }


    /// <summary>
    /// Finds the world-map build whose id is stored in general config under
    /// "UgcMyselfBaseBuildBaseId" (0 when absent) and fires its click handler. Nothing happens when
    /// no listed build has that id or the build is not a UgcMyselfBaseBuild. GotoUgcMyselfBaseBuild
    /// runs it as the camera move's completion callback.
    /// </summary>
    public static void OpenUgcMyselfBaseBuild()
    {
        int _baseId = RefGeneral.GetIntValue("UgcMyselfBaseBuildBaseId", 0);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        WorldMapBuild _build = mainStage.WorldMapBiz.GetWorldMapBuildInList(_baseId);
        if (_build != null && _build is UgcMyselfBaseBuild)
        {
            UgcMyselfBaseBuild _ugcMyselfBase = _build as UgcMyselfBaseBuild;
            _ugcMyselfBase.OnClickEvene();
        }
    }

    /// <summary>
    /// Hands the hero id straight to the new-hero dungeon entry, with no gate, skip record or
    /// escape handler.
    /// </summary>
    public static void GotoHeroPlay(int heroId)
    {
        NewHeroDungeonStage.EnterNewHeroDungeonStage(heroId);
    }
    /// <summary>
    /// Opens the trial selection window. The gate here and in many routines below needs both the
    /// function to be open and the team level to reach TeamLevelNeed; on failure the
    /// FunctionOpenLevelLimit text is formatted with that level, so a need of 20 fills its
    /// placeholder with 20.
    /// </summary>
    public static bool GotoTrial()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.TrialPlaceID);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.TrialPlaceID)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        // Once the gate passes, the skip is recorded and any building the city view is looking at
        // is released, before the server request.
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }
        ITrialModel biz = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        // Nothing opens until the daily activity request replies; the method's result is true
        // whatever _ok turns out to be, and a failed reply leaves the skip recorded with no
        // handler added.
        biz.RequestTrialDailyActivity(delegate(bool _ok)
        {
            if (_ok)
            {
                // Windows close only after a successful reply; TrialsSelectionWin then opens
                // without a biz and the handler is added once it is open.
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin", null, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });
        return true;
    }

    /// <summary>
    /// Tower jump: same gate and building release as GotoTrial, then TowerBiz.OpenTowerWin does the
    /// opening and the escape handler is added only if it reports success.
    /// </summary>
    public static bool GotoTower()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.TowerPlaceID);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.TowerPlaceID)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }
        TowerBiz.OpenTowerWin(delegate(bool _ok)
        {
            if(_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            }
        });
        return true;
    }

    /// <summary>
    /// Duelist jump: gate, skip record and building release, then DuelistMainBiz opens its window;
    /// its parameterless callback adds the handler with no success test.
    /// </summary>
    public static bool GotoDuelist()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.DuelistPlaceID);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.DuelistPlaceID)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }
        DuelistMainBiz.OpenDuelistMainWin(delegate()
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Rob jump: after the gate, the skip record and the building release, the shard owner list is
    /// requested and RobWin opens from the reply.
    /// </summary>
    public static bool GotoRob()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.RobPlaceID);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.RobPlaceID)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }
        // The shards the player holds come first: RobBiz reads the treasure list.
        Singleton<PersistentMgr>.Instance.GetInterface<RobModel>().GetShardOwnerListReq(delegate(bool _ok)
        {
            // _ok is never read: all windows close and RobWin opens with a new RobBiz whatever the
            // shard request reported.
            RobBiz biz = new RobBiz();
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("RobWin", biz,
            delegate(UIBaseWindow win)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            });
        });
        return true;
    }

    /// <summary>
    /// Arena jump, gated on the Duel function entry. The background window opens at once and the
    /// opponent list is requested afterwards.
    /// </summary>
    public static bool GotoAsyncArea()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Duel);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Duel)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            // When a building is in focus, HomeCameraMgr's ChoukaAnimator, if present, is disabled
            // before the look-at is stopped; no other routine here takes this step.
            if (SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator != null)
            {
                SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.enabled = false;
            }
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }

        // ArenaBgWin opens before the request, so it is shown even when the request later fails.
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");

        IAsyncArenaData biz = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        // The handler is added on any reply, success or not; no window beyond ArenaBgWin is opened
        // by this method.
        biz.RequestOpponentList(delegate(bool _ok)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Boss challenge jump: boss challenge info is requested first and BossChallengeSelectWin opens
    /// only on a successful reply.
    /// </summary>
    public static bool GotoBossChallenge()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.BossChallenge);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.BossChallenge)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }

        BossChallengeModel biz = Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>() as BossChallengeModel;
        biz.RequestQueryBossChallengeInfo(delegate(bool ok)
        {
            if (ok)
            {
                BossChallengeSelectBiz _biz = new BossChallengeSelectBiz();
                // Windows are not closed before opening; once the select window is open,
                // CloseAllOtherWindow keeps it and closes the rest, and then the handler is added.
                Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeSelectWin", _biz, delegate(UIBaseWindow _win)
                {
                    Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeSelectWin");
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });

        return true;
    }

    /// <summary>
    /// World boss jump: after the gate, skip record and building release, boss info is requested
    /// and, on success, every window other than WorldBossWin is closed. This method does not open
    /// WorldBossWin itself.
    /// </summary>
    public static bool GotoWorldBoss()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.WorldBoss);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.WorldBoss)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }

        WorldBossModel biz = Singleton<PersistentMgr>.Instance.GetInterface<WorldBossModel>();
        biz.RequestWorldBossInfo(delegate(bool ok)
        {
            if (ok)
            {
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("WorldBossWin");
            }
        });

        return true;
    }

    /// <summary>
    /// Tangled warfare jump: the window opener takes a callback that closes every window except
    /// TangledWarfareWin once it is open.
    /// </summary>
    public static bool GotoTangledWarfare()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.TangledWarfare);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.TangledWarfare)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType != BuildingType.None)
        {
            mainStage.MainCityPresent.StopLookAtBuildingImmediately(mainStage.MainCityPresent.viewingBuildingType);
        }
        TangledWarfareWinBiz.OpenTabgledWarfareWin(delegate()
        {
            Singleton<UIWindowController>.Instance.CloseAllOtherWindow("TangledWarfareWin");
        });
        return true;
    }

    public static void GotoPutOnEquipment()
    {
    }

    /// <summary>
    /// Opens the hero equipment screen on the first active hero, in SortOriginalHeroList order,
    /// that has no equipped item whose ref slot is 4. Inactive heroes are skipped, and if every
    /// active hero has such an item the list's first id is kept, active or not. The list needs at
    /// least one entry for that first-id fallback.
    /// </summary>
    public static void GotoPutOnAttackPyx()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Pyx);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Pyx)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            // The flag is reset for each hero so one hero's find does not carry over to the next.
            _isFind = false;
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            // Any slot holding a ref-slot-4 item sets the flag, and later slots cannot clear it,
            // so the loop is an 'any' test: slots with ref slots 1, 4, 2 give true and the hero is
            // passed over; 1, 2, 3 give false and that hero is chosen.
            for (int j = 0; j < _heroEquipSlot.Count; j++)
            {
                if (_heroEquipSlot[j].Equip.Value.refEquipData.Slot == 4 && !_isFind)
                {
                    _isFind = true;
                    continue;
                }
            }
            if (_isFind == false)
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        // The chosen hero is set as current before the window opens, and HeroInfoWinBiz is built
        // with the HeroEquip function type.
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
	}

    /// <summary>
    /// Same search as GotoPutOnAttackPyx with ref slot 5 in place of 4: the first active hero
    /// without a slot-5 item is chosen, else the list's first id.
    /// </summary>
    public static void GotoPutOnDefPyx()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Pyx);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Pyx)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if(!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _isFind = false;
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            for (int j = 0; j < _heroEquipSlot.Count; j++)
            {
                // E.g. a hero whose slots hold ref slots 5 and 1 is passed over; one holding 1, 2
                // and 3 is chosen.
                if (_heroEquipSlot[j].Equip.Value.refEquipData.Slot == 5 && !_isFind)
                {
                    _isFind = true;
                    continue;
                }
            }
            if (_isFind == false)
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    /// <summary>
    /// Opens the equipment screen on the first active hero with at least one equipped item that
    /// CheckCanUpgrade accepts; if none qualifies the sorted list's first id is used.
    /// </summary>
    public static bool GotoHeroEquipStrengthen()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.HeroStrengthen);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.HeroStrengthen)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        // _isFind is not reset per hero; it does not need to be, because the outer loop breaks as
        // soon as it becomes true.
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            for (int j = 0; j < _heroEquipSlot.Count; j++ )
            {
                // The first accepted item picks the hero and ends the slot scan; the outer loop
                // then stops too.
                if (_heroEquipSlot[j].Equip.Value.CheckCanUpgrade())
                {
                    _curHeroId = _herodatalist[i];
                    _isFind = true;
                    break;
                }
            }
            if (_isFind == true)
            {
                break;
            }
        }

        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Same search as GotoHeroEquipStrengthen with CheckCanRefine as the per-item test, behind the
    /// Refining function gate.
    /// </summary>
    public static bool GotoHeroEquipRefine()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Refining);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Refining)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            for (int j = 0; j < _heroEquipSlot.Count; j++)
            {
                if (_heroEquipSlot[j].Equip.Value.CheckCanRefine())
                {
                    _curHeroId = _herodatalist[i];
                    _isFind = true;
                    break;
                }
            }
            if (_isFind == true)
            {
                break;
            }
        }

        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Same search with CheckPyxCanUpgrade as the per-item test, gated on the Pyx entry like the
    /// two put-on routines.
    /// </summary>
    public static bool GotoHeroEquipPyxUpgrade()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Pyx);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Pyx)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            for (int j = 0; j < _heroEquipSlot.Count; j++)
            {
                if (_heroEquipSlot[j].Equip.Value.CheckPyxCanUpgrade())
                {
                    _curHeroId = _herodatalist[i];
                    _isFind = true;
                    break;
                }
            }
            if (_isFind == true)
            {
                break;
            }
        }

        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Same search with CheckPyxCanBreak, also Pyx-gated; it returns nothing, so a caller cannot
    /// see whether the gate stopped it.
    /// </summary>
    public static void GotoHeroEquipPyxBreak()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Pyx);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Pyx)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            for (int j = 0; j < _heroEquipSlot.Count; j++)
            {
                if (_heroEquipSlot[j].Equip.Value.CheckPyxCanBreak())
                {
                    _curHeroId = _herodatalist[i];
                    _isFind = true;
                    break;
                }
            }
            if (_isFind == true)
            {
                break;
            }
        }

        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    public static void GotoHeroEquipGlyphs()
    {
    }

    /// <summary>
    /// Same search with CheckequipUpStar behind the Starup gate: the screen opens on the first
    /// active hero with an item that passes, else on the list's first id.
    /// </summary>
    public static bool GotoHeroEquipStarUp()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Starup);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Starup)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        List<HeroEquipSlot> _heroEquipSlot = null;
        bool _isFind = false;
        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _heroEquipSlot = HeroModule.BizHero.GetDataHeroEquipSlotInList(_herodatalist[i]);
            for (int j = 0; j < _heroEquipSlot.Count; j++)
            {
                if (_heroEquipSlot[j].Equip.Value.CheckequipUpStar())
                {
                    _curHeroId = _herodatalist[i];
                    _isFind = true;
                    break;
                }
            }
            if (_isFind == true)
            {
                break;
            }
        }

        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Opens the hero list without a gate: record, close all, open HeroListWin, then add the
    /// handler once it is open.
    /// </summary>
    public static void GotoHeroList()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin", null, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    /// <summary>
    /// Opens hero details on the first active hero that can gain a star, with no function gate. A
    /// hero qualifies when its shard count reaches GetUpgradeStarCost and its star level is below
    /// the global maximum: with a cost of 50 and a maximum of 5, 60 shards at 4 stars qualifies,
    /// while 60 shards at 5 stars or 40 at 4 stars does not. With no match, the list's first id is
    /// used.
    /// </summary>
    public static bool GotoHeroStarUp()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        HeroModule.BoHeroInfoStruct _herodata;
        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _herodata = HeroModule.BizHero.GetBoHeroData(_herodatalist[i]);
            if (_herodata.shardCount >= HeroModule.BizHero.GetUpgradeStarCost() && _herodata.starLevel < Singleton<GeneralDefine>.Instance.MaxHeroStarLevel)
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroDetail);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Training jump, gated on CultivationRoom: the first active hero that HeroTrainBiz reports as
    /// trainable, else the list's first id, is shown with the HeroTrain function type.
    /// </summary>
    public static bool GotoHeroTrain()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.CultivationRoom);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.CultivationRoom)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            if (HeroTrainBiz.IsHeroTrainable(_herodatalist[i]))
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroTrain);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Level-up jump, gated on LvLimitation: picks the first active hero for which
    /// CheckDataHeroCanUseExpBook is true and opens the HeroDetail function type, the same type
    /// GotoHeroStarUp uses.
    /// </summary>
    public static bool GotoHeroLevelUp()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.LvLimitation);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.LvLimitation)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            if (HeroModule.BizHero.CheckDataHeroCanUseExpBook(_herodatalist[i]))
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroDetail);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Skill jump, gated on SkillTraining: picks the first active hero that HeroSkillTrainBiz
    /// reports as having an upgradable skill and opens the HeroSkill function type; returns
    /// nothing.
    /// </summary>
    public static void GotoHeroSkillTrain()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.SkillTraining);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.SkillTraining)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        for (int i = 0; i < _herodatalist.Count; i++)
        {
			if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
			{
				continue;
			}
            if (HeroSkillTrainBiz.IsHeroHasSomeSkillUpable(_herodatalist[i]))
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroSkill);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
	}

    /// <summary>
    /// Rune jump, gated on Gem: picks the first active hero with an empty rune slot it could fill
    /// now, else the list's first id, and opens the HeroRune function type.
    /// </summary>
    public static bool GotoHeroRune()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Gem);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Gem)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        bool _isFind = false;

        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            HeroModule.BoHeroInfoStruct _heroData = HeroModule.BizHero.GetBoHeroData(_herodatalist[i]);
            // The hero's rank level selects the RefRankInfo row, whose RuneID list gives the rune
            // for each position; position j is used as the slot index in the checks below.
            RefRankInfo _rankInfo = RefRankInfo.GetRefData(_herodatalist[i], _heroData.rankLevel);
            for (int j = 0; j < _rankInfo.RuneID.Count; j++)
            {
                int _runeId = _rankInfo.RuneID[j];
                
                // A slot counts only if all three hold: the slot is empty (rune id 0 there), the
                // player owns at least 1 of that position's rune, and the rune can be inlaid on
                // this hero. E.g. an empty slot whose rune is owned but not inlayable is passed
                // over.
                if (HeroModule.BizRune.GetRuneIdAtSlot(_herodatalist[i], j) == 0
                    && HeroModule.BizRune.HasRune(_runeId, 1)
                    && HeroModule.BizRune.IsRuneCanInlay(_herodatalist[i], _runeId))
                {
                    _isFind = true;
                    break;
                }
            }
            if (_isFind == true)
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroRune);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Unique weapon jump: there is no test beyond being active, so the first active hero in sorted
    /// order is shown with the UniqueEquip function type.
    /// </summary>
    public static bool GotoHeroUniqueWeapon()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.UniqueWeapon);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.UniqueWeapon)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if(!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            _curHeroId = _herodatalist[i];
            break;
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.UniqueEquip);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Break jump, gated on BreakLv: the first active hero for which HeroBreakBiz.CanHeroBreak
    /// holds, else the list's first id, is shown with the HeroBreak function type.
    /// </summary>
    public static bool GotoHeroBreak()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.BreakLv);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.BreakLv)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
        int _curHeroId = _herodatalist[0];
        for (int i = 0; i < _herodatalist.Count; i++)
        {
            if (!HeroModule.BizHero.IsHeroActived(_herodatalist[i]))
            {
                continue;
            }
            if (HeroBreakBiz.CanHeroBreak(_herodatalist[i]))
            {
                _curHeroId = _herodatalist[i];
                break;
            }
        }
        HeroModule.BizHero.SetCurrentHero(_curHeroId);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.HeroBreak);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Star soul jump: unlike the other hero jumps, a hero already set as current is kept and no
    /// search over heroes is made.
    /// </summary>
    public static bool GotoStarSoul()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.StarSoul);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.StarSoul)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        int curId = HeroModule.BizHero.GetCurrentHero();
        //if current no hero in slot , then put the frist hero in
        if (curId <= 0)
        {
            List<int> _herodatalist = HeroModule.BizHero.SortOriginalHeroList();
            HeroModule.BizHero.SetCurrentHero(_herodatalist[0]); //put the frist hero in
        }
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        HeroInfoWinBiz biz = new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.StarSoul);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Lucky draw jump: the recorded building is HeroHall rather than None, and the scene switches
    /// to the airship at once. The city view then looks at HeroHall, and LuckDrawWin opens from the
    /// look-at callback.
    /// </summary>
    public static bool GotoLuckDraw()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.HeroHall);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
       MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mainStage.AreaConverter.ConvertToAirShipImmediately();
        ILuckDrawData biz = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        ILuckDrawNetwork netBiz = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawNetwork>();
        // The biz is built from the draw data read now, before the look-at starts, and the
        // callback captures that biz.
        LuckDrawBiz luckDrawBiz = new LuckDrawBiz(biz.GetLuckDrawData());
        if (mainStage!=null)
        {
            mainStage.MainCityPresent.LookAtBuilding(BuildingType.HeroHall, delegate
            {
                Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", luckDrawBiz, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
                // Shadow strength is set to 0 right after the window open call, inside the same
                // look-at callback.
                SingletonMonoBehaviour<CityWeatherManager>.Instance.SetShadowStrength(0f);
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mystery store jump: a building level below 1 counts as not unlocked. Only
    /// ItemAcquiringWayWin is closed, so the shop opens over whatever else is showing, and the
    /// handler is added only when OpenGeneraShop reports success.
    /// </summary>
    public static bool GotoMysteryStore()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        BuildingBase biz = mainStage.MainCityBiz.GetBuildingBiz(BuildingType.MysteryStore);
        if (biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo build = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);
            // The building's Name field is itself a language key: it goes through GetLang before
            // being formatted into the BuildingHavenotUnLock text.
            String str = String.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(build.Name));
            GameMessage.TipsMessage(str);
            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
        GeneralShopBiz.OpenGeneraShop(ShopType.MysteryShop, delegate(bool _ok)
        {
            if (_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            }
        });
        return true;
    }

    /// <summary>
    /// Building upgrade jump on the administration hall: unlock is read from
    /// UnStableBuilding.isUnLocked rather than from the level. After recording the hall, the scene
    /// switches to the airship, the city view looks at the hall and BuildingViewWin opens in
    /// Upgrade view.
    /// </summary>
    public static bool GotoBuildingLevelUp()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // The hall's biz has to be an UnStableBuilding for isUnLocked to be read here.
        UnStableBuilding biz = mainStage.MainCityBiz.GetBuildingBiz(BuildingType.AdministrationHall) as UnStableBuilding;
        if (!biz.isUnLocked)
        {
            RefBuildingInfo build = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);
            String str = String.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(build.Name));
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.AdministrationHall);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        mainStage.AreaConverter.ConvertToAirShipImmediately();
        // The building id is cast straight to BuildingType, which relies on building ids matching
        // BuildingType values.
        mainStage.MainCityPresent.LookAtBuilding((BuildingType)biz.buildingData.buildingId);
        BuildingViewBiz viewBiz = new BuildingViewBiz(biz, BuildingViewBiz.ViewType.Upgrade);
        Singleton<UIWindowController>.Instance.OpenWindow("BuildingViewWin", viewBiz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Same as GotoBuildingLevelUp except that BuildingViewWin opens in Station view.
    /// </summary>
    public static bool GotoBuildingStationHero()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        UnStableBuilding biz = mainStage.MainCityBiz.GetBuildingBiz(BuildingType.AdministrationHall) as UnStableBuilding;
        if (!biz.isUnLocked)
        {
            RefBuildingInfo build = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);
            String str = String.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(build.Name));
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.AdministrationHall);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        mainStage.AreaConverter.ConvertToAirShipImmediately();
        mainStage.MainCityPresent.LookAtBuilding((BuildingType)biz.buildingData.buildingId);
        BuildingViewBiz viewBiz = new BuildingViewBiz(biz, BuildingViewBiz.ViewType.Station);
        Singleton<UIWindowController>.Instance.OpenWindow("BuildingViewWin", viewBiz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
        return true;
    }

    /// <summary>
    /// Smelter jump with two gates in order: the Smelter function entry with team level, then the
    /// Smelter building's level, where below 1 means locked. _type, default RecycleWin, reaches the
    /// window through a static field.
    /// </summary>
    public static bool GotoSmelterViewWin(SmelterOpenType _type = SmelterOpenType.RecycleWin)
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Smelter);
        if (!RefFunctionOpen.IsFunctionOpen((int)FunctionOpenDefineEnum.Smelter)
        || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }

        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        BuildingBase biz = mainStage.MainCityBiz.GetBuildingBiz(BuildingType.Smelter);
        if (biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo build = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);
            String str = String.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(build.Name));
            GameMessage.TipsMessage(str);
            return false;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        // smelterDefaultOpenType is static, so the value set here stays in place for later
        // openings of the window that do not set it.
        SmelterViewWin.smelterDefaultOpenType = _type;
        Singleton<UIWindowController>.Instance.OpenWindow("SmelterViewWin", null, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });

        return true;
    }

    /// <summary>
    /// World map jump; it has no effect when the stage is not a MainStage. From the airship,
    /// windows close and the conversion's callback adds the handler; on the world map, QuestWin and
    /// AchievementWin close, MainWin opens and the handler is added at once. Any other area value
    /// ends after the record.
    /// </summary>
    public static void GotoWorldMap()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage == null)
        {
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                mainStage.AreaConverter.ConvertAirShipToWorld(delegate()
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
                Singleton<UIWindowController>.Instance.CloseWindow("AchievementWin", true);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                break;
        }
    }

    /// <summary>
    /// UGC guide jump to a base island: picks the lowest-level base island owned by Enemy or Npc
    /// and opens UGCAttackDeployWin for it on the world map, or shows a tip and returns false when
    /// none exists. An enemy island waits for a successful opponent defence request before anything
    /// else happens; an NPC island is handled at once. True is returned in both cases, whatever the
    /// request later reports.
    /// </summary>
    public static bool GotoUGCGuideBaseIsland()
    {
        WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        bool _foundBaseIsland = false;
        WorldMapModel.UGCIsland _island = null;

        List<WorldMapModel.UGCIsland> _ugcIslandlist = worldMapModel.GetUGCIslandList();
        // Sort reorders the list the model returned, ascending by islandLevel, so the loop meets
        // lower levels first; List.Sort is not stable, so islands of equal level may come in any
        // order.
        _ugcIslandlist.Sort((a, b) => a.islandLevel.CompareTo(b.islandLevel));

        for (int i = 0; i < _ugcIslandlist.Count; i++)
        {
            _island = _ugcIslandlist[i];
            if (_island.islandType == WorldMapModel.IslandType.UgcBaseIsland)
            {
                // Only Enemy and Npc owners qualify, and the first match in level order wins.
                if (_island.belongType == WorldMapModel.IslandBelongType.Enemy || _island.belongType == WorldMapModel.IslandBelongType.Npc)
                {
                    _foundBaseIsland = true;
                    break;
                }
            }
        }

        if (!_foundBaseIsland)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("MLUGCGuideStageUnlock"));
            return false;
        }

        MainStage _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // _island and _ugcRedata are captured by the request callback below; _ugcRedata.fogId is
        // the world-map camera target.
        RefUGCBaseIds _ugcRedata = RefUGCBaseIds.GetRefData(_island.baseId);
        switch (_island.belongType)
        {
            case WorldMapModel.IslandBelongType.Enemy:
                UGCWarModel _model = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>() as UGCWarModel;
                _model.RequestQueryOpponentDefendForm(_island.baseId, delegate(bool _ok)
                {
                    if (_ok)
                    {
                        // Inside the reply: camera first, then record, close all, area switch,
                        // deploy window and handler. Here the camera moves before the airship
                        // conversion, the reverse of the chapter jumps.
                        _mainStage.WorldMapBiz.SetCameraPosition(_ugcRedata.fogId);
                        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                        Singleton<UIWindowController>.Instance.CloseAllWindow();
                        switch (MainStageAreaConverter.CurrentMainStageArea)
                        {
                            case MainStageAreaType.AirShip:
                                _mainStage.AreaConverter.ConvertAirShipToWorld();
                                MainStage _mainStage2 = Singleton<StageMgr>.Instance.Stage as MainStage;
                                if (_mainStage2 != null && _mainStage2.MainCityPresent.viewingBuildingType != BuildingType.None)
                                {
                                    _mainStage2.MainCityPresent.StopLookAtBuildingImmediately(_mainStage2.MainCityPresent.viewingBuildingType);
                                }
                                break;
                            case MainStageAreaType.WorldMap:
                                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                                break;
                        }
                        // The deploy window opens without a callback, so the handler is added
                        // straight after the open call.
                        Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", new UGCAttackDeployBiz(_island.baseId));
                        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                    }
                });
                break;
            case WorldMapModel.IslandBelongType.Npc:
                // NPC islands skip the request and run the same sequence immediately.
                _mainStage.WorldMapBiz.SetCameraPosition(_ugcRedata.fogId);
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                switch (MainStageAreaConverter.CurrentMainStageArea)
                {
                    case MainStageAreaType.AirShip:
                        _mainStage.AreaConverter.ConvertAirShipToWorld();
                        MainStage _mainStage3 = Singleton<StageMgr>.Instance.Stage as MainStage;
                        if (_mainStage3 != null && _mainStage3.MainCityPresent.viewingBuildingType != BuildingType.None)
                        {
                            _mainStage3.MainCityPresent.StopLookAtBuildingImmediately(_mainStage3.MainCityPresent.viewingBuildingType);
                        }
                        break;
                    case MainStageAreaType.WorldMap:
                        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                        break;
                }
                Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", new UGCAttackDeployBiz(_island.baseId));
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                break;
        }
        return true;
    }

    /// <summary>
    /// UGC guide jump to a resource island: the same lowest-level search as the base-island jump,
    /// but for UgcResIsland and with no server request for either owner type.
    /// </summary>
    public static bool GotoUGCGuideResIsland()
    {
        WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        bool _findResource = false;
        WorldMapModel.UGCIsland _selectedIsland = null;

        List<WorldMapModel.UGCIsland> _ugcIslandlist = worldMapModel.GetUGCIslandList();
        // Same in-place, unstable ascending sort by islandLevel as in the base-island jump.
        _ugcIslandlist.Sort((a, b) => a.islandLevel.CompareTo(b.islandLevel));

        for (int i = 0; i < _ugcIslandlist.Count; i++)
        {
            _selectedIsland = _ugcIslandlist[i];
            if (_selectedIsland.islandType == WorldMapModel.IslandType.UgcResIsland)
            {
                if (_selectedIsland.belongType == WorldMapModel.IslandBelongType.Enemy || _selectedIsland.belongType == WorldMapModel.IslandBelongType.Npc)
                {
                    _findResource = true;
                    break;
                }
            }
        }

        if (!_findResource)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("MLUGCResStageUnlock"));
            return false;
        }

        MainStage _mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        RefUGCBaseIds _ugcRedata = RefUGCBaseIds.GetRefData(_selectedIsland.baseId);

        _mainStage.WorldMapBiz.SetCameraPosition(_ugcRedata.fogId);
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                _mainStage.AreaConverter.ConvertAirShipToWorld();
                MainStage _mainStage2 = Singleton<StageMgr>.Instance.Stage as MainStage;
                if (_mainStage2 != null && _mainStage2.MainCityPresent.viewingBuildingType != BuildingType.None)
                {
                    _mainStage2.MainCityPresent.StopLookAtBuildingImmediately(_mainStage2.MainCityPresent.viewingBuildingType);
                }
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                break;
        }
        // The Enemy and Npc branches open the same deploy window for the island's base id; no
        // other owner can reach here, because the search accepts only those two.
        switch (_selectedIsland.belongType)
        {
            case WorldMapModel.IslandBelongType.Enemy
            :
                UGCAttackDeployBiz biz = new UGCAttackDeployBiz(_selectedIsland.baseId);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", biz);
                break;
            case WorldMapModel.IslandBelongType.Npc:
                UGCAttackDeployBiz  npcbiz = new UGCAttackDeployBiz(_selectedIsland.baseId);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", npcbiz);
                break;
        }
        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        return true;
    }

    /// <summary>
    /// Backpack jump with no gate: record, close all, open BackpackWin, then the handler once it is
    /// open.
    /// </summary>
    public static void GotoBackpack()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BackpackWin", null, delegate(UIBaseWindow win){
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    /// <summary>
    /// Friends jump: the biz wraps the FriendModel and starts in ViewFriend mode.
    /// </summary>
    public static void GotoFriend()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        FriendModel _model = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>() as FriendModel;
        FriendListBiz biz = new FriendListBiz(_model, FriendFunctionType.ViewFriend);
        Singleton<UIWindowController>.Instance.OpenWindow("FriendListWin", biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    /// <summary>
    /// Achievement jump with the gate written the other way round: the positive test opens
    /// AchievementWin, and the else branch shows the level tip.
    /// </summary>
    public static void GotoAchievement()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Achievement);
        if (RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Achievement))
            && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= _openRedata.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            AchievementBiz biz = new AchievementBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", biz, delegate(UIBaseWindow win)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            });
        }
        else
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
        }
    }

    /// <summary>
    /// Daily quest jump. When QuestWin is already open it is closed and reopened on the Daily view
    /// while other windows stay; otherwise all windows close first. Either way the handler is added
    /// once QuestWin reports open.
    /// </summary>
    public static void GotoDailyQuest()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.DailyQuest);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.DailyQuest)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return;
        }
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("QuestWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.Daily);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz, delegate(UIBaseWindow win)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            });
        }
        else
        {
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.Daily);
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz, delegate(UIBaseWindow win)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            });
        }
    }

    /// <summary>
    /// Main-line quest jump: the same reopen-or-close-all logic as GotoDailyQuest on the MainLine
    /// view, but with no function gate.
    /// </summary>
    public static void GotoMainLineQuest()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("QuestWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("QuestWin", true);
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.MainLine);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz, delegate(UIBaseWindow win)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            });
        }
        else
        {
            QuestBiz biz = new QuestBiz(QuestBiz.ViewType.MainLine);
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", biz, delegate(UIBaseWindow win)
            {
                Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
            });
        }
    }

    /// <summary>
    /// Recharge jump: the platform manager shows the recharge screen and the handler is added
    /// straight away, without waiting on that screen; always returns true.
    /// </summary>
    public static bool GotoRecharge()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        return true;
    }

    /// <summary>
    /// Energy purchase: refused with a tip when current energy is at or above the absolute limit,
    /// so a limit of 1000 stops it at 1000 or 1200 but not at 999. Otherwise the purchase window
    /// opens over the current screen for the fixed item id in code, with no skip record and no
    /// window closed.
    /// </summary>
    public static void GotoBuyEnergy()
    {
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullTip"));
            return;
        }
        IShopData biz = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(); 
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(biz, 4001);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    /// <summary>
    /// Same as GotoBuyEnergy for vigour, with its own limit, tip key and fixed item id.
    /// </summary>
    public static void GotoBuyVigor()
    {
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"));
            return;
        }
        IShopData biz = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(); 
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(biz, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    /// <summary>
    /// Gold purchase has no limit check: the purchase window opens at once for its fixed item id.
    /// </summary>
    public static void GotoBuyGold()
    {
        IShopData biz = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(); 
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(biz, 4004);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    /// <summary>
    /// Same as GotoBuyGold with a different fixed item id.
    /// </summary>
    public static void GotoBuyPetroleum()
    {
        IShopData biz = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(); 
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(biz, 4010);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    /// <summary>
    /// Reputation shop jump, gated on the Duel entry like GotoAsyncArea: only ItemAcquiringWayWin
    /// is closed, and the handler is added when OpenGeneraShop reports success. Returns true once
    /// the shop call is made, false after the tip.
    /// </summary>
    public static bool GotoReputationShop()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Duel);
        if (RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Duel))
            && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= _openRedata.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.ReputationShop, delegate(bool _ok)
            {
                if (_ok)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                }
            });
            return true;
        }
        else
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
        }
        return false;
    }

    /// <summary>
    /// UGC shop jump gated on the same model test as GotoUgcMyselfBaseBuild, but with no force
    /// option and its own tip key.
    /// </summary>
    public static bool GotoUGCShop()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();

        if (!worldMapModel.IsCanOpenMyselfUgcBase())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UgcShopLockTips"));
            return false;
        }
        else
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.UGCShop, delegate(bool _ok)
            {
                if (_ok)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                }
            });
            return true;
        }
    }

    /// <summary>
    /// Tower shop jump, gated on the TowerPlaceID entry that GotoTower uses; otherwise the same
    /// flow as the reputation shop.
    /// </summary>
    public static bool GotoTowerShop()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.TowerPlaceID);
        if (RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.TowerPlaceID))
            && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= _openRedata.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.TowerShop, delegate(bool _ok)
            {
                if (_ok)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                }
            });
            return true;
        }
        else
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
        }
        return false;
    }

    /// <summary>
    /// Duelist shop jump, gated on DuelistPlaceID; same flow as the other general shops.
    /// </summary>
    public static bool GotoDuelistShop()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.DuelistPlaceID);
        if (RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.DuelistPlaceID))
            && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= _openRedata.TeamLevelNeed)
        {
            Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            GeneralShopBiz.OpenGeneraShop(ShopType.DuelistShop, delegate(bool _ok)
            {
                if (_ok)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                }
            });
            return true;
        }
        else
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
        }
        return false;
    }

    /// <summary>
    /// Guild shop jump with two checks in order: the Activity function entry with team level, then
    /// guild membership. When both fail the level tip is the one shown; a player past the gate but
    /// in no guild gets the NotInGuild tip. Nothing is recorded on either failure.
    /// </summary>
    public static bool GotoGuildShop()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.Activity);
        if (RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.Activity))
            && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= _openRedata.TeamLevelNeed)
        {
            GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            if (guildModel.hasGuild)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
                GeneralShopBiz.OpenGeneraShop(ShopType.GuildShop, delegate(bool _ok)
                {
                    if (_ok)
                    {
                        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                    }
                });
                return true;
            }
            else
            {
                string str = GameMessage.GetLang("NotInGuild");
                GameMessage.TipsMessage(str);
                return false;
            }
        }
        else
        {
            string str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
    }

    /// <summary>
    /// Activity hall jump: after recording and closing all windows, the Lua side is sent the
    /// UIMessage command with the Activity argument through AppFacade, then ResourceWin opens on
    /// the C# side. The handler is added straight away, without waiting for the Lua side.
    /// </summary>
    public static void GotoAcitivityHall()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Activity", null);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
    }

    /// <summary>
    /// Hot shop jump: shop info is requested first, and the whole jump, record included, runs only
    /// in a successful reply, so a failure changes nothing. MainWin is opened under VipShopWin
    /// after all windows close.
    /// </summary>
    public static void GotoHotShop()
    {
        ShopModel _shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        _shopModel.RequestShopInfo(ShopType.HotShop, delegate(bool _ok)
        {
            if (_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                VipShopBiz _biz = new VipShopBiz(ShopType.HotShop);
                Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });
    }

    /// <summary>
    /// Same request-then-open flow as GotoHotShop for the VipHeroShop type.
    /// </summary>
    public static void GotoVipHeroShop()
    {
        ShopModel _shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        _shopModel.RequestShopInfo(ShopType.VipHeroShop, delegate(bool _ok)
        {
            if (_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                VipShopBiz _biz = new VipShopBiz(ShopType.VipHeroShop);
                Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });
    }

    /// <summary>
    /// Same request-then-open flow as GotoHotShop for the VipEquipShop type.
    /// </summary>
    public static void GotoVipEquipShop()
    {
        ShopModel _shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        _shopModel.RequestShopInfo(ShopType.VipEquipShop, delegate(bool _ok)
        {
            if (_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                VipShopBiz _biz = new VipShopBiz(ShopType.VipEquipShop);
                Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });
    }

    /// <summary>
    /// Same request-then-open flow as GotoHotShop for the VipGiftShop type.
    /// </summary>
    public static void GotoVipGiftShop()
    {
        ShopModel _shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        _shopModel.RequestShopInfo(ShopType.VipGiftShop, delegate(bool _ok)
        {
            if (_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                VipShopBiz _biz = new VipShopBiz(ShopType.VipGiftShop);
                Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });
    }

    /// <summary>
    /// Same request-then-open flow as GotoHotShop for the VipUGCShop type.
    /// </summary>
    public static void GotoVipUGCShop()
    {
        ShopModel _shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        _shopModel.RequestShopInfo(ShopType.VipUGCShop, delegate(bool _ok)
        {
            if (_ok)
            {
                Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                VipShopBiz _biz = new VipShopBiz(ShopType.VipUGCShop);
                Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
                {
                    Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
                });
            }
        });
    }

    /// <summary>
    /// Exchange-based shop: VipShopBiz is built from an ExchangeType, and no shop info request is
    /// made before the window opens.
    /// </summary>
    public static void GotoWeaponMaterialShop()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        VipShopBiz _biz = new VipShopBiz(ExchangeType.WeaponMaterial);
        Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    /// <summary>
    /// Same as GotoWeaponMaterialShop for the UGCFragment exchange type.
    /// </summary>
    public static void GotoUGCFragmentShop()
    {
        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        VipShopBiz _biz = new VipShopBiz(ExchangeType.UGCFragment);
        Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz, delegate(UIBaseWindow win)
        {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });
    }

    /// <summary>
    /// Sends the player to a source of an item. The item's produce ids are scanned in order;
    /// entries whose RefItemIndex type is 0 are checked as challenge ids, and the first unlocked
    /// one opens through GotoSinglePlayerChallenge. With no such challenge, ItemAcquiringWayWin
    /// opens for the item instead.
    /// </summary>
    public static void GotoGetItem(int _itemId)
    {
        List<int> _produceIdList = RefUniformItem.GetRefdata(_itemId).ProduceIdList;
        bool _isCanGotoSingleChallenge = false;
        int _singleChallengeId = 0;
        for (int i = 0; i < _produceIdList.Count; i++)
        {
            RefItemIndex _ref = RefItemIndex.GetRefData(_produceIdList[i]);
            if (_ref.type == 0)
            {
                ChapterModel _chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                // E.g. produce ids 2001 then 1005, where only 1005 has type 0 and is unlocked:
                // 2001 is skipped and 1005 is the challenge opened.
                if (_chapterModel.CheckChallengeUnlockForChallengeId(_produceIdList[i]))
                {
                    _singleChallengeId = _produceIdList[i];
                    _isCanGotoSingleChallenge = true;
                    break;
                }
            }
        }
        if (_isCanGotoSingleChallenge)
        {
            // The boolean result is ignored; ItemAcquiringWayWin opens only when the scan above
            // found no unlocked challenge.
            GotoSinglePlayerChallenge(_singleChallengeId);
        }
        else
        {
            // The item id goes through a static field set before the window opens, and as a static
            // it keeps that value after the window closes.
            ItemAcquiringWayWin.ItemId = _itemId;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
        }
    }

    /// <summary>
    /// Star soul draw jump: StarSoul function gate, then a Tavern level check. The scene switches
    /// to the airship before the tavern check, so a locked tavern still leaves the player on the
    /// airship with only a tip.
    /// </summary>
    public static bool GotoStarSoulLuckdraw()
    {
        RefFunctionOpen _openRedata = RefFunctionOpen.GetRefData((int)FunctionOpenDefineEnum.StarSoul);
        if (!RefFunctionOpen.IsFunctionOpen((int)(FunctionOpenDefineEnum.StarSoul)) || Singleton<CharacterMgr>.Instance.TeamLevel.Value < _openRedata.TeamLevelNeed)
        {
            String str = String.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _openRedata.TeamLevelNeed);
            GameMessage.TipsMessage(str);
            return false;
        }
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mainStage.AreaConverter.ConvertToAirShipImmediately();
        BuildingBase biz = mainStage.MainCityBiz.GetBuildingBiz(BuildingType.Tavern);
        if (biz.buildingData.level.Value < 1)
        {
            RefBuildingInfo build = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);
            String str = String.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(build.Name));
            GameMessage.TipsMessage(str);
            return false;
        }

        Singleton<RollBackKeyMgr>.Instance.RecordQuicklySkip(BuildingType.None);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulLuckdrawWin", new StarSoulLuckdrawBiz(), delegate (UIBaseWindow win) {
            Singleton<RollBackKeyMgr>.Instance.TryAddQuicklySkipEscapeHandler();
        });

        return true;
    }

    /// <summary>
    /// to guide player to SDKBinding
    /// </summary>
    public static void GotoSDKBinding()
    {
        Singleton<ThirdPlatformManager>.Instance.ShowBindScene();
    }
}
