/// <summary>
/// 攻击者构建信息
/// </summary>
public class AttackerForm
{
    /// <summary>
    /// Skill entries that fail to parse are skipped and keep 0. Cards work differently: one bad
    /// card entry stops parsing.
    /// </summary>
    public int mVersion = 0;
    public int[] mSkillIdArr = new int[2];
    public int[] mCardIdArr = new int[12];
    public int[] mHeroIdArr = new int[3];

    /// <summary>
    /// Every check that fails logs and returns, so later fields keep their default of 0. In that
    /// case the hero slots stay 0 rather than being padded with -1.
    /// </summary>
    public AttackerForm(string formCode)
    {
        string[] sections = formCode.Split('.');
        if(!int.TryParse(sections[0], out mVersion))
        {
            CatDebugger.Log("版本号解析错误");
            return;
        }

        string[] skillIdArr = sections[1].Split(',');
        if (skillIdArr.Length != 2)
        {
            CatDebugger.LogError("攻击者上阵全局技能数量 != " + 2);
            return;
        }
        int skillId;
        for (int i = 0; i < skillIdArr.Length; i++)
        {
            if (int.TryParse(skillIdArr[i], out skillId))
            {
                mSkillIdArr[i] = skillId;
            }
        }

        string[] cardIdArr = sections[2].Split(',');
        // Exactly 12 card entries are required; fewer or more abort before any card is stored.
        if (cardIdArr.Length != 12)
        {
            CatDebugger.LogError("攻击者上阵全局技能数量 != " + 12);
            return;
        }
        int cardId;
        for (int i = 0; i < cardIdArr.Length; i++)
        {
            if (!int.TryParse(cardIdArr[i], out cardId))
            {
                CatDebugger.LogError(string.Format("解析第 {0} 张卡牌数据错误", i));
                return;
            }
            mCardIdArr[i] = cardId;
        }

        //英雄, id:
        //C.1.2.3.4.5.6.7.8.9.10.11.12.1,2
        string[] heroIdArr = sections[3].Split(',');
        //最大3个英雄
        if (heroIdArr.Length > 3)
        {
            CatDebugger.LogError("英雄数量 > 3");
            return;
        }
        int heroId, i2 = 0;
        // i2 is declared outside the loop so the padding loop below starts at the first unfilled
        // slot. For example, "1,2" gives [1, 2, -1], while an unparsable hero entry stays 0.
        for (; i2 < heroIdArr.Length; i2++)
        {
            if (int.TryParse(heroIdArr[i2], out heroId))
            {
                mHeroIdArr[i2] = heroId;
            }
        }

        //不足3个, 强制 -1
        for (; i2 < 3; i2++)
        {
            mHeroIdArr[i2] = -1;
        }
    }
}
