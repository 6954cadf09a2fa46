/*
 * Switches the scene between three areas (a city, a world map and a UGC view), each with its own
 * root object, camera object, camera pivot and lights. Each public Do...Fade method is refused
 * while inProgress is set. Otherwise it starts a coroutine that activates both areas, starts an
 * exit coroutine that moves the leaving camera and an enter coroutine that moves the arriving one,
 * runs a ScreenWipe cross-fade between the two cameras, then deactivates the old area, clears
 * inProgress and invokes the callback. Exit coroutines store the leaving camera's Y position and X
 * rotation, less that trip's IN values, in the Record fields, and the enter coroutines add those
 * back as their end point. Awake must resolve the pivots and light before any transition or Set
 * method runs.
 */
using UnityEngine;
using System.Collections;

public class CrossFadeExample : SingletonMonoBehaviour<CrossFadeExample>
{
    public Camera cityCamera;
    public Camera worldCamera;
    public Camera ugcCamera;

    public GameObject cityGO;
    public GameObject worldGO;
    public GameObject ugcGo;
    public GameObject cityCamGO;
    public GameObject worldGamGO;
    public GameObject ugcGamGo;

    public GameObject cityLights;
    public GameObject worldLights;
    public GameObject masterLight;
    public GameObject ugcLight;
    public AnimationCurve curveIN;
    public AnimationCurve curveOUT;
    /// <summary>
    /// Set when a Do...Fade method accepts a request and cleared near the end of its coroutine;
    /// requests arriving in between are dropped.
    /// </summary>
    private bool inProgress;
    /// <summary>
    /// Holds the last accepted completion callback. The coroutines receive their own copy, so
    /// nulling their parameter leaves this field unchanged.
    /// </summary>
    private System.Action doFadeRecv;
    private Light directionalLight;
    public float fadeTime = 2.0f;         //淡入淡出时间
    public float shadowLerpTime = 0.5f;   //阴影开关时间
    /// <summary>
    /// Degrees per second of rotation around local Y for all four light objects; a value of 2 gives
    /// one full turn every 180 seconds.
    /// </summary>
    public float YSpeed = 2;
    /// <summary>
    /// Replaced in Awake by the directional light's actual shadow strength; the shadow lerps move
    /// between 0 and this value.
    /// </summary>
    private float defaultShadowStrength = 1.0f;

    public float worldCameraPivotPositionYOut, worldCameraPivotPositionYArrive, worldIslandCameraPivotPositionYOut;     //世界地图摄像机聚焦点Y轴位置(远放，近放，补充运动)
    /// <summary>
    /// In each pair, OUT is the value a pivot starts from when entering an area, or ends at when
    /// leaving it. IN is added to the recorded offset to give the other end.
    /// </summary>
    public float city2worldPositionY_OUT, city2worldPositionY_IN, ugc2worldPositionY_OUT, ugc2worldPositionY_IN;        //曲线值（主城进世界，世界进主城）
    public AnimationCurve worldCameraPosCurve;

    public float cityCameraPositionYOut, cityCameraPositionYArrive, cityIslandCameraPositionYOut;       //主城摄像机位置Y轴位置(近放，远放，补充运动)
    public float world2cityPositionY_OUT, world2cityPositionY_IN, ugc2cityPositionY_OUT, ugc2cityPositionY_IN;              //曲线值（世界进主城，主城进世界）
    public AnimationCurve cityCameraPosCurve;

    public float ugcCameraPivotPositionYOut,ugcCameraPivotPositionYArrive,ugcIslandCameraPivotPositionYOut;
    public float city2ugcPositionY_OUT, city2ugcPositionY_IN, world2ugcPositionY_OUT, world2ugcPositionY_IN;            //曲线值（主城进ugc，ugc进主城）
    public AnimationCurve ugcCameraPosCurve;

    public float worldCameraPivotRotationXOut, worldCameraPivotRotationXArrive;           //世界地图摄像机聚焦点x轴角度(近放，远放)
    public float city2worldRotationX_OUT, city2worldRotationX_IN, ugc2worldRotationX_OUT, ugc2worldRotationX_IN;		//曲线值（主城进世界，世界进主城）
    public AnimationCurve worldCameraRotCurve;
    
