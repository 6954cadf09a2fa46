/*
 * Edit-mode component with private mesh and vertex fields; Start is empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OtherVertexLightmapper : MonoBehaviour
{   
    private Mesh mesh;
	private Vector3[] vertices;
	
	void Start () 
	{
	}
}
