/*
 * Shared UGC definitions: enums for camera transitions, world control, edit and drag states,
 * building rewards, global skills and tile variants, plus plain structs for unlocked buildings,
 * serialized grid cells and battle setup.
 */
using UnityEngine;

public enum BoUGCItemType 
{
    ME=0,
    CurOpponent,//当前对手
}

//改变摄像机位置的类型(包含摄像机位置变换，参数变化，限制拖动，最大最小值移动)
public enum CameraTransitionType
{
	/// <summary>
	/// Each member names a from-to pair of views for a camera move.
	/// </summary>
	CityToWorld = 0,
	UgcToWorld,
	WorldToCity,
	UgcToCity,
	CityToUgc,
	WorldToUgc,
	UgcToUgcClose,
	UgcCloseToUgc,
}

public enum WorldCtrlType
{
	None = 0,
	Move,
	Scale,
};

public enum UGCEditState
{
	None = 0,
	Tile,
	TearDown,
}

public enum UGCItemCtrlState
{
    DragSource = 0,
	DragTarget,
	DragDuration,
	View,
	Normal = DragSource,	// earlier name of the slot in the source list, which can be dragged
}

public enum BuildingRewardType
{
	Upgrade = 1,
	Station,
	Income,
	Refresh,
	IcQuicken,
};

public enum UGCGlobalSkillType
{
	FrostAreas = 1,
	ElectromagneticAreas,
	ParticleCannon,
	EnergyAreas,
	LifeRecover,
}

public struct UnlockBuildingInfo
{
	public int id;
	public int level;
}

/// <summary>
/// Tile variants run in six groups of four, after None = 0; Tile_M1_1 is 1 and Tile_M6_4 is 24.
/// </summary>
public enum UGCTileMiscType
{
	None = 0,
	Tile_M1_1,
	Tile_M1_2,
	Tile_M1_3,
	Tile_M1_4,
	Tile_M2_1,
	Tile_M2_2,
	Tile_M2_3,
	Tile_M2_4,
	Tile_M3_1,
	Tile_M3_2,
	Tile_M3_3,
	Tile_M3_4,
	Tile_M4_1,
	Tile_M4_2,
	Tile_M4_3,
	Tile_M4_4,
	Tile_M5_1,
	Tile_M5_2,
	Tile_M5_3,
	Tile_M5_4,
	Tile_M6_1,
	Tile_M6_2,
	Tile_M6_3,
	Tile_M6_4
}

public struct UGCGridSerilizeData
{
	/// <summary>
	/// Carries both a cell index and X/Z grid coordinates, plus the local position, placed
	/// building, stationed hero and building type.
	/// </summary>
	public int mPosIndex;
	public int mX;
	public int mZ;
	public int mPlaceBuildingId;
	public Vector3 mLocalPosition;
	public int mStationHeroId;
	public UGC_BUILDING_TYPE mBuildingType;
}

public struct UgcBattleInfoData
{
	/// <summary>
	/// Holds the attacker and defender forms and four separate random seeds, split by card and by
	/// critical hit for each side.
	/// </summary>
	public AttackerFormDetail mAtkFormDetail;
	public OppoDefenderForm mDefFormDetail;
	public int mSeedForAttackerCard;
	public int mSeedForDefenderCard;
	public int mSeedForAttackerCritHit;
	public int mSeedForDefenderCritHit;
}