    public float cityCameraPivotRotationXOut, cityCameraPivotRotationXArrive;             //主城摄像机角度(近放，远放)
    public float world2cityRotationX_OUT, world2cityRotationX_IN, ugc2cityRotationX_OUT, ugc2cityRotationX_IN;			   //曲线值（世界进主城，主城进世界）
    public AnimationCurve CityCameraRotCurve;

    public float ugcCameraPivotRotationXOut, ugcCameraPivotRotationXArrive;
    public float city2ugcRotationX_OUT, city2ugcRotationX_IN, world2ugcRotationX_OUT, world2ugcRotationX_IN;              //曲线值（主城进ugc，ugc进主城）
    public AnimationCurve ugcCameraRotCurve;

    public bool InProgress
    {
        get { return inProgress; }
    }

    /// <summary>
    /// Resolved in Awake from named children of the camera objects; every transition and Set method
    /// moves these.
    /// </summary>
    private GameObject cityCameraPivot;
    private GameObject worldCameraPivot;
    private GameObject ugcCameraPivot;
    /// <summary>
    /// Written by the Exit coroutines as the current value minus that trip's IN value, and read by
    /// the Enter coroutines and the SetIn...State methods. They start at 0, so an Enter with no
    /// earlier Exit of the same area ends at the IN value alone.
    /// </summary>
    private float cityCamRecordPosY=0.0f;
    private float cityCamPivotRecordRotX = 0.0f;
    private float worldCamPivotRecordPosY = 0.0f;
    private float worldCamPivotRecordRotX = 0.0f;
    private float ugcCamPivotRecordPosY = 0.0f;
    private float ugcCamPivotRecordRotX = 0.0f;

    protected override void Awake()
    {
        base.Awake();

        // GetComponentInChildren also searches masterLight itself. If no Light is found, reading
        // shadowStrength on the next line fails.
        directionalLight = masterLight.GetComponentInChildren<Light>();
        defaultShadowStrength = directionalLight.shadowStrength;

        // Child names are used as they stand; the UGC pivot is looked up under a different name
        // from the other two.
        cityCameraPivot = UGUITool.GetChildControl<Transform>(cityCamGO, "CameraPivot").gameObject;
        worldCameraPivot = UGUITool.GetChildControl<Transform>(worldGamGO, "CameraPivot").gameObject;
        ugcCameraPivot = UGUITool.GetChildControl<Transform>(ugcGamGo, "UGC_CameraPivot").gameObject;
    }

    void Start()
    {
        // Overwrites the Inspector value of cityCameraPivotRotationXArrive with HomeCameraMgr's
        // default pivot rotation X before anything else runs.
        cityCameraPivotRotationXArrive = HomeCameraMgr.Instance.DefaultCameraPivotRotation.x;
        Init();
    }
    public void Init()
    {
        // Activates all six area and camera objects at once; SwitchCameraGo narrows this down to a
        // single area.
        cityGO.SetActive(true);
        cityCamGO.SetActive(true);
        worldGO.SetActive(true);
        worldGamGO.SetActive(true);
        ugcGo.SetActive(true);
        ugcGamGo.SetActive(true);
    }

    //灯光自转
    void Update()
    {
        // Scaled by Time.deltaTime so the speed does not depend on frame rate; all four lights
        // share one rotation step per frame.
        Vector3 rotateVector = new Vector3(0, YSpeed, 0) * Time.deltaTime;
        cityLights.transform.Rotate(rotateVector);
        worldLights.transform.Rotate(rotateVector);
        masterLight.transform.Rotate(rotateVector);
        ugcLight.transform.Rotate(rotateVector);
    }
    public void SwitchCameraGo(MainStageAreaType _areaType)
    {
        // Each pair is active only for its area: AirShip selects the city, WorldMap or ChapterMap
        // the world, and UGCOverLook the UGC view. Any other value deactivates all six.
        cityCamGO.SetActive(_areaType == MainStageAreaType.AirShip);
        cityGO.SetActive(_areaType == MainStageAreaType.AirShip);

        worldGamGO.SetActive(_areaType == MainStageAreaType.WorldMap || _areaType == MainStageAreaType.ChapterMap);
        worldGO.SetActive(_areaType == MainStageAreaType.WorldMap || _areaType == MainStageAreaType.ChapterMap);

        ugcGamGo.SetActive(_areaType == MainStageAreaType.UGCOverLook);
        ugcGo.SetActive(_areaType == MainStageAreaType.UGCOverLook);
    }
    public void SetInWorldCameraState()
    {
        // Places the world pivot at the same Y end point that PlayWorldEnter aims at for
        // CityToWorld, without animating. The X rotation is left unchanged.
        worldCameraPivot.transform.localPosition = Unity.SetY(worldCameraPivot.transform.localPosition, worldCamPivotRecordPosY + city2worldPositionY_IN);
    }

