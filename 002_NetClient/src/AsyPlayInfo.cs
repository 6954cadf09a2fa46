/// <summary>
/// A fighter of an async arena battle. The instance id is kept at creation, so the fighter's
/// battle data can still be found after its actor is gone.
/// </summary>
public class AsyPlayInfo
{
    public ActorInfo actorinfo;
    public int InstId;

    public AsyPlayInfo(ActorInfo _actorInfo)
    {
        this.actorinfo = _actorInfo;
        this.InstId = _actorInfo.InstId;
    }
}
