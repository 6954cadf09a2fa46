using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers for the UGUI hierarchy: control lookup by path, raycast blocking, reparenting, the UI
/// roots and small material and rect utilities. GetChildControl, AddMissingComponent and the
/// raycast switches are also extension methods, so "go.GetChildControl&lt;Text&gt;(path)" and
/// "UGUITool.GetChildControl&lt;Text&gt;(go, path)" are the same call. The parent always comes first.
/// </summary>
public static class UGUITool
{
    #region 控件查找

    /// <summary>
    /// Finds the child at _path ("A/B/C", relative to _parent) and returns its T. An empty path
    /// means _parent itself. A missing child or component is logged and gives null.
    /// </summary>
    public static T GetChildControl<T>(this GameObject _parent, string _path) where T : Component
    {
        if (_parent == null)
        {
            CatDebugger.LogError(StringUtil.StringBuild("GetChildControl<", typeof(T).Name, ">: parent is null, path ", _path));
            return null;
        }
        return GetChildControl<T>(_parent.transform, _path);
    }

    public static T GetChildControl<T>(this Component _parent, string _path) where T : Component
    {
        if (_parent == null)
        {
            CatDebugger.LogError(StringUtil.StringBuild("GetChildControl<", typeof(T).Name, ">: parent is null, path ", _path));
            return null;
        }
        Transform root = _parent.transform;
        Transform child = string.IsNullOrEmpty(_path) ? root : root.Find(_path);
        if (child == null)
        {
            CatDebugger.LogError(StringUtil.StringBuild("GetChildControl<", typeof(T).Name, ">: ", root.name, " has no child ", _path));
            return null;
        }
        T control = child.GetComponent<T>();
        if (control == null)
        {
            CatDebugger.LogWarning(StringUtil.StringBuild("GetChildControl: ", root.name, "/", _path, " has no ", typeof(T).Name));
        }
        return control;
    }

    /// <summary>
    /// Returns the T already on the object, or adds one.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject _go) where T : Component
    {
        T component = _go.GetComponent<T>();
        if (component == null)
        {
            component = _go.AddComponent<T>();
        }
        return component;
    }

    public static T AddMissingComponent<T>(this Component _component) where T : Component
    {
        return AddMissingComponent<T>(_component.gameObject);
    }

    /// <summary>
    /// An EffectCtrl is a Component and also converts to its GameObject; this takes its object.
    /// </summary>
    public static T AddMissingComponent<T>(this EffectCtrl _effect) where T : Component
    {
        return AddMissingComponent<T>(_effect.gameObject);
    }

