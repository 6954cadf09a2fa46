/*
 * Runs the guild mutual-help window, where a player asks guildmates for hero shards and sees
 * today's donation count against the daily cap. OnInitGUI resolves controls by hierarchy path,
 * AddSubscribe fetches the biz and GuildModel and fills the list, and OnAfterOpen hooks the
 * buttons and biz events, so it relies on AddSubscribe having set Biz and guildModel. The shared
 * CdTime field drives the cooldown text, the grayed request button, the ShowCountDown coroutine
 * and the click guard. OnPreClose unhooks everything and stops the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 公会互助
/// </summary>
public class GuildMutualHelpWin : UIBaseWindow, IEscapeClickHandler
{
    #region 控件

    private Button btnClose;

    private Button btnNeedHelpHero;
    private ImageEffect needHelpHeroImageEffect;

    private GameObject goNeedHelpHero;

    private GameObject goHeroList;

    private GameObject goHero;

    #endregion

    private GuildMutualHelpBiz Biz;

	private GuildMutualHelpScrollRect guildMutualHelpScrollRect; 

    private Text txtHeroDayNum;
    private Text txtHeroDayMax;

    private Text txtHeroTime;

    private GameObject goTime;

    private GuildModel guildModel;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");
        goNeedHelpHero = transform.Find("Go_Content/Go_NeedHelp_Hero").gameObject;
        btnNeedHelpHero = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_NeedHelp_Hero/Btn_NeedHelp_Hero");
        // The ImageEffect on the request button is grayed while a cooldown is running and restored
        // when it ends.
        needHelpHeroImageEffect = btnNeedHelpHero.GetComponent<ImageEffect>();

        goHeroList = transform.Find("Go_Content/Go_Hero/Go_HeroList").gameObject;

        guildMutualHelpScrollRect = goHeroList.GetComponent<GuildMutualHelpScrollRect>();
        goHero = transform.Find("Go_Content/Go_Hero").gameObject;
        txtHeroDayNum = UGUITool.GetChildControl<Text>(goHero, "Go_DailyInfo/Txt_HeroDayNum");
        txtHeroDayMax = UGUITool.GetChildControl<Text>(goHero, "Go_DailyInfo/Txt_HeroDayMax");
        txtHeroTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_NeedHelp_Hero/Go_Time/Txt_HeroTime");
        goTime = transform.Find("Go_Content/Go_NeedHelp_Hero/Go_Time").gameObject;

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(btnCloseOnClick);
		btnNeedHelpHero.onClick.AddListener(btnNeedHelpHeroOnClick);

		Biz.RefreshRequestHeroShard += RefreshRequestHeroShard;
		Biz.RefreshDonateHeroShardNum += RefreshRequestHeroShardNum;

		// GuildNavigationWin subscribes to this flag to recompute its playing-method red point, so
		// opening this window clears the pending-help marker there.
		guildModel.heroShardHelp.Value = false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

		btnNeedHelpHero.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        // Stopping by name works because the countdown is always started with the string overload.
        StopCoroutine("ShowCountDown");
		Biz.RefreshRequestHeroShard -= RefreshRequestHeroShard;
		Biz.RefreshDonateHeroShardNum -= RefreshRequestHeroShardNum;
        Biz.ActionClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as GuildMutualHelpBiz;
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
		guildMutualHelpScrollRect.InitInfo(Biz);
        InitInfoWin();

		// RefreshList runs after InitInfo has handed the biz to the scroll view.
		guildMutualHelpScrollRect.RefreshList();
    }



	void RefreshRequestHeroShardNum()
	{
		txtHeroDayNum.text = Biz.GetHerodonate().ToString();
	}

	/// <summary>
	/// Does the same work as MutualListChanged except for the daily cap text, and runs when the biz
	/// reports a new help request.
	/// </summary>
	void RefreshRequestHeroShard()
	{
		txtHeroDayNum.text = Biz.GetHerodonate().ToString();
		CdTime = Biz.HerohelpCDtime();
		goTime.SetActive(CdTime > 0);
		SetHelpHeroImageEffect(CdTime);
		if(CdTime > 0)
		{
			// Stopping before starting keeps a single countdown, since two coroutines would each
			// decrement CdTime and halve the displayed time.
			StopCoroutine("ShowCountDown");
			StartCoroutine("ShowCountDown");
		}
	}
		
    void InitInfoWin()
    {
        MutualListChanged(true);
    }

    /// <summary>
    /// 刷新互助英雄显示数据
    /// </summary>
    void MutualListChanged(bool _isHeroList)
    {
        txtHeroDayNum.text = Biz.GetHerodonate().ToString();
        // The daily cap comes from the general config key and shows 0 if the key is absent.
        txtHeroDayMax.text = RefGeneral.GetIntValue("GuildHeroShardGiveTimesMax", 0).ToString();

        CdTime = Biz.HerohelpCDtime();
        goTime.SetActive(CdTime > 0);
        SetHelpHeroImageEffect(CdTime);
        if (CdTime > 0)
        {
            StopCoroutine("ShowCountDown");
            StartCoroutine("ShowCountDown");
        }
    }

    void SetHelpHeroImageEffect(float _CdTime)
    {
        if (_CdTime > 0)
        {
            needHelpHeroImageEffect.BeginGray();
        }
        else
        {
            needHelpHeroImageEffect.EndGray();
        }
    }

    float CdTime;
    /// <summary>
    /// Shows the time, waits one second, then decrements. With CdTime 2.5 it shows 0:00:02, then
    /// 0:00:01, then 0:00:00, reaches -0.5 and exits. At the end it hides the timer and un-grays
    /// the button.
    /// </summary>
    IEnumerator ShowCountDown()
    {
        while (CdTime > 0)
        {
            txtHeroTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)CdTime);
            yield return new WaitForSeconds(1);
			CdTime--;
		}
        goTime.SetActive(false);
        SetHelpHeroImageEffect(0);
    }


    void QureyHeroListCallBack(bool _isOk)
    {
        guildMutualHelpScrollRect.RefreshList();
        MutualListChanged(true);

        if (_isOk)
        {
            // On success, the result window opens with the same biz after the list and counters
            // have been refreshed.
            Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpResultWin", Biz, null);
        }
    }


    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully open; otherwise returning false lets
        // it pass on.
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }

    void btnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpWin");
    }

    void btnNeedHelpHeroOnClick()
    {
        // A click during the cooldown only shows a tip and never opens the hero selection window.
        if (CdTime > 0)
        {
			GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpHeroInCD"), 200);
			return;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpHeroSelectWin", Biz);
    }
}
