using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The battle window of the player's own dungeons: the controlled hero's skill buttons
/// (Go_HeroSkill, its two moba skills showing their cooldown), the team's portraits (Go_HeroInfo)
/// and the team skill (Go_TeamSkill), and the auto-fight switch (Btn_AutoFight, lit while the
/// heroes fight on their own: BattleWinMgr.IsAutoBattle). The controls are hidden while a team combo plays.
/// </summary>
public class BattleWin : UIBaseWindow
{
    private GameObject m_GoHeroSkill;
    private GameObject m_GoHeroInfo;
    private GameObject m_GoTeamSkill;
    private HeroSkillControl m_SkillControl;
    private BattleTeamControl m_TeamControl;
    /// <summary>
    /// HeroSkillControl's two moba skill buttons (the ones tapped), in the order of RefActor.mobaSkillIds.
    /// </summary>
    private CooldownButton[] m_MobaSkillButtons = new CooldownButton[2];
    private UnityEngine.UI.Button m_BtnAutoFight;
    private GameObject m_GoAutoFightOn;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        m_GoHeroSkill = transform.Find("Go_HeroSkill").gameObject;
        m_GoHeroInfo = transform.Find("Go_HeroInfo").gameObject;
        m_GoTeamSkill = transform.Find("Go_TeamSkill").gameObject;
        m_SkillControl = m_GoHeroSkill.GetComponent<HeroSkillControl>();
        m_TeamControl = m_GoHeroInfo.GetComponent<BattleTeamControl>();
        m_MobaSkillButtons[0] = m_SkillControl.btnSkill01;
        m_MobaSkillButtons[1] = m_SkillControl.btnSkill02;
        m_BtnAutoFight = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Btn_AutoFight");
        m_GoAutoFightOn = transform.Find("Btn_AutoFight/Img_On").gameObject;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        if (m_SkillControl)
        {
            m_SkillControl.Init();
        }
        if (m_TeamControl)
        {
            m_TeamControl.Init();
        }
        MsgSender.RegisterMsg(SendType.SetBattleWinSkillButtonActive, OnSetSkillButtonActive);
        m_BtnAutoFight.onClick.AddListener(Singleton<BattleWinMgr>.Instance.DoSwitchAutoBattle);
        subscribe.Add(Singleton<BattleWinMgr>.Instance.IsAutoBattle.Subscribe(x => m_GoAutoFightOn.SetActive(x)));
        // The fight's clock (the stage's time limit, the time star) runs while the window is up.
        Singleton<BattleWinMgr>.Instance.StartTiming = true;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        MsgSender.UnregisterMsg(SendType.SetBattleWinSkillButtonActive, OnSetSkillButtonActive);
        m_BtnAutoFight.onClick.RemoveAllListeners();
        Singleton<BattleWinMgr>.Instance.StartTiming = false;
        if (m_SkillControl)
        {
            m_SkillControl.Dispose();
        }
        if (m_TeamControl)
        {
            m_TeamControl.Dispose();
        }
    }

    /// <summary>
    /// The message carries the SkillCategory numbers of the skill buttons to show.
    /// </summary>
    private void OnSetSkillButtonActive(params object[] _objs)
    {
        List<int> _list = _objs != null && _objs.Length > 0 ? _objs[0] as List<int> : null;
        if (_list != null && m_SkillControl)
        {
            m_SkillControl.SetButtonActive(_list);
        }
    }

    /// <summary>
    /// Shows on the two moba skill buttons the cooldown the actor's skills have left: a skill
    /// still cooling down counts down the rest of its cooldown, a ready one shows no cooldown.
    /// </summary>
    public void RefreshSkillCD(ActorInfo _actorInfo)
    {
        if (_actorInfo == null || _actorInfo.Refdata.mobaSkillIds == null)
        {
            return;
        }
        for (int i = 0; i < m_MobaSkillButtons.Length && i < _actorInfo.Refdata.mobaSkillIds.Count; i++)
        {
            CooldownButton _button = m_MobaSkillButtons[i];
            ActorMobaSkillInfo _info;
            if (_button == null || !_actorInfo.SkillMgr.mobaSkillDict.TryGetValue(_actorInfo.Refdata.mobaSkillIds[i], out _info))
            {
                continue;
            }
            float _residue = _info.GetResidueCD(Time.time);
            if (_residue > 0f)
            {
                _button.Init(null, 0, _info.MobaSkillID);
                _button.StartCoolDown(_info.MobaSkillCDms, _residue);
            }
            else
            {
                _button.StopCoolDown();
            }
        }
    }

    /// <summary>
    /// Hides the skill buttons, the team's portraits and the team skill while a team combo plays
    /// (false) and shows them again after it (true).
    /// </summary>
    public void SetControlsActiveWhenTeamCombo(bool _active)
    {
        m_GoHeroSkill.SetActive(_active);
        m_GoHeroInfo.SetActive(_active);
        m_GoTeamSkill.SetActive(_active);
    }
}
