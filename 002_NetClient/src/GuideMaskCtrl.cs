using UnityEngine;

/// <summary>
/// Marks a control that the running guide step points at (the guide puts it on the control and
/// removes it when the step ends). Controls that would hide or move the guided target check for
/// it and stay put while it is there.
/// </summary>
[DisallowMultipleComponent]
public class GuideMaskCtrl : MonoBehaviour
{
}
