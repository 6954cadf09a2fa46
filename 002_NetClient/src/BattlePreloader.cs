/// <summary>
/// The keys under which the preload asks which ids are available already.
/// </summary>
public static class BattlePreloader
{
    /// <summary>
    /// Actors whose models are loaded (PDataInfo, PDataNet).
    /// </summary>
    public const string equipChipStr = "equipChip";
}
