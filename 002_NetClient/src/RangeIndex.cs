/// <summary>
/// The default value 0 is RageSkill01, not None; None equals 3.
/// </summary>
public enum RangeIndex{

    RageSkill01 = 0,
    RageSkill02,
    RageSkill03,
    None,
}
