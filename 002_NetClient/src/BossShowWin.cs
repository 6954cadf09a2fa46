/*
 * Shows either a boss introduction or a task-target banner for the current dungeon stage's boss.
 * OnPreOpen reads the stage's current boss. If there is none, neither panel is changed. A
 * Boss-type actor, or any actor in the Novice dungeon, shows the name and title panel. Otherwise
 * the task-target panel is shown with a description chosen by the stage's completion type. Update
 * keeps the intro animator on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossShowWin : UIBaseWindow
{
    private GameObject Go_BossShow;
    private Text txtBossName;
    private Text txtName;

    private GameObject Go_TaskTarget;
    private Text Txt_Describe;
    private Animator bossshowaim;

    private float time = 0f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_BossShow = transform.Find("Go_BossShow").gameObject;
        txtBossName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossShow/Txt_BossName");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossShow/Txt_Name");

        Go_TaskTarget = transform.Find("Go_TaskTarget").gameObject;

        Txt_Describe = UGUITool.GetChildControl<Text>(Go_TaskTarget, "Go_Name/Txt_Describe");

        bossshowaim = Go_BossShow.GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage.CurBoss != null)
        {
            // The two panels take opposite conditions, so exactly one of them is shown.
            Go_TaskTarget.SetActive(stage.CurBoss.ActorType != EActorType.Boss && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice);

            Go_BossShow.SetActive(stage.CurBoss.ActorType == EActorType.Boss || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice);
            if (stage.CurBoss.ActorType == EActorType.Boss || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
            {
                txtBossName.text = GameMessage.GetLang(stage.CurBoss.Refdata.Name);
                txtName.text = GameMessage.GetLang(stage.CurBoss.Refdata.TitleKey);
            }
            else
            {
                // Intercept mode uses the InterceptTarget text, while Protect and Defence share
                // BossShowTips; any other completion type hides the description.
                if (stage.StageData.completeType == CompleteType.InterceptMode)
                {
                    Txt_Describe.gameObject.SetActive(true);
                    // The localized template is formatted with the localized boss name as its
                    // argument.
                    Txt_Describe.text = string.Format(GameMessage.GetLang("InterceptTarget"), GameMessage.GetLang(stage.CurBoss.Refdata.Name));
                }
                else if (stage.StageData.completeType == CompleteType.ProtectMode)
                {
                    Txt_Describe.gameObject.SetActive(true);
                    Txt_Describe.text = string.Format(GameMessage.GetLang("BossShowTips"), GameMessage.GetLang(stage.CurBoss.Refdata.Name));
                }
                else if (stage.StageData.completeType == CompleteType.DefenceMode)
                {
                    Txt_Describe.gameObject.SetActive(true);
                    Txt_Describe.text = string.Format(GameMessage.GetLang("BossShowTips"), GameMessage.GetLang(stage.CurBoss.Refdata.Name));
                }
                else
                    Txt_Describe.gameObject.SetActive(false);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // Unscaled time lets the intro animation keep playing regardless of Time.timeScale; this
        // is reapplied every frame.
        bossshowaim.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
}
