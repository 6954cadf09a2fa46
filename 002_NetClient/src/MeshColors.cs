/*
 * A ScriptableObject asset holding colour data in both Color32 and Color form.
 */
using UnityEngine;

public class MeshColors : ScriptableObject {
    public Color32[] colors32;
    public Color[] colors;
}
