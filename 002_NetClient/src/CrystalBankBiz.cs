/// <summary>
/// 水晶体Biz
/// </summary>
public class CrystalBankBiz
{
    /// <summary>
    /// The level argument is ignored, and the object holds no state.
    /// </summary>
    public CrystalBankBiz(int _level)
    {

    } 
}
