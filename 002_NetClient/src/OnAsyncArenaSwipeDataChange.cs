/// <summary>
/// Parameterless void callback signature, so handlers receive no change details.
/// </summary>
public delegate void OnAsyncArenaSwipeDataChange();
