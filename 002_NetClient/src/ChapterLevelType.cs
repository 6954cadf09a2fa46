/// <summary>
/// Difficulty of a chapter's stages. RefChallenge names it as text (challengeType); Normal and
/// Elite keep the numbers of NormalOrElite (1 and 2), which the world map code casts to and from.
/// Story stages are the introductory stages of a chapter, which give no stars.
/// </summary>
public enum ChapterLevelType
{
    /// <summary> 普通 </summary>
    Normal = 1,

    /// <summary> 精英 </summary>
    Elite = 2,

    /// <summary> 噩梦 </summary>
    Nightmare = 3,

    /// <summary> 剧情 </summary>
    Story = 4
}
