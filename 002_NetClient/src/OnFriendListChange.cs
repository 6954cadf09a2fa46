/// <summary>
/// No-argument void callback; the friend data itself is not passed along.
/// </summary>
public delegate void OnFriendListChange();
