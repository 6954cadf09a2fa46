/*
 * Holds a persisted ToggleGuide flag and a panel that, when isOpen is set, shows only a Close
 * button.
 */
using UnityEngine;

public class DebugGuide : MonoBehaviour
{
	public static bool isOpen;

	public static bool ToggleGuide
	{
		get
		{
			// Reading the flag stores false first when the key is absent, so a read also creates
			// the key.
			if (!LocalSave.HasKey("ToggleGuide"))
			{
				LocalSave.SetBool("ToggleGuide", false);
			}
			return LocalSave.GetBool("ToggleGuide");
		}
		set
		{
			// Both branches leave the stored flag equal to value.
			if (DebugGuide.ToggleGuide != value && value)
			{
				LocalSave.SetBool("ToggleGuide", true);
				return;
			}
			LocalSave.SetBool("ToggleGuide", value);
		}
	}

	private void OnGUI()
	{
		if (!DebugGuide.isOpen)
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
		int height = 40 * Screen.height / 640;
		GUIStyle gUIStyle = new GUIStyle();
		gUIStyle.normal.textColor = Color.green;
		if (GUI.Button(new Rect(left, top, width, height), "Close"))
		{
			DebugGuide.isOpen = false;
		}
		top += height * 2;
	}
}
