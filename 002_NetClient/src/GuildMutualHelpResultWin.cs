/*
 * Shows the result of a guild mutual-help request: a title, a hero portrait with a shard progress
 * bar and count, and a list of help log rows. The window's lifecycle overrides drive it. OnInitGUI
 * caches child controls by path, and AddSubscribe takes the window's business object and fills the
 * view from it. OnAfterOpen and OnPreClose attach and drop the confirm listener. Log rows come
 * from a pool of instantiated prefab items that only grows. When collected shards reach the
 * required total, closing the window asks the business object to delete and then refresh the help
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class GuildMutualHelpResultWin : UIBaseWindow ,IEscapeClickHandler
{

    private Button btnConfirm;

    private Text txtTitle; //标题

    private GameObject goHero; //英雄信息

    private GameObject goChest; //宝箱信息

    private HeroPortraitCtrlSimple headPortraitCtrlSimple; //英雄头像

    private Text txtHeroStatic;

    private Slider sliderShard;

    private Text txtHeroShard;

    private Text txtLogTitle; //求助记录标题

    private Text txtChestsStatic;

    private Slider sliderChestsShard;

    private Image imgChestIcon;

    GuildMutualHelpBiz Biz;

    /// <summary>
    /// Set from the shard count in InitInfoWin and read in OnPreClose to decide whether to delete
    /// and refresh the help list.
    /// </summary>
    private bool isRefresh = false;

    private GameObject goContent;

    /// <summary>
    /// Loaded on first use in InitInfoList and reused for every later row.
    /// </summary>
    private GameObject guildlogPrefab;//求助log item

    /// <summary>
    /// Pooled row controllers; rows are hidden rather than destroyed when fewer logs arrive.
    /// </summary>
    private List<GuildMutualHelpResultLog> guildlogList = new List<GuildMutualHelpResultLog>();


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildMutualHelpResult/Btn_Confirm");

        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildMutualHelpResult/Go_Title/Txt_Title");

        goHero = UGUITool.GetChildControl<Transform>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Info/Go_Hero").gameObject;

        goChest = UGUITool.GetChildControl<Transform>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Info/Go_Chest").gameObject;

        headPortraitCtrlSimple = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(goHero, "HeroHeadPortraitCtrlSimple");

        txtHeroStatic = UGUITool.GetChildControl<Text>(goHero, "Txt_HeroStatic");

        sliderShard = UGUITool.GetChildControl<Slider>(goHero, "Slider_Shard");

        txtHeroShard = UGUITool.GetChildControl<Text>(goHero, "Slider_Shard/Txt_HeroShard");

        txtLogTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Log/Txt_LogTitle");

        txtChestsStatic = UGUITool.GetChildControl<Text>(goChest, "Txt_ChestsStatic");

        sliderChestsShard = UGUITool.GetChildControl<Slider>(goChest, "Slider_ChestsShard");

        imgChestIcon = UGUITool.GetChildControl<Image>(goHero, "ChestIcon/Img_ChestIcon");

        goContent = UGUITool.GetChildControl<Transform>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Log/Go_Content/Go_Content").gameObject;

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnConfirm.onClick.AddListener(btnConfirmOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Pairs with the AddListener in OnAfterOpen, so each opening leaves exactly one click
        // handler.
        btnConfirm.onClick.RemoveAllListeners();

        if (isRefresh)  //删除请求信息  刷新请求列表
        {
            Biz.DeleteHeroHelpListFun();
            Biz.RefreshHeroHelpListFun();
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Must be assigned before InitInfoWin runs, because every value shown is read from Biz.
        Biz = windowBiz as GuildMutualHelpBiz;

        InitInfoWin();
    }




    /// <summary>
    /// 初始化 window 信息
    /// </summary>
    private void InitInfoWin(bool _isHero = true)
    {

        // _isHero picks the language keys and which panel is active, but only the hero branch
        // below fills in data.
        txtTitle.text = _isHero ? GameMessage.GetLang("GuildMutualHelpHeroTitle") : GameMessage.GetLang("GuildMutualHelpChestTitle");
        txtLogTitle.text = _isHero ? GameMessage.GetLang("GuildMutualHelpHeroLogTitle") : GameMessage.GetLang("GuildMutualHelpChestLogTitle");

        goHero.SetActive(_isHero);

        goChest.SetActive(!_isHero);

        int helpID = Biz.GetGetHelpLogID();

        int shardNum = Biz.GetHelpLogFinishNum();

        if (_isHero)
        {
            InitInfoList(Biz.GetHelpLogList());

            headPortraitCtrlSimple.SetHeroIcon(helpID);

            // The required shard total comes from the reference table entry for this hero id.
            int allNum = RefGuildHeroesShard.GetRefData(helpID).shardNum;

            txtHeroShard.text = StringUtil.StringBuild(shardNum , "/" , allNum);

            txtHeroStatic.text = shardNum < allNum ? GameMessage.GetLang("GuildMutualHelpHeroNotDone") : GameMessage.GetLang("GuildMutualHelpHeroDone");

            // The float cast avoids integer division; 3 of 10 shards gives 0.3 instead of 0.
            sliderShard.value = shardNum / (float)allNum;

            // With 10 of 10 shards this is true and closing triggers the delete and refresh; with
            // 7 of 10 it stays false.
            isRefresh = shardNum < allNum ? false : true;
        }

        Biz.GetHeroLogChange();
    }


    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Escape follows the same close path as the confirm button, and the window reports the
            // key as handled only while it is open.
            btnConfirmOnClick();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 确定
    /// </summary>
    private void btnConfirmOnClick()
    {
        // Closing by name leads into OnPreClose, where the listener is removed and the refresh
        // check runs.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpResultWin");
    }


    private void InitInfoList(List<MutualHelpLog> _logList)
    {
      
        // A null or empty list returns before the pool is touched, so existing rows keep their
        // current visibility and content.
        if (_logList == null || _logList.Count == 0)
        {
            return;
        }

        if (guildlogPrefab == null)
            guildlogPrefab = LocalAssetMgr.Instance.Load_UIPrefab("Go_GuildMutualHelpResultLog", false);

        // Only the shortfall is instantiated; with 5 logs and 3 pooled rows, 2 new rows are
        // created.
        if (_logList.Count > guildlogList.Count)
        {
            for (int i = 0, len = _logList.Count - guildlogList.Count; i < len; i++)
            {
                GameObject logObject = Instantiate(guildlogPrefab);

                Transform rtf = logObject.transform;

                logObject.transform.SetParent(goContent.transform);

                GuildMutualHelpResultLog ctrl = UGUITool.AddMissingComponent<GuildMutualHelpResultLog>(logObject);

                // Keeps the row on the content plane at z = 0 with unit scale after reparenting.
                rtf.localPosition = new Vector3(rtf.localPosition.x, rtf.localPosition.y, 0);

                rtf.localScale = Vector3.one;

                guildlogList.Add(ctrl);
            }
        }

        // Rows with an index below the log count are shown and filled in order; with 2 logs and 5
        // rows, rows 2 to 4 are hidden.
        for (int i = 0; i < guildlogList.Count; ++i)
        {
            if (i < _logList.Count)
            {
                 guildlogList[i].gameObject.SetActive(true);

                guildlogList[i].InitInfo(_logList[i]);
            }
            else
            {
                 guildlogList [i].gameObject.SetActive(false);
            }
        }
    }
}
