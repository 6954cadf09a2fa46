/// <summary>
/// Period of the time-shift scenes a weather object belongs to; the scene sets it on the object.
/// </summary>
public enum SpaceTimeType
{
}
