/// <summary>
/// Holds the chest control that a chest window is opened for.
/// </summary>
public class UGCChestBiz : CatBizBase
{
    public UGCChestControl ctrl;

    public UGCChestBiz(UGCChestControl _ctrl)
    {
        ctrl = _ctrl;
    }
}
