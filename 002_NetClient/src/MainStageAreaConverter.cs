/*
 * Tracks whether the main stage is showing the AirShip or the WorldMap, and switches cameras,
 * raycasters, UI bubbles, windows, building input and music to match. The area is kept in static
 * state, so every instance sees the same value. InitAreaState picks the area from the previous
 * game stage and the dungeon type, then applies the matching view and music layers. Each AirShip
 * or World conversion first runs OnBeginConvert, which closes windows, hides bubbles, blocks
 * building input and raises the transition flag. It then runs OnEnterAirShip or OnEnterWorld,
 * which set the area, reopen windows and clear the flag.
 */
using System;
using UnityEngine;
using LuaFramework;

public class MainStageAreaConverter
{
    #region Delegate
    public delegate void AreaConverterHandler( MainStageAreaType _type );
    #endregion

    #region Variable
    /// <summary>
    /// Per-instance flag. OnBeginConvert sets it and only OnEnterAirShip or OnEnterWorld clear it;
    /// the chapter zoom methods leave it alone.
    /// </summary>
    private bool m_IsInTransitioning = false;
    /// <summary>
    /// Static backing store for AreaConverterEvent. Subscribers stay referenced here until they
    /// remove themselves.
    /// </summary>
    private static AreaConverterHandler s_AreaConverterHandler = null;
    /// <summary>
    /// Area assumed until something assigns CurrentMainStageArea; InitAreaState keeps the old value
    /// for last stages it does not handle.
    /// </summary>
    private static MainStageAreaType s_currentMainStageArea = MainStageAreaType.AirShip;
    #endregion

    #region Event
    /// <summary>
    /// Explicit add/remove so that subscriptions go to the static delegate and survive any
    /// particular converter instance.
    /// </summary>
    public static event AreaConverterHandler AreaConverterEvent
    {
		add
        {
            s_AreaConverterHandler += value;
        }
        remove
        {
            s_AreaConverterHandler -= value;
        }
    }
    #endregion

    #region Property
    private static MainStageAreaType	currentMainStageArea
    {
        get
        {
            return s_currentMainStageArea;
        }

        set
        {
            s_currentMainStageArea = value;
        }
    }

