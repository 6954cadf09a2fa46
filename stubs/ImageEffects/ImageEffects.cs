// Stand-in for Unity's Standard Assets image effects (namespace UnityStandardAssets.ImageEffects; the
// package is not in the project): camera components that would filter the picture. Nothing is drawn;
// the game only switches them on and off (enabled).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GrayscaleEffect : MonoBehaviour
    {
    }

    public class Blur : MonoBehaviour
    {
    }
}
