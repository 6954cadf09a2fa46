/*
 * Shows the guild war battle report window: OnInitGUI finds the button and scroll view, and
 * AddSubscribe hands the GuildWarRecordBiz to the scroll view to fill the list. The button and
 * Escape both close it by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 公会战战报
/// </summary>
public class GuildWarRecordWin : UIBaseWindow, IEscapeClickHandler
{
	private Button btnOpen;
	private GuildWarRecordScrollView guildWarRecordScrollView;
	private GuildWarRecordBiz biz;

    #region 初始化设置

    protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		btnOpen = UGUITool.GetChildControl<Button> (gameObject, "Go_Content/Btn_Open");
		guildWarRecordScrollView = UGUITool.GetChildControl<GuildWarRecordScrollView>(gameObject, "Go_Content/Go_List/Go_Scroll");
	}

	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();

		btnOpen.onClick.AddListener (BtnOpenOnClick);
	}

	protected override void OnPreClose ()
	{
		base.OnPreClose ();

		btnOpen.onClick.RemoveAllListeners ();
	}

	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		biz = windowBiz as GuildWarRecordBiz;
		// windowBiz is cast with as and passed on unchecked, so the scroll view receives null if
		// another biz type was supplied.
		guildWarRecordScrollView.RefreshList (biz);
	}
		
	#endregion

	#region 事件
	/// <summary>
	/// 关闭当前界面
	/// </summary>
	private void BtnOpenOnClick ()
	{
		Singleton<UIWindowController>.Instance.CloseWindow ("GuildWarRecordWin", true);
	}
	#endregion

	public bool OnEscapeClick ()
    {
		if (this.windowState == WindowState.Opened) {
			BtnOpenOnClick ();
			return true;
		}

		return false;
	}
}
