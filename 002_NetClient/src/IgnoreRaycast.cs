/*
 * Makes a UI element invisible to raycasts, and can remove itself after a countdown set through
 * SetDestroyCountTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreRaycast : MonoBehaviour,ICanvasRaycastFilter
{
    [System.NonSerialized]
    public float LifeTime;
    public void OnEnable ()
    {
    }
    public void OnDisable ()
    {
    }
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Rejecting every point lets raycasts reach the elements behind this one.
        return false;
    }

    public void SetDestroyCountTime(float _lifeTime)
    {
        LifeTime = _lifeTime;
    }

    void Update()
    {
        // A LifeTime at or near zero means no countdown is running.
        if (LifeTime < 1e-05f)
        {
            return;
        }
        LifeTime -= Time.deltaTime;
        if (LifeTime < 1e-05f)
        {
            // Only this component is destroyed, so the object can receive raycasts again.
            Destroy(this);
        }
    }
}
