/// <summary>
/// Carries an item id and a top flag, false by default.
/// </summary>
public class ValuablesShowBiz : CatBizBase
{
    public int itemId;
    public bool isTop;

    public ValuablesShowBiz(int _itemId, bool _isTop = false)
    {
        itemId = _itemId;
        isTop = _isTop;
    }
}
