/*
 * Shows one guild join request as a recycled row of a scroll list and lets the viewer approve or
 * refuse it. The owning GuildJoinRequestScrollRect calls Init to bind the row to a
 * GuildOperationBiz and a request. The first Init after enabling looks up the child controls and
 * wires the two buttons. Button clicks go through the biz, and the callbacks ask the scroll rect
 * to rebuild from a freshly queried request list. When the row is recycled during scrolling,
 * DoFirstToLast and DoLastToFirst take the next or previous request from the scroll rect instead
 * of calling Init.
 */
using UnityEngine.UI;

public class GuildJoinRequestInfiniteItem : InfiniteItem
{
	private Image imgIcon = null;
	private Text txtTeamLevel = null;
	private Text txtTeamName = null;
	private Text txtPower = null;
	private Text txtTime = null;
	private Button btnPass = null;
	private Button btnRefuse = null;

	private GuildJoinRequestScrollRect GuildJoinRequestScrollRect
	{
		// The `as` cast yields null under any other scroll rect type, so the callbacks and recycle
		// handlers need the row to sit under a GuildJoinRequestScrollRect.
		get { return scrollRect as GuildJoinRequestScrollRect; }
	}

	private JoinRequestInfo data;
	private GuildOperationBiz biz;
	/// <summary>
	/// Set by Init and cleared by UnInit. Because UnInit strips the button listeners, the next Init
	/// after a disable reruns InitGUI to attach them again.
	/// </summary>
	private bool inited = false;

	protected override void OnDestroy()
	{
		UnInit();
	}

	void OnDisable()
	{
		UnInit();
	}

	//绑定相关的业务逻辑
	public void Init(GuildOperationBiz _biz, JoinRequestInfo _data)
	{
		if (!inited)
		{
            InitGUI();
		}
        // The biz and request are stored before the refresh so that the button handlers act on the
        // request the row is showing.
        biz = _biz;
        data = _data;
        RefreshInfo(_data);
		
		inited = true;
	}

	/// <summary>
	/// Runs from both OnDisable and OnDestroy; the inited check makes the second call do nothing.
	/// </summary>
	void UnInit()
	{
		if (inited)
		{
			if (btnPass != null)
			{
				btnPass.onClick.RemoveAllListeners();
			}
			if (btnRefuse != null)
			{
				btnRefuse.onClick.RemoveAllListeners();
			}
			inited = false;
		}
	}

    //绑定控件
    private void InitGUI()
    {
        imgIcon = gameObject.GetChildControl<Image>("Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        txtTeamLevel = gameObject.GetChildControl<Text>("Go_Group/Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");
        txtTeamName = gameObject.GetChildControl<Text>("Go_Group/Txt_Name");
        txtPower = gameObject.GetChildControl<Text>("Go_Group/Txt_Power");
        txtTime = gameObject.GetChildControl<Text>("Go_Group/Txt_Time");
        btnPass = gameObject.GetChildControl<Button>("Go_Group/Go_Manage/Btn_Pass");
        btnRefuse = gameObject.GetChildControl<Button>("Go_Group/Go_Manage/Btn_Refuse");
        if (btnPass != null)
        {
            // Clearing first leaves exactly one handler on the button after each rebind.
            btnPass.onClick.RemoveAllListeners();
            btnPass.onClick.AddListener(BtnPassOnClick);
        }

        if (btnRefuse != null)
        {
            btnRefuse.onClick.RemoveAllListeners();
            btnRefuse.onClick.AddListener(BtnRefuseOnClick);
        }
    }

    //设置控件显示内容
    private void RefreshInfo(JoinRequestInfo _data)
    {
        // The request's icon id is resolved through RefActor to the head icon sprite that is
        // shown.
        RefActor refActor = RefActor.GetRefData(_data.PlayerIcon);
        RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
        txtTeamLevel.text = _data.PlayerLevel.ToString();
        txtTeamName.text = _data.PlayerName;
        txtPower.text = _data.PlayPower.ToString();
        txtTime.text = _data.RequestDateTime.ToShortTimeString();
        
    }

    //批准按钮点击事件
    private void BtnPassOnClick()
    {
        // The server result arrives in PassCallback, which rebuilds the whole list rather than
        // removing just this row.
        biz.PassJoinRequest(data.PlayerInstId, PassCallback);
    }

    private void PassCallback(bool _ok)
    {
        if (_ok)
        {
            // RefreshContent clears the scroll rect's window lists and re-inits every visible row
            // from the new list.
            GuildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
        else
        {
            GuildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
    }

    //拒绝按钮点击事件
    private void BtnRefuseOnClick()
    {
        biz.RefuseJoinRequest(data.PlayerInstId, RefuseCallback);
    }

    private void RefuseCallback(bool _ok)
    {
        // The list is rebuilt only when the refusal succeeds; on failure the row stays as it is.
        if (_ok)
        {
            GuildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
    }

	public override void DoFirstToLast()
	{
		base.DoFirstToLast();
		
		// GetNext shifts the window by one. When nothing is left below, it returns a new empty
		// request, and the PlayerInstId check keeps the row's old content.
		data = GuildJoinRequestScrollRect.GetNext();
		if (data.PlayerInstId > 0)
		{
			RefreshInfo(data);
		}
	}
	
	public override void DoLastToFirst()
	{
		base.DoLastToFirst();
		
		// Mirror of DoFirstToLast, taking the request just above the window.
		data = GuildJoinRequestScrollRect.GetLast();
		if (data.PlayerInstId > 0)
		{
			RefreshInfo(data);
		}
	}
}
