using UnityEngine;

/// <summary>
/// Badge that is shown while either free draw is available, and updated when the draw counts
/// change.
/// </summary>
public class VipShopRedpoint : MonoBehaviour
{

    private ShopModel model
    {
        get { return Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>(); }
    }

    public void Init()
    {
        bool act = model.weaponMaterialFree || model.ugcFragmentFree;
        this.gameObject.SetActive(act);
        model.luckdrawOnceAccTimesChangeEvent += new System.Action<ExchangeType>(OnLuckdrawOnceChange);
    }

    /// <summary>
    /// Must be called by the owner; nothing here unsubscribes automatically.
    /// </summary>
    public void Dispose()
    {
        model.luckdrawOnceAccTimesChangeEvent -= new System.Action<ExchangeType>(OnLuckdrawOnceChange);
    }

    private void OnLuckdrawOnceChange(ExchangeType _type)
    {
        bool act = model.weaponMaterialFree || model.ugcFragmentFree;
        this.gameObject.SetActive(act);
    }
}
