using UnityEngine;

/// <summary>
/// Sound test panel. Play starts music named in the SoundName field; the effect field and the
/// Create Sound button have no action.
/// </summary>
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
		int num = Screen.width - 150;
		int num2 = 10;
		int num3 = 100;
		int num4 = 40 * Screen.height / 640;
		if (GUI.Button(new Rect((float)num, (float)num2, (float)num3, (float)num4), "Close"))
		{
			DebugLang.isOpen = false;
		}
		num2 += num4;
		num2 += num4;
		if (GUI.Button(new Rect((float)num, (float)num2, (float)num3, (float)num4), "Create Sound"))
		{
		}
		num2 += num4;
		GUI.Label(new Rect((float)num, (float)num2, (float)num3, (float)num4), "SoundName: ");
		num2 += num4;
		// The text fields are offset 40 pixels right of their labels, one row below each label.
		this.soundName = GUI.TextField(new Rect((float)(num + 40), (float)num2, (float)num3, (float)num4), this.soundName);
		num2 += num4;
		GUI.Label(new Rect((float)num, (float)num2, (float)num3, (float)num4), "effectName: ");
		num2 += num4;
		this.effectName = GUI.TextField(new Rect((float)(num + 40), (float)num2, (float)num3, (float)num4), this.effectName);
		num2 += num4;
		if (GUI.Button(new Rect((float)num, (float)num2, (float)num3, (float)num4), "Play"))
		{
			// The name typed in the field is passed as is, with true and -1 as the remaining
			// arguments.
			SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(this.soundName, true, -1f);
		}
	}
}
