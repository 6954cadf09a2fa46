using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the weapon trails of an actor (filled from ActorPresentInfo.TrailList) so they can be
/// checked and switched off together when an attack ends.
/// </summary>
public class TrailEventController : MonoBehaviour
{
    public List<Xft.XWeaponTrail> ProTraillong = new List<Xft.XWeaponTrail>();

    /// <summary>
    /// Whether any of the trails is still drawing.
    /// </summary>
    public bool IsTrailActive()
    {
        for (int i = 0; i < ProTraillong.Count; i++)
        {
            if (ProTraillong[i] != null && ProTraillong[i].isActiveAndEnabled)
            {
                return true;
            }
        }
        return false;
    }

    public void Stop()
    {
        for (int i = 0; i < ProTraillong.Count; i++)
        {
            if (ProTraillong[i] != null)
            {
                ProTraillong[i].enabled = false;
            }
        }
    }
}