    public void SetInUGCMapCameraState()
    {
        // Unlike SetInWorldCameraState, this uses the Arrive fields for both Y and X, each added
        // to the offsets PlayUGCExit last recorded.
        ugcCameraPivot.transform.localPosition = Unity.SetY(ugcCameraPivot.transform.localPosition, ugcCamPivotRecordPosY + ugcCameraPivotPositionYArrive);

        ugcCameraPivot.transform.localEulerAngles = Unity.SetX(ugcCameraPivot.transform.localRotation.eulerAngles, ugcCamPivotRecordRotX + ugcCameraPivotRotationXArrive);
    }

    public void SetWorldCamPovitRot(float rotX)
    {
        worldCameraPivot.transform.localEulerAngles = Unity.SetX(worldCameraPivot.transform.localEulerAngles,rotX);
    }

    public Vector3 GetWorldCamPovitRot()
    {
        // Unity reports local Euler angles in the 0 to 360 range, so a pitch of -10 comes back as
        // 350.
        return worldCameraPivot.transform.localEulerAngles;
    }

    //city=>world
    public void DoMainCityToWorldFade(System.Action _recv)
    {
        // A request made while any transition is running returns at once, and its callback is
        // never called.
        if (inProgress)
            return;

        doFadeRecv = _recv;
        inProgress = true;

        StartCoroutine(CoDoMainCityToWorldFade(doFadeRecv));

    }
    IEnumerator CoDoMainCityToWorldFade(System.Action _recv)
    {
        // Both areas stay active during the fade so that both pivots can move and both cameras can
        // be handed to the wipe.
        cityGO.SetActive(true);
        cityCamGO.SetActive(true);
        worldGO.SetActive(true);
        worldGamGO.SetActive(true);

        // Only the source camera is switched on here; the wipe receives both cameras.
        cityCamera.gameObject.SetActive(true);
        worldCamera.gameObject.SetActive(false);

        Camera from = cityCamera;
        Camera to = worldCamera;

        // Both motion coroutines start at once and each runs for fadeTime, independently of the
        // waits below.
        StartCoroutine(PlayCityExit(CameraTransitionType.CityToWorld));
        StartCoroutine(PlayWorldEnter(CameraTransitionType.CityToWorld));

        // With fadeTime 2 and shadowLerpTime 0.5, the wipe starts after 0.5 s and lasts 1 s. The
        // city is disabled and the callback runs at 1.5 s, while the camera motions continue until
        // 2 s. If fadeTime is below twice shadowLerpTime, the duration passed is negative.
        yield return new WaitForSeconds(shadowLerpTime);
        StartCoroutine(ScreenWipe.use.CrossFadePro(from, to, fadeTime - shadowLerpTime * 2, curveIN));        //淡入
        yield return new WaitForSeconds(fadeTime - shadowLerpTime * 2);

        // Only the leaving city side is disabled; the world objects stay active as the new area.
        cityGO.SetActive(false);
        cityCamGO.SetActive(false);
        inProgress = false;

        // The callback runs after inProgress is cleared, so it can start another transition
        // itself. Nulling _recv clears only this local copy.
        if (_recv != null)
        {
            _recv();
            _recv = null;
        }
    }

    //world=>city
    public void DoWorldToMainCityFade(System.Action _recv)
    {
        if (inProgress)
            return;

        doFadeRecv = _recv;
        inProgress = true;

        StartCoroutine(CoDoWorldToMainCityFade(doFadeRecv));
    }
    IEnumerator CoDoWorldToMainCityFade(System.Action _recv)
    {
        cityGO.SetActive(true);
        cityCamGO.SetActive(true);
        worldGO.SetActive(true);
        worldGamGO.SetActive(true);

        // Mirrors the city-to-world setup with source and target swapped: the world camera is on
        // and the city camera off.
        cityCamera.gameObject.SetActive(false);
        worldCamera.gameObject.SetActive(true);

        Camera from = worldCamera;
        Camera to = cityCamera;

        StartCoroutine(PlayCityEnter(CameraTransitionType.WorldToCity));
        StartCoroutine(PlayWorldExit(CameraTransitionType.WorldToCity));

        yield return new WaitForSeconds(shadowLerpTime);
        // This direction uses curveOUT, whereas city-to-world uses curveIN.
        StartCoroutine(ScreenWipe.use.CrossFadePro(from, to, fadeTime - shadowLerpTime * 2, curveOUT));       //淡出
        yield return new WaitForSeconds(fadeTime - shadowLerpTime * 2);

        // Only the leaving world side is disabled here.
        worldGO.SetActive(false);
        worldGamGO.SetActive(false);
        inProgress = false;

        if (_recv != null)
        {
            _recv();
            _recv = null;
        }
    }

