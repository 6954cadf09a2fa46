/*
 * Gives static access to the game's cameras. Some are found by scene path or read from the UI root
 * singletons on first access and then cached in static fields. Others are plain slots that other
 * code assigns. The Shut and Open methods hide or show UI by clearing or setting layer bits in the
 * UI cameras' culling masks, and skip any camera that is null.
 */
using UnityEngine;

public class CameraManager  {

	private static Camera luckDrawCamera;
	
	public static Camera MainCamera {
		get {
      // The orbit-follow camera wins only while its instance exists and its camera component is
      // enabled; otherwise Camera.main is returned.
      if(OrbitFollowCameraCtrl.Instance != null && OrbitFollowCameraCtrl.Instance.cam.enabled) {
        return OrbitFollowCameraCtrl.Instance.cam;
      }
			return Camera.main;
		}
	}

	public static Camera UGUICamera {
		get {
				return UIRootTwoD.Instance.mCamera;
		}
	}

	public static Camera UGUI3DCamera {
		get {
				return UIRootThreeD.Instance.mCamera;
		}
	}

	public static Camera LuckDrawCamera {
		get {
			// Unity's overloaded == also treats a destroyed camera as null, so a new search runs
			// after the scene object is gone; the path must resolve at that moment, because the
			// result of Find is used directly.
			if (luckDrawCamera == null) {
				luckDrawCamera = GameObject.Find ("LuckDrawHeroProcessor(Clone)/LuckDrawCamera").GetComponent<Camera> ();
			}
			return luckDrawCamera;
		}
	}

	private static Camera __mainCityCamera;
	public static Camera MainCityCamera {
		get {
			if (__mainCityCamera == null) {
				__mainCityCamera = GameObject.Find ("City_Camera/CameraPivot/CameraZoom/Main Camera").GetComponent<Camera> ();
			}
			return __mainCityCamera;
		}
	}

	/// <summary>
	/// There is no lookup here; this stays null until some other code assigns it through the
	/// setter.
	/// </summary>
	private static Camera heroExhibitionCamera;
	public static Camera HeroExhibitiomCamera {
		get {
			return heroExhibitionCamera;
		}
		set {
			heroExhibitionCamera = value;
		}
	}

	private static Camera __mainWorldCamera;
	public static Camera MainWorldCamera {
		get {
			if (__mainWorldCamera == null) {
				__mainWorldCamera = GameObject.Find ("new_world_camera/CameraPivot/Main Camera").GetComponent<Camera> ();
			}
			return __mainWorldCamera;
		}
	}

	private static Camera teamEditCamera;
	public static Camera TeamEditCamera {
		get {
			return teamEditCamera;
		}
		set {
			teamEditCamera = value;
		}
	}

	private static Camera ugcCamera;
	public static Camera UGCCamera {
		get {
			if (ugcCamera == null) {
				// The root object is found first and the child path is searched beneath it, so
				// "UGC_CameraPivot/Main Camera" is relative to UGC_Camera.
				ugcCamera = GameObject.Find ("UGC_Camera").transform.Find ("UGC_CameraPivot/Main Camera").GetComponent<Camera> ();
			}
			return ugcCamera;
		}
	}

	private static Camera ugcCloseUpCamera;
	public static Camera UGCCloseUpCamera {
		get {
			return ugcCloseUpCamera;
		}
		set {
			ugcCloseUpCamera = value;
		}
	}

	private static Camera ugcBuildingCamera;
	public static Camera UGCBuildingCamera {
		get {
			return ugcBuildingCamera;
		}
		set {
			ugcBuildingCamera = value;
		}
	}
	
  private static Camera TwoDGuideCamera;
  public static Camera NewGuideCamera {
    get {
			// The guide camera is read from the 2D UI root once and then served from the cache
			// until it is destroyed.
			if (TwoDGuideCamera == null) {
          TwoDGuideCamera = UIRootTwoD.Instance.guideCamera;
      }
      return TwoDGuideCamera;
    }
  }
	private static Camera UIThreeDGuideCamera;
	public static Camera UIThreedGuideCamera {
		get
		{
			if (UIThreeDGuideCamera == null)
			{
				UIThreeDGuideCamera = UIRootThreeD.Instance.guideCamera;
			}
			return UIThreeDGuideCamera;
		}
	}
  private static Camera newGuideUICamera;
  public static Camera NewGuideUICamera {
    get {
      if(newGuideUICamera == null) {
        newGuideUICamera = UIRootTwoD.Instance.transform.Find("NewGuideCamera").GetComponent<Camera>();
      }
      return newGuideUICamera;
    }
  }

  //关闭UI
  public static  void ShutUICamera () {
    if (CameraManager.UGUICamera != null) {
      // Clearing with &= ~mask removes only those layer bits and leaves the other layers alone;
      // for example, a mask of 0b1100 on a culling mask of 0b1111 leaves 0b0011.
      CameraManager.UGUICamera.cullingMask &= ~Layer.UILayerMask;
			CameraManager.UGUICamera.cullingMask &= ~Layer.JoyStickLayerMask;
    }
    if (CameraManager.UGUI3DCamera != null) {
      CameraManager.UGUI3DCamera.cullingMask &= ~Layer.UI3DLayerMask;
    }
  }

  //打开UI
  public static  void OpenUICamera () {
    if (CameraManager.UGUICamera != null) {
      // Setting a bit that is already set changes nothing, so calling Open twice, or without a
      // prior Shut, has no further effect.
      CameraManager.UGUICamera.cullingMask |= Layer.UILayerMask;
			CameraManager.UGUICamera.cullingMask |= Layer.JoyStickLayerMask;
    }
    if (CameraManager.UGUI3DCamera != null) {
      CameraManager.UGUI3DCamera.cullingMask |= Layer.UI3DLayerMask;
    }
  }

	/// <summary>
	/// Does the same as the 2D half of ShutUICamera and leaves the 3D UI camera's mask as it is.
	/// </summary>
	public static  void Shut2DUICamera () {
		if (CameraManager.UGUICamera != null) {
			CameraManager.UGUICamera.cullingMask &= ~Layer.UILayerMask;
			CameraManager.UGUICamera.cullingMask &= ~Layer.JoyStickLayerMask;
		}
	}

	public static  void Open2DUICamera () {
		if (CameraManager.UGUICamera != null) {
			CameraManager.UGUICamera.cullingMask |= Layer.UILayerMask;
			CameraManager.UGUICamera.cullingMask |= Layer.JoyStickLayerMask;
		}
	}

	public static void Shut3DUICamera () {
		if (CameraManager.UGUI3DCamera != null) {
			CameraManager.UGUI3DCamera.cullingMask &= ~Layer.UI3DLayerMask;
		}
	}

	public static void Open3DUICamera () {
		if (CameraManager.UGUI3DCamera != null) {
			CameraManager.UGUI3DCamera.cullingMask |= Layer.UI3DLayerMask;
		}
	}
}
