using UniRx;

/// <summary>
/// 阵营编辑里的一种建筑
/// Its type and class (the barrack type or trap class of the UGC tables),
/// its level, how many the player has and how many of them stand on the map.
/// </summary>
public class UGCBuildingData
{
    public BuildType mBuildType;
    public int mBuildingClass;
    public ReactiveProperty<int> mLevel;
    public ReactiveProperty<int> mTotalNum;
    public ReactiveProperty<int> mInUseNum;

    public UGCBuildingData(BuildType _buildType, int _buildingClass, int _num, int _level)
    {
        mBuildType = _buildType;
        mBuildingClass = _buildingClass;
        mLevel = new ReactiveProperty<int>(_level);
        mTotalNum = new ReactiveProperty<int>(_num);
        mInUseNum = new ReactiveProperty<int>(0);
    }
}
