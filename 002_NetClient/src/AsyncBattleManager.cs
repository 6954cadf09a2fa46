
/// <summary>
/// A battle manager for async battles that adds no members to BaseBattleManager.
/// </summary>
public class AsyncBattleManager : BaseBattleManager
{
    public AsyncBattleManager()
    {

    }
}
