using System.Collections.Generic;
using UniRx;

/// <summary>
/// Trap panel logic: lists the player's active and not yet active traps, captured once at
/// construction, and the trap selected for upgrading.
/// </summary>
public class UGCBuildingTrapBiz : CatBizBase
{
    private IUGCMapInterface iUGCMapData;
    private BoUGCItem mBoUGCItem;
    /// <summary>
    /// 已激活的机关
    /// </summary>
    private List<UGCItemTrap> ActiveTrap;
    /// <summary>
    /// 未激活的机关
    /// </summary>
    private List<UGCItemTrap> NotActivatedTrap;

    /// <summary>
    /// The lists are snapshots; activation changes made later do not show until a new instance is
    /// created.
    /// </summary>
    public UGCBuildingTrapBiz()
    {
        this.CurItemCard = new ReactiveProperty<UGCItem>();
        this.iUGCMapData = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        mBoUGCItem = iUGCMapData.GetBoUGCItem(BoUGCItemType.ME);
        ActiveTrap = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        NotActivatedTrap = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyInActive);
    }

    //当前选中的机关
    public ReactiveProperty<UGCItem> CurItemCard { get; set; }

    /// <summary>
    /// 已激活的机关
    /// </summary>
    public List<UGCItemTrap> UgcallActiveCard { get { return ActiveTrap; } }
    /// <summary>
    /// 未激活的机关
    /// </summary>
    public List<UGCItemTrap> UgcnotActivatedCard { get { return NotActivatedTrap; } }

    public BoUGCItem GetBoUGCItem { get { return mBoUGCItem; } }
}
