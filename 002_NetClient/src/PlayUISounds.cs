/*
 * Plays the configured UI event once, at this object's position, on click.
 */
using UnityEngine;

public class PlayUISounds : MonoBehaviour
{
	[FMODUnity.EventRef]
	public string UIEvent;

	public void OnClick()
	{
			FMODBankManager.GetInstances().PlayOneShot(UIEvent, transform.position);
	}
}
