/*
 * Feeds lucky-draw base data from a string and timers from MsgRemainTime entries.
 */
using System;
using System.Collections.Generic;
using NetClient;

public partial interface ILuckDrawNetwork
{
    void AddLuckDrawBaseData(string _infoString);

    void AddLuckDrawTimerData(List<MsgRemainTime> _timerList);

}