    //city=>ugc
    public void DoMainCityToUGCFade(System.Action actionBegin, System.Action actionEnd)
    {
        if (inProgress)
            return;

        // Only actionEnd is kept in doFadeRecv; actionBegin goes straight to the coroutine.
        doFadeRecv = actionEnd;
        inProgress = true;

        StartCoroutine(CoDoMainCityToUGCFade(actionBegin, doFadeRecv));

    }
    IEnumerator CoDoMainCityToUGCFade(System.Action actionBegin, System.Action actionEnd)
    {
        cityGO.SetActive(true);
        cityCamGO.SetActive(true);
        ugcGo.SetActive(true);
        ugcGamGo.SetActive(true);


        // Runs after both areas are activated, but before the cameras are switched and before
        // PlayCityExit records its start offsets.
        if (actionBegin != null)
        {
            actionBegin();
            actionBegin = null;
        }

        cityCamera.gameObject.SetActive(true);
        ugcCamera.gameObject.SetActive(false);

        Camera from = cityCamera;
        Camera to = ugcCamera;

        StartCoroutine(PlayCityExit(CameraTransitionType.CityToUgc));
        StartCoroutine(PlayUGCEnter(CameraTransitionType.CityToUgc));

        yield return new WaitForSeconds(shadowLerpTime);
        StartCoroutine(ScreenWipe.use.CrossFadePro(from, to, fadeTime - shadowLerpTime * 2, curveIN));        //淡入
        yield return new WaitForSeconds(fadeTime - shadowLerpTime * 2);

        // The same timing as city-to-world: the end comes shadowLerpTime before the motion
        // coroutines finish.
        cityGO.SetActive(false);
        cityCamGO.SetActive(false);
        inProgress = false;

        if (actionEnd != null)
        {
            actionEnd();
            actionEnd = null;
        }
    }

    //ugc=>city
    public void DoUGCToMainCityFade(System.Action _recv)
    {
        if (inProgress)
            return;

        doFadeRecv = _recv;
        inProgress = true;

        StartCoroutine(CoDoUGCToMainCityFade(doFadeRecv));
    }
    IEnumerator CoDoUGCToMainCityFade(System.Action _recv)
    {
        cityGO.SetActive(true);
        cityCamGO.SetActive(true);
        ugcGo.SetActive(true);
        ugcGamGo.SetActive(true);

        ugcCamera.gameObject.SetActive(true);
        cityCamera.gameObject.SetActive(false);

        Camera from = ugcCamera;
        Camera to = cityCamera;

        StartCoroutine(PlayUGCExit(CameraTransitionType.UgcToCity));
        StartCoroutine(PlayCityEnter(CameraTransitionType.UgcToCity));


        yield return new WaitForSeconds(shadowLerpTime);
        StartCoroutine(ScreenWipe.use.CrossFadePro(from, to, fadeTime - shadowLerpTime * 2, curveOUT));       //淡出
        yield return new WaitForSeconds(fadeTime - shadowLerpTime * 2);

        // Only the UGC side is disabled; the city stays active as the new area.
        ugcGo.SetActive(false);
        ugcGamGo.SetActive(false);
        inProgress = false;

        if (_recv != null)
        {
            _recv();
            _recv = null;
        }
    }

