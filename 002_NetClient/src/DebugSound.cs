/*
 * While the static isOpen flag is set, shows a persisted volume text field and buttons that apply
 * it to SoundManager, stop the music, or start it again through FMODBankManager. The text is
 * stored in LocalSave as a 0 to 100 string, and MusicVolume turns it into a 0 to 1 value.
 */
using UnityEngine;

/// <summary>
/// 声音相关的调试工具
/// </summary>
public class DebugSound : MonoBehaviour
{
	public static bool isOpen;

	static DebugSound()
	{
	}

    #region Get/Set Property
	/// <summary>
	/// 音乐音量
	/// </summary>
	/// <value>The music volume.</value>
	public static float MusicVolume
	{
		get
		{
			// No value saved, or a value that is not a whole number, means full volume.
			if (string.IsNullOrEmpty(Volume))
			{
				return 1f;
			}

			int volume;
			if (!int.TryParse(Volume, out volume))
			{
				return 1f;
			}
			// Integers outside 0 to 100 give silence instead of being clamped: "150" gives 0,
			// while "50" gives 0.5.
			if (volume > 100 || volume < 0)
			{
				return 0f;
			}

			return volume / 100f;
		}
	}

	/// <summary>
	/// 音量
	/// </summary>
	/// <value>The volume.</value>
	public static string Volume
	{
        get { return LocalSave.GetString("Volume"); }
        set { LocalSave.SetString("Volume", value); }
	}
    #endregion

    public void OnGUI()
    {
        if (!isOpen)
        {
            return;
        }
        Show_Open();
    }

    private void Show_Open()
    {
        int posX = Screen.width - 150;
        int posY = 150;

        int width = 150;
        // Each control sits in its own fixed-position area, 0, 100, 150 and 200 pixels below posY.
        GUILayout.BeginArea(new Rect (posX, posY, width, 500));
			if(GUILayout.Button("Close"))
	        {
	            isOpen = false;
	        }
			GUILayout.Label("MusicVolume(0~100)");
			Volume = GUILayout.TextField(Volume, GUILayout.Width(100));
		GUILayout.EndArea();
        GUILayout.BeginArea(new Rect (posX, posY + 100, width, 500));
			if(GUILayout.Button("Set Music Value"))
	        {
				// Parses the raw text with float.Parse instead of using MusicVolume. "75" gives
				// 0.75, decimals are accepted, no range check is made, and text that is not a
				// number throws.
				float musicVolume = float.Parse(Volume) / 100.0f;
				SoundManager.Instance.audioMusic_Volumn = musicVolume;
				SoundManager.Instance.SetFaderLevel();
	        } 
        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect (posX, posY + 150, width, 500));
			if(GUILayout.Button("Close Music"))
	        {
				FMODBankManager.GetInstances().StopMusic(true);
	        } 
        GUILayout.EndArea();
	
        GUILayout.BeginArea(new Rect (posX, posY + 200, width, 500));
			if(GUILayout.Button("Start Music"))
	        {
				FMODBankManager.GetInstances().StopMusic(false);
	        } 
        GUILayout.EndArea();
    }
}
