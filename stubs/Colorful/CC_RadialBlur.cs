// Stand-in for Colorful's CC_RadialBlur camera effect (the Colorful package is not in the project).
// Nothing is drawn; the component keeps the blur amount the game sets and animates.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
    /// <summary>Strength of the blur, 0 for none.</summary>
    public float amount = 0.1f;
}
