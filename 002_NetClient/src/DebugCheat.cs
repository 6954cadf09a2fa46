using NetClient;
using UnityEngine;

/// <summary>
/// Command console that echoes each sent command into a scrollable log, with a Clear button that
/// empties the log.
/// </summary>
public class DebugCheat : MonoBehaviour
{
	public static bool isOpen;

	private float lastEnter;

	private string cheatString = string.Empty;

	private string recordString = string.Empty;

	private Vector2 scrollValue = Vector2.zero;

	private int boxHeight = 300;

	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}

	private void OnGUI()
	{
		if (!DebugCheat.isOpen)
		{
			return;
		}
		this.Show_Open();
	}

	private void Update()
	{
	}

	private void Show_Open()
	{
		int num = Screen.width - 150;
		int num2 = 10;
		int num3 = 100;
		int num4 = 40 * Screen.height / 640;
		if (GUI.Button(new Rect((float)num, (float)num2, (float)num3, (float)num4), "Close"))
		{
			DebugCheat.isOpen = false;
		}
		num2 += num4;
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Space((float)(num - 200));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.Space((float)num2);
		this.scrollValue = GUILayout.BeginScrollView(this.scrollValue, false, true, new GUILayoutOption[]
		{
			GUILayout.Width((float)(num3 + 200)),
			GUILayout.Height((float)this.boxHeight)
		});
		GUILayout.TextArea(this.recordString, new GUILayoutOption[0]);
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		num2 += this.boxHeight;
		GUI.Label(new Rect((float)(num - 150), (float)num2, (float)num3, (float)num4), "命令:");
		this.cheatString = GUI.TextField(new Rect((float)(num - 100), (float)num2, (float)(num3 + 100), (float)num4), this.cheatString);
		num2 += num4;
		if (GUI.Button(new Rect((float)num, (float)num2, (float)num3, (float)num4), "Send"))
		{
			this.SendCheatMessage(this.cheatString);
		}
		num2 += num4;
		if (GUI.Button(new Rect((float)num, (float)num2, (float)num3, (float)num4), "Clear"))
		{
			this.recordString = string.Empty;
		}
		// The 0.3 s window keeps one Return press, seen by several OnGUI events, from logging the
		// command more than once.
		if (Time.time - this.lastEnter > 0.3f && Event.current.keyCode == KeyCode.Return)
		{
			this.lastEnter = Time.time;
			this.SendCheatMessage(this.cheatString);
		}
	}

	private void GetCheatResult(NetClient.Proto _msg)
	{
	}

	/// <summary>
	/// The command is prefixed with a header line and appended to the log; the typed text in the
	/// field is left unchanged.
	/// </summary>
	private void SendCheatMessage(string _cheat)
	{
		_cheat = _cheat.Insert(0, "from client:\n");
		this.recordString = this.recordString + _cheat + "\n";
	}
}