    //world=>ugc
    public void DoWorldToUGCFade(System.Action actionBegin, System.Action actionEnd)
    {
        if (inProgress)
            return;

        doFadeRecv = actionEnd;
        inProgress = true;

        StartCoroutine(CoDoWorldToUGCFade(actionBegin, doFadeRecv));
    }
    IEnumerator CoDoWorldToUGCFade(System.Action actionBegin, System.Action actionEnd)
    {
        // The city objects are left as they are; only the world and UGC sides are activated.
        worldGO.SetActive(true);
        worldGamGO.SetActive(true);

        ugcGo.SetActive(true);
        ugcGamGo.SetActive(true);


        // As in city-to-UGC, runs before the cameras are switched and before PlayWorldExit records
        // its offsets.
        if (actionBegin != null)
        {
            actionBegin();
            actionBegin = null;
        }

        worldCamera.gameObject.SetActive(true);
        ugcCamera.gameObject.SetActive(false);

        Camera from = worldCamera;
        Camera to = ugcCamera;

        StartCoroutine(PlayWorldExit(CameraTransitionType.WorldToUgc));
        StartCoroutine(PlayUGCEnter(CameraTransitionType.WorldToUgc));



        // World and UGC trips skip the shadowLerpTime wait. The wipe spans the whole fadeTime, and
        // the old area is disabled at fadeTime, when the motion coroutines also reach their end.
        StartCoroutine(ScreenWipe.use.CrossFadePro(from, to, fadeTime, curveIN));        //淡入
        yield return new WaitForSeconds(fadeTime);
        worldGO.SetActive(false);
        worldGamGO.SetActive(false);

        inProgress = false;

        if (actionEnd != null)
        {
            actionEnd();
            actionEnd = null;
        }
    }

    //ugc=>world
    public void DoUGCToWorldFade(System.Action _recv)
    {
        if (inProgress)
            return;

        doFadeRecv = _recv;
        inProgress = true;

        StartCoroutine(CoDoUGCToWorldFade(doFadeRecv));

    }

    IEnumerator CoDoUGCToWorldFade(System.Action _recv)
    {
        worldGO.SetActive(true);
        worldGamGO.SetActive(true);
        ugcGo.SetActive(true);
        ugcGamGo.SetActive(true);

        ugcCamera.gameObject.SetActive(true);
        worldCamera.gameObject.SetActive(false);

        Camera from = ugcCamera;
        Camera to = worldCamera;

        StartCoroutine(PlayUGCExit(CameraTransitionType.UgcToWorld));
        StartCoroutine(PlayWorldEnter(CameraTransitionType.UgcToWorld));


        // Same timing as world-to-UGC, using curveOUT for the wipe.
        StartCoroutine(ScreenWipe.use.CrossFadePro(from, to, fadeTime, curveOUT));       //淡出
        yield return new WaitForSeconds(fadeTime);

        ugcGo.SetActive(false);
        ugcGamGo.SetActive(false);
        inProgress = false;

        if (_recv != null)
        {
            _recv();
            _recv = null;
        }
    }




    //主灯光插值
    IEnumerator LightCloseLerp()
    {
        // Fades shadowStrength from defaultShadowStrength to 0 over shadowLerpTime, then turns
        // shadows off. With shadowLerpTime 0.5, at lerpTime 0.25 the strength is half the default.
        // Each zero assignment is overwritten by the Lerp on the next line.
        float lerpTime = 0.0f;
        while (lerpTime < shadowLerpTime)
        {
            directionalLight.shadowStrength = 0.0f;
            directionalLight.shadowStrength = Mathf.Lerp(defaultShadowStrength, 0.0f, lerpTime / shadowLerpTime);
            lerpTime += Time.deltaTime;
            yield return null;
        }
        directionalLight.shadowStrength = 0.0f;
        directionalLight.shadows = LightShadows.None;
    }
    IEnumerator LightOpenLerp()
    {
        float lerpTime = 0.0f;
        // Shadows are switched to Hard before the fade-in so the rising strength shows. After the
        // loop, the exact default is restored, because the last loop step lands just short of it.
        directionalLight.shadows = LightShadows.Hard;
        while (lerpTime < shadowLerpTime)
        {
            directionalLight.shadowStrength = 0.0f;
            directionalLight.shadowStrength = Mathf.Lerp(0.0f, defaultShadowStrength, lerpTime / shadowLerpTime);
            lerpTime += Time.deltaTime;
            yield return null;
        }
        directionalLight.shadowStrength = defaultShadowStrength;
    }

