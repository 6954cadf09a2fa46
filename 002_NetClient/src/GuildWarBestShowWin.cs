/*
 * Shows the best player of a finished guild war: name, kills, deaths and damage come from a
 * GuildWarBestShowWinBiz, and a title and description come from the actor reference data for its
 * actorId.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildWarBestShowWin : UIBaseWindow
{
    Text m_TxtPlayerName;
    Text m_TxtKill;
    Text m_TxtDeath;
    Text m_TxtDmg;
    Text m_TxtTitle;
    Text m_TxtDes;

    GuildWarBestShowWinBiz m_WinBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        m_TxtPlayerName = UGUITool.GetChildControl<Text>(gameObject, "Go_Show/Go_Info/Txt_Name");
        m_TxtKill =UGUITool.GetChildControl<Text>(gameObject, "Go_Show/Go_Info/Txt_Kill");
        m_TxtDeath = UGUITool.GetChildControl<Text>(gameObject, "Go_Show/Go_Info/Txt_Death");
        m_TxtDmg = UGUITool.GetChildControl<Text>(gameObject, "Go_Show/Go_Info/Txt_Dmg");
        m_TxtTitle = UGUITool.GetChildControl<Text>(gameObject,"Go_Show/Go_Title/Txt_Title");
        m_TxtDes = UGUITool.GetChildControl<Text>(gameObject, "Go_Show/Go_Title/Txt_Des");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        m_WinBiz = windowBiz as GuildWarBestShowWinBiz;
        m_TxtPlayerName.text = m_WinBiz.playerName;
        m_TxtKill.text = m_WinBiz.killCount.ToString();
        m_TxtDeath.text = m_WinBiz.deathCount.ToString();
        m_TxtDmg.text = m_WinBiz.totalDamage.ToString();
        var equipItem = RefActor.GetRefData(m_WinBiz.actorId);
        // With no reference row, or a row with Id 0, the title and description are not written and
        // keep whatever text they held before.
        if (equipItem != null && equipItem.Id != 0)
        {
            m_TxtTitle.text = GameMessage.GetLang(equipItem.Name);
            m_TxtDes.text = GameMessage.GetLang(equipItem.TitleKey);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }


}

/// <summary>
/// Plain data carrier for GuildWarBestShowWin; GuildWarOverProcess.CalculateMVP fills every field.
/// </summary>
public class GuildWarBestShowWinBiz : CatBizBase
{
    public string playerName;

    public int killCount;

    public int deathCount;

    public int totalDamage;

    public int actorId;

}
