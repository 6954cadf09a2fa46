/*
 * Fills the victory panel of a five-versus-five guild war from a GuildWar5V5FightResBiz, with
 * name, score, kills, damage and icon for both guilds. OnInitGUI caches the child controls by path
 * once, and OnPreOpen writes the biz values into them and hooks the two buttons. OnPreClose
 * unhooks the buttons so that reopening the window does not stack handlers. Confirm closes the
 * window and returns to the guild stage. The statistics button opens a detail window built from
 * the same biz.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildWar5V5WinWin : UIBaseWindow
{

    private GuildWar5V5FightResBiz         biz;
    //我的公会数据
    private Text txtMyServer;
    private Text txtMyGuildName;
    private Text txtMyGuildScore;
    private Text txtMyGuildKillNum;
    private Text txtMyGuildDmg;
    private Image imgMyGUildIcon;

    private Text txtEnemyServer;
    private Text txtEnemyGuildName;
    private Text txtEnemyGuildScore;
    private Text txtEnemyGuildKillNum;
    private Text txtEnemyGuildDmg;
    private Image imgEnemyGuildIcon;

    private Text txtAddScore;

    private Button btnConfirm;
    private Button btnDataStatistics;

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

        txtAddScore = UGUITool.GetChildControl<Text>(gameObject, "Txt_Point");

        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");
        btnDataStatistics = UGUITool.GetChildControl<Button>(gameObject, "Btn_DataStatistics");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The window must be opened with a GuildWar5V5FightResBiz; every later read in this method
        // and in the click handlers goes through biz.
        biz = windowBiz as GuildWar5V5FightResBiz;
        GuildCompetitionModel model = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        

        // Server names are shown only when the two guilds come from different server groups; when
        // the ids match, both labels are hidden.
        if (biz.MySgId != biz.EnemySgId)
        {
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

        // The sprite name is the prefix plus the icon value, so icon 3 loads "GuildIcon_3".
        RefIcon.SetSprite(imgMyGUildIcon, "GuildIcon_" + biz.MyGuildIcon);

        if (biz.MySgId != biz.EnemySgId)
        {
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

        // The localized template receives one number taken from general config under the same key.
        txtAddScore.text = string.Format(RefLanguage.GetLanguage("GuildWarScore").Content, RefGeneral.GetIntValue("GuildWarScore", 0));

        // These listeners are added on every open and removed in OnPreClose, so each open has
        // exactly one handler per button.
        btnConfirm.onClick.AddListener(OnConfirmClick);
        btnDataStatistics.onClick.AddListener(OnBtnDataStatistics);
    }

    protected override void OnPreClose()
    {
        btnConfirm.onClick.RemoveListener(OnConfirmClick);
        btnDataStatistics.onClick.RemoveAllListeners();
    }

    private void OnConfirmClick()
    {
        // The window closes itself by name before the stage switch.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWar5V5WinWin", true);
        SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
    }

    private void OnBtnDataStatistics()
    {
        // Passes both guild names, the full per-player stats list, the win flag and our team
        // colour, so the detail window can split players by team.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarBattleDateInfoWin", new GuildWarBattleDateInfoBiz(biz.MyGuildName, biz.EnemyGuildName, biz.FinishFightData._player_stats, biz.Win, biz.MyTeamIsRed), null);
    }
}
