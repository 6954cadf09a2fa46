/*
 * Shows one valuable item, selected by ValuablesShowBiz.itemId, in one of two layouts. The normal
 * layout comes with a clickable mask that closes the window. The story layout is used when
 * Biz.isTop is true, and there the mask is hidden. Icon and name come from the RefUniformItem row
 * with the same id, and the description from the valuable's UnlockTxt key.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValuablesShowWin : UIBaseWindow {

	private GameObject goValuablesShow = null;
	private GameObject goValuablesStoryShow = null;

	private Image imgIcon = null;
	private Text txtDescribe = null;
	private Text txtName = null;
	
	private Image imgIconStory = null;
	private Text txtDescribeStory = null;
	private Text txtNameStory = null;

	private Button imgMask = null;

	
	private ValuablesShowBiz Biz = null;
	
	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		goValuablesShow = this.transform.Find("Go_ValuablesShow").gameObject;
		goValuablesStoryShow = this.transform.Find("Go_ValuablesStoryShow").gameObject;

		imgIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_ValuablesShow/Img_Icon");
		txtDescribe = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ValuablesShow/Txt_Describe");
		txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ValuablesShow/Txt_Name");
		
		imgIconStory = UGUITool.GetChildControl<Image>(this.gameObject, "Go_ValuablesStoryShow/Img_Icon");
		txtDescribeStory = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ValuablesStoryShow/Txt_Describe");
		txtNameStory = UGUITool.GetChildControl<Text>(this.gameObject, "Go_ValuablesStoryShow/Txt_Name");
		
		imgMask = UGUITool.GetChildControl<Button>(this.gameObject, "Img_Mask");
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		imgMask.onClick.AddListener(ImgMaskBtnOnClick);
	}
	
	protected override void OnPreClose()
	{
		base.OnPreClose();
		imgMask.onClick.RemoveAllListeners();
	}


	protected override void AddSubscribe()
	{
		base.AddSubscribe();

		// Biz is re-read on every subscription, so each opening shows the item currently set on
		// the window's biz.
		Biz = this.windowBiz as ValuablesShowBiz;
		RefValuables rfData = RefValuables.GetRefData(Biz.itemId);
		this.InitInfo(rfData);
	}

	private void ImgMaskBtnOnClick()
	{
		// Closes by the literal window name, which matches this class name.
		Singleton<UIWindowController>.Instance.CloseWindow("ValuablesShowWin");
	}
	
	

	private void InitInfo(RefValuables _data)
	{
		// An ID of 0 leaves the layouts, texts and mask exactly as the previous display left them.
		if(_data.ID !=0)
		{
			goValuablesShow.SetActive(!Biz.isTop);
			goValuablesStoryShow.SetActive(Biz.isTop);
			// In the story layout the mask is hidden, so ImgMaskBtnOnClick cannot fire there.
			imgMask.gameObject.SetActive(!Biz.isTop);
			
			
			RefUniformItem rfUObj = RefUniformItem.GetRefdata(_data.ID);
			
			// Only the visible layout's icon, description and name are written; the hidden layout
			// keeps its old content.
			if(!Biz.isTop)
			{
				RefIcon.SetSprite(imgIcon,rfUObj.Icon);
				
				txtDescribe.text = GameMessage.GetLang(_data.UnlockTxt);
				
				txtName.text = GameMessage.GetLang(rfUObj.Name);
			}
			else
			{
				RefIcon.SetSprite(imgIconStory,rfUObj.Icon);
				
				txtDescribeStory.text = GameMessage.GetLang(_data.UnlockTxt);
				
				txtNameStory.text = GameMessage.GetLang(rfUObj.Name);
			}
		}
	}
}
