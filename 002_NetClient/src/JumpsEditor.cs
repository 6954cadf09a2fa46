/*
 * Serializable data with defaults: moveId 1, lifeTimeForMove 2500, casterOffset 50.
 */
using System;
using UnityEngine;

[Serializable]
public class JumpsEditor
{
	public int delay;

	public int moveId = 1;

	public int lifeTimeForMove = 2500;

	public float casterOffset = 50f;
}