    public static MainStageAreaType CurrentMainStageArea
    {
        get
        {
            return currentMainStageArea;
        }

        // The value is stored before handlers run, so handlers that read CurrentMainStageArea see
        // the new area. Handlers and the SDK call run on every assignment, even when the area does
        // not change.
        set
        {
            currentMainStageArea = value;

            // With no subscribers the delegate is null, so it is only invoked when set.
            if ( s_AreaConverterHandler != null )
                s_AreaConverterHandler( currentMainStageArea );

			// Sends one of two fixed SDK config strings, chosen by whether the new area is
			// AirShip.
			if (currentMainStageArea == MainStageAreaType.AirShip)
			{
				Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild(20,";_;_;1"));
			}
			else
			{
				Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild(20,";_;_;0"));
			}
        }
    }

    public bool isInTransitioning
    {
        get { return m_IsInTransitioning; }
    }
    #endregion

    #region Init
    /// <summary>
    /// Expects StageMgr's current stage to be a MainStage, because its WorldMapPerformanceMgr is
    /// used below to show or hide world building bubbles.
    /// </summary>
    public void InitAreaState()
    {
        GameStage laststage = Singleton<StageMgr>.Instance.GetLastStage();
        // Only Login and Dungeon last stages are handled. Login does nothing, so the area stays at
        // its previous static value.
        switch( laststage )
        {
            case GameStage.Login:
                EnterMainStageFromLogin();
                break;

            case GameStage.Dungeon:
                EnterMainStageFromDungeon( Singleton<DungeonMgr>.Instance.EDungeonType );
                break;

        }

        // The home camera accepts input only in the AirShip. The IsValid check skips this when no
        // HomeCameraMgr exists.
        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = (CurrentMainStageArea == MainStageAreaType.AirShip);
        }

	
        MainStage curMainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        // Applies the view for the chosen area. City and world cameras and raycasters are always
        // toggled as opposite pairs, so only one area takes clicks.
        switch( CurrentMainStageArea )
        {
            case MainStageAreaType.AirShip:
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();

                BuildingController.IsAllBuildingAcceptInput = true;

                ( CameraManager.MainCityCamera ).enabled = true;
                ( CameraManager.MainWorldCamera ).enabled = false;

                ( RayCasterManager.MainCityPhysicRaycaster ).enabled = true;
                ( RayCasterManager.WorldMapPhysicRaycaster ).enabled = false;

                curMainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble( false );
                break;

            case MainStageAreaType.WorldMap:
                SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();

                ( CameraManager.MainCityCamera ).enabled = false;
                ( CameraManager.MainWorldCamera ).enabled = true;

                ( RayCasterManager.MainCityPhysicRaycaster ).enabled = false;
                ( RayCasterManager.WorldMapPhysicRaycaster ).enabled = true;

                curMainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble( true );
                break;
        }

        // Blend passed for the adventure layer. It stays 0 in the AirShip and in Normal WorldMap,
        // and becomes 1 for any other WorldMap difficulty.
        float adventureBlend = 0.0f;
        if (CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            // The transition track gets 0.0 in the AirShip and 1.0 on the WorldMap, the same
            // values OnEnterAirShip and OnEnterWorld pass.
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition", string.Empty), true, 0.0f);
        }
        else if (CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition", string.Empty), true, 1.0f);
            if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Normal)
            {
                adventureBlend = 0.0f;
                SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_adventure", string.Empty), false, adventureBlend);
            }
            else
            {
                adventureBlend = 1.0f;
                SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_adventure", string.Empty), false, adventureBlend);
            }            
        }

        // Cloud and ship layers get -1 in every area. The adventure layer is requested again with
        // adventureBlend: for example WorldMap on a non-Normal difficulty gives transition 1.0,
        // then adventure 1.0 twice.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_cloud", string.Empty), false, -1);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_adventure", string.Empty), false, adventureBlend);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_ship", string.Empty), false, -1);

    }
    #endregion

    #region Public
    /// <summary>
    /// Switches at once, with no animation, and runs the callback synchronously at the end. The
    /// world camera controller is given touch input before OnEnterWorld.
    /// </summary>
    public void ConvertAirShipToWorld( Action _endCallBack = null )
    {
        OnBeginConvert();

        CameraManager.MainCityCamera.enabled = false;
        CameraManager.MainWorldCamera.enabled = true;
		
        MainStage curMainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
				
		// Expects the current stage to be a MainStage.
		curMainStage.WorldMapPerformanceMgr.WorldCameraController.isAcceptTouch = true;
        
        OnEnterWorld();

        if ( _endCallBack != null )
            _endCallBack();
    }

    /// <summary>
    /// Mirror of ConvertAirShipToWorld: the city camera comes back and OnEnterAirShip restores
    /// AirShip input. The callback runs synchronously.
    /// </summary>
    public void ConvertWorldToAirShip( Action _endCallBack = null )
    {
        OnBeginConvert();

        CameraManager.MainCityCamera.enabled = true;
        CameraManager.MainWorldCamera.enabled = false;

        OnEnterAirShip();

        if ( _endCallBack != null )
            _endCallBack();
    }

    /// <summary>
    /// Zooms the world camera into a chapter island; the island builds its actors and opens its
    /// windows when the zoom ends.
    /// </summary>
    public void ConvertWorldToChapter( WorldMapChapter _chapter )
    {
        // Does not call OnBeginConvert or change CurrentMainStageArea, so the area stays WorldMap
        // while inside a chapter.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.ZoomIn( null, null, _chapter );
    }

    /// <summary>
    /// Zooms back out of the chapter island to the whole world map; the callback runs when the zoom
    /// ends.
    /// </summary>
    public void ConvertChapterToWorld( Action _endCallBack )
    {
        // Like ConvertWorldToChapter, this leaves the area and the transition flag unchanged.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.ZoomOut( null, _endCallBack, null );
    }

    /// <summary>
    /// Besides the normal AirShip entry, this resets the home camera transform and reactivates the
    /// city camera's GameObject in case it was deactivated.
    /// </summary>
    public void ConvertToAirShipImmediately()
    {
        OnBeginConvert();
        OnEnterAirShip();

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.ReSetCameraTransform();

        CameraManager.MainCityCamera.gameObject.SetActive(true);
        CameraManager.MainCityCamera.enabled = true;

        BuildingController.IsAllBuildingAcceptInput = true;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }

    /// <summary>
    /// Besides the normal world entry, this reactivates the world camera's GameObject and turns off
    /// home camera input, which OnEnterWorld does not do.
    /// </summary>
    public void ConvertToWorldMapImmediately()
    {
        OnBeginConvert();
        OnEnterWorld();

        CameraManager.MainWorldCamera.gameObject.SetActive(true);
        CameraManager.MainWorldCamera.enabled = true;

        BuildingController.IsAllBuildingAcceptInput = false;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;

    }
    #endregion

    #region Private

    /// <summary>
    /// First step of every AirShip/World conversion. It closes all windows and hides every bubble,
    /// so the Enter methods can reopen just the set their area needs.
    /// </summary>
    private void OnBeginConvert()
    {
        m_IsInTransitioning = true;

        Singleton<UIWindowController>.Instance.CloseAllWindow();

        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();

        BuildingController.IsAllBuildingAcceptInput = false;
    }

    /// <summary>
    /// Assigns the area first, so AreaConverterEvent handlers and the SDK call run before windows
    /// reopen and input is restored.
    /// </summary>
    private void OnEnterAirShip()
    {
        CurrentMainStageArea = MainStageAreaType.AirShip;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");

        // Expects the current stage to be a MainStage, because its ambience and world bubbles are
        // used below.
        MainStage curMainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        curMainStage.PlayAmbienceSound();

        BuildingController.IsAllBuildingAcceptInput = true;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition", string.Empty), false, 0.0f);

        // The flag is cleared within the same call that switches raycasters, so no frame sees it
        // cleared with the old raycaster still active.
        m_IsInTransitioning = false;

        ( RayCasterManager.MainCityPhysicRaycaster ).enabled = true;
        ( RayCasterManager.WorldMapPhysicRaycaster ).enabled = false;

        curMainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble( false );

    }

    /// <summary>
    /// The chapter bubble is shown before the area changes, so event handlers run with it already
    /// visible. Ambience is paused here, where the AirShip entry plays it.
    /// </summary>
    private void OnEnterWorld()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();

        CurrentMainStageArea = MainStageAreaType.WorldMap;

        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");

        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition", string.Empty), false, 1.0f);

        MainStage curMainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        curMainStage.PauseAmbienceSound();

        m_IsInTransitioning = false;

        ( RayCasterManager.MainCityPhysicRaycaster ).enabled = false;
        ( RayCasterManager.WorldMapPhysicRaycaster ).enabled = true;

        curMainStage.WorldMapPerformanceMgr.ShowWorldBuildingBubble( true );
    }

    /// <summary>
    /// Chooses the area and the windows to open for the kind of dungeon just left. Types not listed
    /// open nothing and leave the area unchanged.
    /// </summary>
    private void EnterMainStageFromDungeon( EDungeonType _dungeonType )
    {
        switch( _dungeonType )
        {
            case EDungeonType.LevelChallenge:
                {
                    // Returning from the role-creation stage reports a fixed novice step to the
                    // guide endpoint.
                    if (CreateRoleStage.LastStageIsCreatRoleStage)
                    {
                        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70027);
                    }

                    // The guide flag sends the player to the AirShip once; it is reset right
                    // after, so the next return goes to the WorldMap.
                    if( Singleton<GameGuideManager>.Instance.IsLevelChallengeToAirShip )
                        CurrentMainStageArea = MainStageAreaType.AirShip;
                    else
                        CurrentMainStageArea = MainStageAreaType.WorldMap;
					
					Singleton<GameGuideManager>.Instance.IsLevelChallengeToAirShip = false;

                    // The role-creation return skips everything below: no windows are opened here
                    // and isDungeonOut stays as it was.
                    if (!CreateRoleStage.LastStageIsCreatRoleStage)
                    {
                        // Reopens the stage list at the challenge after the current one for the
                        // same difficulty. StageInfoMgr is initialised with that id before
                        // StageInfoWin opens, and the flag is cleared so this happens once.
                        if (Singleton<DungeonMgr>.Instance.isNextChallenge)
                        {
                            var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                            var chapterId = chapterModel.GetCurChapterId();
                            var curChallengeId = chapterModel.GetCurChallengeId();
                            var nextChallengeId = chapterModel.GetNextChallengeId(curChallengeId,
                                Singleton<DungeonMgr>.Instance.ChallengeDifficulty);
                            StageListBiz bizData = new StageListBiz(chapterId, nextChallengeId);
                            Singleton<UIWindowController>.Instance.OpenWindow("StageListWin", bizData);
                            Singleton<StageInfoMgr>.Instance.Init(nextChallengeId);
                            Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
                            Singleton<DungeonMgr>.Instance.isNextChallenge = false;
                        }
                        else
                        {
                            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                        }
                        Singleton<DungeonMgr>.Instance.isDungeonOut = true;
                        MainStage curMainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                        // Expects the current stage to be a MainStage.
                        curMainStage.WorldMapBiz.PlayStorySecondMode();
                    }
                }
                break;

            // Opens the arena background and asks for a fresh opponent list. The area is left
            // unchanged.
            case EDungeonType.AsyncBattle:
                {				
					Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");
					
					var arenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
					arenaData.RequestOpponentList();
                }
                break;
            // Always lands on the WorldMap. isDungeonOut is set only when not coming from role
            // creation, which instead reports the novice step.
            case EDungeonType.UGCMode:
                {
                    if (CreateRoleStage.LastStageIsCreatRoleStage)
                    {
                        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70027);
                    }
                    else
                    {
                        Singleton<DungeonMgr>.Instance.isDungeonOut = true;
                    }

                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                    CurrentMainStageArea = MainStageAreaType.WorldMap;
                }
                break;
            // These modes only reopen the main windows; the area stays whatever it was.
            case EDungeonType.N_PVE:
            case EDungeonType.BossInvade:
            case EDungeonType.Guild:
			case EDungeonType.N_3V3:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                }
                break;
            // Tower goes back to the tower window.
            case EDungeonType.Tower:
                TowerBiz.OpenTowerWin();
                break;
            
            // Returns to the trials selection window, with the info window opened after it.
            case EDungeonType.Trial:
			{
				Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin");
				Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin");
			}
				break;
            
			case EDungeonType.NewHero:
            {
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            }
			break;
			
            default:
                break;
        }
    }

    /// <summary>
    /// Intentionally empty body: after Login the area keeps its previous value, AirShip unless it
    /// was changed earlier.
    /// </summary>
    private void EnterMainStageFromLogin()
    {

    }
    #endregion
}
