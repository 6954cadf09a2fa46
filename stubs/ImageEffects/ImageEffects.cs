// Stand-in for the Standard Assets image effects GrayscaleEffect and Blur (the package is not in the
// project): camera components that would filter the picture. The game names them without a
// namespace, as the older Standard Assets declared them, so they are global here. Nothing is drawn;
// the game only switches them on and off (enabled).
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}

public class Blur : MonoBehaviour
{
}
