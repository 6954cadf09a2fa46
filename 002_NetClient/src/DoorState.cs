/// <summary>
/// State a door starts in.
/// </summary>
public enum DoorState
{
	Close = 0,
	Opened = 1,
}
