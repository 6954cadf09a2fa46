using UniRx;

/// <summary>
/// 阵营编辑里的一个位置
/// A position of the camp editor and the building on it (null while empty).
/// </summary>
public class UGCBuildingPositionInfo
{
    public int mPosId;
    public BuildType mBuildType;
    public ReactiveProperty<UGCBuildingData> mUGCBuildingData;

    public UGCBuildingPositionInfo(int _posId, BuildType _buildType)
    {
        mPosId = _posId;
        mBuildType = _buildType;
        mUGCBuildingData = new ReactiveProperty<UGCBuildingData>(null);
    }
}
