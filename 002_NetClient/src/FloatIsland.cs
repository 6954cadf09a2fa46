/*
 * FloatIsland exposes two reactive flags, newRecord and newResource, which mirror the UGC war and
 * cultivate models. The constructor computes them once and then reruns CheckState on each of three
 * model events. The finalizer removes those handlers.
 */
using UniRx;

public class FloatIsland : UnStableBuilding
{
    UGCWarModel warModel;

    UGCCultivateModel cultivateModel;

    public ReactiveProperty<bool> newRecord;

    public ReactiveProperty<bool> newResource;

    public FloatIsland(BuildingData _bData) : base(_bData)
    {
        newRecord = new ReactiveProperty<bool>(false);
        newResource = new ReactiveProperty<bool>(false);
        warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
        cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
        // This runs before subscribing, so the flags are correct even if no event ever fires.
        CheckState();
        warModel.NewRecordEvent += CheckState;
        cultivateModel.CloudIconReciveEvent += CheckState;
        cultivateModel.ResourceReciveEvent += CheckState;
    }

    ~FloatIsland()
    {
        warModel.NewRecordEvent -= CheckState;
        cultivateModel.CloudIconReciveEvent -= CheckState;
        cultivateModel.ResourceReciveEvent -= CheckState;
    }

    private void CheckState()
    {
        newRecord.Value = warModel.newRecord;
        // Either receivable kind raises newResource, and FloatIslandSubject decides which kind to
        // collect.
        newResource.Value = cultivateModel.resourceReceivable || cultivateModel.cloudIronReceivable;
    }

}
