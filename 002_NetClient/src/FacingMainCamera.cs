/*
 * Copies the main camera's rotation onto this object after other updates, and does nothing while
 * no main camera exists.
 */
using UnityEngine;

public class FacingMainCamera : MonoBehaviour
{
    #region unity life
    void LateUpdate()
    {
        if (CameraManager.MainCamera == null)
        {
            return;
        }
        transform.rotation = CameraManager.MainCamera.transform.rotation;
    }
    #endregion
}
