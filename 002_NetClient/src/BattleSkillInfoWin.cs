using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗技能信息界面
/// The tip of a battle skill, opened by name with a BattleSkillInfoWinBiz while the UGC battle's
/// global skill button is held (UGCGlobalSkillBtnCtrl) and closed on release: the skill's name,
/// its level and its description, as the hero skill train window shows the hero's UGC skill
/// (the global skill is the hero's skill heroId * 100 + 81), placed at the biz's offset.
/// </summary>
public class BattleSkillInfoWin : UIBaseWindow
{
    private RectTransform rectSkillInfo;
    private Text txtSkillName;
    private Text txtLevel;
    private Text txtDescription;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        rectSkillInfo = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_SkillInfo");
        txtSkillName = UGUITool.GetChildControl<Text>(gameObject, "Go_SkillInfo/Txt_SkillName");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_SkillInfo/Txt_Level");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_SkillInfo/Txt_Description");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        BattleSkillInfoWinBiz _biz = windowBiz as BattleSkillInfoWinBiz;
        rectSkillInfo.localPosition = _biz.positionOffset;
        txtSkillName.text = GameMessage.GetLang(_biz.refSkill.SkillNameKey);
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _biz.skillLevel);
        // Index 0 is the hero's UGC active skill; the level is clamped to 1..max there.
        txtDescription.text = HeroSkillTrainBiz.MakeUGCSkillDescription(_biz.refDataId, 0, _biz.skillLevel);
    }
}
