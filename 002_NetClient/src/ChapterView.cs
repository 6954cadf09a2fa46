/*
 * Builds and drives the world-map chapter islands that are children of this object, found by each
 * chapter's IslandResourceName. BindChapterArea must run first: it fills the biz's mapChapterList
 * and then subscribes to the current chapter id and team level. Messages then act on that list:
 * difficulty switches toggle islands, entering the world map opens a chapter, and area enter/leave
 * builds or tears down one chapter. An anchor object is moved under whichever island is current,
 * and is created on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UniRx;
/// <summary>
/// 世界地图关卡视图
/// </summary>
public class ChapterView : MonoBehaviour
{
    #region public字段
    /// <summary>
    /// Anchor placed under the current chapter's island; if left null it is loaded, instantiated
    /// and stored by OnCurChapterChange, and OnLeaveAreaMap shows it again.
    /// </summary>
    public GameObject mGoAnchor=null;
    #endregion

    #region private字段

    /// <summary>
    /// Rx subscriptions made in InitWorldMapChapter; they are disposed before resubscribing and in
    /// OnDestroy.
    /// </summary>
    List<System.IDisposable> subscribe = new List<System.IDisposable>();

    private ChapterBiz mChapterBiz = null;
    /// <summary>
    /// One collider per chapter built by CreateChapterArea; this list is never cleared.
    /// </summary>
    private List<SphereCollider> sphereColliderList = new List<SphereCollider>();
    #endregion

    #region public函数

    /// <summary>
    /// WinMsg handlers are registered for the whole lifetime, while the MsgSender area handlers
    /// below only live while enabled.
    /// </summary>
    private void Awake()
    {
        WinMsg.RegisterMsg(WinMsgType.ChapterWorldMapType, SwitchWorldMapChapterType);
        WinMsg.RegisterMsg(WinMsgType.OnEnterWorldMap,OnEnterWorldMap);
    }

    void OnEnable()
    {
        MsgSender.RegisterMsg(SendType.OnEnterAreaMap, OnEnterAreaMap);
        MsgSender.RegisterMsg(SendType.OnLeaveAreaMap, OnLeaveAreaMap);
    }

    void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.OnEnterAreaMap, OnEnterAreaMap);
        MsgSender.UnregisterMsg(SendType.OnLeaveAreaMap, OnLeaveAreaMap);
    }

    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        WinMsg.UnregisterMsg(WinMsgType.ChapterWorldMapType,SwitchWorldMapChapterType);
        WinMsg.UnregisterMsg(WinMsgType.OnEnterWorldMap, OnEnterWorldMap);
    }


    /// <summary>
    /// 开关worldmap的球体碰撞
    /// </summary>
    public void SphereColliderOpen(bool _isop)
    {
        for (int i = 0; i < sphereColliderList.Count; i++)
        {
            sphereColliderList[i].enabled=_isop;
        }
    }
  

    public void BindChapterArea(ChapterBiz chapterBiz)
    {
        mChapterBiz = chapterBiz;
        InitWorldMapChapter();
    }
    #endregion

    #region private函数
    private void InitWorldMapChapter()
    {
        // Key prefix for per-chapter local story records; it is scoped by team name plus server
        // id, and each chapter id is appended to it.
        ChapterModel.StoryRecord = Singleton<CharacterMgr>.Instance.TeamName + Singleton<LoginMgr>.Instance.selectedServer.id + "StoryRecord";
        List<RefChapter> refChapters = mChapterBiz.mChapterData.GetChapterList();
        // The list is rebuilt from scratch because CreateChapterArea appends one entry per
        // chapter.
        mChapterBiz.mapChapterList.Clear();
        // A current chapter id of 0 means no chapter has been chosen yet.
        bool storyFirstOpen = mChapterBiz.mChapterData.GetCurChapterId().Value == 0;
        // The star total is reset before biz.Init is called again for every story chapter.
        mChapterBiz.mChapterData.biz.totalStar = 0;
        for (int i = 0; i < refChapters.Count; i++)
        {

            CreateChapterArea(refChapters[i]);
            if (refChapters[i].ChapterType == WorldBuildType.Chapter)
            {
                // Seeds a record of -1 only for chapters with no saved key, so existing progress
                // is kept.
                if (!LocalSave.HasKey(ChapterModel.StoryRecord + refChapters[i].ChapterId))
                {
                    LocalSave.SetInt(ChapterModel.StoryRecord + refChapters[i].ChapterId, -1);
                }
                if (mChapterBiz.CheckChapterUnlock(refChapters[i].ChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty))
                {
                    if (storyFirstOpen)
                    {
                        // Every unlocked chapter overwrites the id, so the last unlocked one in
                        // list order becomes current; e.g. if chapters 1–3 are unlocked, 3 wins.
                        mChapterBiz.mChapterData.SetCurChapterId(refChapters[i].ChapterId);
                    }
                    transform.Find(refChapters[i].IslandResourceName).gameObject.SetActive(true);
                }
                else
                {
                    transform.Find(refChapters[i].IslandResourceName).gameObject.SetActive(false);
                }
                mChapterBiz.mChapterData.biz.Init(refChapters[i]);
            }
        }
        
        // Disposing first keeps a repeated BindChapterArea from stacking duplicate subscriptions.
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(mChapterBiz.mChapterData.GetCurChapterId().Subscribe(x => this.OnCurChapterChange(x)));
        // The team level value is passed in but ignored; any change only re-evaluates the gameplay
        // challenge island.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => this.OnOpenGamePlayChallenge(x)));
    }
    /// <summary>
    /// 切换副本难度
    /// </summary>
    /// <param name="objs"></param>
    private void SwitchWorldMapChapterType(params object[] objs)
    {
        // objs[0] carries the difficulty as an int, which is cast to ChapterLevelType.
        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = (ChapterLevelType)((int)objs[0]);
        // Only story chapters are considered; the last unlocked one in list order sets
        // curchapterindex.
        List<RefChapter> refChapters = mChapterBiz.mChapterData.GetChapterList();
        int curchapterindex = 0;
        for (int i = 0; i < refChapters.Count; i++)
        {
            RefChapter refChapter = refChapters[i];
            if (refChapter.ChapterType != WorldBuildType.Chapter)
            {
                continue;
            }
            if (mChapterBiz.CheckChapterUnlock(refChapters[i].ChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty))
            {
                transform.Find(refChapters[i].IslandResourceName).gameObject.SetActive(true);
                curchapterindex = i;
            }
            else
            {
                transform.Find(refChapters[i].IslandResourceName).gameObject.SetActive(false);
            } 
        }
        // The current id is taken as list position plus one: with unlocked entries at positions 0,
        // 1 and 2 it becomes 3. If none are unlocked, the index stays 0 and the id becomes 1.
        if (mChapterBiz.mChapterData.GetCurChapterId().Value != curchapterindex + 1)
        {
            mChapterBiz.mChapterData.SetCurChapterId(curchapterindex + 1);
        }
        // The world camera destination is that island's local position.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetDestMovePos(transform.Find(refChapters[curchapterindex].IslandResourceName).gameObject.transform.localPosition);
    }

     /// <summary>
     /// 刷新可开启的玩法副本
     /// </summary>
     /// <param name="objs"></param>
    void OnOpenGamePlayChallenge(params object[] objs)
    {
        // Only the first non-story entry in the list is toggled, because the loop breaks after it.
        bool isopen = mChapterBiz.mChapterData.GetGamePlayChanllgeIsOpen();
        List<RefChapter> refChapters = mChapterBiz.mChapterData.GetChapterList();
        for (int i = 0; i < refChapters.Count; i++)
        {
            RefChapter refChapter = refChapters[i];
            if (refChapter.ChapterType != WorldBuildType.Chapter)
            {
                if (isopen)
                {
                    transform.Find(refChapters[i].IslandResourceName).gameObject.SetActive(true);

                }
                else
                {
                    transform.Find(refChapters[i].IslandResourceName).gameObject.SetActive(false);
                }
                break;
            }
        }
    }

    void OnEnterWorldMap(params object[] objs)
    {
        // objs[0] is used directly as a position in mapChapterList, not matched against ChapterId
        // as GetWorldMapChapter does.
        int chapterId = (int)objs[0];
        mChapterBiz.mapChapterList[chapterId].OpenWroldMapChapter(mChapterBiz.mapChapterList[chapterId].ChapterId);
    }
    //创建每个章节的资源大小
    private void CreateChapterArea(RefChapter _chapterData)
    {
        // Adds WorldMapChapter to an existing child island, or reuses one already there, and
        // copies the camera limits onto it.
        GameObject gocopy = transform.Find(_chapterData.IslandResourceName).gameObject;
        WorldMapChapter _chapter = UGUITool.AddMissingComponent<WorldMapChapter>(gocopy);
        _chapter.cameraMinZoom = _chapterData.CameraMinZoom;
        _chapter.cameraMaxZoom = _chapterData.CameraMaxZoom;
        _chapter.cameraMaxDragDist = _chapterData.CameraMaxDragDist;
		_chapter.CenterPoint = _chapterData.CenterPoint;
        // A new child object carries a world-space position follower and a sphere collider of
        // radius 23, centred 20 units below the island's origin.
        GameObject sphere = new GameObject();
        UGCGoPositionFollow ugcPos = UGUITool.AddMissingComponent<UGCGoPositionFollow>(sphere);
        ugcPos.IsInworld = true;
        SphereCollider sphereCollider= UGUITool.AddMissingComponent<SphereCollider>(sphere);
        sphere.transform.SetParent(gocopy.transform);
        sphere.transform.localPosition=Vector3.zero;
        sphereCollider.center = new Vector3(0, -20, 0);
        sphereCollider.radius = 23f;
        sphereColliderList.Add(sphereCollider);
        // Binding happens before the chapter joins mapChapterList, which GetWorldMapChapter and
        // OnEnterWorldMap search.
        _chapter.BindChapterId(mChapterBiz, _chapterData.ChapterId);
        mChapterBiz.mapChapterList.Add(_chapter);

    }

    private void OnEnterAreaMap(params object[] objs)
    {
        int chapterId = (int)objs[0];
        WorldMapChapter mapChapter = GetWorldMapChapter(chapterId);
        if (mapChapter)
        {
            // An id with no matching chapter is ignored.
            mapChapter.BuildChapter();
        }
    }

    private void OnLeaveAreaMap(params object[] objs)
    {
        int chapterId = (int)objs[0];
        WorldMapChapter mapChapter = GetWorldMapChapter(chapterId);
        if (mapChapter)
        {
            // Teardown runs in this order: actors, then machine, then hide. After that the camera
            // rotation is restored to the chapter's zoom-out X value and the anchor is shown.
            mapChapter.ClearActor();
            mapChapter.StopMachine();
            mapChapter.HideChapter();
            SingletonMonoBehaviour<CrossFadeExample>.Instance.SetWorldCamPovitRot(mapChapter.mRefChapter.CameraZoomOutRotX);
            mGoAnchor.SetActive(true);
        }
    }

    /// <summary>
    /// Linear search by ChapterId; it returns the first match, or null.
    /// </summary>
    private WorldMapChapter GetWorldMapChapter(int chapterId)
    {
        for (int index = 0; index < mChapterBiz.mapChapterList.Count; index++)
        {
            WorldMapChapter _mapChapter = mChapterBiz.mapChapterList[index];
            if (chapterId == _mapChapter.ChapterId)
            {
                return _mapChapter;
            }
        }
        return null;
    }

    private void SwitchAnchorChapter(int targetChapterId)
    {
        // The island is looked up before the null check, so it must exist even when no anchor is
        // set.
        RefChapter _refChapter = RefChapter.GetRefData(targetChapterId);
        GameObject gochapter = transform.Find(_refChapter.IslandResourceName).gameObject;

        if (mGoAnchor == null)
            return;

        // The island goes first and the anchor second, as in OnCurChapterChange, and the anchor's
        // local position then comes from the chapter's AnchorPos.
        UGUITool.SetParentEx(gochapter.transform,mGoAnchor.transform);
        mGoAnchor.transform.localPosition = _refChapter.AnchorPos;
    }

    void OnCurChapterChange(int chapterId)
    {

        // Resolves the id to a position in mapChapterList; ids with no built chapter are ignored.
        int newchapterIndex = -1;
        for (int i = 0; i < mChapterBiz.mapChapterList.Count; i++)
        {
            if (mChapterBiz.mapChapterList[i].ChapterId != chapterId)
            {
                continue;
            }
            newchapterIndex = i;
            break;
        }
        if (newchapterIndex == -1)
        {
            return;
        }
        // An existing anchor is only moved, so the prefab below is instantiated at most once while
        // mGoAnchor stays set.
        if (mGoAnchor != null)
        {
            SwitchAnchorChapter(mChapterBiz.mapChapterList[newchapterIndex].ChapterId);
            return;
        }
        RefChapter _refChapter = RefChapter.GetRefData(mChapterBiz.mapChapterList[newchapterIndex].ChapterId);
        GameObject gochapter = transform.Find(_refChapter.IslandResourceName).gameObject;

        GameObject goTemplete = Singleton<LocalAssetMgr>.Instance.Load_Map("Anchor");
        if (goTemplete == null)
        {
            // A missing template is only logged; execution continues into Instantiate.
            CatDebugger.LogError("加载不到Anchor.prefab,请检查map/prefab目录下是否存在Anchor.prefab");
        }
        GameObject go = GameObject.Instantiate(goTemplete);
        UGUITool.SetParentEx(gochapter.transform, go.transform);
        go.transform.localPosition = _refChapter.AnchorPos;
        go.name = "Anchor";

        mGoAnchor = go;
    }

    #endregion
}
