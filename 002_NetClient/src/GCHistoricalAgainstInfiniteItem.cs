/*
 * Fills one row of the historical match list with the round number, both guild names, and the two
 * scores joined by a colon. Any exception raised while filling the row is logged instead of
 * thrown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GCHistoricalAgainstInfiniteItem : MonoBehaviour
{
    [SerializeField]
    private Text m_Round;
    [SerializeField]
    private Text m_GuildName01;
    [SerializeField]
    private Text m_GuildName02;
    [SerializeField]
    private Text m_Result;


    public Text round
    {
        get { return m_Round; }
    }
    public Text guildName01
    {
        get { return m_GuildName01; }
    }
    public Text guildName02
    {
        get { return m_GuildName02; }
    }
    public Text result
    {
        get { return m_Result; } 
    }

    private GuildCompetitionHistoricalAgainst historicalAgainst;

    /// <summary>
    /// 历史战绩列表显示(第二阶段)
    /// </summary>
    /// <param name="_historicalAgainst">历史对战信息</param>
    public void DisplayHistoricalAgainst(GuildCompetitionHistoricalAgainst _historicalAgainst)
    {
        historicalAgainst = _historicalAgainst;

        try
        {
            round.text = historicalAgainst.round.ToString();
            guildName01.text = historicalAgainst.guild01;
            guildName02.text = historicalAgainst.guild02;
            // The two scores are joined with a colon, so scores of 3 and 1 read 3:1.
            result.text = StringUtil.StringBuild(historicalAgainst.score01, ":", historicalAgainst.score02);
        }
        catch (Exception e)
        {
            CatDebugger.Log(e); 
        }
    }
}
