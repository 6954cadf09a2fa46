/// <summary>
/// Strength of the camera shake of a hit; 0 means none.
/// </summary>
public enum CameraShakeType
{
	S = 1,
	M = 2,
	L = 3,
}
