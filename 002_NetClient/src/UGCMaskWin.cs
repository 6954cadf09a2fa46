/*
 * A mask window that switches off the UI camera and the raycasters of both the 2D and 3D UI roots
 * while it is open. After close it restores them in reverse order.
 */
using UnityEngine;

public class UGCMaskWin : UIBaseWindow
{

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        CameraManager.ShutUICamera();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        SingletonMonoBehaviour<UIRootThreeD>.Instance.ShutUpRaycaster();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        SingletonMonoBehaviour<UIRootThreeD>.Instance.OpenRaycaster();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        CameraManager.OpenUICamera();
    }
}
