/*
 * Exposes six feature switches as static bool properties persisted through LocalSave, each stored
 * under a key equal to its property name, plus a panel that shows them as toggles. Each toggle's
 * result is assigned back to its property. As a result, every OnGUI pass while the panel is open
 * calls LocalSave.SetBool for all six, whether or not the user clicked. Position and size come
 * from MJDebug's shared UI constants.
 */
using UnityEngine;

public class DebugFunction : MonoBehaviour
{
	public static bool isOpen;

	public static bool ShowRoam
	{
		get
		{
			// What an unset key returns depends on LocalSave.GetBool.
			return LocalSave.GetBool("ShowRoam");
		}
		set
		{
			LocalSave.SetBool("ShowRoam", value);
		}
	}

	public static bool GCAfterWinOpen
	{
		get
		{
			return LocalSave.GetBool("GCAfterWinOpen");
		}
		set
		{
			LocalSave.SetBool("GCAfterWinOpen", value);
		}
	}

	public static bool FullKeyboardOperation
	{
		get
		{
			return LocalSave.GetBool("FullKeyboardOperation");
		}
		set
		{
			LocalSave.SetBool("FullKeyboardOperation", value);
		}
	}

	public static bool UseTeamSkillTerritory
	{
		get
		{
			return LocalSave.GetBool("UseTeamSkillTerritory");
		}
		set
		{
			LocalSave.SetBool("UseTeamSkillTerritory", value);
		}
	}

	public static bool UseTeamSkillCamera
	{
		get
		{
			return LocalSave.GetBool("UseTeamSkillCamera");
		}
		set
		{
			LocalSave.SetBool("UseTeamSkillCamera", value);
		}
	}

	public static bool UseTeamSkillBlackDrop
	{
		get
		{
			return LocalSave.GetBool("UseTeamSkillBlackDrop");
		}
		set
		{
			LocalSave.SetBool("UseTeamSkillBlackDrop", value);
		}
	}

	public void OnGUI()
	{
		if (DebugFunction.isOpen)
		{
			this.ShowOpen();
		}
	}

	private void ShowOpen()
	{
		int top = MJDebug.UI_POSY;
		// The Close button sits at MJDebug.UI_POSY, and the toggles stack downward from there, one
		// UI_HEIGHT apart.
		if (GUI.Button(new Rect(MJDebug.UI_POSX, MJDebug.UI_POSY, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), "Close"))
		{
			DebugFunction.isOpen = false;
		}
		// Two row heights are added here, which leaves one empty row between Close and the first
		// toggle.
		top += MJDebug.UI_HEIGHT;
		top += MJDebug.UI_HEIGHT;
		DebugFunction.ShowRoam = GUI.Toggle(new Rect(MJDebug.UI_POSX, top, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), DebugFunction.ShowRoam, "进场景摄像机漫游");
		top += MJDebug.UI_HEIGHT;
		DebugFunction.GCAfterWinOpen = GUI.Toggle(new Rect(MJDebug.UI_POSX, top, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), DebugFunction.GCAfterWinOpen, "窗口打开后GC");
		top += MJDebug.UI_HEIGHT;
		DebugFunction.FullKeyboardOperation = GUI.Toggle(new Rect(MJDebug.UI_POSX, top, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), DebugFunction.FullKeyboardOperation, "全键盘操作");
		top += MJDebug.UI_HEIGHT;
		DebugFunction.UseTeamSkillTerritory = GUI.Toggle(new Rect(MJDebug.UI_POSX, top, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), DebugFunction.UseTeamSkillTerritory, "使用团队技能领域");
		top += MJDebug.UI_HEIGHT;
		DebugFunction.UseTeamSkillCamera = GUI.Toggle(new Rect(MJDebug.UI_POSX, top, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), DebugFunction.UseTeamSkillCamera, "使用团队技能镜头");
		top += MJDebug.UI_HEIGHT;
		DebugFunction.UseTeamSkillBlackDrop = GUI.Toggle(new Rect(MJDebug.UI_POSX, top, MJDebug.UI_WIDTH, MJDebug.UI_HEIGHT), DebugFunction.UseTeamSkillBlackDrop, "使用团队技能黑幕效果");
	}
}
