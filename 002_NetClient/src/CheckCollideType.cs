/// <summary>
/// Shape of a trap hit test; Round and Radius both mean a circle.
/// </summary>
public enum CheckCollideType
{
	Round = 0,
	Radius = 0,
	Rect = 1,
}
