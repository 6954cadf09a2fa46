using UnityEngine;

/// <summary>
/// Data of the skill tip shown while a battle skill button is held: which skill, at what level,
/// and how far from its anchor the tip is placed.
/// </summary>
public class BattleSkillInfoWinBiz : CatBizBase
{
    public int refDataId;
    public RefSkill refSkill;
    public int skillLevel;
    public Vector3 positionOffset = Vector3.zero;

    public BattleSkillInfoWinBiz(int _refDataId, RefSkill _refSkill, int _skillLevel)
    {
        refDataId = _refDataId;
        refSkill = _refSkill;
        skillLevel = _skillLevel;
    }
}
