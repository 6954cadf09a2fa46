/// <summary>
/// Mail item kinds: none, or an award.
/// </summary>
public enum MailitemType
{
    None = 0,
    Award = 1,
}
