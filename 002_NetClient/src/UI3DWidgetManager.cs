/*
 * Picks the parent canvas for head-up widgets and converts positions between scene cameras, the
 * UGUI camera and viewport space. Require and IconRequire take a prefab, choose a root from the
 * prefab's layer through GetRoot or GetIconRoot, and hand both to a WidgetPool that produces the
 * instance. The HUD-layer roots create the HUDRoot prefab on demand when its singleton is not yet
 * valid, so the first HUD widget request builds the HUD. The conversion methods read
 * CameraManager's main and UGUI cameras and return Vector3.zero when a needed camera is missing.
 */
using UnityEngine;




public class UI3DWidgetManager {

  

    /// <summary>
    /// 获得用于放置WorldSpaceCanvas的父级对象
    /// </summary>
    /// <returns> Canvas’ Root </returns>
    public static GameObject GetRoot(GameObject _prefab) {
        // HUD-layer prefabs go under HUDRoot.canvas01 and UI-layer prefabs under
        // UIRootTwoD.headUpCanvas3; any other layer leaves root null.
        GameObject root = null;
        if (_prefab.layer == Layer.HUDLayer) {
            if (!SingletonMonoBehaviour<HUDRoot>.IsValid()) {
                // After this runs, HUDRoot.Instance is read on the next line with no second
                // IsValid check.
                GameObject hud = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HUDRoot"));
                hud.name = "HUDRoot";
            }
            root = SingletonMonoBehaviour<HUDRoot>.Instance.canvas01.gameObject;
        }
        else if(_prefab.layer == Layer.UILayer) {
            root = SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas3.gameObject;
        }
        return root;
    }
    public static GameObject GetIconRoot(GameObject _prefab) {
        // Same layer rules as GetRoot, but HUD-layer icons go under canvas02 instead of canvas01.
        GameObject root = null;
        if (_prefab.layer == Layer.HUDLayer) {
            if (!SingletonMonoBehaviour<HUDRoot>.IsValid()) {
                GameObject hud = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HUDRoot"));
                hud.name = "HUDRoot";
            }
            root = SingletonMonoBehaviour<HUDRoot>.Instance.canvas02.gameObject;
        } else if (_prefab.layer == Layer.UILayer) {
            root = SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas3.gameObject;
        }
        return root;
    }
    public static GameObject GetChapterRoldRoot(GameObject _prefab) {
        // Same layer rules again, with HUD-layer prefabs placed under canvas03.
        GameObject root = null;
        if (_prefab.layer == Layer.HUDLayer) {
            if (!SingletonMonoBehaviour<HUDRoot>.IsValid()) {
                GameObject hud = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HUDRoot"));
                hud.name = "HUDRoot";
            }
            root = SingletonMonoBehaviour<HUDRoot>.Instance.canvas03.gameObject;
        } else if (_prefab.layer == Layer.UILayer) {
            root = SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas3.gameObject;
        }
        return root;
    }

    public static Vector3 WorldToUgui(Vector3 _pos, Camera _camera = null) {
        Vector3 uguiPos = Vector3.zero;
        // Falls back to CameraManager.MainCamera when no camera is passed; both it and the UGUI
        // camera must exist, otherwise the result stays Vector3.zero.
        Camera camera = _camera ?? CameraManager.MainCamera;

        if (camera != null && CameraManager.UGUICamera != null) {
            Vector3 viewPortPos = camera.WorldToViewportPoint(_pos);
            // Negative z means the point is behind the camera; in that case the fixed result (0,
            // 10000, 0) is returned instead of a projected point.
            if (viewPortPos.z < 0) {
                uguiPos = new Vector3(0, 10000, 0);
            } else {
                // Scales the viewport coordinates by the source camera's rect, e.g. x = 0.8 on a
                // camera whose rect width is 0.5 becomes 0.4, and sets z to 0 so the UGUI point
                // lies at the UGUI camera's own depth.
                viewPortPos = new Vector3(viewPortPos.x * camera.rect.width, viewPortPos.y * camera.rect.height, 0);
                uguiPos = CameraManager.UGUICamera.ViewportToWorldPoint(viewPortPos);
            }
        }
        return uguiPos;
    }
    /// <summary>
    /// 场景相机坐标转换到制定相机坐标
    /// </summary>
    /// <param name="_pos">世界坐标</param>
    /// <param name="_wordCamera">场景照相机</param>
    /// <param name="_targetCamera"> 目标照相机 </param>
    public static Vector3 WorldToWorld(Vector3 _pos , Camera _wordCamera , Camera _targetCamera) {
        
        if (_wordCamera == null) {
            CatDebugger.LogError("Main camera doesn't exist");
            return Vector3.zero;
        }
        // The viewport z, the distance in front of the world camera, is kept, so the target camera
        // places the point at that same distance.
        Vector3 viewPosPos = _wordCamera.WorldToViewportPoint(_pos);

        // A missing target camera also yields Vector3.zero, but without a log message.
        if (_targetCamera != null) {
            return _targetCamera.ViewportToWorldPoint(viewPosPos);
        }
        return Vector3.zero;
    }

    public static Vector3 WorldToViewPort (Vector3 _pos, Camera _camera = null) {
        Camera camera = _camera ;
        if (_camera == null) {
            camera = CameraManager.MainCamera;
        }
        if (camera == null) {
            CatDebugger.LogError("Main camera doesn't exist");
            return Vector3.zero;
        }

        Vector3 viewPortPos = camera.WorldToViewportPoint(_pos);
        // For points at or behind the camera plane x and y are negated, e.g. (0.3, 0.7, -5)
        // becomes (-0.3, -0.7, -5); z is left as is so callers can still detect the case.
        if (viewPortPos.z <= 0) {
            viewPortPos = new Vector3(-viewPortPos.x, -viewPortPos.y, viewPortPos.z);
        }
        return viewPortPos;
    }

    public static Vector3 UguiToWorld(Camera _cam, Vector3 _pos, float _z) {

        if (CameraManager.UGUICamera == null) {
            CatDebugger.LogWarning("UGUI Camera doesn't exist.check your scene and create a UGUI Camera");
            return Vector3.zero;
        }
        // _pos is a point in UGUI world space; only its viewport x and y are kept, and _z becomes
        // the distance from _cam at which the world point is placed.
        Vector3 viewPortPos = CameraManager.UGUICamera.WorldToViewportPoint(_pos);
        viewPortPos = new Vector3(viewPortPos.x,viewPortPos.y,0);
        viewPortPos = new Vector3(viewPortPos.x, viewPortPos.y, _z);

        Vector3 worldPos = _cam.ViewportToWorldPoint(viewPortPos);

        return worldPos;
    }

    public static T Require<T>(WidgetPool<T> _pool, GameObject _prefab) where T : Component {
        if (_prefab == null) {
            CatDebugger.LogError("prefab doesn't exist.");
            return null;
        }
        // The root depends only on the prefab's layer; a layer that is neither HUD nor UI passes a
        // null root to the pool.
        var root = GetRoot(_prefab);
        return _pool.Require(root, _prefab);
    }
    public static T IconRequire<T>(WidgetPool<T> _pool, GameObject _prefab) where T : Component {
        if (_prefab == null) {
            CatDebugger.LogError("prefab doesn't exist.");
            return null;
        }
        // Identical to Require except that HUD-layer icons use the canvas02 root.
        var root = GetIconRoot(_prefab);
        return _pool.Require(root, _prefab);
    }

}
