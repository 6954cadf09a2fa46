// Stand-in for CNControls' virtual joystick (CNAbstractController, CNJoystick; the package is not in
// the project). The program has no touch input (Input reports none), so a finger reaches the
// control only through Touch and Lift, which do what a finger on the control does: Touch puts it
// down with the stick dragged to an axis (each part -1..1), then while it is down the control
// reports the axis each frame (ControllerMovedEvent), and Lift takes it off. Enable/Disable switch
// the control on and off; a disabled control takes no touch.
using System;
using UnityEngine;

public abstract class CNAbstractController : MonoBehaviour
{
    public event Action<CNAbstractController> FingerTouchedEvent;
    public event Action<CNAbstractController> FingerLiftedEvent;
    public event Action<Vector3, CNAbstractController> ControllerMovedEvent;

    /// <summary>How far (in world units) the stick may be dragged from its base.</summary>
    public float DragRadius = 1.5f;

    /// <summary>When set, the control stays hidden until a finger touches it.</summary>
    public bool IsHiddenIfNotTweaking { get; set; }

    private bool touched;
    private Vector3 axis;

    /// <summary>Whether a finger is on the control now.</summary>
    public bool IsTouch()
    {
        return touched;
    }

    /// <summary>A finger on the control, the stick dragged to _axis; false when the control is off.</summary>
    public bool Touch(Vector3 _axis)
    {
        if (!enabled || !gameObject.activeInHierarchy)
        {
            return false;
        }
        axis = new Vector3(Mathf.Clamp(_axis.x, -1f, 1f), Mathf.Clamp(_axis.y, -1f, 1f), 0f);
        if (!touched)
        {
            touched = true;
            if (FingerTouchedEvent != null)
            {
                FingerTouchedEvent(this);
            }
        }
        return true;
    }

    /// <summary>The finger leaves the control.</summary>
    public void Lift()
    {
        if (!touched)
        {
            return;
        }
        touched = false;
        axis = Vector3.zero;
        if (FingerLiftedEvent != null)
        {
            FingerLiftedEvent(this);
        }
    }

    protected virtual void Update()
    {
        if (touched && ControllerMovedEvent != null)
        {
            ControllerMovedEvent(axis, this);
        }
    }

    public virtual void Enable()
    {
        enabled = true;
    }

    public virtual void Disable()
    {
        Lift();
        enabled = false;
    }
}

public class CNJoystick : CNAbstractController
{
}
