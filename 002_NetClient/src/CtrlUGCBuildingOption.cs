/*
 * Shows a floating panel of up to three option buttons attached to a scene object in the UGC edit
 * view, and keeps a pool of these panels. A caller takes a panel from
 * UGCBuildingOptionCtrlMgr.RequireOptionCtrl, calls InitController to reparent it and set the
 * object to follow, then calls SetOperationCallBack to choose which buttons appear, and returns
 * the panel with ReycleOptionCtrl. While the close-up camera is enabled, LateUpdate moves the
 * panel over the followed object every frame. Button clicks run whichever callbacks the last
 * SetOperationCallBack stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGCBuildingOptionCtrl : FollowGameObject
{
    public Button btn01;
    public Button btn02;
    public Button btn03;
    public Image imgBg01;
    public Image imgBg02;

    private Image img01;
    private Image img02;
    private Image img03;

    private Action optionCallBack01;
    private Action optionCallBack02;
    private Action optionCallBack03;

    /// <summary>
    /// Caches the button images and wires the click listeners once. The listeners read the callback
    /// fields at click time, so later SetOperationCallBack calls take effect without rewiring.
    /// </summary>
    private void Awake()
    {
        img01 = btn01.image;
        img02 = btn02.image;
        img03 = btn03.image;
        btn01.onClick.AddListener(Btn01_OnClick);
        btn02.onClick.AddListener(Btn02_OnClick);
        btn03.onClick.AddListener(Btn03_OnClick);
    }

    public void InitController(Transform _target, Vector3 _localOffset)
    {
        transform.SetParent(UIRootTwoD.Instance.ugcEditOperationContainer.transform);
        followObj = _target;
        localOffset = _localOffset;
    }

    /// <summary>
    /// A null callback hides its button, so any subset of the three can be shown. An empty icon
    /// name leaves the image's current sprite in place; on a reused panel that is whatever an
    /// earlier call set.
    /// </summary>
    public void SetOperationCallBack(Action _callBack01, Action _callBack02, Action _callBack03, string _icon01, string _icon02, string _icon03)
    {
        int count = 0;

        optionCallBack01 = _callBack01;
        optionCallBack02 = _callBack02;
        optionCallBack03 = _callBack03;

        if (_callBack01 != null)
        {
            btn01.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(_icon01))
            {
                RefIcon.SetSprite(img01, _icon01);
            }
            count++;
        }
        else
        {
            btn01.gameObject.SetActive(false);
        }

        if (_callBack02 != null)
        {
            btn02.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(_icon02))
            {
                RefIcon.SetSprite(img02, _icon02);
            }
            count++;
        }
        else
        {
            btn02.gameObject.SetActive(false);
        }

        if (_callBack03 != null)
        {
            btn03.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(_icon03))
            {
                RefIcon.SetSprite(img03, _icon03);
            }
            count++;
        }
        else
        {
            btn03.gameObject.SetActive(false);
        }

        // Zero or one visible button uses imgBg01, and two or three use imgBg02. For example,
        // callbacks (a, null, b) give count 2 and the second background.
        if (count < 2)
        {
            imgBg01.gameObject.SetActive(true);
            imgBg02.gameObject.SetActive(false);
        }
        else
        {
            imgBg01.gameObject.SetActive(false);
            imgBg02.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The panel does not move while the close-up camera is disabled, so it stays where it was last
    /// placed. The world point is followObj.position plus offset, converted with
    /// UI3DWidgetManager.WorldToUgui. The local z is then zeroed before localOffset is added, which
    /// keeps the panel on the canvas plane apart from any z in localOffset.
    /// </summary>
    protected override void LateUpdate()
    {
        if (followObj != null && CameraManager.UGCCloseUpCamera.enabled)
        {
            transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.UGCCloseUpCamera);
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                transform.localPosition.y,
                0) + localOffset;
        }
    }

    /// <summary>
    /// Drops the callbacks so a destroyed panel holds no references to the caller's delegates.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        optionCallBack01 = null;
        optionCallBack02 = null;
        optionCallBack03 = null;
    }

    private void Btn01_OnClick()
    {
        if (optionCallBack01 != null)
        {
            optionCallBack01();
        }
    }

    private void Btn02_OnClick()
    {
        if (optionCallBack02 != null)
        {
            optionCallBack02();
        }
    }

    private void Btn03_OnClick()
    {
        if (optionCallBack03 != null)
        {
            optionCallBack03();
        }
    }
}

public class UGCBuildingOptionCtrlMgr
{
    /// <summary>
    /// Prefab loaded on the first request and reused for every later one.
    /// </summary>
    private static GameObject OPTION_CTRL;

    private static WidgetPool<UGCBuildingOptionCtrl> OPTION_CTRL_POOL = new WidgetPool<UGCBuildingOptionCtrl>(5);

    public static UGCBuildingOptionCtrl RequireOptionCtrl()
    {
        UGCBuildingOptionCtrl optionCtrl = null;

        if (OPTION_CTRL == null)
        {
            OPTION_CTRL = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCBuildingOptionControl", false, true);
        }

        optionCtrl = UI3DWidgetManager.Require<UGCBuildingOptionCtrl>(OPTION_CTRL_POOL, OPTION_CTRL);

        // Returns null with a warning when the pool cannot supply the component, so callers must
        // check the result.
        if (optionCtrl == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return optionCtrl;
    }

    /// <summary>
    /// Hands the panel back to the pool shared by all requests, so RequireOptionCtrl can hand it
    /// out again.
    /// </summary>
    public static void ReycleOptionCtrl(UGCBuildingOptionCtrl _optionCtrl)
    {
        OPTION_CTRL_POOL.Recycle(_optionCtrl, false);
    }
}
