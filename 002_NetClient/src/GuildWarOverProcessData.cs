/*
 * Configuration asset for GuildWarOverProcess: MVP placement, show-animation clip, how long the
 * best-player window stays up, and camera start and end orbit values.
 */
using UnityEngine;

public class GuildWarOverProcessData : ScriptableObject
{
    public Vector3 position;
    public Vector3 offset;
    public Vector3 eulerAngles;
    public string showAnimatiomClipName;
    /// <summary>
    /// Seconds GuildWarBestShowWin stays open.
    /// </summary>
    public float waittingTime;

    public float cameraStartDistance;
    public float cameraStartRotSide;
    public float cameraStartRotUp;
    public float cameraEndDistance;
    public float cameraEndRotSide;
    public float cameraEndRotUp;
    /// <summary>
    /// Damping duration for the camera's move from the start values to the end values.
    /// </summary>
    public float cameraMoveTime;
}
