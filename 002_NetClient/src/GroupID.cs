/// <summary>
/// 阵营
/// An actor's GroupID, 1 for the player's side and 2 for the enemies.
/// </summary>
public enum GroupID
{
    Friend = 1,
    Enemy = 2,
}
