// Stand-in for CNControls' virtual joystick (CNAbstractController, CNJoystick; the package is not in
// the project). The program has no touch input (Input reports none), so no finger ever touches,
// moves or lifts: the events are there for the game to subscribe to, IsTouch() is false, and
// Enable/Disable switch the control on and off.
using System;
using UnityEngine;

#pragma warning disable 67 // the events are never raised: there is no touch input

public abstract class CNAbstractController : MonoBehaviour
{
    public event Action<CNAbstractController> FingerTouchedEvent;
    public event Action<CNAbstractController> FingerLiftedEvent;
    public event Action<Vector3, CNAbstractController> ControllerMovedEvent;

    /// <summary>How far (in world units) the stick may be dragged from its base.</summary>
    public float DragRadius = 1.5f;

    /// <summary>When set, the control stays hidden until a finger touches it.</summary>
    public bool IsHiddenIfNotTweaking { get; set; }

    /// <summary>Whether a finger is on the control now: never, with no touch input.</summary>
    public bool IsTouch()
    {
        return false;
    }

    public virtual void Enable()
    {
        enabled = true;
    }

    public virtual void Disable()
    {
        enabled = false;
    }
}

public class CNJoystick : CNAbstractController
{
}
