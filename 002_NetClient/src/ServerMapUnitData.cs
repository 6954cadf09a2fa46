/// <summary>
/// Value type, so copies are independent.
/// </summary>
public struct ServerMapUnitData
{
    public int mX;          //逻辑X
    public int mZ;          //逻辑Z
    public int mId;         //逻辑id
}
