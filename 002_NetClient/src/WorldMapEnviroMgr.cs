/*
 * Moves and zooms the world-map camera rig through one shared flow. Touch input, the public zoom
 * and look-at calls, and map messages only change target values (destMovePos, destZoomZ), and
 * Update eases the rig position and the camera's local z toward them with SmoothDamp before
 * handling input. One finger pans after passing a start tolerance and two fingers pinch-zoom; on
 * release the targets are pulled back inside the current chapter's pan radius and zoom range or,
 * on the open world map, back toward the nearest unlocked chapter. ZoomIn and ZoomOut switch
 * between the world map and a chapter by setting inChapter and inZoom and arming callbacks that
 * UpdateZoom fires near the target, while the SetZoom*State methods snap instantly.
 */
using UnityEngine;
using System;

public class WorldMapEnviroMgr : SingletonMonoBehaviour<WorldMapEnviroMgr>
	{
		public float cameraMaxZoom;                //摄像机最远
		public float cameraMinZoom;                //摄像机最近
		/// <summary>
		/// Sent to shaders as _Curvature only in Start, so later changes to this field do not reach
		/// them.
		/// </summary>
		public float WorldCurvature = 0.000111f;
		
		float curMoveXVel;                         //摄像机运动当前x方向速度
		float curMoveZVel;                         //摄像机运动当前z方向速度
		/// <summary>
		/// Holds moveDamping while SetCurVel swaps in a temporary smoothing time; RestoreCurVal
		/// puts it back.
		/// </summary>
		float moveDampingShadow = 0;
		public int lastChapterId = -1;              //上一次请求的章节城池ID
		/// <summary>
		/// Rig local position at Awake; SetZoomOutState returns the pan to it.
		/// </summary>
		Vector3 originalPos;

        public Vector3 curMovePos;                //摄像机移动当前位置
        public Vector3 destMovePos;
		//操作交互参数
		public float cameraMaxDragDist = 20f;      //摄像机拖拽极限
		/// <summary>
		/// Screen-pixel-to-world factors for panning (Move) and pinch zoom (Z); the min values
		/// apply inside a chapter and the max values on the world map.
		/// </summary>
		public float maxFingerLengthToMove = 0.1f;
		public float minFingerLengthToMove = 0.015f;
        public float maxFingerLengthToZ = 0.1f;
		public float minFingerLengthToZ = 0.01f;
		public float moveDamping = 0.2f;           //地图拖拽缓冲度
		public float zoomDamping = 0.3f;           //地图缩放缓冲度
		public float moveStartTolerance = 10f;	   //判定拖拽的阀值
		public float TwoFingerZoomStartDist = 100f;//判定缩放的阈值
        private Vector3 firstTouchPos = new Vector3();
		private Vector3 lastTouchPos = new Vector3();
		private Vector3 curTouchPos = new Vector3();
		/// <summary>
		/// Gesture in progress: None until decided, Move after the drag tolerance, Scale as soon as
		/// two fingers are down. Only ReleaseHandle resets it, so a pinch cannot turn into a pan
		/// mid-touch.
		/// </summary>
		private WorldCtrlType worldCtrlType = WorldCtrlType.None;
		bool isTouch = false;


		float curZoomZVel;                          //摄像机缩放当前轴向速度
		float curCamPovitRotXVel;
		Transform worldZoomTransform = null;
		public float curZoomZ;                      //缩放摄像机当前Zoom值
		public float destZoomZ;                     //缩放摄像机目标Zoom值
		public float curCamPovitRotX;				//缩放角度的当前值
		public float destCamPovitRotX;				//缩放角度的期望值

		System.Action zoomFinishCallBack = null;     //进入时，镜头缩小至最近结束时的回调
		System.Action zoomFinishOpenWintCallBack = null;  //退出时，镜头扩大至最大时的回调

		/// <summary>
		/// True while a ZoomIn or ZoomOut transition runs; input is ignored and further zoom calls
		/// are rejected until a callback clears it.
		/// </summary>
		bool inZoom = false;
		bool inChapter = false;
		Transform cameraPivot = null;

		public bool isAcceptOperationForChapter = true;
		public bool isAcceptOperation = true;			//是否能接受玩家的操作

		public  ChapterBiz mChapterBiz;


		/// <summary>
		/// Static, so LookAtCurChapter recentres only on the first call in the whole run, not once
		/// per instance.
		/// </summary>
		private static bool firstEnter = true;

		public bool IsAcceptOperation
		{
			get
			{
				return isAcceptOperation;
			}
			set
			{
				// Turning operations on is ignored while a guide runs; turning them off always
				// takes effect.
				if(value&& Singleton<GameGuideManager>.Instance.InGuiding)
				{
					return;
				}
				isAcceptOperation = value;
			}
		}
		
		public Transform CameraPivot
		{
			get
			{
				return cameraPivot;
			}
		}

		public bool InZoom
		{
			get
			{
				return inZoom;
			}
		}

		public bool InChapter
		{
			get
			{
				return inChapter;
			}
		}

		public Transform GetWorldCamera()
		{
			return worldZoomTransform;
		}

		protected  override void Awake()
		{
			base.Awake();
			worldZoomTransform = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot/Main Camera");
			cameraPivot = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot");
			curMovePos = destMovePos = originalPos = this.transform.localPosition;
			curZoomZ = worldZoomTransform.localPosition.z;
			// inChapter is still false here, so the camera starts easing toward cameraMaxZoom from
			// wherever the scene placed it.
			destZoomZ = !inChapter ? cameraMaxZoom : cameraMinZoom;
		}

	
		
		void Start()
		{			
			Shader.SetGlobalVector("_CameraFocalPoint", transform.position);
			Shader.SetGlobalFloat("_Curvature", WorldCurvature);
			MsgSender.RegisterMsg(SendType.AreaChallengeNewPassAniEnd, OnAreaChallengeNewPass);
		}

		void OnDestroy()
		{
			MsgSender.UnregisterMsg(SendType.AreaChallengeNewPassAniEnd, OnAreaChallengeNewPass);
		}

		void Update()
		{
			UpdateMove();
			UpdateZoom();

			// Easing runs every frame; input is skipped when operations are off, unless a guide is
			// running.
			if (IsAcceptOperation == false&&!Singleton<GameGuideManager>.Instance.InGuiding)
				return;
			OperationHandle();
		}
        Vector3 oldPos = Vector3.zero;
		void LateUpdate()
		{
			// Writes the shader global only when the rig has moved, not on every frame.
			if (oldPos != transform.position)
			{
				Shader.SetGlobalVector("_CameraFocalPoint", transform.position);
				oldPos = transform.position;
			}
		}

		void UpdateMove()
		{
			// Stops easing within 0.01 units of the target; y is always forced to 0, so panning
			// stays on the ground plane.
			if (Vector3.Distance(curMovePos, destMovePos) < 0.01)
				return;
            float curMovexSmothVal = Mathf.SmoothDamp(curMovePos.x, destMovePos.x, ref curMoveXVel, moveDamping);
			float curMovezSmothVal = Mathf.SmoothDamp(curMovePos.z, destMovePos.z, ref curMoveZVel, moveDamping);
            curMovePos = new Vector3(curMovexSmothVal, 0, curMovezSmothVal);
			transform.localPosition = this.curMovePos;
		}

		void UpdateZoom()
		{	
			// Two thresholds: the open-window callback fires once within 10 units and clears
			// inZoom, while zoomFinishCallBack waits until within 0.01. Zooming from z = 100 to
			// 20, the first fires once below 30 and the second close to 20. Each callback is
			// cleared after one call, and easing continues either way.
			if (Mathf.Abs(curZoomZ - destZoomZ) < 0.01)
			{
				if (zoomFinishCallBack != null)
				{
					zoomFinishCallBack();
					zoomFinishCallBack = null;
				}	
			}

			if (Mathf.Abs(curZoomZ - destZoomZ) < 10.0f)
			{
				if (zoomFinishOpenWintCallBack != null)
				{
					inZoom = false;
					zoomFinishOpenWintCallBack();//ZoomOut回调					
					zoomFinishOpenWintCallBack = null;
				}
			}

            float zoomSmothZVal = Mathf.SmoothDamp(curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
			curZoomZ = zoomSmothZVal;
			//相机zoom缩放
			worldZoomTransform.localPosition = worldZoomTransform.localPosition.SetZ(curZoomZ);         
		}

		void OperationHandle()
		{		
		if(CrossFadeExample.Instance.InProgress) 
		{
			return;
		}	
		if (inZoom)
		      	return;

            // Input.anyKey is true while any key, mouse button or touch is held; DownHandle runs
            // on every held frame, and ReleaseHandle runs once on the first frame with nothing
            // held.
            if (Input.anyKey)
            {
                isTouch = true;
                DownHandle();
            }
            else if (isTouch)
            {
                isTouch = false;
                ReleaseHandle();
            }

		}

		void DownHandle()
		{									
            // Exactly two touches pinch and exactly one pans; three or more do nothing.
            if (Input.touchCount == 2)
            {
                TwoFingerHandle();
            }

            if (Input.touchCount == 1)
            {
                OneFingerHandle();
            }
		}	

		void OneFingerHandle()
		{
            if (Singleton<GameGuideManager>.Instance.InGuiding)
                return;
			// Once a pinch has started, lifting one finger does not start a pan until full
			// release.
			if (worldCtrlType == WorldCtrlType.Scale)
			{
				return;
			}
			// Input.mousePosition, which Unity also drives from the first touch by default, is
			// mapped onto x/z so that screen y moves along world z.
			curTouchPos.Set(Input.mousePosition.x, 0, Input.mousePosition.y);			
			// Vector3.zero marks that there is no previous touch: the first frame only records the
			// anchor and returns.
			if (lastTouchPos == Vector3.zero)
			{
				firstTouchPos = curTouchPos;
				lastTouchPos = curTouchPos;
				return;
			}
			// A drag starts only after the finger moves more than moveStartTolerance pixels from
			// the first touch; smaller movement keeps the mode None, so the release counts as a
			// click.
			if(Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance && worldCtrlType == WorldCtrlType.None)
			{
				worldCtrlType = WorldCtrlType.Move;	
			}
			
			switch(worldCtrlType)
			{
				case WorldCtrlType.Move:
					// The target moves opposite the finger: a 50-pixel drag to the right on the
					// world map lowers destMovePos.x by 50 × 0.1 = 5.
					destMovePos -= (this.curTouchPos - lastTouchPos) * (inChapter ? minFingerLengthToMove : maxFingerLengthToMove);
					lastTouchPos = curTouchPos;
					break;
			}
		}

		Vector2 firstTouchOne = new Vector2();
		Vector2 firstTouchTwo = new Vector2();
		Vector2 lastTouchOne = new Vector2();
		Vector2 lastTouchTwo = new Vector2();
		Vector2 curTouchOne = new Vector2();
		Vector2 curTouchTwo = new Vector2();
		void TwoFingerHandle()
		{
            if (Singleton<GameGuideManager>.Instance.InGuiding)
                return;
			// Scale is set before the sentinel check, so even the first two-finger frame blocks
			// one-finger panning.
			worldCtrlType = WorldCtrlType.Scale;
			Touch oneFinger = Input.touches[0];	
			Touch twoFinger = Input.touches[1];
			curTouchOne = oneFinger.position;
			curTouchTwo = twoFinger.position;
			
			if (lastTouchOne == Vector2.zero)
			{
				firstTouchOne = curTouchOne;
				firstTouchTwo = curTouchTwo;
				lastTouchOne = curTouchOne;
				lastTouchTwo = curTouchTwo;
				return;
			}		

			float lastDist = Vector2.Distance(lastTouchOne,lastTouchTwo);
			float curDist = Vector2.Distance(curTouchOne,curTouchTwo);
			// Spreading the fingers widens their distance and raises destZoomZ: going from 200 to
			// 260 pixels on the world map adds 60 × 0.1 = 6. The result is then clamped to the
			// chapter's range or the world map's general config range.
			destZoomZ += (curDist - lastDist) * (inChapter ? minFingerLengthToZ : maxFingerLengthToZ);

            if (inChapter)
            {
                RefChapter c = RefChapter.GetRefData(mChapterBiz.mChapterData.GetCurChapterId().Value);
                if (destZoomZ > c.AreaMapMaxInnerDist)
                    destZoomZ = c.AreaMapMaxInnerDist;
                if (destZoomZ < c.AreaMapMinInnerDist)
                    destZoomZ = c.AreaMapMinInnerDist;
            }
            else
            {
                float worldMapMinInnerDist = RefGeneral.GetFloatValue("WorldMapMinInnerDist", 0);
                float worldMapMaxInnerDist = RefGeneral.GetFloatValue("WorldMapMaxInnerDist", 0);
                if (destZoomZ < worldMapMinInnerDist)
                    destZoomZ = worldMapMinInnerDist;
                if (destZoomZ > worldMapMaxInnerDist)
                    destZoomZ = worldMapMaxInnerDist;
            }
			lastTouchOne = curTouchOne;
			lastTouchTwo = curTouchTwo;			
		}	 

		void ReleaseHandle()
		{
            if (Singleton<GameGuideManager>.Instance.InGuiding)
                return;
			// A touch that never became a gesture goes to ClickCheck; a pan or pinch instead gets
			// its spring-back limits.
			if(WorldCtrlType.None == worldCtrlType)
			{
				ClickCheck();
			}

			else
			{
				if(inChapter)
				{
					CheckChapterMoveLimit();
					RefChapter c = RefChapter.GetRefData(mChapterBiz.mChapterData.GetCurChapterId().Value);
                    // Release uses a tighter range than the pinch clamp: the max is pulled in by
                    // AreaMapInnerSpringBack and the min pushed out by AreaMapOuterSpringBack, so
                    // a pinch may overshoot and then ease back. Only one side is checked per
                    // release.
                    float chapterMapMaxInnerDist = c.AreaMapMaxInnerDist - RefGeneral.GetFloatValue("AreaMapInnerSpringBack", 0);
                    if (destZoomZ > chapterMapMaxInnerDist)
                    {
                        destZoomZ = chapterMapMaxInnerDist;
                    }
                    else
                    {

                        float chapterMapMinInnerDist = c.AreaMapMinInnerDist + RefGeneral.GetFloatValue("AreaMapOuterSpringBack", 0);
                        if (destZoomZ < chapterMapMinInnerDist)
                        {
                            destZoomZ = chapterMapMinInnerDist;
                        }
                    }
                    //界面拉远                    
                    if(WorldMapChapter.isChapterPass)
                    {
                        // A pending chapter-pass flag is consumed here and overrides the zoom with
                        // cameraMinZoom.
                        WorldMapChapter.isChapterPass = false;
                        destZoomZ=cameraMinZoom;
                    }
				}
				else
				{
                    BackNearestChapter();
				}
			}
			
			CheckChapterZoomLimit();
			// Resetting the mode and every touch sentinel makes the next press start a fresh
			// gesture.
			worldCtrlType = WorldCtrlType.None;
			lastTouchPos = Vector3.zero;
			lastTouchOne = Vector2.zero;
			lastTouchTwo = Vector2.zero;
		}

        /// <summary>
        /// Looks only at chapters unlocked for the current difficulty. If any lies within
        /// cameraMaxDragDist of the target, nothing changes; otherwise the target is placed on the
        /// circle of that radius around the nearest one, along the current direction. Example:
        /// nearest chapter at the origin and target (30,0,40) at distance 50 with radius 20 gives
        /// (12,0,16).
        /// </summary>
        void BackNearestChapter()
        {
            WorldMapChapter minChapter = null;
            // Chapters 99999 or more away are never chosen.
            float min = 99999;

            for (int i = 0; i < mChapterBiz.mapChapterList.Count; i++)
            {
                WorldMapChapter chapter = mChapterBiz.mapChapterList[i];
                float distance = 0;
                if (chapter == null)
                    continue;
                bool locked = !(mChapterBiz.CheckChapterUnlock(chapter.mBindChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty));
                if (locked) continue;
                distance = Vector3.Distance(chapter.gameObject.transform.localPosition, destMovePos);
                if (distance <= cameraMaxDragDist)
                    return;//不需要回弹
                if (distance < min)
                {
                    minChapter = chapter;
                    min = distance;
                }
            }
            if (minChapter == null)
                return;
            destMovePos = (Vector3.Normalize(destMovePos - minChapter.gameObject.transform.localPosition) * cameraMaxDragDist + minChapter.gameObject.transform.localPosition);
            
        }

		void CheckChapterMoveLimit()
		{
            WorldMapChapter chapter= mChapterBiz.GetCurWorldMapChapter();
            if (chapter == null) return;

			// Same projection as BackNearestChapter, but around the current chapter's CenterPoint
			// with that chapter's own radius.
			if (Vector3.Distance(chapter.CenterPoint, destMovePos) > chapter.cameraMaxDragDist)
				destMovePos = Vector3.Normalize(destMovePos - chapter.CenterPoint) * chapter.cameraMaxDragDist + chapter.CenterPoint;
		}

		void CheckChapterZoomLimit()
		{
		}

		void ClickCheck()
		{
		}

		public void ZoomIn(System.Action _endRecv, System.Action _endRecv2,WorldMapChapter _chapter)
		{
			// Rejected while a transition runs or when already inside a chapter; a null chapter is
			// logged and aborts.
			if (inZoom || inChapter)
				return;

			if (_chapter == null)
			{
				CatDebugger.LogError("当前章节为空");
				return;
			}

            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetDestMovePos(_chapter.gameObject.transform.localPosition);
			destZoomZ = _chapter.mRefChapter.CameraMinZoom;
			// cameraMinZoom is overwritten with the chapter's value, so later isChapterPass resets
			// use this chapter's zoom.
			cameraMinZoom = _chapter.mRefChapter.CameraMinZoom;

			inZoom = true;
			inChapter = true;
			lastTouchPos = Vector3.zero;
			lastTouchOne = Vector2.zero;
			lastTouchTwo = Vector2.zero;
			_chapter.CreateAcotr(false);


	        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();

			// Both callbacks are armed: _endRecv2 fires near the target and clears inZoom, then
			// the lambda opens the region window and calls _endRecv once the zoom is within 0.01.
			zoomFinishOpenWintCallBack = _endRecv2;//ZoomIn回调

		    zoomFinishCallBack = () =>
		    {
                inZoom = false;
                _chapter.openWinAfterAni();//region界面拉近打开区域界面
                  if (_endRecv != null)
		                 _endRecv();
		    };
		}
        
		public void SetZoomOutState()
		{
			// Snaps without easing: camera z, zoom targets and pan are set directly, so UpdateMove
			// and UpdateZoom have nothing left to do.
			worldZoomTransform.localPosition = worldZoomTransform.localPosition.SetZ(cameraMaxZoom);
			destZoomZ = curZoomZ = cameraMaxZoom;
            destMovePos = curMovePos = originalPos;
			inChapter = false;
			inZoom = false;
			isTouch = false;
			lastTouchPos = Vector3.zero;
			lastTouchOne = Vector2.zero;
			lastTouchTwo = Vector2.zero;
			

			// Requires mChapterBiz and a current chapter id, since .Value is read from it.
			MsgSender.SendMsg(SendType.OnLeaveAreaMap, mChapterBiz.mChapterData.GetCurChapterId().Value);
		}

        public void SetZoomInState(WorldMapChapter chapter)
        {            
            // Snaps to the chapter's closest zoom without easing and records it as the current
            // chapter; the pan position and inZoom are left unchanged.
            curZoomZ = chapter.mRefChapter.CameraMinZoom;
            destZoomZ = chapter.mRefChapter.CameraMinZoom;
            cameraMinZoom = chapter.mRefChapter.CameraMinZoom;               
            worldZoomTransform.localPosition = worldZoomTransform.localPosition.SetZ(chapter.mRefChapter.CameraMinZoom);
            inChapter = true; 
            mChapterBiz.mChapterData.SetCurChapterId(chapter.ChapterId);
            lastTouchPos = Vector3.zero;
			lastTouchOne = Vector2.zero;
			lastTouchTwo = Vector2.zero;
        }

        //进入上次主界面的场景
        public void LookLastChapter()
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin",true);
            WorldMapChapter chapter = null;
            chapter = mChapterBiz.GetCurWorldMapChapter();
            if (chapter != null)
            {
                #region
                if (chapter.mRefChapter.ChapterType == WorldBuildType.Dungeon)
                {
                    // For dungeon chapters the current challenge id decides the difficulty;
                    // switching between Normal and Elite also sends the shader-swap message before
                    // DungeonMgr is updated.
                    RefChallenge _challenge = RefChallenge.GetRefdata(mChapterBiz.mChapterData.GetCurChallengeId().Value);
                    mChapterBiz.mChapterData.SetChapterPassChanllenge(_challenge.chapterId, _challenge.challengeType);
                    if (_challenge.challengeType == ChapterLevelType.Elite || _challenge.challengeType == ChapterLevelType.Normal)
                    {
                        if (_challenge.challengeType != Singleton<DungeonMgr>.Instance.ChallengeDifficulty)
                        {
                            WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, _challenge.challengeType);
                            Singleton<DungeonMgr>.Instance.ChallengeDifficulty = _challenge.challengeType;
                        }
                    }
                    WorldMapChapter.mOutOfChallenge = true;
                }
                else if (chapter.mRefChapter.ChapterType == WorldBuildType.GamePlay && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
                {
                    if (!Singleton<UIWindowController>.Instance.IsWindowOpened("ChapterMapWin"))
                        Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                    if (!Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
                        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                }
                #endregion

                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomInState(chapter);
                chapter.CreateAcotr(true);
                 chapter.ShowActor();
            }
        }
		//退出
		public void ZoomOut(System.Action _startRecv,System.Action _endtRecv,System.Action _endtRecv2)
		{
			// Only a running transition blocks this; unlike ZoomIn, it does not require being
			// outside a chapter.
			if (inZoom ) return;


			if (_startRecv != null)
				_startRecv();

			MsgSender.SendMsg(SendType.OnLeaveAreaMap, mChapterBiz.mChapterData.GetCurChapterId().Value);
			destZoomZ = cameraMaxZoom;
			inZoom = true;
			// inChapter drops at the start, so release handling switches to world-map limits while
			// the zoom is still easing out.
			inChapter = false;
			lastTouchPos = Vector3.zero;
			lastTouchOne = Vector2.zero;
			lastTouchTwo = Vector2.zero;
			zoomFinishOpenWintCallBack = _endtRecv2;//ZoomOut回调
			zoomFinishCallBack = () =>
				{
					inZoom = false;
					if (_endtRecv != null)
						_endtRecv();
				};
		}

        //船接收后手动移动镜头
		void OnAreaChallengeNewPass(params object[] objs)
		{
			// Expects a Vector3 as the first argument; any other type makes the unboxing cast
			// throw.
			Vector3 mapPos = (Vector3)objs[0];
            destMovePos = mapPos;
		
        }

        public void SetCurVel(float time)
        {
            // Saves the current damping even when the new time is rejected, and a time below
            // float.Epsilon keeps the old damping. Calling this twice before RestoreCurVal saves
            // the temporary value in place of the earlier one.
            moveDampingShadow = moveDamping;

            if (time < float.Epsilon)
            {
                return;
            }
            moveDamping = time;
        }
        public void RestoreCurVal()
        {
            moveDamping = moveDampingShadow;
        }

        //第一次进入World界面时，显示当前关卡，而不是最上面的关卡
        public void LookAtCurChapter()
        {
            if (firstEnter)
            {
                WorldMapChapter chapter = mChapterBiz.GetCurWorldMapChapter();
                if (chapter != null)
                {
                    destMovePos = chapter.CenterPoint;
                }
                firstEnter = false;
            }
        }

		/// <summary> 寻找一个地图的中心点用于游戏引导 </summary>
		public void LookAtChapter(int chapterId)
		{
            WorldMapChapter chapter = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetWorldMapChapter(chapterId);
			if (chapter != null)
			{
				Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
				Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin"); 
				Singleton<UIWindowController>.Instance.OpenWindow("MainWin"); 
				SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomInState(chapter);
				chapter.ClearActor();
				chapter.CreateAcotr(false);
				chapter.ShowActor();
			}
		}

		public void SetDestMovePos(Vector3 _pos)
		{
			destMovePos = _pos;
		}

		public WorldMapChapter OpenWorldMapChapter(int chapterId)
		{
 
			WorldMapChapter chapter = mChapterBiz.GetWorldMapChapter(chapterId);
			// Unity's object bool check treats a null or destroyed chapter as missing; the result
			// is returned either way, so callers may receive null.
			if(chapter)
			{						
				chapter.OpenWroldMapChapter(chapterId);
			}
			else {
			CatDebugger.LogError("没能找到WorldMapChapter");
			}
			return chapter;
		}
		
	}
