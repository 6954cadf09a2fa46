/// <summary>
/// Why a hero-array operation was refused, as the int the windows switch on. The slot upgrade
/// test and the hero change tests number their own reasons from 1, so members of the two groups
/// share values.
/// </summary>
public enum ArrayOperateFail
{
    None = 0,

    // Upgrading a vice slot.
    NotUnLock = 1,
    LevelUpDone = 2,
    LevelNotEnough = 3,
    StoneNoEnough = 4,
    DiamondNotEnough = 5,

    // Changing the main or vice hero.
    CannotEmpty = 1,
    NoCandidateSelect = 2,
    SameCandidate = 3,
    HeroIsSlot = 4,
}