    /// <summary>
    /// The first T on _go or on one of its parents, nearest first; null when there is none.
    /// </summary>
    public static T FindInParents<T>(GameObject _go) where T : Component
    {
        if (_go == null)
        {
            return null;
        }
        for (Transform t = _go.transform; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// The top of the hierarchy _transform belongs to (itself when it has no parent).
    /// </summary>
    public static Transform GetRootParent(Transform _transform)
    {
        Transform root = _transform;
        while (root.parent != null)
        {
            root = root.parent;
        }
        return root;
    }
    #endregion

    #region 射线开关

    /// <summary>
    /// The seconds a control blocked in its own click waits before it takes clicks again.
    /// </summary>
    private const float DoubleClickGuardTime = 0.5f;

    /// <summary>
    /// The objects blocked without a time in the frame untimedBlockFrame (a tap's handler runs
    /// within one frame).
    /// </summary>
    private static readonly List<GameObject> untimedBlocks = new List<GameObject>();
    private static int untimedBlockFrame = -1;

    /// <summary>
    /// Stops _go and its children from taking clicks, through a CanvasGroup on _go. With a time
    /// above zero they take clicks again after that many seconds of the object being shown
    /// (against double clicks). Without one they wait for AcceptRaycast, unless the block is a
    /// tap's guard against a double tap: a click handler that blocks the tapped control (the event
    /// system's selected object) guards it, and the controls beside it (same parent) that it
    /// blocks in the same frame, before or after it (a window's pair of buttons blocked together);
    /// these take clicks again after DoubleClickGuardTime, also when the click was refused and
    /// nothing else lets them go.
    /// </summary>
    public static void IgnoreRaycast(this GameObject _go, float _time = 0f)
    {
        if (_go == null)
        {
            return;
        }
        AddMissingComponent<CanvasGroup>(_go).blocksRaycasts = false;
        if (_time > 0f)
        {
            ReleaseRaycastAfter(_go, _time);
            return;
        }
        RaycastRelease release = _go.GetComponent<RaycastRelease>();
        if (release != null)
        {
            // An untimed block outlasts an earlier timed one.
            release.enabled = false;
        }

        if (untimedBlockFrame != Time.frameCount)
        {
            untimedBlockFrame = Time.frameCount;
            untimedBlocks.Clear();
        }
        untimedBlocks.Add(_go);
        GameObject tapped = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        if (tapped == null || !untimedBlocks.Contains(tapped))
        {
            return;
        }
        foreach (GameObject blocked in untimedBlocks)
        {
            if (blocked != null && (blocked == tapped
                || (blocked.transform.parent == tapped.transform.parent && blocked.GetComponent<Selectable>() != null)))
            {
                ReleaseRaycastAfter(blocked, DoubleClickGuardTime);
            }
        }
    }

    /// <summary>
    /// Lets a blocked _go take clicks again after _time seconds of it being shown.
    /// </summary>
    private static void ReleaseRaycastAfter(GameObject _go, float _time)
    {
        RaycastRelease release = _go.GetComponent<RaycastRelease>();
        if (release == null)
        {
            release = _go.AddComponent<RaycastRelease>();
        }
        release.remaining = _time;
        release.enabled = true;
    }

    /// <summary>
    /// Lets _go and its children take clicks again.
    /// </summary>
    public static void AcceptRaycast(this GameObject _go)
    {
        if (_go == null)
        {
            return;
        }
        CanvasGroup group = _go.GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.blocksRaycasts = true;
        }
        RaycastRelease release = _go.GetComponent<RaycastRelease>();
        if (release != null)
        {
            release.enabled = false;
        }
    }

    /// <summary>
    /// Counts a timed IgnoreRaycast down on the object itself (in unscaled time, while the object
    /// is shown) and lets it take clicks again at the end.
    /// </summary>
    private class RaycastRelease : MonoBehaviour
    {
        public float remaining;

        private void Update()
        {
            remaining -= Time.unscaledDeltaTime;
            if (remaining <= 0f)
            {
                AcceptRaycast(gameObject);
            }
        }
    }

    /// <summary>
    /// Turns the scene's event system back on, so UI takes input again.
    /// </summary>
    public static void OpenEventSystem()
    {
        // A disabled event system is no longer the current one, so it is looked up in the scene.
        EventSystem eventSystem = EventSystem.current ?? UnityEngine.Object.FindObjectOfType<EventSystem>();
        if (eventSystem != null)
        {
            eventSystem.enabled = true;
        }
    }

    /// <summary>
    /// Turns the scene's event system off: no UI takes input until OpenEventSystem.
    /// </summary>
    public static void CloseEventSystem()
    {
        EventSystem eventSystem = EventSystem.current ?? UnityEngine.Object.FindObjectOfType<EventSystem>();
        if (eventSystem != null)
        {
            eventSystem.enabled = false;
        }
    }
    #endregion

    #region 父节点

    /// <summary>
    /// Puts _child under _parent with local position zero, no rotation and unit scale.
    /// </summary>
    public static void SetParentEx(Transform _parent, Transform _child)
    {
        SetParentEx(_parent, _child, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    /// <summary>
    /// Puts _child under _parent with the given local position, rotation and scale.
    /// </summary>
    public static void SetParentEx(Transform _parent, Transform _child, Vector3 _localPosition, Quaternion _localRotation, Vector3 _localScale)
    {
        _child.SetParent(_parent, false);
        _child.localPosition = _localPosition;
        _child.localRotation = _localRotation;
        _child.localScale = _localScale;
    }

    /// <summary>
    /// Moves _child under _parent (as its last child) and resets it there: position zero, no
    /// rotation, unit scale. A RectTransform keeps its anchors and size.
    /// </summary>
    public static void SwitchParent(Transform _parent, Transform _child)
    {
        _child.SetParent(_parent, false);
        _child.localPosition = Vector3.zero;
        _child.localRotation = Quaternion.identity;
        _child.localScale = Vector3.one;
    }
    #endregion

    #region 订阅

    /// <summary>
    /// Disposes every subscription, newest first, and empties the list; null entries and a null
    /// list are skipped.
    /// </summary>
    public static void DisposeSubscribeList(List<IDisposable> _subscribeList)
    {
        if (_subscribeList == null)
        {
            return;
        }
        for (int i = _subscribeList.Count - 1; i >= 0; --i)
        {
            if (_subscribeList[i] != null)
            {
                _subscribeList[i].Dispose();
            }
        }
        _subscribeList.Clear();
    }
    #endregion

    #region 控件事件流

    /// <summary>
    /// The button's clicks, each as the button; ending a subscription removes its listener.
    /// </summary>
    public static UniRx.IObservable<Button> OnClickAsObservable2(this Button _button)
    {
        return new UIEventObservable<Button>(_observer =>
        {
            UnityEngine.Events.UnityAction listener = () => _observer.OnNext(_button);
            _button.onClick.AddListener(listener);
            return UniRx.Disposable.Create(() => _button.onClick.RemoveListener(listener));
        });
    }

    /// <summary>
    /// The toggle's changes, on and off, each as the toggle; ending a subscription removes its
    /// listener.
    /// </summary>
    public static UniRx.IObservable<Toggle> OnValueChangedAsObservable2(this Toggle _toggle)
    {
        return new UIEventObservable<Toggle>(_observer =>
        {
            UnityEngine.Events.UnityAction<bool> listener = _isOn => _observer.OnNext(_toggle);
            _toggle.onValueChanged.AddListener(listener);
            return UniRx.Disposable.Create(() => _toggle.onValueChanged.RemoveListener(listener));
        });
    }

    /// <summary>
    /// An observable that hooks a listener for each subscriber.
    /// </summary>
    private class UIEventObservable<T> : UniRx.IObservable<T>
    {
        private readonly Func<UniRx.IObserver<T>, IDisposable> subscribe;

        public UIEventObservable(Func<UniRx.IObserver<T>, IDisposable> _subscribe)
        {
            subscribe = _subscribe;
        }

        public IDisposable Subscribe(UniRx.IObserver<T> _observer)
        {
            return subscribe(_observer);
        }
    }
    #endregion

    #region 控件创建

    /// <summary>
    /// A new UI object named _name with a RectTransform and a T, not under any parent yet.
    /// </summary>
    public static T CreatUIControl<T>(string _name) where T : Component
    {
        GameObject go = new GameObject(_name, typeof(RectTransform));
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A Text under _parent, on the parent's layer, in the font of the other texts of its window
    /// (those carry the language's font).
    /// </summary>
    public static Text CreateText(Transform _parent, string _content, int _fontSize, Color _color)
    {
        Text text = CreatUIControl<Text>("Txt_Content");
        SetParentEx(_parent, text.transform);
        text.gameObject.layer = _parent.gameObject.layer;
        Text model = FindWindowText(_parent, text);
        if (model != null)
        {
            text.font = model.font;
        }
        text.fontSize = _fontSize;
        text.color = _color;
        text.text = _content;
        return text;
    }

    /// <summary>
    /// A text with a font under the top of _parent's hierarchy, other than _except.
    /// </summary>
    private static Text FindWindowText(Transform _parent, Text _except)
    {
        Text[] texts = GetRootParent(_parent).GetComponentsInChildren<Text>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i] != _except && texts[i].font != null)
            {
                return texts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gives _target the parent, layout and place of _source: anchors, pivot, size, position,
    /// rotation and scale. _target becomes the parent's last child.
    /// </summary>
    public static void RectTransformCopy(Transform _source, Transform _target)
    {
        RectTransform source = _source as RectTransform;
        RectTransform target = _target as RectTransform;
        target.SetParent(source.parent, false);
        target.gameObject.layer = source.gameObject.layer;
        target.anchorMin = source.anchorMin;
        target.anchorMax = source.anchorMax;
        target.pivot = source.pivot;
        target.sizeDelta = source.sizeDelta;
        target.anchoredPosition3D = source.anchoredPosition3D;
        target.localRotation = source.localRotation;
        target.localScale = source.localScale;
    }
    #endregion

    #region UI根节点

    /// <summary>
    /// Folder of the UI prefabs shipped in the package (Resources), which the roots come from.
    /// </summary>
    private const string LocalUIPrefabPath = "Game/UI/Prefab/";

    /// <summary>
    /// Builds the 2D and 3D UI roots once (prefabs UIRootTwoD and UIRootThreeD); they live across
    /// scene loads. The 2D root is named "UIRoot".
    /// </summary>
    public static void CreateUIRoot()
    {
        CreateRoot("UIRootTwoD", "UIRoot");
        CreateRoot("UIRootThreeD", "UIRootThreeD");
    }

    /// <summary>
    /// Builds the overlay root (loading and net message canvases) once; it lives across scene
    /// loads. Like the other roots it comes with the package, since it is needed before any
    /// download.
    /// </summary>
    public static void CreateUIRootOverLay()
    {
        CreateRoot("UIRootOverLay", "UIRootOverLay");
    }

    /// <summary>
    /// Instantiates the root prefab under _objectName, unless a root of that name is there.
    /// </summary>
    private static GameObject CreateRoot(string _prefabName, string _objectName)
    {
        GameObject root = GameObject.Find(_objectName);
        if (root != null)
        {
            return root;
        }
        GameObject prefab = Resources.Load<GameObject>(LocalUIPrefabPath + _prefabName);
        if (prefab == null)
        {
            CatDebugger.LogError("UI root prefab " + _prefabName + " is missing");
            return null;
        }
        root = UnityEngine.Object.Instantiate(prefab);
        root.name = _objectName;
        UnityEngine.Object.DontDestroyOnLoad(root);
        return root;
    }
    #endregion

    #region 拖拽

    /// <summary>
    /// Moves _go to the pointer. With _dragOnSurfaces the plane is the UI object under the pointer;
    /// otherwise, or when there is none, it is the canvas _go is on.
    /// </summary>
    public static void SetDraggedPosition(GameObject _go, PointerEventData _data, bool _dragOnSurfaces = true)
    {
        RectTransform plane = null;
        if (_dragOnSurfaces && _data.pointerEnter != null)
        {
            plane = _data.pointerEnter.transform as RectTransform;
        }
        if (plane == null)
        {
            Canvas canvas = FindInParents<Canvas>(_go);
            if (canvas == null)
            {
                return;
            }
            plane = canvas.transform as RectTransform;
        }
        Vector3 worldPoint;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(plane, _data.position, _data.pressEventCamera, out worldPoint))
        {
            _go.transform.position = worldPoint;
            _go.transform.rotation = plane.rotation;
        }
    }
    #endregion

    #region 材质与外观

    /// <summary>
    /// A new copy of the UI grayscale material (its _Grayscale float switches the effect).
    /// </summary>
    public static Material GUIGrayMaterialCopy()
    {
        return new Material(Resources.Load<Material>(Constant.GUIGrayScaleMat));
    }

    /// <summary>
    /// A new copy of the UI flash material.
    /// </summary>
    public static Material GUIFlashMaterialCopy()
    {
        return new Material(Resources.Load<Material>(Constant.GUIFlashMat));
    }

    /// <summary>
    /// Sets the alpha of every graphic under _go, inactive ones included, keeping their colors.
    /// </summary>
    public static void UISetAlpha(GameObject _go, float _alpha)
    {
        Graphic[] graphics = _go.GetComponentsInChildren<Graphic>(true);
        for (int i = 0; i < graphics.Length; i++)
        {
            Color color = graphics[i].color;
            color.a = _alpha;
            graphics[i].color = color;
        }
    }

    /// <summary>
    /// Shows the part _percent (0..1) of a filled image.
    /// </summary>
    public static void AlterImageLength(Image _image, float _percent)
    {
        _image.fillAmount = Mathf.Clamp01(_percent);
    }

    /// <summary>
    /// Sizes _rect to _percent (0..1) of _originalSize, along the width when _horizontal, else along
    /// the height.
    /// </summary>
    public static void AlterRectTransformLength(RectTransform _rect, Vector2 _originalSize, float _percent, bool _horizontal)
    {
        float percent = Mathf.Clamp01(_percent);
        _rect.sizeDelta = _horizontal
            ? new Vector2(_originalSize.x * percent, _originalSize.y)
            : new Vector2(_originalSize.x, _originalSize.y * percent);
    }

    /// <summary>
    /// True when _inner lies wholly inside _outer on screen (world x and y, edges included).
    /// </summary>
    public static bool RectTransformContainRectTransform(RectTransform _outer, RectTransform _inner)
    {
        Vector3[] outer = new Vector3[4];
        Vector3[] inner = new Vector3[4];
        _outer.GetWorldCorners(outer);
        _inner.GetWorldCorners(inner);
        float minX = Mathf.Min(outer[0].x, outer[2].x);
        float maxX = Mathf.Max(outer[0].x, outer[2].x);
        float minY = Mathf.Min(outer[0].y, outer[2].y);
        float maxY = Mathf.Max(outer[0].y, outer[2].y);
        for (int i = 0; i < inner.Length; i++)
        {
            if (inner[i].x < minX || inner[i].x > maxX || inner[i].y < minY || inner[i].y > maxY)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
