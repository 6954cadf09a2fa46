/*
 * Renders one guild as a recycled row of a GuildApplyScrollView and handles its two buttons. Awake
 * binds the child controls, caches the scroll view, and hooks the row's own Button, which opens
 * guild details, and the Go_MoreApply button, which requests another page. InitInfo fills the row
 * and shows the load-more button only on the row whose rank matches the biz's
 * LastGuildSpecificInfo. The details click queries the guild and opens GuildInfoWin on success.
 * The load-more click either refreshes the view or shows a tip that no more guilds exist. The
 * recycle handlers fetch the next or previous entry and hide the row when its rank is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildListGroup : InfiniteItem 
{
	private Image imgFlag;
	private Text txtRank;
	private Image imgBg;
	private Image imgTeamIcon;
	private Text txtName;
	private Text txtLevel ;
	private Image imgApplyed;
	private Button selectBtn;
	private Button goMoreApply;
	protected GuildApplyScrollView guildApplyScrollView;

	private float recorderHeight;
	private int rankID;
	private GuildSpecificInfo info;
	/// <summary>
	/// Assigned only in InitInfo, so the load-more click and the recycle handlers rely on InitInfo
	/// having run once for this row.
	/// </summary>
	private GuildApplyListBiz Biz;

	protected override void Awake()
	{
		base.Awake();
		imgFlag = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_Rank/Img_Flag");
		txtRank = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_Rank/Txt_Rank");
		imgBg = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_GuildIcon/Img_Bg");
		imgTeamIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_GuildIcon/Img_TeamIcon");
		txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Name");
		txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Level");
		imgApplyed = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Img_Applyed");

		recorderHeight = mRect.rect.height;

		// This is a hard cast, so it throws if the row is placed under a scroll rect of another
		// type.
		guildApplyScrollView = (GuildApplyScrollView)scrollRect;

		selectBtn = gameObject.GetComponent<Button>();
		// The row's own Button component makes the whole row clickable for guild details.
		selectBtn.onClick.AddListener(SelectBtnOnClick);

		goMoreApply= UGUITool.GetChildControl<Button>(gameObject, "Go_MoreApply");
		goMoreApply.onClick.AddListener(GoMoreApplyOnClick);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		selectBtn.onClick.RemoveAllListeners();
		goMoreApply.onClick.RemoveAllListeners();
	}

    private void QueryGuildInfoCallBack(bool _isOk)
    {
        if (_isOk) 
        {
            // The details window receives a biz built from this row.
            GuildInfoBiz _biz = new GuildInfoBiz(this);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildInfoWin", _biz, null);
        }
    }

	private void SelectBtnOnClick()
	{
        // The window biz fetches this guild's details, and QueryGuildInfoCallBack opens the window
        // only when the query succeeds.
        guildApplyScrollView.Winbiz().QueryGuildSpecificInfo(info,QueryGuildInfoCallBack);
	}

	private void GoMoreApplyOnClick()
	{
		Biz.QueryNextGuildApplyList(QueryGuildApplyListCallBack);
	}

	private void QueryGuildApplyListCallBack(bool _isOk)
	{
		if (_isOk)
		{
			// A new page was loaded, so the scroll view rebuilds its rows to include it.
			guildApplyScrollView.NextRefreshList();
		}
		else
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GuildNoMoreGuild"),200f,1f);	
			// If this row is still the last loaded guild, its button is hidden so that no further
			// page is requested from it.
			if(Biz.LastGuildSpecificInfo.rank == info.rank)
			{
				goMoreApply.gameObject.SetActive(false);
			}
		}
	}

	public void InitInfo(GuildSpecificInfo _info, GuildApplyListBiz _biz)
	{
		Biz = _biz;
		rankID = _info.rank;
		info = _info;
		txtRank.text = _info.rank.ToString();
        // The guild's icon id is mapped to a sprite through the window biz before it is set on the
        // image.
        RefIcon.SetSprite(imgTeamIcon, guildApplyScrollView.Winbiz().GetCurGuildIcon(_info.icon));
		txtName.text = _info.name;
		txtLevel.text = GameMessage.GetLang("GuildLevel", _info.level);
		imgApplyed.gameObject.SetActive(_info.isCompleteApply);

		// When LastGuildSpecificInfo has rank 0, the button is hidden on every row. Otherwise it
		// shows only where the ranks match; for example, a last rank of 20 shows it on the rank-20
		// row alone.
		if(Biz.LastGuildSpecificInfo.rank != 0)
		{
			goMoreApply.gameObject.SetActive(Biz.LastGuildSpecificInfo.rank == info.rank);
		}
		else
		{
			goMoreApply.gameObject.SetActive(false);
		}
	}

	public void ApplyChange(bool _isCompleteApply)
	{
		// Keeps the cached info in step with the mark, so that a later InitInfo with the same info
		// shows the same state.
		info.isCompleteApply = _isCompleteApply;
		imgApplyed.gameObject.SetActive(_isCompleteApply);
	}

	public override void DoFirstToLast()
	{
		base.DoFirstToLast();

		GuildSpecificInfo data = guildApplyScrollView.GetNextItem();
		// Rank 0 marks the absence of an entry, so the row is hidden instead of filled.
		if (data.rank != 0)
		{
			InitInfo(data, Biz);
			gameObject.SetActive(true);	
		}
		else
		{
			gameObject.SetActive(false);	
		}
	}

	public override void DoLastToFirst()
	{
		base.DoLastToFirst();

		GuildSpecificInfo data = guildApplyScrollView.GetLastItem();
		if (data.rank != 0)
		{
			InitInfo(data, Biz);
			gameObject.SetActive(true);	
		}
		else
		{
			gameObject.SetActive(false);	
		}
	}
}
