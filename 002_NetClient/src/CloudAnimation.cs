/*
 * Moves a cloud horizontally each frame at a set speed and snaps it back to its starting edge once
 * it leaves the left-to-right range.
 */
using UnityEngine;

public class CloudAnimation : MonoBehaviour
{

    Transform tr;
    public cloudDirection direction;
    public float velocity;
    public float left;
    public float right;

    /// <summary>
    /// Left edge for FromLeft, right edge for FromRight; used as the reset position.
    /// </summary>
    float originX;

    void Start()
    {
        tr = GetComponent<Transform>();
        if (direction == cloudDirection.FromLeft)
            originX = left;
        else if (direction == cloudDirection.FromRight)
            originX = right;
    }

    void Update()
    {
        float _addX = velocity * Time.deltaTime;
        // The direction sign is applied only to steps above 0.001; smaller or negative steps are
        // added as they are. E.g. velocity 50 at 0.02 s gives 1.0, which FromRight turns into -1.
        if (_addX > 0.001f)
            _addX *= (int)direction;
        float x = tr.localPosition.x + _addX;
        if (x < left || x > right)
        {
            tr.localPosition = new Vector3(originX, tr.localPosition.y, tr.localPosition.z);
        }
        else
        {
            tr.localPosition = new Vector3(x, tr.localPosition.y, tr.localPosition.z);
        }
    }
}
public enum cloudDirection
{
    FromRight = -1, FromLeft = 1
}
