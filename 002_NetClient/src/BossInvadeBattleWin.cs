using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss入侵战斗界面
/// The screen of a boss invasion battle: the time left, the player's three heroes (a dead one is
/// marked until it is revived), the skill buttons of the leading hero (shown as the stage allows
/// them) and the battle controls, which are hidden while the player has no living hero on the field
/// (NetHideControl). The BossInvadeBattleBiz it is opened with follows the
/// heroes through the battle's events.
/// </summary>
public class BossInvadeBattleWin : UIBaseWindow
{
    private const int HERO_COUNT = 3;

    private BossInvadeBattleBiz biz;
    private Text txtTime;
    private GameObject goControl;
    private HeroSkillControl heroSkillControl;
    private GameObject[] heroDeadList = new GameObject[HERO_COUNT];
    private int lastSeconds = -1;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Time/Txt_Time");
        goControl = transform.Find("Go_Control").gameObject;
        heroSkillControl = UGUITool.GetChildControl<HeroSkillControl>(gameObject, "Go_HeroSkill");
        for (int i = 0; i < HERO_COUNT; i++)
        {
            heroDeadList[i] = transform.Find(string.Format("Go_HeroList/Go_Hero{0}/Img_Dead", i + 1)).gameObject;
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossInvadeBattleBiz;
        biz.RegOnHeroDeadAction(OnHeroDead);
        biz.RegOnHeroDeformateAction(OnHeroChange);
        biz.RegOnHeroResuscitateAction(OnHeroChange);
        heroSkillControl.Init();
        MultiDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as MultiDungeonStage;
        if (stage != null)
        {
            heroSkillControl.SetButtonActive(stage.ActiveButtonList);
        }
        lastSeconds = -1;
        RefreshHeroes();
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
        base.OnPreClose();
    }

    /// <summary>
    /// Hides the battle controls (no living hero of the player is on the field) or shows them.
    /// </summary>
    public void NetHideControl(bool _hide)
    {
        goControl.SetActive(!_hide);
    }

    private void OnHeroDead(bool _isMyHero, NetHeroBaseData _data, bool _isLeader)
    {
        if (_isMyHero)
        {
            RefreshHeroes();
        }
    }

    private void OnHeroChange(bool _isMyHero, Actor _actor, bool _isLeader)
    {
        if (_isMyHero)
        {
            RefreshHeroes();
        }
    }

    /// <summary>
    /// A slot is marked dead while the biz holds its hero's dead data.
    /// </summary>
    private void RefreshHeroes()
    {
        heroDeadList[0].SetActive(biz.MyHeroBaseData01 != null);
        heroDeadList[1].SetActive(biz.MyHeroBaseData02 != null);
        heroDeadList[2].SetActive(biz.MyHeroBaseData03 != null);
    }
}
