/*
 * Fills a scrolling hero list for guild mutual help and closes on its button or escape;
 * AddSubscribe casts the window's business object and passes it with the hero list to the scroll
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

public class GuildMutualHelpHeroSelectWin : UIBaseWindow, IEscapeClickHandler
{
	private Button btnClose;

    private GameObject goHeroList;
    private GuildHeroSelecScrollRect guildHeroSelecScrollRect;

    private GuildMutualHelpBiz Biz;

	public GuildMutualHelpHeroSelectWin ()
	{

	}

	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		btnClose = UGUITool.GetChildControl<Button> (gameObject, "Go_Content/Btn_Close");

        goHeroList = transform.Find("Go_Content/Go_Hero/Go_HeroList").gameObject;
        guildHeroSelecScrollRect = goHeroList.GetComponent<GuildHeroSelecScrollRect>();
	}

	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();

		btnClose.onClick.AddListener (btnCloseOnClick);
	}

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Pairs with the add in OnAfterOpen, so reopening the window does not stack duplicate
        // close handlers.
        btnClose.onClick.RemoveAllListeners();
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed only while fully opened; returning false leaves the press unhandled.
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();

            return true;
        }

        return false;
    }

	void btnCloseOnClick ()
	{
		Singleton<UIWindowController>.Instance.CloseWindow ("GuildMutualHelpHeroSelectWin", true);
	}

	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();

		// A failed cast leaves Biz null, and it is passed on unchanged.
		Biz = windowBiz as GuildMutualHelpBiz;

		GetAllHeroInfo ();
	}

	void GetAllHeroInfo()
	{
		var heroList = BizHero.GetBoHeroList (true, false);

        guildHeroSelecScrollRect.RefreshContent(heroList, Biz);
	}
}
