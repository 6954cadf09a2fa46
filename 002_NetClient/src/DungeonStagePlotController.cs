using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonStagePlotController : MonoBehaviour
{
    PlotAssetMgr plotAssetMgr;

    private DungeonStage stage;

    private RefDungeonStagePlot data;

    private LevelStoryWin levelStoryWin;
    private Dictionary<int, DungeonStagePerformerController> performerDict = new Dictionary<int, DungeonStagePerformerController>();

    private List<int> performerIdList = new List<int>();

    bool isInPlot = false;
    public bool isLoading = false;
    public bool isEnd = false;

    public bool isPrePlot = false;

    private bool inEndPlot = false;

    public void Init(DungeonStage _stage)
    {
        stage = _stage;

        Singleton<UIWindowController>.Instance.PreCreateWins("LevelStoryWin");
    }

    public void StartPlot(int _id, bool _isPrePlot = false, bool _inEndPlot = false)
    {
        data = RefDungeonStagePlot.GetRefData(_id);

        isPrePlot = _isPrePlot;

        inEndPlot = _inEndPlot;

        isInPlot = true;

        isEnd = false;

        if (data == null || !isInPlot)
        {
            return;
        }

        SinglePlayerDungeonStage singleStage = stage as SinglePlayerDungeonStage;
        if (singleStage != null)
        {
            singleStage.SetLifeWarnning(false);
        }

        StartCoroutine("Co_StartPlot");
    }

    IEnumerator Co_StartPlot()
    {
        if (1 == data.id)
        {
            LevelStoryWin.isPlayShortOpen = false;
        }
        levelStoryWin = Singleton<UIWindowController>.Instance.OpenWindowSync("LevelStoryWin") as LevelStoryWin;

        stage.SetAllActorActive(false);

        if (false == DebugAsset.Use_AllAssetBundle)
        {

            for (int i = 0; i < data.performerIdList.Count; i++)
            {
                RefDungeonStagePlotPerformer PerformerData = RefDungeonStagePlotPerformer.GetRefData(data.performerIdList[i]);
                if (PerformerData != null)
                {
                    GameObject _go = null;

                    _go = CreatPerformerGo(PerformerData.modelId);
                    if (_go != null)
                    {
                        DungeonStagePerformerController controller = _go.AddMissingComponent<DungeonStagePerformerController>();
                        _go.SetActive(false);
                        _go.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
                        controller.Creat(PerformerData.id);
                        if (performerDict.ContainsKey(PerformerData.id) == false)
                        {
                            performerDict.Add(PerformerData.id, controller);
                            performerIdList.Add(PerformerData.id);
                        }
                    }
                }
            }

        }
        else
        {
            if (1 == data.id)
            {

            }
            else
            {
                OrbitFollowCameraCtrl.Instance.start = false;
                OrbitFollowCameraCtrl.Instance.smoothFollow.transform.localPosition = new Vector3(0f, 0f, -9f);
                stage.PlayCameraAnimFirstFrames(data.cameraAnimationName);
            }

            isLoading = true;
            plotAssetMgr = new GameObject().AddMissingComponent<PlotAssetMgr>();
            for (int i = 0; i < data.performerIdList.Count; i++)
            {
                RefDungeonStagePlotPerformer PerformerData = RefDungeonStagePlotPerformer.GetRefData(data.performerIdList[i]);
                if (PerformerData != null)
                {
                    plotAssetMgr.LoadPlotActorAsync(PerformerData.modelId, PerformerData, CreateActorPlotCallback);
                }
            }

            while (performerIdList.Count < data.performerIdList.Count)
            {
                yield return null;
            }
        }

        isLoading = false;

        levelStoryWin.ShowSkip();

        if (false == DebugAsset.Use_AllAssetBundle)
        {
            if (1 == data.id)
            {
                stage.PlayCameraAnimGoOn(data.cameraAnimationName);
            }
            else
            {
                stage.PlayPlotCameraAnimation(data.cameraAnimationName);
                OrbitFollowCameraCtrl.Instance.start = false;
                OrbitFollowCameraCtrl.Instance.smoothFollow.transform.localPosition = new Vector3(0f, 0f, -9f);
            }
        }
        else
        {
            stage.PlayCameraAnimGoOn(data.cameraAnimationName);
        }

        StartCoroutine("Co_WaitTime", data.twoDPlotBeginTime);

        for (int i = 0; i < data.performerIdList.Count; i++)
        {
            if (performerDict.ContainsKey(data.performerIdList[i]))
            {
                performerDict[data.performerIdList[i]].Play(data.performerIdList[i]);
            }
        }
    }

    private void CreateActorPlotCallback(GameObject _go, RefDungeonStagePlotPerformer _Performerdata)
    {
        if (_go != null)
        {
            DungeonStagePerformerController controller = _go.AddMissingComponent<DungeonStagePerformerController>();
            _go.SetActive(false);
            _go.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
            controller.Creat(_Performerdata.id);
            if (performerDict.ContainsKey(_Performerdata.id) == false)
            {
                performerDict.Add(_Performerdata.id, controller);
                performerIdList.Add(_Performerdata.id);
            }
        }
    }

    IEnumerator Co_WaitTime(float _time)
    {
        yield return new WaitForSeconds(_time);
        StoryWinBiz biz = new StoryWinBiz(data.storyIdList, false, null, SkipPlot, true);
        Singleton<UIWindowController>.Instance.OpenWindowSync("StoryModeNewWin", biz);

        yield return new WaitUntil(() => { return !Singleton<UIWindowController>.Instance.IsWindowOpened("StoryModeNewWin"); });
        stage.SetAllActorActive(true);
        for (int i = 0; i < performerIdList.Count; i++)
        {
            performerDict[performerIdList[i]].gameObject.SetActive(false);
            performerDict[performerIdList[i]].transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
        }


        OrbitFollowCameraCtrl.Instance.start = true;
        OrbitFollowCameraCtrl.Instance.Apply();
        Time.timeScale = 1f;
        
        Singleton<UIWindowController>.Instance.CloseWindow("LevelStoryWin", true);
        ClearCurPlot();

        isInPlot = false;
        isEnd = true;
    }

    public void SkipPlot()
    {
        if (isInPlot)
        {
            StopCoroutine("Co_WaitTime");
            stage.SetAllActorActive(true);
            for (int i = 0; i < performerIdList.Count; i++)
            {
                performerDict[performerIdList[i]].gameObject.SetActive(false);
                performerDict[performerIdList[i]].transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
            }

            Singleton<CameraRoamMgr>.Instance.StopCameraAnim();
            
            OrbitFollowCameraCtrl.Instance.start = true;
            OrbitFollowCameraCtrl.Instance.Apply();
            Time.timeScale = 1f;

            Singleton<UIWindowController>.Instance.CloseWindow("LevelStoryWin", true);

            isInPlot = false;

            if (isPrePlot == true)
            {
                SinglePlayerDungeonStage currentStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
                if (currentStage != null)
                {
                    currentStage.isSkipPrePlot = true;
                }
            }

            if (inEndPlot == true)
            {
                stage.isSkipEndPlot = true;
            }

            stage.SkipPlayPlotCameraAnimation();
            ClearCurPlot();
            isEnd = true;
        }
    }

    GameObject CreatPerformerGo(int _modelId)
    {
        GameObject go = null;
        go = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(_modelId, false));
        if (null == go)
        {
            return null;
        }

        go.transform.position = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.name = string.Format("Race_{0}", _modelId);

        go.AddMissingComponent<SFXEventHelper>();

        Animator _animator = go.transform.GetComponent<Animator>();
        _animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        _animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(string.Format("Exhibition_{0}_Animator_Controller", _modelId));

        SwitchMatByType(_modelId,go);

        return go;
    }

    public void SwitchMatByType(int _ModelId, GameObject _go)
    {
        bool needInstantiate = false;
        string part1 = string.Format("{0}", _ModelId);
        string part2 = string.Format("Game");
        needInstantiate = true;

        SwitchMat(part1, part2, needInstantiate, _go);

    }

    protected void SwitchMat(string _part1, string _part2, bool _needInstantiate, GameObject _go)
    {
        Renderer body = _go.GetChildControl<SkinnedMeshRenderer>(string.Format("Race_{0}", _part1));
        Renderer weapon = _go.GetChildControl<SkinnedMeshRenderer>(string.Format("Race_{0}_Weapon_2", _part1));

        if (body != null)
        {
            if(body.material)
            {
                Singleton<MaterialFactory>.Instance.Release(body.material);
            }

            string str = string.Format("Race_{0}_{1}", _part1, _part2);
            string str_default = str;
            Material sharedMat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(str);
            if (sharedMat != null)
                body.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(str) : sharedMat;
            else
            {
                sharedMat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(str_default);
                if (sharedMat != null)
                    body.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(str_default) : sharedMat;
            }
        }

        if (weapon != null)
        {
            if(weapon.material)
            {
                Singleton<MaterialFactory>.Instance.Release(weapon.material);
            }

            string str = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2");
            Material sharedMat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(str);
            if (sharedMat != null)
                weapon.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(str) : sharedMat;
        }
    }

    private void ClearCurPlot()
    {
        for (int i = 0; i < performerIdList.Count; i++)
        {
            if (performerDict.ContainsKey(performerIdList[i]))
            {
                performerDict[performerIdList[i]].Clear();
            }
        }
        performerDict.Clear();
        performerIdList.Clear();
        if (plotAssetMgr != null)
        {
            if (!inEndPlot)
            {
                plotAssetMgr.UnloadAsset();
            }
            plotAssetMgr.gameObject.Destroy();
        }
    }
}
