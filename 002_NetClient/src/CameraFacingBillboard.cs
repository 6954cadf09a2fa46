/*
 * Keeps this object turned toward a camera every frame, using CameraManager.UGUI3DCamera when none
 * is assigned.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;

    void Start()
    {
        if (m_Camera == null)
        {
            m_Camera = CameraManager.UGUI3DCamera;
        }
    }
    void Update()
    {
        if (m_Camera == null)
        {
            return;
        }

        // Points the object's forward opposite the camera's forward and shares the camera's up
        // direction.
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
            m_Camera.transform.rotation * Vector3.up);
    }
}
