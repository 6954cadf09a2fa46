/*
 * Holds one opponent entry for the rob target list and turns table odds into a text label. The
 * properties are plain get/set pairs. SetProbability reads the fragment table for an id and stores
 * a localized label, which GetProbability returns. CompareTo orders entries so that real players
 * come before robots.
 */
using System;

public class RobPlayerListModel : IComparable
{
    string icon;
    string name;
    int heroID;
    int level;
    int battleValue;
    string probability;
    bool isRobot;
    int index;//如果是假人，需要找真人，那么找的列表对应虚拟玩家列表里的第几位

    /// <summary>
    /// Band limits for the percent worked out in SetProbability; max is also the divisor.
    /// </summary>
    private int low = 10;
    private int middle = 75;
    private int hight = 100;
    private int max = 100;

    public string GetIcon
    {
        get
        {
            return icon;
        }
        set
        {
            icon = value;
        }
    }
    public int GetHeroID
    {
        get
        {
            return heroID;
        }
        set
        {
            heroID = value;
        }
    }
    public int GetIndex
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }
    public string GetName
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// isRobot must already be set, because it picks plunderNpc or plunderPlayer. The value is
    /// divided by 100 with integer division and then banded: 950 gives 9 and RobProbability_3, 5000
    /// gives 50 and RobProbability_2, 8000 gives 80 and RobProbability_1. A percent above 100
    /// matches no band and keeps the previous label, which is null if never set.
    /// </summary>
    public void SetProbability(int id)
    {
        RefRobFragmentData refRobFragmentData = RefRobFragmentData.GetRefData(id);
        int probability = isRobot ? refRobFragmentData.plunderNpc : refRobFragmentData.plunderPlayer;

        int percent = probability / max;

        if (percent < low)
        {
            this.probability = GameMessage.GetLang("RobProbability_3");
        }
        else if (percent >= low && percent < middle)
        {
            this.probability = GameMessage.GetLang("RobProbability_2");
        }
        else if (percent >= middle && percent <= hight )
        {
            this.probability = GameMessage.GetLang("RobProbability_1");
        }        
    }
    public string GetProbability()
    {
        return probability;
    }
    public int GetLevel
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }
    public int GetBattleValue
    {
        get
        {
            return battleValue;
        }
        set
        {
            battleValue = value;
        }
    }
    public bool GetIsRobot
    {
        get
        {
            return isRobot;
        }
        set
        {
            isRobot = value;
        }
    }
    /// <summary>
    /// Returns -1 when only this entry is a real player, 1 when only this one is a robot, and 0
    /// otherwise. An argument of another type throws InvalidCastException at the cast.
    /// </summary>
    public int CompareTo(object obj)
    {
        int result = 0;
        RobPlayerListModel model = (RobPlayerListModel)obj;
        if (this.isRobot && !model.isRobot)
        {
            result = 1;
        }
        else if (!this.isRobot && model.isRobot)
        {
            result = -1;
        }
        return result;
    }
}
