/*
 * Unity component exposing a serialized array of shader references.
 */
using UnityEngine;

public class ShadersList : MonoBehaviour
{
    public Shader[] list;
}
