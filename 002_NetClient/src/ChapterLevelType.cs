public enum ChapterLevelType
{
}
