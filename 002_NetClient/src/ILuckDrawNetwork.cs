using System;
using System.Collections.Generic;
using NetClient;

public interface ILuckDrawNetwork
{
    void AddLuckDrawBaseData(string _infoString);

    void AddLuckDrawTimerData(List<MsgRemainTime> _timerList);

    /// <summary>
    /// Draw type and count are sent as bytes, and the callback receives the results of each draw.
    /// </summary>
    void Send_DrawHero(byte _etype, byte _times, bool _fress, Action<bool, List<LuckDrawResultInfo>> _onRecvDrawHero);

}
