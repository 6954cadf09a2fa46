/*
 * Drives one clickable building on the chapter world map, in one of two modes. Bound to a
 * challenge (gamePlayerId -1), it follows the chapter's current challenge id to show or hide a
 * selection effect, draws up to three stars, and on click enters the stage or opens the story
 * window. Bound to a gameplay id, a click opens that play mode through PlayModeSelectionBiz.
 * ShowStage spawns a display actor and later reuses it, ClearActor removes it, and the linked name
 * label is recycled in ClearActor or OnDestroy. InitCtrl must run before clicks, stars or stage
 * display.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;

public class StageBuilding : MonoBehaviour
{
    private UIEventListener mListener;

    ChapterBiz mChapterBiz;

    GameObject mGoSelectedEffect;
    public Actor mActor;
    /// <summary>
    /// -1 means no challenge is bound; ShowStar and ShowStage return early in that case.
    /// </summary>
    public int mBindChallengeId = -1;
    /// <summary>
    /// Set by InitCtrl; -1 selects challenge mode, and any other value is a RefGamePlay id used by
    /// OnClick and SetMesh.
    /// </summary>
    int gamePlayerId;

    public ChapterBuildingNameCtrl nameCtrl;

    public PlayModeSelectionBiz biz;

    /// <summary>
    /// Holds the current-challenge subscription; it is disposed on re-init and in OnDestroy.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    void Awake()
    {
        // The listener is added in Awake so it exists before OnEnable attaches the click handler;
        // the UI3DRemoveEvent handler registered here is removed in OnDestroy.
        mListener = UGUITool.AddMissingComponent<UIEventListener>(gameObject);
        WinMsg.RegisterMsg(WinMsgType.UI3DRemoveEvent, OnUI3DRemoveEvent);
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so enabling the object repeatedly never stacks
        // handlers.
        mListener.onClick += OnClick;
    }

    void OnDisable()
    {
        mListener.onClick -= OnClick;
        if (mActor != null)
        {
            // Stops any sound effects still playing on the display actor while the building is
            // hidden.
            Singleton<SFXPlay>.Instance.Stop(mActor.gameObject);
        }
    }

    public void SetMesh(GamePlayChanllengeMaterialController renderController)
    {
        // Looks up gamePlayerId, so this only works on a gameplay-mode building.
        RefGamePlay gamePlayRef = RefGamePlay.GetRefData(gamePlayerId);
        renderController.SetMaterial(biz.CheckUnLock(gamePlayRef.type));
    }

    void OnDestroy()
    {
        WinMsg.UnregisterMsg(WinMsgType.UI3DRemoveEvent, OnUI3DRemoveEvent);
        UGUITool.DisposeSubscribeList(subscribe);
        if (nameCtrl)
        {
            ChapterBuildingNameCtrlMgr.Reycle(nameCtrl);
            nameCtrl.OnClickEvent -= OnClick;
            nameCtrl = null;
        }
    }

    public void InitCtrl(int challengeId, ChapterBiz chapterBiz, int gamePlayerId = -1, ChapterBuildingNameCtrl _nameCtrl = null)
    {
        mBindChallengeId = challengeId;
        mChapterBiz = chapterBiz;
        if (gamePlayerId == -1)
        {
            // Disposes any earlier subscription first, so calling InitCtrl again leaves exactly
            // one listener.
            UGUITool.DisposeSubscribeList(subscribe);
            subscribe.Add(mChapterBiz.mChapterData.GetCurChallengeId().Subscribe((x) =>
            {
                OnCurChallengeIdChange(x);
            }));
        }

        this.gamePlayerId = gamePlayerId;

        // A label passed in replaces the field without unhooking a previous label; its clicks go
        // to the same OnClick.
        nameCtrl = _nameCtrl;
        if (nameCtrl)
        {
            nameCtrl.OnClickEvent += OnClick;
        }

        biz = new PlayModeSelectionBiz();
        
    }

    public int GetChallengeId()
    {
        return mBindChallengeId;
    }

    public string GetStarPrefabPath()
    {
        RefChallenge refChallengeData = RefChallenge.GetRefdata(mBindChallengeId);
        // Star objects are found by this prefix plus a 1-based index; a prefix P gives P/Stars_01,
        // P/Stars_02 and P/Stars_03.
        return refChallengeData.StarParentName + "/Stars_0";
    }

    public void ShowStar()
    {
        if (mBindChallengeId == -1)
        {
            return;
        }
        int nStar = mChapterBiz.GetChallengeStarData(mBindChallengeId);
        // With zero stars the method returns before the hide loop, so stars shown earlier stay as
        // they were.
        if (nStar < 1)
            return;

        string strStarPrefab = GetStarPrefabPath();
        int i = 0;
        // The counter continues into the second loop; for example, nStar = 2 turns Stars_01 and
        // Stars_02 on and Stars_03 off.
        for (; i < nStar; i++)
        {
            GameObject goStar = transform.Find(strStarPrefab + (i + 1).ToString()).gameObject;
            goStar.SetActive(true);
        }
        for (; i < 3; i++)
        {
            GameObject goStar = transform.Find(strStarPrefab + (i + 1).ToString()).gameObject;
            goStar.SetActive(false);
        }
    }

    public void HideStar()
    {
        string strStarPrefab = GetStarPrefabPath();
        for (int i = 0; i < 3; i++)
        {
            GameObject goStar = transform.Find(strStarPrefab + (i + 1).ToString()).gameObject;
            goStar.SetActive(false);
        }
    }

    void OnClick()
    {
        // Clicks are ignored while the chapter view is showing, and while the world map is zoomed
        // unless a guide is running.
        if (WorldMapChapter.isShow || WorldMapChapter.isShowLast)
        {
            return;
        }
        if (SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InZoom && !Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }
        if (gamePlayerId == -1)
        {
            if (!mChapterBiz.mChapterData.CheckChallengeUnlock(mBindChallengeId))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("StageUnlock"), 200f, 1f);
                return;
            }
            RefChallenge refChallengeData = RefChallenge.GetRefdata(mBindChallengeId);
            // The current challenge id is set before entering, which also triggers
            // OnCurChallengeIdChange on every building subscribed to it.
            mChapterBiz.mChapterData.SetCurChallengeId(mBindChallengeId);
            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ level_cilck");
            GeneralDefine.battleMode = BattleMode.Single;
            DebugScene.LevelId = mBindChallengeId.ToString();
            if (refChallengeData.challengeType != ChapterLevelType.Story)
            {
                SingletonMonoBehaviour<CatGame>.Instance.EnterDefaultStage();
            }
            else
            {
                Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.CloseWindow("MainWin");
                // Setting WorldMapChapter.isShow makes the first guard in OnClick ignore further
                // building clicks.
                WorldMapChapter.isShow = true;
                StoryWinBiz winBiz = new StoryWinBiz(refChallengeData.DialogueIndex);
                Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", winBiz);
            }
        }
        else
        {
            OpenPlayMode(gamePlayerId);
        }

    }

    void OpenPlayMode(int id)
    {
        RefGamePlay gamePlay = RefGamePlay.GetRefData(id);
        biz.OpenPlayMode(gamePlay.type);
    }

    public void ShowStage()
    {
        if (mBindChallengeId == -1)
        {
            return;
        }

        // 显示建筑模型占位（用战斗英雄大厅中出现的英雄）
        RefChallenge refChallengeData = RefChallenge.GetRefdata(mBindChallengeId);
        // The actor is created only once; later calls go to the else branch and just reapply the
        // display settings and animation to the existing actor.
        if (refChallengeData.HeroId != 0 && mActor == null)
        {
            RefActor actorData = RefActor.GetRefData(refChallengeData.HeroId);
            GameObject goPrefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(actorData.ModelId);
            GameObject go = Instantiate(goPrefab);
            UGUITool.SetParentEx(transform, go.transform);
            Actor actor = go.GetComponent<Actor>();
            if (actor)
            {
                // The Actor component is disabled so the model stays a static display and its
                // gameplay update code does not run.
                actor.enabled = false;
            }
            go.transform.localPosition = refChallengeData.HeroPos;
            go.transform.localScale = Vector3.one * refChallengeData.HeroScaler;
            go.name = "Race_" + actorData.ModelId;
            go.transform.localEulerAngles = refChallengeData.HeroRot;
            Actor tmpActor = go.GetComponent<Actor>();
            if (tmpActor == null)
            {
                CatDebugger.LogError("actor==null Race_" + actorData.ModelId);
            }
            else
            {
                if (actorData.Id==117)
                {
                    // For this one actor id, the render layer depends on whether the current guide
                    // step is JingYing.
                    if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.JingYing)
                    {
                        tmpActor.BodyRender.gameObject.layer = Layer.TeamSkillEffectLayer;
                        tmpActor.WeaponRender.gameObject.layer = Layer.TeamSkillEffectLayer;
                    }
                    else
                    {
                        tmpActor.BodyRender.gameObject.layer = Layer.PlayerLayer;
                        tmpActor.WeaponRender.gameObject.layer = Layer.PlayerLayer;
                    }
                }
                tmpActor.Exhibition(true, actorData, ActorMatType.InGame);
                // Swaps in an animator controller built from the hero's animations, then plays the
                // Show state.
                tmpActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(refChallengeData.HeroId, tmpActor.Animator, "NoneShow", "Victory_1");
                tmpActor.Animator.Play("Show");
                tmpActor.donotNeedEffect = true;
            }
            tmpActor.SwitchMatByType(ActorMatType.Map, actorData.ModelId);
            mActor = tmpActor;
            // Static and particle effects under the model are all switched off, including inactive
            // children, so the display shows only the model.
            StaticEffectTag[] listStaticEffect = mActor.GetComponentsInChildren<StaticEffectTag>(true);
            for (int i = 0; i < listStaticEffect.Length; i++)
            {
                listStaticEffect[i].gameObject.SetActive(false);
            }
            ParticleSystem[] listDynamicEffect = mActor.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < listDynamicEffect.Length; i++)
            {
                listDynamicEffect[i].gameObject.SetActive(false);
            }
        }
        else if (refChallengeData.HeroId != 0)
        {
            RefActor actorData = RefActor.GetRefData(refChallengeData.HeroId);
            mActor.Exhibition(true, actorData, ActorMatType.InGame);
            mActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(refChallengeData.HeroId, mActor.Animator, "NoneShow", "Victory_1");
            mActor.Animator.Play("Show");
            mActor.SwitchMatByType(ActorMatType.Map, actorData.ModelId);
            mActor.donotNeedEffect = true;
            Singleton<SFXPlay>.Instance.Stop(mActor.gameObject);
        }
    }


    public void ClearActor()
    {
        if (mActor)
        {
            // Destroyed Unity objects compare equal to null once destruction completes, so a later
            // ShowStage builds a new actor.
            GameObject.Destroy(mActor.gameObject);
        }
        if (nameCtrl)
        {
            ChapterBuildingNameCtrlMgr.Reycle(nameCtrl);
            nameCtrl.OnClickEvent -= OnClick;
            // Clearing the field keeps OnDestroy from recycling the same label a second time.
            nameCtrl = null;
        }
    }

    public void ShowSelectedEffect()
    {
        RefChallenge refChallengeData = RefChallenge.GetRefdata(mBindChallengeId);
        // The effect is made on first use from the challenge's StageEffect path and is only
        // toggled after that; no effect is made when the path is empty.
        if (mGoSelectedEffect != null)
        {
            mGoSelectedEffect.SetActive(true);
        }
        else if (mGoSelectedEffect == null && !string.IsNullOrEmpty(refChallengeData.StageEffect))
        {
            GameObject go = Singleton<SFXPlay>.Instance.Play(gameObject, refChallengeData.StageEffect, 1, true);
            go.transform.localPosition = refChallengeData.EffectPos;
            mGoSelectedEffect = go;
        }
    }

    public void HideSelectedEffect()
    {
        if (mGoSelectedEffect != null)
        {
            mGoSelectedEffect.SetActive(false);
        }
    }

    void OnCurChallengeIdChange(int challengeId)
    {
        // Every building subscribed to the chapter data gets each change, so only the one bound to
        // the new id shows its effect.
        if (challengeId == mBindChallengeId)
        {
            ShowSelectedEffect();
        }
        else
        {
            HideSelectedEffect();
        }
    }

    void OnUI3DRemoveEvent(params object[] _objs)
    {
        // The first argument is a bool: true hides the name label and false shows it again.
        bool b = (bool)_objs[0];
        if (b)
        {
            if (nameCtrl)
            {
                nameCtrl.gameObject.SetActive(false);
            }
        }
        else
        {
            if (nameCtrl)
            {
                nameCtrl.gameObject.SetActive(true);
            }
        }
    }
}
