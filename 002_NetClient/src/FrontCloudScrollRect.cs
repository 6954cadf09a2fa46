using UnityEngine;

/// <summary>
/// The clouds in front of the tower. As the tower list scrolls (TowerNormalizedHeight, 0 at the
/// bottom to 1 at the top) the clouds sink by their own height, easing there like the sky behind.
/// </summary>
public class FrontCloudScrollRect : MonoBehaviour
{
    /// <summary>
    /// Seconds the clouds take to catch up with the tower.
    /// </summary>
    public float smoothTime = 0.1f;

    private RectTransform rect;
    private float originY;
    private float towerNormalizedHeight;
    private float velocity;

    public float TowerNormalizedHeight
    {
        get { return towerNormalizedHeight; }
        set { towerNormalizedHeight = Mathf.Clamp01(value); }
    }

    private void Awake()
    {
        rect = transform as RectTransform;
        originY = transform.localPosition.y;
    }

    private void LateUpdate()
    {
        float height = rect != null ? rect.sizeDelta.y : 0f;
        float target = originY - height * towerNormalizedHeight;
        Vector3 position = transform.localPosition;
        if (Mathf.Abs(position.y - target) < 0.01f)
        {
            return;
        }
        position.y = Mathf.SmoothDamp(position.y, target, ref velocity, smoothTime);
        transform.localPosition = position;
    }
}
