public enum ChapterType
{
}
