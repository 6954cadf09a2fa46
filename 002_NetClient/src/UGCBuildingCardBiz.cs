/*
 * Snapshot of the player's own UGC cards and global skills, each split into active and inactive
 * lists. The lists are taken once at construction and exposed read-through, so a new instance is
 * needed to see later changes. CurItemCard holds the current selection and starts empty.
 */
using System.Collections.Generic;
using UniRx;

public class UGCBuildingCardBiz : CatBizBase
{
    private IUGCMapInterface iUGCMapData;
    private BoUGCItem mBoUGCItem;
    /// <summary>
    /// 已激活的
    /// </summary>
    List<UGCItemCard> ActiveCard;
    /// <summary>
    /// 未激活的
    /// </summary>
    List<UGCItemCard> NotActivatedCard;
    /// <summary>
    /// 已激活的全局技能
    /// </summary>
    List<UGCItemGlobalSkill> ActiveSkill;
    /// <summary>
    /// 未激活的全局技能
    /// </summary>
    List<UGCItemGlobalSkill> NotActivatSkill;
    public UGCBuildingCardBiz()
    {
        this.CurItemCard = new ReactiveProperty<UGCItem>();
        this.iUGCMapData = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // Uses the same item set, the player's own, that FloatIslandViewBiz checks for upgrade
        // prompts.
        mBoUGCItem = iUGCMapData.GetBoUGCItem(BoUGCItemType.ME);
        ActiveCard = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        NotActivatedCard = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyInActive);
        ActiveSkill = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        NotActivatSkill = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyInActive);
    }

    /// <summary>
    /// Starts with UniRx's default value, null, until a selection is set; the public setter also
    /// lets callers replace the property itself.
    /// </summary>
    public ReactiveProperty<UGCItem> CurItemCard { get; set; }

    /// <summary>
    /// 已激活的卡牌
    /// </summary>
    public List<UGCItemCard> UgcActiveCard { get { return ActiveCard; } }
    /// <summary>
    ///  未激活的卡牌
    /// </summary>
    public List<UGCItemCard> UgcnotActiveCard { get { return NotActivatedCard; } }
    /// <summary>
    /// 已激活的全局技能
    /// </summary>
    public List<UGCItemGlobalSkill> UgcActiveSkill { get { return ActiveSkill; } }
    /// <summary>
    /// 未激活的全局技能
    /// </summary>
    public List<UGCItemGlobalSkill> UgcNotActivatSkill { get { return NotActivatSkill; } }

    public BoUGCItem GetBoUGCItem{get{ return mBoUGCItem; }}

}
