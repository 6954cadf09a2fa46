/*
 * Scene-facing contract for the player-built map mode. It exposes the current opponent's defender
 * formation, remote attacks and their fight records, and the chests already spawned. It also
 * covers editing attack and defence loadouts. Most edits, such as stationing heroes or switching
 * cards and skills, return a bool. Subscriptions come in Subscribe/RemoveSubscribe pairs for
 * id-list and opponent-list changes.
 */
using System;
using System.Collections.Generic;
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

    #region 自建地图编辑与对手（UGCMapModel）

    /// <summary>
    /// The type defaults to BoUGCItemType.ME when omitted.
    /// </summary>
    BoUGCItem GetBoUGCItem(BoUGCItemType type = BoUGCItemType.ME);
    UGCSceneOpponentInfo GetCurUGCSceneOpponentInfo();
    List<int> GetAtkInUsedSkillRefDataIdList();
    bool UnStationHero(int index);
    /// <summary>
    /// isOwn defaults to false; index and trapId pick the tile and trap being checked.
    /// </summary>
    bool CanTileId(int index, int trapId, bool isOwn = false);
    UGCBaseEditMap GetUGCMapEditHandle();
    /// <summary>
    /// Returns a bool and also passes an int to its Action&lt;int&gt; callback.
    /// </summary>
    bool StationHero(int index, int heroId, Action<int> _callBack);
    List<int> GetAtkInUsedCardIdList();
    List<int> GetAtkInUsedSkillIdList();
    List<int> GetDefInUsedCardIdList();
    void SubscribeCurOpponentDefCardIdListChange(OnIdsChange func);
    void SubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func);
    /// <summary>
    /// Each Subscribe method above has a matching RemoveSubscribe taking the same delegate type.
    /// </summary>
    void RemoveSubscribeCurOpponentDefCardIdListChange(OnIdsChange func);
    void RemoveSubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func);
    /// <summary>
    /// Switch methods take the in-use id, the available id to swap in, and a slot index.
    /// </summary>
    bool DefSwitchCard(int oldInUseId, int avaliableId, int index);
    bool AtkSwitchCard(int oldInUseId, int avaliableId, int index);
    bool AtkSwitchSkill(int oldInUseId, int avaliableId, int index);
    void SetMyDefenderFormToServer(Action callback);
    UGCSceneOpponentInfo GetTestUGCSceneOpponentInfo();
    List<UGCGridSerilizeData> GetCurOpponentDefSeriliazeDataList();
    int GetCurrentTrapCost();
    bool IsDefFormDirty();
    void RequestUGCSceneOpponentList();

    #endregion
}
