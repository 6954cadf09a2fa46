/*
 * Shows a login announcement and closes as soon as there is nothing to show. AddSubscribe takes
 * the AnnouncementBiz and fills the window with the first non-empty entry from its content list,
 * plus a randomly chosen hero portrait and a matching speech bubble. The confirm button and Escape
 * both close the window through UIWindowController. Every close passes through OnPreClose, which
 * tells LoginMgr that the announcement was affirmed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementWin : UIBaseWindow,IEscapeClickHandler
{
	#region 属性
	private Text txtTitle;
	private Text txtContent;

	private Image imgHero;
	private Text txtBubble;

	private Button btnAgree;

	private AnnouncementBiz biz;
	#endregion

	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		btnAgree = transform.GetChildControl<Button>("Go_Announcement/Btn_Confirm");
		GameObject goContent = transform.Find("Go_Announcement/Go_Detail/Go_ScrollRect/Go_Layout").gameObject;
		txtTitle = goContent.GetChildControl<Text>("Go_Introduction/Txt_Title");
		txtContent = goContent.GetChildControl<Text>("Go_Introduction/Txt_Introduction");

		imgHero = transform.GetChildControl<Image>("Go_Hero/Img_Hero");
		txtBubble = transform.GetChildControl<Text>("Go_Bubble/Txt_Content");
	}


	protected override void OnPreOpen()
	{
		base.OnPreOpen();
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		// The content is drawn here because windowBiz is first read in this method; the cast
		// requires it to be an AnnouncementBiz.
		biz = (AnnouncementBiz)this.windowBiz;
		DrawAnnouncementConent();
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		btnAgree.onClick.AddListener(BtnAgree_OnClick);
	}
	
	protected override void OnPreClose()
	{
		base.OnPreClose();
		btnAgree.onClick.RemoveAllListeners();
		// The button, Escape and the empty-list path all reach this call through CloseWindow.
		Singleton<LoginMgr>.Instance.ProcessAffirmAnnouncement();
	}

	private void BtnAgree_OnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
	}

	private void DrawAnnouncementConent()
	{
		// With no entries the window closes at once, and OnPreClose still runs the login
		// affirmation.
		if (biz.conentList == null || biz.conentList.Count == 0)
		{
			BtnAgree_OnClick();
			return;
		}

		string content = string.Empty;
		// The loop stops at the first non-empty content: for "", "A", "B" it shows "A". If every
		// entry is empty, the text is empty.
		for (int i = 0; i < biz.conentList.Count && string.IsNullOrEmpty(content); i++)
		{
			content = biz.conentList[i].content;
		}
		txtContent.text = content;

		// The int overload of Random.Range excludes its upper bound, so the index lies in 0 to
		// Count-1, and one portrait id keys both the "Race_" sprite and the "AnnouncementWords_"
		// text.
		int random = Random.Range(0, GeneralDefine.AnnouncementPortraitList.Count);
		int heroName = GeneralDefine.AnnouncementPortraitList[random];
		RefIcon.SetSprite(imgHero, "Race_"+heroName);
		txtBubble.text = GameMessage.GetLang("AnnouncementWords_"+heroName);
	}

    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is open; returning false lets it fall through.
        if (windowState == WindowState.Opened)
        {
            BtnAgree_OnClick();
            return true;
        }
        return false;
    }
}
