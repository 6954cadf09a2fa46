/// <summary>
/// Id lookups of the battle preload.
/// </summary>
public static class GameLogicUtil
{
    /// <summary>
    /// The id of the row that details an actor. An actor's details are its RefActor row, keyed
    /// by the actor id itself; 0 for an actor no row describes.
    /// </summary>
    public static int GetDetailsIDByActorID(int _actorId)
    {
        return RefActor.GetRefData(_actorId) != null ? _actorId : 0;
    }
}
