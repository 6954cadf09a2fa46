/*
 * A ScriptableObject asset that only stores two serialized arrays, one of bytes and one of ints.
 */
using UnityEngine;

public class FreeFallData : ScriptableObject {

    public byte[] verticesCount;
    public int[] vertices;
}
