/// <summary>
/// Legion settings of the player for a synchronous battle: entering the dungeon marks them as
/// taken for that fight.
/// </summary>
public class LegionManager : Singleton<LegionManager>
{
    /// <summary>
    /// Number of battles entered with the current legion settings.
    /// </summary>
    public int EnteredDungeonCount { get; private set; }

    public void DungeonEnteringData()
    {
        EnteredDungeonCount++;
        CatDebugger.Log("LegionManager: legion data taken into dungeon {0}", EnteredDungeonCount);
    }
}
