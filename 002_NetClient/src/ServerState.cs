/// <summary>
/// Server status codes 0 to 4; None is zero and the default.
/// </summary>
public enum ServerState
{
	None = 0,
	Maintain = 1,
	Hot = 2,
	New = 3,
	Other = 4,
}
