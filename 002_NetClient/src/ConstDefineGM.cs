/*
 * Declares shared game types: delegates that receive a changed list of Good items for four kinds
 * of shop, enums for buildings, chapters, levels and shop pricing, a camp building record, and
 * interfaces for production data, upgradable items, production networking and camp battle data.
 * Nothing here holds state or runs logic. Code elsewhere implements the interfaces and subscribes
 * with the delegates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each of these four delegates has the same signature, so one handler method can subscribe to any
/// of them.
/// </summary>
public delegate void OnConvenientBuyShopInfoChange (List<Good> goodList);
public delegate void OnArenaBonusShopInfoChange (List<Good> goodList);
public delegate void OnReputationShopInfoChange (List<Good> goodList);
public delegate void OnArenaReputationShopInfoChange (List<Good> goodList);
/// <summary>
/// The values are explicit, so None is 0 and each higher class adds one, up to Advanced = 3.
/// </summary>
public enum StationMode
{
    None = 0,
    Primary = 1,
    MidClass = 2,
    Advanced = 3
};

public enum BuildingAttrib
{
    Normal,
    Productive
};

/// <summary>
/// Numbering starts at 1, so ProductionSpeed is 2, MaxVolume 3, MedicineFarming 4 and Field 5.
/// </summary>
public enum BuildingSliderType
{
    Station = 1,
    ProductionSpeed,
    MaxVolume,
    MedicineFarming,
    Field
};

public enum IslandType
{
    Chapter = 0,
    GamePlay
};

public enum LevelAdditiveType
{
    ActorModel = 0,
    BattleAnimator,
    Effect,
    Breakable,
    Door,
    Window
};

/// <summary>
/// Normal is 1 and Elite is 2, so default(NormalOrElite) is 0 and matches neither member.
/// </summary>
public enum NormalOrElite
{
    Normal = 1,
    Elite = 2
};

public enum ShopPriceType
{
    PriceConst = 0,
    ChangeByBuyTimes,
    ProbabilityChange
};

public interface IProduceData
{
    ProduceData AddProduceData(int _buildingId);
    ProduceData GetProduceData(int _buildingId);
    List<ProduceData> GetAllProduceData();
}

public interface IUGCUpgradableItem
{
	bool CanUpgrade();
	void Upgrade();
}

public interface IProduceNet
{
    //登录后必须发业务获取背包生产产业最新数据
    void InitProduceData();

    //请求初始化建筑数据
    void InitProduceData(List<NetClient.MsgRemainTime> _timeList);

    //请求收集建筑生产的东西
    void Send_BuildCollect(UInt16 _type, Action<int> _recv);

}

public enum ChapterState
{
    NONE = 0,   //空
    PASS , //已通关
    DRAWLINE,  //未通关但是解锁
    UNLOCK,     //未通关，没有解锁，需要划线    
    NEWCHAPTER  //新剧情
    
};

/// <summary>
/// One entry of camp building data: the class, its BuildType, a count and a level;
/// ICampBattleInterface groups these entries by BuildType.
/// </summary>
public struct CampBuildingData
{
    public int buildingClass;
    public BuildType buildType;
    public int num;
    public int level;
};

public interface ICampBattleInterface
{
    /// <summary>
    /// 请求建筑数据
    /// </summary>
    /// <param name="Self"> true查看自己建筑，false查看别人的建筑</param>
    /// <param name="PlayId"> 只有查看别人，这里的id才有作用</param>    
    void RequestCampInfo(bool self, int playerId);
    
    /// <summary> 
    /// 返回收到的建筑阵法数据    
    /// </summary>
    List<CampUnitData> GetCampInfo();
    
    /// <summary>
    /// 保存的网络请求的数据
    /// </summary>
    void SetCampList(List<CampUnitData> campList);

    /// <summary>
    /// 获取网络请求的数据中所有对应的建筑(filter)
    /// </summary>
    List<CampBuildingData> GetAllBuildingByType(BuildType buildType);

    /// <summary>
    /// 获取网络请求的数据中所有建筑
    /// </summary>    
    Dictionary<BuildType, List<CampBuildingData>> GetAllBuildingData();

    /// <summary>
    /// 保存建筑数据
    /// </summary>    
    void CommitCampChange(List<UGCBuildingPositionInfo> curPosInfo);


    /// <summary>
    /// 返回用来保存的序列化字符串
    /// </summary>
    Dictionary<int, string> GetSerializeCampInfo();

    /// <summary>
    /// 保存地图信息（杂物）
    /// </summary>
    void AddActorInfo(UGCActorType ugcActorType, ActorInfo actorInfo);

    /// <summary>
    /// 获取地图信息（杂物）信息
    /// </summary>
    Dictionary<UGCActorType, List<ActorInfo>> GetUGCMapActorInfoDict();

	void ClearUGCMapActorInfoDict();
}
