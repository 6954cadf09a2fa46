using System.Collections.Generic;

/// <summary>
/// Loads the assets a stage's actors need before the fight, through LocalAssetMgr.
/// </summary>
public class StageAssetLoader : Singleton<StageAssetLoader>
{
    /// <summary>
    /// Pools one instance of each named effect.
    /// </summary>
    public void LoadAssetInfoAsyn(List<string> _effectNames)
    {
        for (int i = 0; i < _effectNames.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(_effectNames[i], 1);
        }
    }

    /// <summary>
    /// Loads each asset: animator controllers once, effects into their pool with _count
    /// instances kept.
    /// </summary>
    public void LoadAssetInfoAsynAndLockResources(List<AssetInfo> _assets, int _count)
    {
        for (int i = 0; i < _assets.Count; i++)
        {
            if (_assets[i].IsEffect)
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(_assets[i].Name, _count);
            }
            else
            {
                Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(_assets[i].Name);
            }
        }
    }
}
