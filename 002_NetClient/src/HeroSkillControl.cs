using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skill buttons of a battle window (Go_HeroSkill): common attack, the two moba skills, the
/// three rage skills, the special and the team skill. Init routes each button to the controlled
/// hero through BattleWinMgr; buttons are shown by SkillCategory number and enabled per category.
/// </summary>
public class HeroSkillControl : MonoBehaviour
{
    public Button btnCommonAttack;
    public CooldownButton btnSkill01;
    public CooldownButton btnSkill02;
    public Button btnRageSkill1;
    public Button btnRageSkill2;
    public Button btnRageSkill3;
    public Button btnSpecialSkill;
    public Button btnTeamSkill;
    public Image Pgb_RageBar;

    public void Init()
    {
        Dispose();
        AddListener(btnCommonAttack, () => Singleton<BattleWinMgr>.Instance.DoCommonAttack());
        AddListener(btnSkill01, () => Singleton<BattleWinMgr>.Instance.DoCastSkill(1));
        AddListener(btnSkill02, () => Singleton<BattleWinMgr>.Instance.DoCastSkill(2));
        AddListener(btnRageSkill1, () => Singleton<BattleWinMgr>.Instance.DoCastAngerSkill(0));
        AddListener(btnRageSkill2, () => Singleton<BattleWinMgr>.Instance.DoCastAngerSkill(1));
        AddListener(btnRageSkill3, () => Singleton<BattleWinMgr>.Instance.DoCastAngerSkill(2));
        AddListener(btnSpecialSkill, () => Singleton<BattleWinMgr>.Instance.DoCastSpecialSkill());
        AddListener(btnTeamSkill, () => Singleton<BattleWinMgr>.Instance.DoCastTeamSkill());
        WinMsg.RegisterMsg(WinMsgType.MobaSkillEnterCDTime, OnMobaSkillEnterCDTime);
    }

    /// <summary>
    /// A moba skill of the controlled hero entering its cooldown (ActorMobaSkillInfo.SetMobaSkillCD,
    /// at its combo's end) counts it down on its button, which takes no tap meanwhile.
    /// </summary>
    void OnMobaSkillEnterCDTime(params object[] _objs)
    {
        ActorMobaSkillInfo _info = (ActorMobaSkillInfo)_objs[0];
        Player _hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_hero != null && _info.Owner == _hero.ActorData)
        {
            CooldownButton _button = _info.GetMobaSkillIndex() == 0 ? btnSkill01 : btnSkill02;
            _button.Init(null, 0, _info.MobaSkillID);
            _button.StartCoolDown(_info.MobaSkillCDms, _info.GetResidueCD(Time.time));
        }
    }

    void AddListener(Button _button, System.Func<bool> _action)
    {
        if (_button != null)
        {
            _button.onClick.AddListener(() => _action());
        }
    }

    /// <summary>
    /// Shows the skill buttons whose SkillCategory number is listed and hides the others; the
    /// common attack stays.
    /// </summary>
    public void SetButtonActive(List<int> _activeList)
    {
        for (int category = (int)SkillCategory.MobaSkill01; category <= (int)SkillCategory.TeamSkill; category++)
        {
            Button button = GetButton((SkillCategory)category);
            if (button != null)
            {
                button.gameObject.SetActive(_activeList.Contains(category));
            }
        }
    }

    public void SetSkillEnable(SkillCategory _category, bool _enable)
    {
        Button button = GetButton(_category);
        if (button != null)
        {
            button.interactable = _enable;
        }
    }

    Button GetButton(SkillCategory _category)
    {
        switch (_category)
        {
            case SkillCategory.MobaSkill01: return btnSkill01;
            case SkillCategory.MobaSkill02: return btnSkill02;
            case SkillCategory.RageSkill01: return btnRageSkill1;
            case SkillCategory.RageSkill02: return btnRageSkill2;
            case SkillCategory.RageSkill03: return btnRageSkill3;
            case SkillCategory.SpecialSkill: return btnSpecialSkill;
            case SkillCategory.TeamSkill: return btnTeamSkill;
        }
        return null;
    }

    /// <summary>
    /// Takes the button routes off again.
    /// </summary>
    public void Dispose()
    {
        WinMsg.UnregisterMsg(WinMsgType.MobaSkillEnterCDTime, OnMobaSkillEnterCDTime);
        Button[] buttons = { btnCommonAttack, btnSkill01, btnSkill02, btnRageSkill1, btnRageSkill2, btnRageSkill3, btnSpecialSkill, btnTeamSkill };
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i] != null)
            {
                buttons[i].onClick.RemoveAllListeners();
            }
        }
    }
}
