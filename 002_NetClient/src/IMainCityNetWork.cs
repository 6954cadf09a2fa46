using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 主城界面网络接口
/// </summary>
public interface IMainCityNetWork
{
    /// <summary>
    /// 建筑解锁(铸造厂，商店)
    /// </summary>
    /// <param name="_buildingId"></param>
    void RequestBuildingUnLock(ushort _buildingId, Action _callBack);

    /// <summary>
    /// 请求进行建筑升级操作
    /// </summary>
    /// <param name="_biztype"></param>
    void RequestBuildingUpgrade(ushort _biztype, Action _callBack);

	/// <summary>
	/// 请求使用钻石进行快速升级操作
	/// </summary>
	/// <param name="_biztype">建筑ID</param>
	void RequestFastBuildingUpgrade(ushort _biztype, Action<int, int> _callBack);

    /// <summary>
    /// 请求派遣英雄进行战斗
    /// </summary>
    /// <param name="_buildingId"></param>
    /// <param name="_hero01"></param>
    /// <param name="_hero02"></param>
    /// <param name="_hero03"></param>
    /// <param name="_hero04"></param>
    /// <param name="_model"></param>
    /// <param name="_callBack"></param>
    void RequestBuildingStation(int _buildingId, int _hero01, int _hero02, int _hero03, int _hero04, StationType _model, Action<bool> _callBack);

    /// <summary>
    /// 建筑收获基地单位到账
    /// </summary>
    /// <param name="_buildingId"></param>
    /// <param name="_callBack"></param>
    void RequestGetStationReward(int _buildingId, Action<bool> _callBack);

    /// <summary>
    /// 设置建筑数据
    /// </summary>
    /// <param name="_info"></param>
    void SetBuildingBaseData(string _info);

    /// <summary>
    /// 设置建筑计时器数据
    /// </summary>
    /// <param name="_timeList"></param>
    void SetBuildingTimerData(List<MsgRemainTime> _timeList);
}
