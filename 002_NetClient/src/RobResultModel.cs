/*
 * Carries the outcome of one rob to RobVictoryWin: the win and success flags, the gold, a
 * description and the gained items.
 */
using NetClient;

public class RobResultModel
{
    bool isWin;
    bool robSuccess;    
    /// <summary>
    /// These are public fields as well as properties, so direct access and property access read the
    /// same values.
    /// </summary>
    public int goldReward;
    public string desc;    
    /// <summary>
    /// Starts as a new GainItemBatch rather than null.
    /// </summary>
    public GainItemBatch reward = new GainItemBatch();


    public bool IsWin
    {
        get { return isWin; }
        set { isWin = value; }
    }

    public bool GetRobSuccess
    {
        get
        {
            return robSuccess;
        }
        set
        {
            robSuccess = value;
        }
    }

    public int GetGoldReward
    {
        get
        {
            return goldReward;
        }
        set
        {
            goldReward = value;
        }
    }

    public string GetDesc
    {
        get
        {
            return desc;
        }
        set
        {
            desc = value;
        }
    }

    public GainItemBatch GetGainItemBatch
    {
        get
        {
            return reward;
        }
        set
        {
            reward = value;
        }
    }

}
