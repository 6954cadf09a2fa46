/*
 * Turns one RobbedRecord into a localized line that names the robber, shows the fragment name in
 * its quality colour, and says how long ago the rob happened.
 */
using System;
using NetClient;
using UnityEngine;

public class RobRecordModel
{
    string desc;

    public RobRecordModel(RobbedRecord record)
    {
        DateTime time = TimeUtil.GetDataTime((int)record._ts);
        double deltaTime = TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, time);

        RefUniformItem item = RefUniformItem.GetRefdata(record._shard_id);
        string colorStr = Constant.ColorString[item.Quality] + GameMessage.GetLang(item.Name) + "</color>";

        // The elapsed seconds are split up and one text is chosen. 90000 s is 25 hours, giving
        // RobLog04 with 1 day. 5400 s gives RobLog03 with 1 hour. 150 s gives RobLog02 with 2
        // minutes. 90 s gives 1 minute, so RobLog01 is used with no number.
        int hours = (int)deltaTime / 3600;
        int minutes = (int)deltaTime / 60 % 60;
        int seconds = (int)deltaTime % 60;

        if (hours >= 24)
        {
            int day = hours / 24;
            desc = GameMessage.GetLang("RobLog04", record._name, day, colorStr);        
        }           
        else if (hours < 24 && hours >= 1)
        {            
            desc = GameMessage.GetLang("RobLog03", record._name, hours, colorStr);
            
        }
        else if(minutes < 60 && minutes > 1)
        {            
            desc = GameMessage.GetLang("RobLog02", record._name, minutes, colorStr);
        }
        else if(minutes <= 1)
        {            
            desc = GameMessage.GetLang("RobLog01", record._name, colorStr);
        }
    }
    public string  GetDesc
    {
        get {
            return desc;
        }
    }
}
