using System;
using UnityEngine;

/// <summary>
/// One input binding that RefreshInput polls each frame: an input axis and what to do with its
/// value, or a touch and what to do with its position.
/// </summary>
public class KeyInput
{
    private string axisName;
    private Action<float> axisAction;
    private Action<Vector2> touchAction;

    /// <summary>
    /// The axis is bound and not at rest this frame.
    /// </summary>
    public bool HasAxis()
    {
        return axisAction != null && !string.IsNullOrEmpty(axisName) && Input.GetAxis(axisName) != 0f;
    }

    public void DoAxisAction()
    {
        axisAction(Input.GetAxis(axisName));
    }

    /// <summary>
    /// A touch is bound and a finger is down this frame.
    /// </summary>
    public bool HasTouchInput()
    {
        return touchAction != null && Input.touchCount > 0;
    }

    public void DoTouchAction()
    {
        touchAction(Input.GetTouch(0).position);
    }
}
