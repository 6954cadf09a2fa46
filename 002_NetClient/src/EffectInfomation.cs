/*
 * Serializable data record pairing a name with a position and delay.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using AR;

[System.Serializable]
public class EffectInfomation
{
	public Vector3 pos;
	public string name;
	public float delay;
}
