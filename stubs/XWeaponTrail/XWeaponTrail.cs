// Stand-in for X-Weapon Trails' XWeaponTrail component (namespace Xft; the package is not in the
// project). Nothing is drawn; the game only finds the component on weapon children and keeps it.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
    }
}
