/// <summary>
/// Snapshot of one protection item for the guild feature, combining its general item config, its
/// protection config and the amount held at construction time.
/// </summary>
public class RobAvoidWarModel
{
    private int id;
    private int itemId;
    private int price;
    private int heldCount;
    private int quality;
    private int hour;
    private string name;
    
    /// <summary>
    /// The same ID keys both config tables, and index is kept as the model's own id. Only heldCount
    /// changes later; the held count is fixed when the model is built unless a caller sets it
    /// through GetNum.
    /// </summary>
    public RobAvoidWarModel(int _itemID,int index)
    {
        itemId = _itemID;
        id = index;
        RefUniformItem data = RefUniformItem.GetRefdata(_itemID);
        RefRobProtection refttem = RefRobProtection.GetRefData(itemId);
        hour = refttem.protectTime;
        price =  refttem.price;
        heldCount = Singleton<ItemManager>.Instance.GetItemNum(data.ItemID);
        quality = data.Quality;
        name = GameMessage.GetLang(data.Name);
    }

    public int GetId
    {
        get { return id; }
    }

    public int GetItemId
    {
        get { return itemId; }
    }

    public int GetPrice
    {
        get { return price; }
    }

    public int GetNum
    {
        get { return heldCount; }
        set { heldCount = value; }
    }

    public int GetQuality
    {
        get { return quality; }
    }

    public int GetHour
    {
        get { return hour; }
    }

    public string GetName
    {
        get { return name; }
    }
}
