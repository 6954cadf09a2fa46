/*
 * Unity component exposing a serialized, initially empty particle system list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemCollection : MonoBehaviour
{
    public List<ParticleSystem> particleLists = new List<ParticleSystem>();
}
