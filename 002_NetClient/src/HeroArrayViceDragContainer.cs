using UnityEngine;

/// <summary>
/// Marker component that gives the drag behaviour its drop area; its methods are empty.
/// </summary>
public class HeroArrayViceDragContainer : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
