/*
 * Keeps the HUD's three canvases pointed at a render camera and lets callers switch pointer
 * hit-testing on the first two. Awake fills in any canvas camera left empty. It prefers the
 * orbit-follow camera when its instance exists and falls back to Camera.main. SetCamera later
 * overrides all three at once. The raycaster properties look up each canvas's GraphicRaycaster on
 * first use and keep it for later calls.
 */
using UnityEngine;
using Debugger = UnityEngine.Debug;
using UnityEngine.UI;


public class HUDRoot : SingletonMonoBehaviour<HUDRoot>
{
    public Canvas canvas01;
    public Canvas canvas02;
    public Canvas canvas03;

    private GraphicRaycaster m_Raycaster01;
    private GraphicRaycaster m_Raycaster02;
    
    public GraphicRaycaster raycaster01
    {
        // Looked up on first access and cached. If the canvas has no GraphicRaycaster, the cached
        // value stays null, so the lookup repeats on every access and null is returned.
        get { return m_Raycaster01 ?? (m_Raycaster01 = canvas01.GetComponent<GraphicRaycaster>()); }
    }

    public GraphicRaycaster raycaster02
    {
        get { return m_Raycaster02 ?? (m_Raycaster02 = canvas02.GetComponent<GraphicRaycaster>()); }
    }

    protected override void Awake()
    {
        base.Awake();
        // A camera already assigned in the scene is kept; only an empty one is filled.
        if(canvas01.worldCamera == null)
        {
            if(OrbitFollowCameraCtrl.Instance != null)
            {
                canvas01.worldCamera = OrbitFollowCameraCtrl.Instance.cam;
            }
            else
            {
                canvas01.worldCamera = Camera.main;
            }
        }
        if (canvas02.worldCamera == null)
        {
            if (OrbitFollowCameraCtrl.Instance != null)
            {
                canvas02.worldCamera = OrbitFollowCameraCtrl.Instance.cam;
            }
            else
            {
                canvas02.worldCamera = Camera.main;
            }
        }
        if (canvas03.worldCamera == null)
        {
            if (OrbitFollowCameraCtrl.Instance != null)
            {
                canvas03.worldCamera = OrbitFollowCameraCtrl.Instance.cam;
            }
            else
            {
                canvas03.worldCamera = Camera.main;
            }
        }
    }

    public void SetCamera(Camera _camera)
    {
        canvas01.worldCamera = _camera;
        canvas02.worldCamera = _camera;
        canvas03.worldCamera = _camera;
    }

    /// <summary>
    /// canvas03 is not touched here, so its input state is left as it was.
    /// </summary>
    public void SetGraphicRaycasterActive(bool _active)
    {
        if(raycaster01!=null)
            raycaster01.enabled = _active;
        if (raycaster02 != null) 
        {
            raycaster02.enabled = _active;
        }
    }

}
