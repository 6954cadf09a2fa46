/// <summary>
/// A produce building that collects instead of opening its menu. When its function list is opened
/// while the stored amount is above the collectable threshold, it sends a collect request. The
/// server's reply count is passed to the building's controller to play the collect animation. On
/// level changes it reloads the rank row for the new level and re-reads its ProduceData.
/// </summary>
public class ProduceBuilding : UnStableBuilding
{
    private RefProductBuildingRank productRankInfo;
    private IProduceData iProduceData;
    private IProduceNet iProduceNet;
    private ProduceBuildingController buildingCtrl;
    public ProduceBuilding(BuildingData _bData, ProduceData _pData)
        : base(_bData)
    {
        iProduceData = Singleton<PersistentMgr>.Instance.GetInterface<IProduceData>();
        iProduceNet = Singleton<PersistentMgr>.Instance.GetInterface<IProduceNet>();
        PData = _pData;
    }

    public ProduceData PData { get; private set; }
    
    public override void OpenFunctionList()
    {
        // Threshold is ResourceMax × CollectionableLimit × 0.01. For example, ResourceMax 1000
        // with a limit of 20 collects only when ACapacity exceeds 200. With no rank row loaded,
        // the normal list always opens.
        if (productRankInfo != null && PData.ACapacity.Value > productRankInfo.ResourceMax * RefGeneral.GetFloatValue("CollectionableLimit", 0f) * 0.01f)
        {
            iProduceNet.Send_BuildCollect((ushort)BData.BuildingId, ResourceCollectCallBack);
            return;
        }

        base.OpenFunctionList();
    }

    /// <summary>
    /// The rank row is reloaded only for levels above 0, so at level 0 productRankInfo keeps its
    /// earlier value.
    /// </summary>
    protected override void OnBuildingLevelChange(int _level)
    {
        base.OnBuildingLevelChange(_level);
        if (this.BData.Level.Value > 0)
        {
            int key = CatMathUtil.GetBuildingRankKey(BData.BuildingId, BData.Level.Value);
            this.productRankInfo = RefProductBuildingRank.GetRefData(key);
        }

        if (iProduceData != null)
            PData = iProduceData.GetProduceData(BData.BuildingId);
    }

    private void ResourceCollectCallBack(int _count)
    {
        // The controller is looked up once and cached. If the current stage is not a MainStage,
        // the field stays null.
        if (buildingCtrl == null)
        {
            MainStage _mStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (_mStage != null)
                buildingCtrl = _mStage.MainCityPresent.GetBuilding((BuildingType)BData.BuildingId) as ProduceBuildingController;
        }
        
        buildingCtrl.PlayCollectAnim(0f, _count);
    }
}
