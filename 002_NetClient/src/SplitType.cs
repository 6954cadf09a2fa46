/// <summary>
/// How the copies made by a splitting skill behave; read by name from the skill table.
/// </summary>
public enum SplitType
{
    None,
    Follow,
    AI,
}
