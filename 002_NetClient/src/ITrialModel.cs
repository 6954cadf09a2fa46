using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

/// <summary> 试炼之地数据接口 </summary>
public interface ITrialModel
{
    #region 协议请求

    /// <summary> Requests the trial daily activity. </summary>
    /// <param name="_requestTrialDailyActivityCallBack">Request trial daily activity call back.</param>
    void RequestTrialDailyActivity(Action<bool> _requestTrialDailyActivityCallBack);

    /// <summary> Requests the trial query difficulty info. </summary>
    /// <param name="_requestTrialQueryDifficultyInfoCallBack">Request trial query difficulty info call back.</param>
    void RequestTrialQueryDifficultyInfo(byte triaType, Action<bool> _requestTrialQueryDifficultyInfoCallBack = null);

    /// <summary> Requests the trial begin fight. </summary>
    /// <param name="_requestTrialBeginFight">Request trial begin fight.</param>
    void RequestTrialBeginFight(Action<bool> _requestTrialBeginFight = null);

    /// <summary> 发送试炼之地副本的战斗胜利信息 </summary>
    /// <param name="_kill_mob">按测试人员要求，自由模式不加该数据，传0即可，收总获得奖励的数据正常通是本次自由模式之前的</param>
    /// <param name="_kill_elite">Kill_elite.</param>
    /// <param name="_kill_boss">Kill_boss.</param>
    void SendTrialFightWinInfo(int _kill_mob, int _kill_elite, int _kill_boss, Action<bool> _sendTrialFightWinInfoCallBack, bool _isStarLevel, List<PlayerBattleData> _battleData);

    /// <summary> 发送试炼之地副本的战斗失败信息 </summary>
    void SendTrialFightLoseInfo(Action<bool> _sendTrialFightLoseInfoCallBack, List<PlayerBattleData> _battleData);

    /// <summary> 发送试炼之地副本的请求扫荡信息 </summary>
    /// <param name="_trialId"></param>
    /// <param name="_sendTrialQuerySweepCallBack"></param>
    void SendTrialQuerySweep(ushort _trialId, byte times, Action<bool> _sendTrialQuerySweepCallBack);

    #endregion

    /// <summary> 获取当前玩家可以刷新的副本ID </summary>
    int GetCurTrialId();

    /// <summary> Gets the trial client list. </summary>
    /// <returns>The trial client list.</returns>
    List<TrialClient> GetTrialClientList();

    /// <summary> Gets the curtrialdata list. </summary>
    /// <returns>The curtrialdata list.</returns>
    List<TrialData> GetCurTrialdataList();

    /// <summary> Sets the current trial identifier. </summary>
    /// <param name="_id">Identifier.</param>
    void SetCurTrialId(int _id);

    /// <summary> 获取红点标志位的响应属性类型 </summary>
    /// <returns>The red point flag reactive property.</returns>
    ReactiveProperty<bool> GetRedPointFlagReactiveProperty();

    /// <summary> 设置是否显示红点 </summary>
    /// <param name="_value"> </param>
    void SetRedPointFlag(bool _value);

    /// <summary> 获取是否显示红点 </summary>
    /// <returns>The red point flag.</returns>
    bool GetRedPointFlag();

    /// <summary> 获取开放的区域 </summary>
    /// <returns></returns>
    int GetCanUseTrialId();
}
