public partial interface ILuckDrawData
{
    /// <summary>
    /// Returns the whole LuckDrawData object.
    /// </summary>
    LuckDrawData GetLuckDrawData();

    /// <summary>
    /// Stores the diamond draw count.
    /// </summary>
    void SetDiamondLuckdrawCount(int _count);
}
