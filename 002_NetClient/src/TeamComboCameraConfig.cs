/*
 * Holds number settings for a team combo camera trace as a ScriptableObject asset; any use of its
 * four obsolete fields gives a compiler warning.
 */
using UnityEngine;

public class TeamComboCameraConfig : ScriptableObject
{
    public int TraceCount = 0;
    public float TraceDuration = 0.0f;
    public float CameraDistance = 0.0f;
    public float MaxRotAngle = 0.0f;
    public float AngularVelocity = 0.0f;
    [System.Obsolete] public bool UseTPS;
    [System.Obsolete] public bool CutCamera;
    [System.Obsolete] public float TpsRotateUpDownAngle;
    [System.Obsolete] public float TpsDistance;
}
