/// <summary>
/// Client-side quest counter ids 161 to 189 with no gaps. QuestContent declares the same names with
/// the same values, so an int cast from either enum to the other lands on the same-named member.
/// </summary>
public enum QuestClientCountType
{
    MLHeroLevel = 161,
    MLTeamLevel = 162,
    MLBuildingLevel = 163,
    MLHeroRune = 164,
    MLHeroSkill = 165,
    MLHeroStar = 166,
    MLPutOnEquipment = 167,
    MLPutOnAtkPyx = 168,
    MLPutOnDefPyx = 169,
    MLUpStarEquipment = 170,
    MLUnlockGlyphs =171,
    MLObtainGlyphs=172,
    MLObtainQualityGlyphs=173,
    MLUpgradeGlyphs=174,
    MLHeroSerendipity=175,
    AhStageStar=176,
    AhHeroPart=177,
    AhHeroNum=178,
    AhHeroStar=179,
    AhObtainEquipment=180,
    AhObtainGlyphsCount=181,
    AhALLHeroSerendipity=182,
    MLHeroRuneUp = 183,
    MLHeroesRuneUp = 184,
    MLHeroesStar = 185,
    MLRefineEquipment = 186,
    MLUpEquipment = 187,
    MLObtainEquipment = 188,
    MLBinding = 189,
}
