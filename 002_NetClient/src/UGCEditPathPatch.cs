/*
 * MonoBehaviour whose only method, Reycle, has an empty body.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGCEditPathPatch : MonoBehaviour
{
	public void Reycle()
	{
	}

}
