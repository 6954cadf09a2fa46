/// <summary>
/// No-argument void callback; the rank value itself is not passed along.
/// </summary>
public delegate void OnMyRankChange();
