public enum EnumChapterType
{
}
