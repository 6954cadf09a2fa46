using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 巅峰对决战斗界面
/// The screen of a duel: the time left, both players' names and scores, and the battle controls
/// (the skill buttons of the leading hero, shown as the stage allows them), from the
/// DuelistBattleBiz it is opened with.
/// </summary>
public class DuelistBattleWin : UIBaseWindow
{
    private DuelistBattleBiz biz;
    private Text txtTime;
    private Text txtMyName;
    private Text txtMyScore;
    private Text txtEnemyName;
    private Text txtEnemyScore;
    private HeroSkillControl heroSkillControl;
    private int lastSeconds = -1;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Time/Txt_Time");
        txtMyName = UGUITool.GetChildControl<Text>(gameObject, "Go_MyInfo/Txt_Name");
        txtMyScore = UGUITool.GetChildControl<Text>(gameObject, "Go_MyInfo/Txt_Score");
        txtEnemyName = UGUITool.GetChildControl<Text>(gameObject, "Go_EnemyInfo/Txt_Name");
        txtEnemyScore = UGUITool.GetChildControl<Text>(gameObject, "Go_EnemyInfo/Txt_Score");
        heroSkillControl = UGUITool.GetChildControl<HeroSkillControl>(gameObject, "Go_HeroSkill");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as DuelistBattleBiz;
        txtMyName.text = biz.MyName;
        txtMyScore.text = biz.MyScore.ToString();
        txtEnemyName.text = biz.EnemyName;
        txtEnemyScore.text = biz.EnemyScore.ToString();
        heroSkillControl.Init();
        MultiDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as MultiDungeonStage;
        if (stage != null)
        {
            heroSkillControl.SetButtonActive(stage.ActiveButtonList);
        }
        lastSeconds = -1;
    }

    protected override void Update()
    {
        base.Update();
        if (biz == null)
        {
            return;
        }
        // Unsigned times: past the end the time left is 0, not a wrapped number.
        uint finTime = biz.DungeonFinMs;
        uint localTime = Singleton<NetBattleMgr>.Instance.LocalTimeMs;
        int seconds = localTime < finTime ? (int)((finTime - localTime) / 1000) : 0;
        if (seconds != lastSeconds)
        {
            lastSeconds = seconds;
            txtTime.text = TimeUtil.ConvertSecondsToFormatStringMS(seconds);
        }
    }

    protected override void OnPreClose()
    {
        if (heroSkillControl)
        {
            heroSkillControl.Dispose();
        }
        biz = null;
        base.OnPreClose();
    }
}
