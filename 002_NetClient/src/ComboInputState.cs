/// <summary>
/// When the combo input came relative to the hit.
/// </summary>
public enum ComboInputState
{
	HitBefore = 0,
	HitPost = 1,
}
