/*
 * Hosts the valuables list. On every subscription it asks the ValuablesScorllRect under
 * Go_Valuables/Go_Scroll to refresh its list. The close button is wired only while the window is
 * open and closes it by its literal name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValuablesWin : UIBaseWindow {

	private ValuablesScorllRect valuablesScorllRect = null;
	private Button btnClose = null;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		valuablesScorllRect = transform.Find("Go_Valuables/Go_Scroll").GetComponent<ValuablesScorllRect>();
		btnClose = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Valuables/Btn_Close");
	}
	
	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		this.btnClose.onClick.AddListener(BtnCloseClick);
	}
	
	protected override void OnPreClose()
	{
		base.OnPreClose();
		this.btnClose.onClick.RemoveAllListeners();
	}

	private void BtnCloseClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("ValuablesWin");
	}
	

	protected override void AddSubscribe()
	{

		base.AddSubscribe();
        InitInfo();
	}
	
	private void InitInfo()
	{
		// Runs on every AddSubscribe, so the list is refreshed each time the window opens.
		valuablesScorllRect.RefreshList();

	}

}
