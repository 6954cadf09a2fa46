using UnityEngine;

/// <summary>
/// Base of the UI widgets that hang over a world object (life bars, name tags, bubbles): each late
/// frame it puts itself on the UI where followObj (plus offset in world space and localOffset in
/// the target's own space) is seen by the main camera. Subclasses hook OnAwake and OnDestroy and
/// may replace LateUpdate with their own placement.
/// </summary>
public class FollowGameObject : MonoBehaviour
{
    public Transform followObj;
    public Vector3 offset = Vector3.zero;
    public Vector3 localOffset = Vector3.zero;

    void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        followObj = null;
    }

    protected virtual void LateUpdate()
    {
        if (followObj == null)
        {
            return;
        }
        Vector3 worldPos = followObj.position + offset + followObj.rotation * localOffset;
        transform.position = UI3DWidgetManager.WorldToUgui(worldPos, null);
    }
}
