using UnityEngine;

/// <summary>
/// Spins its object about its own axes at the given degrees per second.
/// </summary>
public class RotateXYZ : MonoBehaviour
{
    public float XSpeed = 0f;
    public float YSpeed = 0f;
    public float ZSpeed = 0f;

    void Update()
    {
        transform.Rotate(new Vector3(XSpeed, YSpeed, ZSpeed) * Time.deltaTime, Space.Self);
    }
}
