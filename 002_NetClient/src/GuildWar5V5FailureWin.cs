/*
 * Shows the outcome of a 5v5 guild fight for both sides: server name, guild name, score, kills,
 * damage and guild icon. OnInitGUI looks up the child controls by path. OnPreOpen then takes the
 * GuildWar5V5FightResBiz passed in as windowBiz, fills every label from it and attaches the button
 * handlers, which OnPreClose detaches. Confirm closes the window and enters the guild stage. The
 * statistics button opens a detail window with the per-player stats kept in the biz.
 */
using NetClient;
using UnityEngine;
using UnityEngine.UI;

public class GuildWar5V5FailureWin : UIBaseWindow
{
    #region 成员变量

    /// <summary>
    /// Set in OnPreOpen by an `as` cast of windowBiz, so it is null when the window was opened with
    /// a different biz type.
    /// </summary>
    private GuildWar5V5FightResBiz biz;

    // 我方 
    private Text txtMyServer;               //我方服务器
    private Text txtMyGuildName;            //我方工会名
    private Text txtMyGuildScore;           //我方得分
    private Text txtMyGuildKillNum;         //我方击杀
    private Text txtMyGuildDmg;             //我方输出

    private Image imgMyGUildIcon;           //我方工会头像

    // 敌方
    private Text txtEnemyServer;            //敌方服务器
    private Text txtEnemyGuildName;         //敌方工会名
    private Text txtEnemyGuildScore;        //敌方得分
    private Text txtEnemyGuildKillNum;      //敌方击杀
    private Text txtEnemyGuildDmg;          //敌方输出

    private Image imgEnemyGuildIcon;        //敌方工会头像

    private Button btnConfirm;
    private Button btnDataStatistics;

    #endregion

    public GuildWar5V5FailureWin()
    {

    }

    #region 继承方法

    /// <summary>
    /// Paths are relative to this window's root, so renaming a child in the prefab breaks the
    /// lookup; these fields must be filled before OnPreOpen writes to them.
    /// </summary>
    protected override void OnInitGUI()
    {
        txtMyServer = UGUITool.GetChildControl<Text>(gameObject, "Go_Our/Go_GuildName/Txt_Server");
        txtMyGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_Our/Go_GuildName/Txt_Name");
        txtMyGuildScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Our/Go_GuildScore/Txt_Score");
        txtMyGuildKillNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Our/Go_Kill/Txt_KillNum");
        txtMyGuildDmg = UGUITool.GetChildControl<Text>(gameObject, "Go_Our/Go_Dmg/Txt_Dmg");

        imgMyGUildIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Our/Go_GuildIcon/Img_Icon");

        txtEnemyServer = UGUITool.GetChildControl<Text>(gameObject, "Go_Enemy/Go_GuildName/Txt_Server");
        txtEnemyGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_Enemy/Go_GuildName/Txt_Name");
        txtEnemyGuildScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Enemy/Go_GuildScore/Txt_Score");
        txtEnemyGuildKillNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Enemy/Go_Kill/Txt_KillNum");
        txtEnemyGuildDmg = UGUITool.GetChildControl<Text>(gameObject, "Go_Enemy/Go_Dmg/Txt_Dmg");

        imgEnemyGuildIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Enemy/Go_GuildIcon/Img_Icon");

        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");
        btnDataStatistics = UGUITool.GetChildControl<Button>(gameObject, "Btn_DataStatistics");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        biz = windowBiz as GuildWar5V5FightResBiz;
        var model = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();

        // 我方
        if (biz.MySgId != biz.EnemySgId)
        {
            // The server label appears only when the two sides have different server ids; a
            // same-server fight hides it on both sides.
            txtMyServer.gameObject.SetActive(true);
            txtMyServer.text = model.GetSeverName((int)biz.MySgId);
        }
        else
        {
            txtMyServer.gameObject.SetActive(false);
        }

        txtMyGuildName.text = biz.MyGuildName;

        txtMyGuildScore.text = biz.MyScore.ToString();

        txtMyGuildKillNum.text = biz.MyTotalKill.ToString();

        txtMyGuildDmg.text = biz.MyTotalHurt.ToString();


        // The sprite name is the prefix plus the byte icon id, for example icon 3 gives
        // "GuildIcon_3".
        RefIcon.SetSprite(imgMyGUildIcon, "GuildIcon_" + biz.MyGuildIcon);

        // 敌方
        if (biz.MySgId != biz.EnemySgId)
        {
            // Uses the same test as our side, so both server labels are shown or hidden together.
            txtEnemyServer.gameObject.SetActive(true);
            txtEnemyServer.text = model.GetSeverName((int)biz.EnemySgId);
        }
        else
        {
            txtEnemyServer.gameObject.SetActive(false);
        }

        txtEnemyGuildName.text = biz.EnemyGuildName;

        txtEnemyGuildScore.text = biz.EnemyScore.ToString();

        txtEnemyGuildKillNum.text = biz.EnemyTotalKill.ToString();

        txtEnemyGuildDmg.text = biz.EnemyTotalHurt.ToString();


        RefIcon.SetSprite(imgEnemyGuildIcon, "GuildIcon_" + biz.EnemyGuildIcon);

        // Listeners are added on every open and removed in OnPreClose, so repeated open and close
        // cycles do not stack handlers.
        btnConfirm.onClick.AddListener(OnConfirmClick);
        btnDataStatistics.onClick.AddListener(OnBtnDataStatistics);
    }

    protected override void OnPreClose()
    {
        btnConfirm.onClick.RemoveListener(OnConfirmClick);
        // Unlike the confirm button, this removes every listener on the statistics button, not
        // only the one added here.
        btnDataStatistics.onClick.RemoveAllListeners();
    }

    #endregion

    #region 点击事件

    private void OnConfirmClick()
    {
        // Closes this window by its registered name before the scene switch to the guild stage.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWar5V5FailureWin", true);

        SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
    }

    private void OnBtnDataStatistics()
    {
        // Passes both guild names, the raw per-player stats list, the win flag and our team colour
        // on to the detail window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarBattleDateInfoWin", new GuildWarBattleDateInfoBiz(biz.MyGuildName, biz.EnemyGuildName, biz.FinishFightData._player_stats, biz.Win, biz.MyTeamIsRed), null);
    }

    #endregion
}
