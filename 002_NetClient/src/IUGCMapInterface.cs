using System;
using UnityEngine;

/// <summary>
/// 玩家自建地图模式接口，用于场景角色接口
/// </summary>
public interface IUGCMapInterface
{
    /// <summary>
    /// 获取当前挑战者防守阵型
    /// </summary>
    /// <returns></returns>
    OppoDefenderForm GetCurOpponentDefenderForm();

    /// <summary>
    /// 连接服务器，并请求远程攻打挑战者
    /// </summary>
    void AttackOpponent(int posId, Action callback);

    /// <summary>
    /// 获取已经生成的宝箱列表
    /// </summary>
    /// <returns></returns>
    System.Collections.Generic.List<UGCChestControl> GetUGCChestList();

    /// <summary>
    /// 移除宝箱
    /// </summary>
    /// <param name="_ctrl"></param>
    void RemoveUGCChest(UGCChestControl _ctrl);

    /// <summary> 请求获取UGC远程挑战录像 </summary>
    /// <param name="_callBack"></param>
    void UgcQueryFightRecords(Action<bool> _callBack);

    /// <summary> 获取UGC远程挑战录像 </summary>
    /// <returns></returns>
    System.Collections.Generic.List<UgcFightRecords> GetRecordsList();
}
