/// <summary>
/// State a door has been set to in this client.
/// </summary>
public enum DoorLocalState
{
	None = 0,
	Open = 1,
	Close = 2,
}
