public enum GuideType
{
}
