/*
 * ScriptableObject asset holding byte vertex counts, integer vertices and material bytes.
 */
using UnityEngine;

public class MaterialData : ScriptableObject {
	public byte[] verticesCount;
	
	public int[] vertices;
	
	public byte[] materials;
	
}
