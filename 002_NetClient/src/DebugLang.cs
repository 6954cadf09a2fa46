/*
 * Shows a panel with text fields for a sound name and an effect name, plus a Play button that asks
 * SoundManager to play music by the typed sound name.
 */
using UnityEngine;

public class DebugLang : MonoBehaviour
{
	public static bool isOpen;

	private string soundName = string.Empty;

	private string effectName = string.Empty;

	public void OnGUI()
	{
		if (!DebugLang.isOpen)
		{
			return;
		}
		this.Show_Open();
	}

	private void Show_Open()
	{
		int left = Screen.width - 150;
		int top = 10;
		int width = 100;
		// Row height scales with screen height against a 640-pixel base. Each input field sits one
		// row below its label and 40 pixels further right.
		int height = 40 * Screen.height / 640;
		if (GUI.Button(new Rect(left, top, width, height), "Close"))
		{
			DebugLang.isOpen = false;
		}
		top += height;
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "Create Sound"))
		{
		}
		top += height;
		GUI.Label(new Rect(left, top, width, height), "SoundName: ");
		top += height;
		this.soundName = GUI.TextField(new Rect(left + 40, top, width, height), this.soundName);
		top += height;
		GUI.Label(new Rect(left, top, width, height), "effectName: ");
		top += height;
		this.effectName = GUI.TextField(new Rect(left + 40, top, width, height), this.effectName);
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "Play"))
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(this.soundName, true, -1f);
		}
	}
}
