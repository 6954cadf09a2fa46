/// <summary>
/// Tells the rule window which mode's rules to show (arena, peak duel or castle raid); the window
/// lays itself out by it.
/// </summary>
public class AsyncArenaRuleDescriptionBiz : CatBizBase
{
    public EDungeonType type;

    public AsyncArenaRuleDescriptionBiz(EDungeonType _type)
    {
        type = _type;
    }
}
