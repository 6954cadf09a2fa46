/*
 * Serves as the entrance button for one battlefield during the guild war preparation stage. Awake
 * finds the child widgets, hooks up the click handler and reads the configured GuildWarScore once.
 * InitInfo must run before any click is meaningful, because it stores the biz, the battlefield
 * index and the result code, and toggles the widgets from them. A click in the FightInfo stage
 * branches three ways: it shows a tip when there is no enemy, queries this battlefield's team list
 * when the player is already in a GuildStage, or offers a confirm box that travels there. When the
 * team query succeeds, all windows are closed and the slot window opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_Entrance : MonoBehaviour
{
    private GameObject goSelected;
    private GameObject goNum;
    private GameObject goWin;
    private Button btnEntrance;
    private Text txtResultWin;
    private Text txtResultLost;
    private Text txtScore;
    private Text txtNow;
    private Text TxtResultFighting;
    private Text TxtResultPrepareing;

    private GuildCompetitionBattlePrepareBiz biz;    // 工会战竞赛临战准备业务(第三阶段)
    private int index;
    private int fixedscore;
    /// <summary>
    /// The result code as the widgets read it: 1 shows the win group and score, 2 shows the lost
    /// text, and 0 shows fighting or preparing text depending on the stage.
    /// </summary>
    private int result;                 //checkResult

    void Awake()
    {
        btnEntrance = gameObject.GetComponent<Button>();
        goSelected = transform.Find("Go_Selected").gameObject;
        goWin = transform.Find("Go_Win").gameObject;
        txtResultWin = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Txt_Result_Win");
        txtResultLost = UGUITool.GetChildControl<Text>(gameObject, "Txt_Result_Lost");
        txtScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Txt_Score");
        goNum = transform.Find("Go_Num").gameObject;
        txtNow = UGUITool.GetChildControl<Text>(gameObject, "Go_Num/Txt_Now");
        TxtResultFighting = UGUITool.GetChildControl<Text>(gameObject, "Txt_Result_Fighting");
        TxtResultPrepareing = UGUITool.GetChildControl<Text>(gameObject, "Txt_Result_Prepareing");
        btnEntrance.onClick.AddListener(BtnEntranceOnClick);

        // The configured score, read once, is shown on every won battlefield.
        fixedscore = RefGeneral.GetIntValue("GuildWarScore");
    }

    public void InitInfo(int _index, GuildCompetitionBattlePrepareBiz _biz, int _self, int _result)
    {
        biz = _biz;
        index = _index;
        result = _result;

        // The entrance is highlighted when its index equals the current battle round held by the
        // model.
        goSelected.SetActive(biz.GetCurbattleRround() == _index);
        txtScore.gameObject.SetActive(_result == 1);
        TxtResultFighting.gameObject.SetActive(_result == 0 && biz.GetStageType() == GuildStageType.FightResult);

        if(_result == 1)
        {
            txtScore.text = GameMessage.GetLang("GuildWarScore", fixedscore);
        }

        TxtResultPrepareing.gameObject.SetActive(_result == 0 && biz.GetStageType() == GuildStageType.FightInfo);
        goNum.SetActive(_result ==0 && biz.GetStageType() == GuildStageType.FightInfo);
        // The occupancy count only appears for an undecided battlefield in the FightInfo stage; a
        // _self of 3 with a maximum of 5 reads 3/5.
        if ( _result ==0 &&biz.GetStageType() == GuildStageType.FightInfo)
        {
            txtNow.text = StringUtil.StringBuild(_self, "/", biz.CompetitionMaxSlotNum);
        }

        goWin.gameObject.SetActive(_result == 1);
        txtResultWin.gameObject.SetActive(_result == 1);
        txtResultLost.gameObject.SetActive(_result == 2);
    }

    private void BtnEntranceOnClick()
    {
        // Before InitInfo, biz is null and result is 0, so a click falls through to the second
        // join tip.
        if (biz != null && biz.GetStageType() == GuildStageType.FightInfo)
        {
            // An enemy id of 0 is treated as having no opponent yet.
            if(biz.GetEnemyResult().id == 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildWarFieldJoinTip"), 200, 1f);
            }
            else if(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() is GuildStage)
            {
                biz.QueryGuildFightTeamList(index, QueryGuildFightTeamList);
            }
            else
            {
                // Only the second callback does anything. It sets the model's auto navigation flag
                // and then enters the guild stage.
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildWarPrepareTip"),
                                             GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                                             delegate  {
                                             }
                                           , delegate
                                             {
                                                 biz.SetAuToNavigation(true);
                                                 CatGame.Instance.EnterGuildStage();
                                             }
                                           );
            }
        }
        else if(result == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildWarFieldJoinTip2"), 200, 1f);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildWarFieldJoinTip3"), 200, 1f);
        }
    }

    /// <summary>
    /// Runs only on success. It drops the prepare biz's close callback without invoking it, closes
    /// every window, then opens the slot window with a new candidate biz.
    /// </summary>
    void QueryGuildFightTeamList(bool _isOk)
    {
        if(_isOk)
        {
            biz.CleanCloseCallback();
            Singleton<UIWindowController>.Instance.CloseAllWindow();

            var wBiz = new GuildCompetitionCandidateBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildWarSlotNewWin",wBiz);
        }
    }

}
