using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会战5v5战斗界面
/// The screen of a guild war 5v5 fight, opened by NetBattleMgr with a GuildWar5V5BattleBiz: both
/// sides' scores, who holds the point and how far its capture has gone, the prepare phase until
/// the fight begins, the player's own hero (name, level, HP) with its skill buttons (Go_HeroSkill,
/// hidden while that hero is dead; NetHero reads it to re-enable a reset skill), the four
/// teammates (name, level, dead mark), the kill tips and the minimap (GuildWar5V5MiniMap, which
/// follows the fighters while the window is open).
/// </summary>
public class GuildWar5V5BattleWin : UIBaseWindow
{
    private const int TEAMMATE_COUNT = 4;

    private GuildWar5V5BattleBiz biz;
    private Text txtMyScore;
    private Text txtEnemyScore;
    private GameObject goMyOwner;
    private GameObject goEnemyOwner;
    private Slider sliderSwitching;
    private Text txtOverTime;
    private GameObject goPrepare;
    private Text txtMyName;
    private Text txtMyLevel;
    private Image imgMyLife;
    private HeroSkillControl heroSkillControl;
    private GameObject[] teammateList = new GameObject[TEAMMATE_COUNT];
    private Text[] teammateNameList = new Text[TEAMMATE_COUNT];
    private Text[] teammateLevelList = new Text[TEAMMATE_COUNT];
    private GameObject[] teammateDeadList = new GameObject[TEAMMATE_COUNT];
    private RectTransform tfKillInfo;
    private GuildWar5V5MiniMap miniMap;
    private Actor hpActor;
    private IDisposable disposableHP;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtMyScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Score/Txt_MyScore");
        txtEnemyScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Score/Txt_EnemyScore");
        goMyOwner = transform.Find("Go_Occupy/Img_MyOwner").gameObject;
        goEnemyOwner = transform.Find("Go_Occupy/Img_EnemyOwner").gameObject;
        sliderSwitching = UGUITool.GetChildControl<Slider>(gameObject, "Go_Occupy/Pgb_Switching");
        txtOverTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Occupy/Txt_OverTime");
        goPrepare = transform.Find("Go_Prepare").gameObject;
        txtMyName = UGUITool.GetChildControl<Text>(gameObject, "Go_MyInfo/Txt_Name");
        txtMyLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_MyInfo/Txt_Level");
        imgMyLife = UGUITool.GetChildControl<Image>(gameObject, "Go_MyInfo/Img_Life");
        heroSkillControl = UGUITool.GetChildControl<HeroSkillControl>(gameObject, "Go_HeroSkill");
        for (int i = 0; i < TEAMMATE_COUNT; i++)
        {
            teammateList[i] = transform.Find(string.Format("Go_TeamList/Go_Teammate{0}", i + 1)).gameObject;
            teammateNameList[i] = UGUITool.GetChildControl<Text>(teammateList[i], "Txt_Name");
            teammateLevelList[i] = UGUITool.GetChildControl<Text>(teammateList[i], "Txt_Level");
            teammateDeadList[i] = teammateList[i].transform.Find("Img_Dead").gameObject;
        }
        tfKillInfo = transform.Find("Go_KillInfo") as RectTransform;
        miniMap = UGUITool.GetChildControl<GuildWar5V5MiniMap>(gameObject, "Go_MiniMap");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The minimap listens for the fighters from now on: NetBattleMgr announces every hero on
        // the field right after opening this window.
        if (miniMap)
        {
            miniMap.OnPreOpen();
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as GuildWar5V5BattleBiz;
        // Every slot event (death, transformation, revival, a player joining or leaving, a hero
        // switch) redraws the team from the biz, which has already moved the hero to its field.
        biz.RegOnHeroOnFieldDeadAction(_idx => RefreshTeam());
        biz.RegOnHeroOnFieldDeformateAction(_idx => RefreshTeam());
        biz.RegOnHeroOnFieldResuscitateAction(_idx => RefreshTeam());
        biz.RegOnPlayerOnLineAction((_idx, _actor, _dead, _name, _level) => RefreshTeam());
        biz.RegOnPlayerOffLineAction(_idx => RefreshTeam());
        biz.RegOnSwitchHero((_idx, _actor, _dead) => RefreshTeam());
        biz.RegOnUpdateScore((_myScore, _enemyScore) => RefreshScore());
        biz.RegOnUpdateOwner(_changed => RefreshOccupy());
        biz.RegOnSwitchingGroup((_changed, _isMine, _step, _stepMax) => RefreshOccupy());
        biz.RegOnOvertime((_overTime, _overTimeMax) => RefreshOccupy());
        biz.RegOnKillMsg(OnKillMessage);
        biz.RegOnBeginFight(() => goPrepare.SetActive(!biz.IsBegin));

        heroSkillControl.Init();
        MultiDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as MultiDungeonStage;
        if (stage != null)
        {
            heroSkillControl.SetButtonActive(stage.ActiveButtonList);
        }
        goPrepare.SetActive(!biz.IsBegin);
        RefreshScore();
        RefreshOccupy();
        RefreshTeam();
    }

