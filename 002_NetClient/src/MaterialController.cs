using UnityEngine;

/// <summary>
/// The two looks of a renderer that can be switched: Material1 is the normal (dark) one, Material2
/// the alternative (bright / highlighted) one.
/// </summary>
public class MaterialController : MonoBehaviour
{
    public Material Material1;
    public Material Material2;
}
