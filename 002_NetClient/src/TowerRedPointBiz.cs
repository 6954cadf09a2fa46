/*
 * Copies the tower model's sweep and star-reward flags into its own reactive properties for the UI
 * to bind to. The constructor looks up ITowerModel, subscribes to both flags, and asks for the
 * claimed star rewards when tower mode is unlocked. OnDispose ends both subscriptions.
 */
using System;
using UniRx;

public class TowerRedPointBiz : CatBizBase
{
    private ITowerModel towerModel;
    private IDisposable towerSweepCheck;
    private IDisposable towerStarsRewardCheck;
    private ReactiveProperty<bool> towerRedPointSweep;
    private ReactiveProperty<bool> towerRedPointStarsReward;

    public TowerRedPointBiz() : base()
    {
        TowerRedPointStarsReward = new ReactiveProperty<bool>(false);
        TowerRedPointSweep = new ReactiveProperty<bool>(false);
        towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
        if(towerModel !=null)
        {
            // UniRx Subscribe on a ReactiveProperty delivers the current value at once, so these
            // properties start in sync with the model.
            towerSweepCheck = towerModel.TowerSweepFlag.Subscribe(CheckTowerSweepFlagFlag);
            towerStarsRewardCheck = towerModel.TowerStarsRewardsFlag.Subscribe(CheckStarsRewardFlag);
        }
        if(towerModel != null && TowerBiz.TowerUnlock())
        {
            // A null callback is passed, so the result shows only through the model's state. If a
            // request is sent, it replaces any callback the model is still holding.
            towerModel.TowerQueryStarRewards(null);
        }
    }
    public ReactiveProperty<bool> TowerRedPointSweep
    {
        get { return towerRedPointSweep; }
        private set { towerRedPointSweep = value; }
    }
    public ReactiveProperty<bool> TowerRedPointStarsReward
    {
        get { return towerRedPointStarsReward; }
        private set { towerRedPointStarsReward = value; }
    }
    protected override void OnDispose()
    {
        base.OnDispose();
        // These subscriptions are null when no model was found at construction, so they are
        // disposed only when present.
        towerSweepCheck?.Dispose();
        towerStarsRewardCheck?.Dispose();
    }

    void CheckTowerSweepFlagFlag(bool _flag)
    {
        TowerRedPointSweep.Value = _flag;
    }

    void CheckStarsRewardFlag(bool _flag)
    {
        TowerRedPointStarsReward.Value = _flag;
    }
}
