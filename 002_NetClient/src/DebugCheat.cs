/*
 * Shows a cheat console laid out like the battle one, with an extra Clear button and a
 * SendCheatMessage that only echoes the typed text into the scrollable log. The log, input and
 * scroll position live on the instance. The static isOpen shows or hides the panel, and the Close
 * button sets it to false.
 */
using NetClient;
using UnityEngine;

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
		int left = Screen.width - 150;
		int top = 10;
		int width = 100;
		int height = 40 * Screen.height / 640;
		if (GUI.Button(new Rect(left, top, width, height), "Close"))
		{
			DebugCheat.isOpen = false;
		}
		top += height;
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Space(left - 200);
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.Space(top);
		this.scrollValue = GUILayout.BeginScrollView(this.scrollValue, false, true, new GUILayoutOption[]
		{
			GUILayout.Width(width + 200),
			GUILayout.Height(this.boxHeight)
		});
		GUILayout.TextArea(this.recordString, new GUILayoutOption[0]);
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		top += this.boxHeight;
		GUI.Label(new Rect(left - 150, top, width, height), "命令:");
		this.cheatString = GUI.TextField(new Rect(left - 100, top, width + 100, height), this.cheatString);
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "Send"))
		{
			this.SendCheatMessage(this.cheatString);
		}
		// The Clear button sits one row below Send. It empties only the log, not the input field.
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "Clear"))
		{
			this.recordString = string.Empty;
		}
		if (Time.time - this.lastEnter > 0.3f && Event.current.keyCode == KeyCode.Return)
		{
			this.lastEnter = Time.time;
			this.SendCheatMessage(this.cheatString);
		}
	}

	private void GetCheatResult(NetClient.Proto _msg)
	{
	}

	private void SendCheatMessage(string _cheat)
	{
		// Each entry gets a header line, so typing "win" appends "from client:\nwin\n". The input
		// field keeps its text after sending.
		_cheat = _cheat.Insert(0, "from client:\n");
		this.recordString = this.recordString + _cheat + "\n";
	}
}
