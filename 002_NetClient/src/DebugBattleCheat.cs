/*
 * Shows a battle cheat console. Awake registers command names with help text and renders them into
 * recordString, which OnGUI shows in a scrollable text area above a command field. The Send
 * button, the Return key or QuickEnter pass the typed text to SendCheatMessage. The static
 * instance points at the last component to run Awake, and the static isOpen shows or hides the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugBattleCheat : MonoBehaviour
{
	public static bool isOpen;

	public static DebugBattleCheat instance;

	private float lastEnter;

	private string cheatString = string.Empty;

	private string recordString = string.Empty;

	private Vector2 scrollValue = Vector2.zero;

	private int boxHeight = 300;

	/// <summary>
	/// Maps a command name to its help text. Dictionary.Add throws on a repeated key, so each name
	/// can be registered only once.
	/// </summary>
	private Dictionary<string, string> commandList = new Dictionary<string, string>();

	private void Awake()
	{
		DebugBattleCheat.instance = this;
		this.commandList.Add("AddBuffToLeader", "给队长加buff 参数buffId");
		this.commandList.Add("AddBuff", "添加buff到指定人 参数sid buffid");
		this.commandList.Add("DamageToLeader", "给队长造成伤害 参数sid value");
		this.commandList.Add("HealToLeader", "给队长治疗 参数sid value");
		this.commandList.Add("AllHpMax", "所有人血量变为 1000000");
		this.commandList.Add("SelfHpMax", "玩家角色血量变为 1000000");
		this.commandList.Add("ReplyRage", "回复所有怒气");
		this.commandList.Add("StopEnemy", "敌人停止行动 不攻击");
		this.commandList.Add("Win", "胜利");
		this.commandList.Add("Shake", "摇晃屏幕");
		this.commandList.Add("EnterEndless", "进入无尽模式");
		this.commandList.Add("EnterTeach", "进入教学模式");
		this.commandList.Add("EnterWorldBoss", "进入世界boss");
		this.commandList.Add("RecvChatInfo", "虚拟接收聊天内容");
		this.commandList.Add("whosyourdaddy", "无敌");
		// recordString begins as the help listing, with a header line and then one "name
		// description" line per command.
		this.recordString += "命令列表(不区分大小写)：\n";
		foreach (KeyValuePair<string, string> current in this.commandList)
		{
			this.recordString = this.recordString + current.Key + " " + current.Value + "\n";
		}
	}

	private void OnGUI()
	{
		if (!DebugBattleCheat.isOpen)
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
		// Row height scales with screen height against a 640-pixel base using integer math. For
		// example, a height of 1080 gives 40*1080/640 = 67.
		int height = 40 * Screen.height / 640;
		if (GUI.Button(new Rect(left, top, width, height), "Close"))
		{
			DebugBattleCheat.isOpen = false;
		}
		top += height;
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		// Layout spacing pushes the scroll view right to left-200 and down below the Close button,
		// so it sits to the left of the button column.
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
		// Return is tested on every GUI event, and OnGUI runs several times per frame. The 0.3 s
		// gap keeps one press from sending the command repeatedly.
		if (Time.time - this.lastEnter > 0.3f && Event.current.keyCode == KeyCode.Return)
		{
			this.lastEnter = Time.time;
			this.SendCheatMessage(this.cheatString);
		}
	}

	public void QuickEnter()
	{
		this.SendCheatMessage(this.cheatString);
	}

	public void SendCheatMessage(string _cheat)
	{
	}

	private void AddBuffToLeader(int buffId)
	{
	}

	private void AddBuff(int targetSid, int buffId)
	{
	}

	private void DamageToLeader(int value)
	{
	}

	private void HealToLeader(int value)
	{
	}
}
