/// <summary>
/// How a battle is driven: Standalone runs the fight's logic on this client, Online follows the
/// fight server's messages.
/// </summary>
public enum GameplayType
{
    None = 0,
    Standalone = 1,
    Online = 2,
}
