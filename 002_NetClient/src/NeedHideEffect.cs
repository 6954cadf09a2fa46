/*
 * A MonoBehaviour that only holds a public list of GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class NeedHideEffect : MonoBehaviour {

    public List<GameObject> effectList = new List<GameObject>();
}
