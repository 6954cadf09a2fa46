/*
 * A building whose empty Update override skips the base per-frame logic.
 */
using UnityEngine;

public class PointBuilding : UGCBuilding {
	private void Start()
	{
	}

	protected override void Update()
	{
		
	}
}
