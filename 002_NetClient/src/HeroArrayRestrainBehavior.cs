/*
 * Fills a restraint bonus row's title and content from its reference data. The row is gray when
 * the condition is not reached and white when it is. An unreached row also appends a line giving
 * the required array count and level.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroArrayRestrainBehavior : MonoBehaviour
{
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_Content;

    public Text title
    {
        get
        {
            return m_Title;
        }
    }

    public Text content
    {
        get
        {
            return m_Content;
        }
    }

    /// <summary>
    /// 填充阵图主力英雄加成信息
    /// </summary>
    public void Display(int _id, bool _reached)
    {
        RefHeroArrayResTrain data = RefHeroArrayResTrain.GetRefData(_id);
        ActorPropertyType type = data.attType;
        // Property types ordered after Defense show as a percentage of attValue/100. Example: 1250
        // becomes "12.50%". Types up to Defense show attValue as is.
        var isSpecial = type > ActorPropertyType.Defense;
        var value = !isSpecial
            ? data.attValue.ToString()
            : StringUtil.StringBuild((data.attValue * 0.01f).ToString("f2"), "%");

        if (title != null)
        {
            title.text = GameMessage.GetLang(data.restrainDes);
            // The same _reached flag drives both the title and the content colour, so the two
            // always match.
            title.color = _reached == false ? Constant.CatColorGray : Constant.CatColorWhite;
        }

        if (content != null)
        {
            // The property name is localised from the enum's name, and the formatted value is
            // passed in as a second argument.
            var msg = GameMessage.GetLang("ArrayMainHeroTips", GameMessage.GetLang(type.ToString()), value);
            var activeMsg = GameMessage.GetLang("ArrayUpgradeTips", data.arrayNum, data.arrayLevel);
            // A reached row shows only the bonus text; an unreached one adds a second line with
            // the activation requirement in parentheses.
            content.text = _reached == false ? StringUtil.StringBuild(msg, "\r\n", " (", activeMsg, ") ") : msg;
            content.color = _reached == false ? Constant.CatColorGray : Constant.CatColorWhite;
        }
    }
}
