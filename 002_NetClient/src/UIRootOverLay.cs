/*
 * Singleton root for the overlay UI holding its own camera and two canvases: SortWindow parents
 * loading windows under loadingCanvas and every other window type under netMessageCanvas, and
 * ShutUpCamera and OpenCamera toggle the camera.
 */
using UnityEngine;

public class UIRootOverLay: SingletonMonoBehaviour<UIRootOverLay>
{
    public Camera       mCamera;
    public Canvas       loadingCanvas;
	public Canvas       netMessageCanvas;

	protected override void Awake()
	{

		base.Awake();
	}

	public void SortWindow(Transform _windowTransform, WindowType _type)
	{
		switch (_type)
		{
            case WindowType.LoadingWindow:
			{
				_windowTransform.SetParent(loadingCanvas.transform);
			}
				break;
            default:
            {
                _windowTransform.SetParent(netMessageCanvas.transform);
            }
                break;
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
}