    IEnumerator PlayCityEnter(CameraTransitionType type)
    {
        float lerpTime = 0.0f;
        float totalTime = fadeTime;

        float positionYFrom = 0.0f;
        float positionYTo = 0.0f;
        float rotationXFrom = 0.0f;
        float rotationXTo = 0.0f;

        // Only UgcToCity and WorldToCity select values; any other type leaves all four at 0.
        if(type == CameraTransitionType.UgcToCity)
        {
            positionYFrom = ugc2cityPositionY_OUT;
            positionYTo = ugc2cityPositionY_IN;
            rotationXFrom = ugc2cityRotationX_OUT;
            rotationXTo = ugc2cityRotationX_IN;
        }
        else if(type == CameraTransitionType.WorldToCity)
        {
            positionYFrom = world2cityPositionY_OUT;
            positionYTo = world2cityPositionY_IN;
            rotationXFrom = world2cityRotationX_OUT;
            rotationXTo = world2cityRotationX_IN;
        }
        // lerpTime advances after each frame's write, and nothing is written after the loop. The
        // last applied value therefore comes from a fraction just under 1, not exactly 1.
        while (lerpTime < totalTime)
        {
            //摄像机相机坐标插值
            float targetPosY = Mathf.Lerp(positionYFrom, cityCamRecordPosY + positionYTo, cityCameraPosCurve.Evaluate(lerpTime / totalTime));
            // Y moves from positionYFrom toward cityCamRecordPosY + positionYTo as the curve
            // advances. With a recorded offset of 6 and positionYTo 4, the end point is 10.
            cityCamGO.transform.localPosition = Unity.SetY(cityCamGO.transform.localPosition, targetPosY);

            //相机聚焦点角度插值
            float targetRotationX = Mathf.Lerp(rotationXFrom, cityCamPivotRecordRotX + rotationXTo, CityCameraRotCurve.Evaluate(lerpTime / totalTime));
            cityCameraPivot.transform.localEulerAngles = Unity.SetX(cityCameraPivot.transform.localRotation.eulerAngles, targetRotationX);

            lerpTime += Time.deltaTime;
            yield return null;
        }
    }
    IEnumerator PlayCityExit(CameraTransitionType type)
    {
        float lerpTime = 0.0f;
        float totalTime = fadeTime;
      
        float positionYFrom = 0.0f;
        float positionYTo = 0.0f;
        float rotationXFrom = 0.0f;
        float rotationXTo = 0.0f;

        // The city exit reads the same ugc2city and world2city fields that PlayCityEnter uses for
        // the reverse trips, so leaving plays that same path backward.
        if (type == CameraTransitionType.CityToUgc)
        {
            positionYTo = ugc2cityPositionY_IN;
            positionYFrom = ugc2cityPositionY_OUT;
            rotationXTo = ugc2cityRotationX_IN;
            rotationXFrom = ugc2cityRotationX_OUT;
        }
        else if(type == CameraTransitionType.CityToWorld)
        {
            positionYTo = world2cityPositionY_IN;
            positionYFrom = world2cityPositionY_OUT;
            rotationXTo = world2cityRotationX_IN;
            rotationXFrom = world2cityRotationX_OUT;
        }
        // The offset is chosen so that the offset plus positionYTo equals the current Y: with Y 10
        // and positionYTo 4, it stores 6. If the curve runs from 0 at time 0 to 1 at time 1, the
        // exit starts at 10 and ends at positionYFrom, and a later PlayCityEnter ends back at 10.
        cityCamRecordPosY = cityCamGO.transform.localPosition.y - positionYTo;                              //记录起始Y轴数值
        // Taken from localEulerAngles, so the stored X offset reflects Unity's 0 to 360 reading of
        // the angle.
        cityCamPivotRecordRotX = cityCameraPivot.transform.localEulerAngles.x - rotationXTo;                       //记录起始X轴数值
        while (lerpTime < totalTime)
        {

            //摄像机相机坐标插值
            float targetPosY = Mathf.Lerp(positionYFrom, cityCamRecordPosY + positionYTo, cityCameraPosCurve.Evaluate(1 - lerpTime / totalTime));
            // Evaluating the curve at 1 minus the fraction plays the enter motion in reverse,
            // starting from the recorded pose.
            cityCamGO.transform.localPosition = Unity.SetY(cityCamGO.transform.localPosition, targetPosY);

            //相机聚焦点角度插值
            float targetRotationX = Mathf.Lerp(rotationXFrom, cityCamPivotRecordRotX + rotationXTo, CityCameraRotCurve.Evaluate(1 - lerpTime / totalTime));
            cityCameraPivot.transform.localEulerAngles = Unity.SetX(cityCameraPivot.transform.localRotation.eulerAngles, targetRotationX);

            lerpTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator PlayWorldEnter(CameraTransitionType type)
    {
        float lerpTime = 0.0f;
        float totalTime = fadeTime;

        float positionYFrom = 0.0f;
        float positionYTo = 0.0f;
        float rotationXFrom = 0.0f;
        float rotationXTo = 0.0f;

        // CityToWorld and UgcToWorld select values; any other type leaves all four at 0.
        if (type == CameraTransitionType.CityToWorld)
        {
            positionYFrom = city2worldPositionY_OUT;
            positionYTo = city2worldPositionY_IN;
            rotationXFrom = city2worldRotationX_OUT;
            rotationXTo = city2worldRotationX_IN;
        }
        else if (type == CameraTransitionType.UgcToWorld)
        {
            positionYFrom = ugc2worldPositionY_OUT;
            positionYTo = ugc2worldPositionY_IN;
            rotationXFrom = ugc2worldRotationX_OUT;
            rotationXTo = ugc2worldRotationX_IN;
        }
        while (lerpTime < totalTime)
        {
            //摄像机相机坐标插值
            float targetPosY = Mathf.Lerp(positionYFrom, worldCamPivotRecordPosY + positionYTo, worldCameraPosCurve.Evaluate(lerpTime / totalTime));
            worldCameraPivot.transform.localPosition = Unity.SetY(worldCameraPivot.transform.localPosition, targetPosY);

            //相机聚焦点角度插值
            float targetRotationX = Mathf.Lerp(rotationXFrom, worldCamPivotRecordRotX + rotationXTo, worldCameraRotCurve.Evaluate(lerpTime / totalTime));
            worldCameraPivot.transform.localEulerAngles = Unity.SetX(worldCameraPivot.transform.localRotation.eulerAngles, targetRotationX);

            lerpTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator PlayWorldExit(CameraTransitionType type)
    {
        float lerpTime = 0.0f;
        float totalTime = fadeTime;

        float positionYFrom = 0.0f;
        float positionYTo = 0.0f;
        float rotationXFrom = 0.0f;
        float rotationXTo = 0.0f;

        if (type == CameraTransitionType.WorldToCity)
        {
            // The world exit reuses the city2world and ugc2world fields of the reverse enter
            // trips.
            positionYTo = city2worldPositionY_IN;
            positionYFrom = city2worldPositionY_OUT;
            rotationXTo = city2worldRotationX_IN;
            rotationXFrom = city2worldRotationX_OUT;
        }
        else if(type == CameraTransitionType.WorldToUgc)
        {
            positionYTo = ugc2worldPositionY_IN;
            positionYFrom = ugc2worldPositionY_OUT;
            rotationXTo = ugc2worldRotationX_IN;
            rotationXFrom = ugc2worldRotationX_OUT;
        }

        // Same rule as the city exit: the stored offset plus positionYTo equals the pivot's
        // current Y, so PlayWorldEnter can come back to it.
        worldCamPivotRecordPosY = worldCameraPivot.transform.localPosition.y - positionYTo;                              //记录起始Y轴数值
        worldCamPivotRecordRotX = worldCameraPivot.transform.localEulerAngles.x - rotationXTo;                       //记录起始X轴数值
        while (lerpTime < totalTime)
        {
            //摄像机相机坐标插值
            float targetPosY = Mathf.Lerp(positionYFrom, worldCamPivotRecordPosY + positionYTo, worldCameraPosCurve.Evaluate(1 - lerpTime / totalTime));
            // Runs the world enter curves backward from the recorded pose toward the OUT values.
            worldCameraPivot.transform.localPosition = Unity.SetY(worldCameraPivot.transform.localPosition, targetPosY);

            //相机聚焦点角度插值
            float targetRotationX = Mathf.Lerp(rotationXFrom, worldCamPivotRecordRotX + rotationXTo, worldCameraRotCurve.Evaluate(1 - lerpTime / totalTime));
            worldCameraPivot.transform.localEulerAngles = Unity.SetX(worldCameraPivot.transform.localRotation.eulerAngles, targetRotationX);

            lerpTime += Time.deltaTime;
            yield return null;
        }
    }


    IEnumerator PlayUGCEnter(CameraTransitionType type)
    {
        float lerpTime = 0.0f;
        float totalTime = fadeTime;

        float positionYFrom = 0.0f;
        float positionYTo = 0.0f;
        float rotationXFrom = 0.0f;
        float rotationXTo = 0.0f;

        // CityToUgc and WorldToUgc select values; any other type leaves all four at 0.
        if (type == CameraTransitionType.CityToUgc)
        {
            positionYFrom = city2ugcPositionY_OUT;
            positionYTo = city2ugcPositionY_IN;
            rotationXFrom = city2ugcRotationX_OUT;
            rotationXTo = city2ugcRotationX_IN;
        }
        else if(type == CameraTransitionType.WorldToUgc)
        {
            positionYFrom = world2ugcPositionY_OUT;
            positionYTo = world2ugcPositionY_IN;
            rotationXFrom = world2ugcRotationX_OUT;
            rotationXTo = world2ugcRotationX_IN;
        }
        while (lerpTime < totalTime)
        {
            //摄像机相机坐标插值
            float targetPosY = Mathf.Lerp(positionYFrom, ugcCamPivotRecordPosY + positionYTo, ugcCameraPosCurve.Evaluate(lerpTime / totalTime));
            ugcCameraPivot.transform.localPosition = Unity.SetY(ugcCameraPivot.transform.localPosition, targetPosY);

            //相机聚焦点角度插值
            float targetRotationX = Mathf.Lerp(rotationXFrom, ugcCamPivotRecordRotX + rotationXTo, ugcCameraRotCurve.Evaluate(lerpTime / totalTime));
            ugcCameraPivot.transform.localEulerAngles = Unity.SetX(ugcCameraPivot.transform.localRotation.eulerAngles, targetRotationX);

            lerpTime += Time.deltaTime;
            yield return null;
        }
    }
    IEnumerator PlayUGCExit(CameraTransitionType type)
    {
        float lerpTime = 0.0f;
        float totalTime = fadeTime;

        float positionYFrom = 0.0f;
        float positionYTo = 0.0f;
        float rotationXFrom = 0.0f;
        float rotationXTo = 0.0f;

        if (type == CameraTransitionType.UgcToCity)
        {
            // The UGC exit reuses the city2ugc and world2ugc fields of the reverse enter trips.
            positionYTo = city2ugcPositionY_IN;
            positionYFrom = city2ugcPositionY_OUT;
            rotationXTo = city2ugcRotationX_IN;
            rotationXFrom = city2ugcRotationX_OUT;
        }
        else if(type == CameraTransitionType.UgcToWorld)
        {
            positionYTo = world2ugcPositionY_IN;
            positionYFrom = world2ugcPositionY_OUT;
            rotationXTo = world2ugcRotationX_IN;
            rotationXFrom = world2ugcRotationX_OUT;
        }
        // Records the UGC pivot's current Y and X, less this trip's IN values, for PlayUGCEnter
        // and SetInUGCMapCameraState to read later.
        ugcCamPivotRecordPosY = ugcCameraPivot.transform.localPosition.y - positionYTo;                              //记录起始Y轴数值
        ugcCamPivotRecordRotX = ugcCameraPivot.transform.localEulerAngles.x - rotationXTo;                       //记录起始X轴数值
        while (lerpTime < totalTime)
        {

            //摄像机相机坐标插值
            float targetPosY = Mathf.Lerp(positionYFrom, ugcCamPivotRecordPosY + positionYTo, ugcCameraPosCurve.Evaluate(1 - lerpTime / totalTime));
            ugcCameraPivot.transform.localPosition = Unity.SetY(ugcCameraPivot.transform.localPosition, targetPosY);

            //相机聚焦点角度插值
            float targetRotationX = Mathf.Lerp(rotationXFrom, ugcCamPivotRecordRotX + rotationXTo, ugcCameraRotCurve.Evaluate(1 - lerpTime / totalTime));
            // As in the other exits, the rotation curve is evaluated backward, moving the X angle
            // from the recorded pose toward rotationXFrom.
            ugcCameraPivot.transform.localEulerAngles = Unity.SetX(ugcCameraPivot.transform.localRotation.eulerAngles, targetRotationX);

            lerpTime += Time.deltaTime;
            yield return null;
        }
    }
}
