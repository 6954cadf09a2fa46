/*
 * Places a building name label over its building on the main city camera each frame and fades it
 * by distance and view angle. Init sets the target, offset, text and fade rate and puts the label
 * under the building name container.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingNameCtrl : FollowGameObject {
    public GameObject NameGo;
    public Image imgBg;
    public Text txtName;
    /// <summary>
    /// 背景显示的透明度
    /// </summary>
    public float bgAlpha;
    /// <summary>
    /// 文字显示的透明度
    /// </summary>
    public float txtAlpha;
    private float pixelOffset;
    private float fadeRate = 1;

    private Vector3 prevPosition = Vector3.zero;

    /// <summary>
    /// 初始化显示建筑名字的组件
    /// </summary>
    /// <param name="_name">显示建筑的名字</param>
    /// <param name="_target">建筑的Transform组件</param>
    /// <param name="_offset">Text与建筑的RenderPoint的偏移量</param>
    public void Init(string _name, Transform _target, Vector3 _offset, float _fadeRate) {
        followObj = _target;
        offset = _offset;
        pixelOffset = RefGeneral.GetFloatValue("BuildingTipSuspendedOffset", 0);
        txtName.text = _name;
        fadeRate = _fadeRate;

        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform);
        transform.localScale = Vector3.one;
    }

    protected override void LateUpdate() {
        if (followObj == null) {
            return;
        }

        var screenPos = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.MainCityCamera);
        // Work happens only when the projected position has moved, so with a still camera and
        // target, visibility and alpha keep their last values.
        if (prevPosition != screenPos) {
            prevPosition = transform.position = screenPos;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

            var distance = Vector3.Distance(followObj.position, CameraManager.MainCityCamera.transform.position);
            var dot = Vector3.Dot(CameraManager.MainCityCamera.transform.forward, Vector3.Normalize(followObj.position - CameraManager.MainCityCamera.transform.position));
            // The label is shown when the direction to the building is farther from the camera's
            // forward than the cosine threshold, or when the building is closer than the clip
            // plane; otherwise it is hidden.
            var needClip = dot < Singleton<GeneralDefine>.Instance.BuildingNameClipCos || distance < Singleton<GeneralDefine>.Instance.BuildingNameClipPlane;

            if (!needClip) {
                NameGo.SetActive(false);
                return;
            } else {
                NameGo.SetActive(true);
                var originFadeLength = Singleton<GeneralDefine>.Instance.BuildingNameClipPlane - Singleton<GeneralDefine>.Instance.BuildingNameAlphaPlane;
                // Fades over the band between the alpha plane and the clip plane: with the alpha
                // plane at 60 and the clip plane at 100, distance 60 gives 1, 80 gives 0.5 and 100
                // gives 0.
                var adjustFadeFactor = Mathf.Clamp01(1 - (distance - Singleton<GeneralDefine>.Instance.BuildingNameAlphaPlane) / originFadeLength);
                // The view factor multiplies the square root of the distance factor: dot 0.9,
                // distance factor 0.25 and fade rate 1 give 0.9 × 0.5 = 0.45.
                var smoothFadeFactor = Mathf.Clamp01(dot * Mathf.Sqrt(adjustFadeFactor) / fadeRate);
                imgBg.color = imgBg.color.SetAlpha(bgAlpha * smoothFadeFactor);
                txtName.color = txtName.color.SetAlpha(txtAlpha * smoothFadeFactor);

                return;
            }
        }
    }
}
