/*
 * Unity asset that stores navigation polygons as per-polygon vertex counts and flat integer x,z
 * pairs.
 */
using UnityEngine;
using PF;

public class PathFinderData : ScriptableObject
{
    public byte[] verticesCount;

    public int[] vertices;
}
