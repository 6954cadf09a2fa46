/// <summary>
/// General-purpose void callback signature that takes no arguments at all.
/// </summary>
public delegate void OnVoidDelegate();
