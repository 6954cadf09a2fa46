/// <summary>
/// Notice bubbles over a main city building. A building shows one bubble at a time: the one with
/// the lowest value among those it has, and only if that value is below Flag. So the order is the
/// priority: unlocking first, then the building's preferred bubbles (prefab from its
/// PreferredBubble column), then its flexible ones (FlexibleBubble column). The resource stock
/// bubbles of the produce buildings come after Flag and are never the one shown.
/// </summary>
public enum BuildingBubble
{
    UnLock,

    StationReward,
    LuckDraw,
    Mystery,
    Mail,
    Activity,
    NewUGCResource,
    StarSoulLuckdraw,

    StationableOrUpgrade,
    ActivityLuckDraw,
    NewUGCRecord,
    ActivitySecond,

    Flag,

    CrystalFew,
    CrystalFull,
    LifeSpringFew,
    LifeSpringFull,
    EnergyFew,
    EnergyFull,
    GlodFew,
    GlodFull,
    MagicSparFew,
    MagicSparFull,
    CloudIronFew,
    CloudIronFull,
}
