/*
 * Holds the 2D UI's cameras, layered canvases, raycasters and event system, and gives other code
 * switches to place windows and toggle input. Awake looks up five bubble containers under the
 * operation canvas once, and the Show and Hide helpers then toggle them, with building names
 * deferred by a coroutine. SortWindow picks a window's canvas from its WindowType alone. Each
 * frame the Escape key is sent to the rollback manager, which takes the guide path while a guide
 * is running or a functional guide step is pending. BeginInteractiveCapture must run before
 * SendUseInteractiveDataToPhp forwards anything.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class UIRootTwoD : SingletonMonoBehaviour<UIRootTwoD>
{
    public Camera                           mCamera;                // 主摄像机
    public Camera                           guideCamera;            // 新手引导摄像机

    public Canvas                           dungeonEnergy;          //副本体力显示葡萄
    public Canvas                           headUpCanvas1;          //头顶UI1
    public Canvas                           headUpCanvas2;          //头顶UI2
    public Canvas                           headUpCanvas3;          //头顶UI3
    public Canvas                           operationCanvas;        // 操作UI, 空间
    public Canvas                           normalCanvas;           // 普通UI的层级（包括建筑和模态框）
    public Canvas                           modalCanvas;            // 模态UI的层级（最常用，甚至比建筑还要高）
    public Canvas                           tipsCanvas;             // Tips UI的层级（世界消息等）
    public Canvas                           systemCanvas;           // 系统UI的层级（掉线、登录等等，这些可能需要挡住所有的UI。目前的Canvas本身已经极其的复杂，不增加这种情况了）
    public Canvas                           joyStickCanvas;         // 摇杆UI的层级
    public Canvas                           newGuideCanvas;         // 新手引导UI的层级（其实已经遗弃，但是目前还需要等待这个模块的风格修改）

    public GraphicRaycaster                 operationRaycaster;     // 操作UI的射线广播
    public GraphicRaycaster                 normalRaycaster;        // 普通UI的射线广播
    public GraphicRaycaster                 modalRaycaster;         // 模态UI的射线广播
    public GraphicRaycaster                 tipRaycaster;           // Tips UI的射线广播

    public EventSystem                      eventSystem;            // 全局的系统唯1的事件分发器，处理点击的。如果不开启，会导致整个系统无法产生事件
    [System.NonSerialized]
    public GameObject                       mainCityBubbleContainer;//野外地图的名字气泡
    [System.NonSerialized]
    public GameObject                      buildingNameContainer;  //白色霸气主城名字气泡
    [System.NonSerialized]
    public GameObject                      ugcCastleBubbleContainer;//ugc的名字气泡
    [System.NonSerialized]
    public GameObject                      ugcEditOperationContainer;//ugc的建造装饰气泡
    [System.NonSerialized]
    public GameObject                      chapterBubbleContainer; // 章节名字气泡
    private InteractiveCapture             interactiveCapture;
    protected override void Awake()
    {
        base.Awake();
        // Transform.Find returns null for a missing child, so each of these lines throws if the
        // operation canvas lacks that exact child name, and the containers can be used only after
        // Awake has run.
        mainCityBubbleContainer = operationCanvas.transform.Find("MainCityBubble").gameObject;
        buildingNameContainer = operationCanvas.transform.Find("BuildingName").gameObject;
        ugcCastleBubbleContainer = operationCanvas.transform.Find("UGCBubble").gameObject;
        ugcEditOperationContainer = operationCanvas.transform.Find("UGCOperation").gameObject;
        chapterBubbleContainer = operationCanvas.transform.Find("ChapterBubble").gameObject;
    }

    /// <summary>
    /// 排序窗口
    /// </summary>
    public void SortWindow(Transform _windowTransform , WindowType _type)
    {
        // Each type maps to one canvas, and a WindowType not listed here leaves the window's
        // parent unchanged. SetParent with one argument keeps the world position, so the window's
        // layout relative to the new canvas may shift.
        if (_type == WindowType.Normal)
        {
            _windowTransform.SetParent(normalCanvas.transform);
        }
        else if (_type == WindowType.Modal)
        {
            _windowTransform.SetParent(modalCanvas.transform);
        }
        else if (_type == WindowType.Tips)
        {
            _windowTransform.SetParent(tipsCanvas.transform);
        }
        else if (_type == WindowType.System)
        {
            _windowTransform.SetParent(systemCanvas.transform);
        }
    }

    public void ShutUpEventSystem()
    {
        // With the event system disabled, no UI pointer or click events are dispatched until
        // OpenEventSystem is called.
        eventSystem.enabled = false;
    }

    public void OpenEventSystem()
    {
        eventSystem.enabled = true;
    }

    public void ShutUpCamera()
    {
        mCamera.enabled = false;
    }

    public void OpenCamera()
    {
        mCamera.enabled = true;
    }

    public void ShutUpRaycaster()
    {
        // Only the operation, normal and modal raycasters are switched here, so the tips raycaster
        // stays as it is.
        operationRaycaster.enabled = false;
        normalRaycaster.enabled = false;
        modalRaycaster.enabled = false;
    }

    public bool IsShutUpRaycaster()
    {
        return (operationRaycaster.enabled && normalRaycaster.enabled && modalRaycaster.enabled);
    }

    public void OpenRaycaster()
    {
        // 防止新手引导关闭的过程中堆栈关系错乱,导致引导对应的消息ID开启射线或者关闭射线
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }
        // Because of the early return above, raycasters disabled during a guide stay disabled
        // until this is called again after the guide has ended.
        operationRaycaster.enabled = true;
        normalRaycaster.enabled = true;
        modalRaycaster.enabled = true;
    }

    public void OpenPiexPerfect()
    {
        // Pixel snapping is toggled on the four window canvases only, and the operation, head-up,
        // joystick and guide canvases keep their own setting.
        normalCanvas.pixelPerfect = true;
        modalCanvas.pixelPerfect = true;
        tipsCanvas.pixelPerfect = true;
        systemCanvas.pixelPerfect = true;
    }

    public void ShutUpPiexPerfect()
    {
        normalCanvas.pixelPerfect = false;
        modalCanvas.pixelPerfect = false;
        tipsCanvas.pixelPerfect = false;
        systemCanvas.pixelPerfect = false;
    }

    public void ShowMainCityBubble()
    {
        // activeInHierarchy is false whenever a parent is inactive, so Show may call
        // SetActive(true) on an object that is already active itself. Hide does nothing while the
        // parent is off, which leaves the container active for when the parent comes back.
        if (!mainCityBubbleContainer.activeInHierarchy)
        {
            mainCityBubbleContainer.SetActive(true);
        }
    }

    public void HideMainCityBubble()
    {
        if (mainCityBubbleContainer.activeInHierarchy)
        {
            mainCityBubbleContainer.SetActive(false);
        }
    }

    public void ShowBuildingName()
    {
        // The change is not applied at once but one frame later, through the coroutine.
        StartCoroutine(CO_ShowBubble());
    }

    public void HideBuildingName()
    {
        StartCoroutine(CO_HideBubble());
    }

    public void ShowChapterBubble()
    {
        if (!chapterBubbleContainer.activeInHierarchy)
        {
            chapterBubbleContainer.SetActive(true);
        }
    }

    public void HideChapterBubble()
    {
        if (chapterBubbleContainer.activeInHierarchy)
        {
            chapterBubbleContainer.SetActive(false);
        }
    }


    IEnumerator CO_ShowBubble()
    {
        // Because of the one-frame wait, the check reads the container's state on the next frame
        // rather than at the time of the call.
        yield return null;
        if (!buildingNameContainer.activeInHierarchy)
        {
            buildingNameContainer.SetActive(true);
        }
    }

    IEnumerator CO_HideBubble()
    {
        yield return null;
        if (buildingNameContainer.activeInHierarchy)
        {
            buildingNameContainer.SetActive(false);
        }
    }

    public void ShowUGCBubble()
    {
        if (!ugcCastleBubbleContainer.activeInHierarchy)
        {
            ugcCastleBubbleContainer.SetActive(true);
        }
    }

    public void HideUGCBubble()
    {
        if (ugcCastleBubbleContainer.activeInHierarchy)
        {
            ugcCastleBubbleContainer.SetActive(false);
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Ordinary rollback happens only when no guide is running and no functional guide step
            // is pending. Otherwise Escape goes to the guide's rollback.
            if(!Singleton<GameGuideManager>.Instance.InGuiding && Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.None)
            {
                Singleton<RollBackKeyMgr>.Instance.RollBack();
            }
            else
            {
                Singleton<RollBackKeyMgr>.Instance.GuideRollBack();
            }
        }
    }

    // 建筑拖动交互
    // 交互抓取
    public void BeginInteractiveCapture()
    {
        // The component is kept in interactiveCapture. Until this runs the field is null, and
        // SendUseInteractiveDataToPhp ignores every call.
        interactiveCapture = gameObject.AddMissingComponent<InteractiveCapture>();
        interactiveCapture.CheckServerSwitch();        
    }

    public void SendUseInteractiveDataToPhp(GameObject _go)
    {
        if (interactiveCapture != null)
        {
            interactiveCapture.SendUseInteractiveDataToPhp(_go);
        }
    }
}
