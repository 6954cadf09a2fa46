/*
 * Edit-mode component with mesh, vertex and minDistance fields; Start is empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlantVertexLightmapper : MonoBehaviour
{
    private Mesh mesh;
	private Vector3[] vertices;
    public float	minDistance = 0.25f;

	// Use this for initialization
	void Start () 
	{
	}
}
