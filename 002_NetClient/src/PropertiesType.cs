/// <summary>
/// Property categories start at 1, so default(PropertiesType), which is 0, names no member.
/// </summary>
public enum PropertiesType
{
    OneLevel = 1,
    Base = 2,
    AtkGain = 3,
    DefGain = 4,
}
