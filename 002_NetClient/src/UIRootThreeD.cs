/*
 * Singleton root for the 3D UI that sorts windows into canvases by WindowType and toggles its
 * camera and the raycasters of the normal and modal canvases.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRootThreeD : SingletonMonoBehaviour<UIRootThreeD> {
    public Camera       mCamera;
    public Camera       guideCamera;
    public Canvas       normalCanvas;
    public Canvas       modalCanvas;
    public Canvas       tipsCanvas;
    public Canvas       systemCanvas;
    public Canvas       GuideCanvas;
    public GraphicRaycaster normalRaycaster;
    public GraphicRaycaster modalRaycaster;
    protected override void Awake() {    
        base.Awake();
    }
    public void SortWindow(Transform _windowTransform, WindowType _type) {
        // SetParent keeps the world position; types without a case, such as LoadingWindow, keep
        // their current parent.
        switch (_type) {
            case WindowType.Normal: {
                    _windowTransform.SetParent(normalCanvas.transform);
                } break;
            case WindowType.Modal: {
                    _windowTransform.SetParent(modalCanvas.transform);
                } break;
            case WindowType.Tips: {
                    _windowTransform.SetParent(tipsCanvas.transform);
                } break;
            case WindowType.System: {
                    _windowTransform.SetParent(systemCanvas.transform);
                } break;
        }
    }

    /// <summary>
    /// 关闭摄像机的Catch
    /// </summary>
    public void ShutUpCamera()
    {
        mCamera.enabled = false;
        
    }

    /// <summary>
    /// 开启摄像机的Catch
    /// </summary>
    public void OpenCamera()
    {
        mCamera.enabled = true;
    }

    /// <summary>
    /// 关闭窗口响应事件，防止3DUI的情况点击NGUI窗口
    /// </summary>
    public void ShutUpRaycaster()
    {
        // Only the normal and modal canvases lose input; the tips, system and guide canvases are
        // not touched here.
        normalRaycaster.enabled = false;
        modalRaycaster.enabled = false;
    }

    /// <summary>
    /// 开启窗口响应事件
    /// </summary>
    public void OpenRaycaster()
    {
        // While a guide is running the raycasters stay off, so normal and modal windows stay
        // unclickable until this is called again after the guide ends.
        if (Singleton<GameGuideManager>.Instance.InGuiding)
            return;
        normalRaycaster.enabled = true;
        modalRaycaster.enabled = true;
    }
}