    protected override void OnPreClose()
    {
        if (disposableHP != null)
        {
            disposableHP.Dispose();
            disposableHP = null;
        }
        hpActor = null;
        if (heroSkillControl)
        {
            heroSkillControl.Dispose();
        }
        if (miniMap)
        {
            miniMap.OnPreClose();
        }
        biz = null;
        base.OnPreClose();
    }

    private void RefreshScore()
    {
        txtMyScore.text = biz.MyTeamScore.ToString();
        txtEnemyScore.text = biz.EnemyTeamScore.ToString();
    }

    /// <summary>
    /// The point's holder is a camp (1 red, 2 blue, 0 none); the player's group is its camp. The
    /// capture bar shows the switching steps done, e.g. 3 of 10 as 0.3.
    /// </summary>
    private void RefreshOccupy()
    {
        goMyOwner.SetActive(biz.OccupyGroup != 0 && biz.OccupyGroup == biz.MyGid);
        goEnemyOwner.SetActive(biz.OccupyGroup != 0 && biz.OccupyGroup != biz.MyGid);
        sliderSwitching.gameObject.SetActive(biz.SwitchingGroup != 0);
        sliderSwitching.value = biz.SwitchingStepMax > 0 ? (float)biz.SwitchingStep / biz.SwitchingStepMax : 0f;
        txtOverTime.text = biz.OverTime.ToString();
    }

    /// <summary>
    /// The player's row and the skill buttons follow the hero on the field: while it is dead the
    /// buttons are hidden and the HP bar is empty. A teammate's row is shown while its player is
    /// in the fight, with the dead mark while the biz holds its hero's dead data.
    /// </summary>
    private void RefreshTeam()
    {
        txtMyName.text = biz.MyPname;
        txtMyLevel.text = biz.MyPlv.ToString();
        heroSkillControl.gameObject.SetActive(biz.MyHeroOnField != null);
        if (biz.MyHeroOnField != hpActor)
        {
            if (disposableHP != null)
            {
                disposableHP.Dispose();
                disposableHP = null;
            }
            hpActor = biz.MyHeroOnField;
            if (hpActor != null)
            {
                disposableHP = hpActor.ActorData.Properties.Hp.Subscribe(OnHpChanged);
            }
            else
            {
                imgMyLife.fillAmount = 0f;
            }
        }

        RefreshTeammate(0, biz.Teammate01Online, biz.Teammate01Pname, biz.Teammate01Plv, biz.TeammateDead01);
        RefreshTeammate(1, biz.Teammate02Online, biz.Teammate02Pname, biz.Teammate02Plv, biz.TeammateDead02);
        RefreshTeammate(2, biz.Teammate03Online, biz.Teammate03Pname, biz.Teammate03Plv, biz.TeammateDead03);
        RefreshTeammate(3, biz.Teammate04Online, biz.Teammate04Pname, biz.Teammate04Plv, biz.TeammateDead04);
    }

    private void RefreshTeammate(int _index, bool _online, string _name, int _level, NetHeroBaseData _dead)
    {
        teammateList[_index].SetActive(_online);
        if (_online)
        {
            teammateNameList[_index].text = _name;
            teammateLevelList[_index].text = _level.ToString();
            teammateDeadList[_index].SetActive(_dead != null);
        }
    }

    private void OnHpChanged(int _value)
    {
        // HP as a fraction of max HP: 350 of 500 fills 0.7.
        float fill = 0f;
        if (hpActor != null && hpActor.ActorData.Properties.MaxHp.Value > 0)
        {
            fill = _value * 1f / hpActor.ActorData.Properties.MaxHp.Value;
        }
        imgMyLife.fillAmount = fill;
    }

    /// <summary>
    /// A kill of either side: the tip names the killer and the slain, on the player's side's
    /// colour when the killer is not an enemy.
    /// </summary>
    private void OnKillMessage(bool _killerIsEnemy, int _killerHeroId, string _killer, string _slain, int _killCount)
    {
        KillTipControl2 killTip = TipMgr.RequireKillTipControl2();
        if (killTip == null)
        {
            return;
        }
        killTip.Init(!_killerIsEnemy, _killer, _slain, () => { });
        killTip.transform.SetParent(tfKillInfo);
        killTip.transform.localPosition = Vector3.zero;
    }
}
