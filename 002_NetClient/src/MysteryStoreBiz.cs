/// <summary>
/// Holds no state; its constructor takes a building and ignores it.
/// </summary>
public class MysteryStoreBiz
{
    public MysteryStoreBiz(BuildingBase _building)
    {

    }
}
