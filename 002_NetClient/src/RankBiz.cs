using System.Collections.Generic;
using UniRx;

/// <summary>
/// Backs the rank window: one button per ranking (RankType) and its detail window. Asking for a
/// ranking loads its details; once they are in, that button shows as selected and the detail
/// window opens.
/// </summary>
public class RankBiz : CatBizBase
{
    /// <summary>
    /// Whether each ranking's button shows as selected.
    /// </summary>
    public Dictionary<RankType, ReactiveProperty<bool>> RankDetailIsSelect = new Dictionary<RankType, ReactiveProperty<bool>>();

    public RankBiz()
    {
        RankDetailIsSelect.Add(RankType.duelist, new ReactiveProperty<bool>(false));
    }

    /// <summary>
    /// Loads the ranking's details and opens its window.
    /// </summary>
    public void ReqRankDetailInfo(RankType _rankType)
    {
        IRankDetailBiz detailBiz = CreateDetailBiz(_rankType);
        detailBiz.ReqRankDetail(() => Select(_rankType));
    }

    private static IRankDetailBiz CreateDetailBiz(RankType _rankType)
    {
        switch (_rankType)
        {
            case RankType.duelist:
            default:
                return new DuelistRankDetailBiz();
        }
    }

    private void Select(RankType _rankType)
    {
        foreach (KeyValuePair<RankType, ReactiveProperty<bool>> item in RankDetailIsSelect)
        {
            item.Value.Value = item.Key == _rankType;
        }
    }
}
