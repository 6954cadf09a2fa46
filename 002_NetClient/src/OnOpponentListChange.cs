/// <summary>
/// No-argument void callback; no opponent data reaches the handler through it.
/// </summary>
public delegate void OnOpponentListChange();
