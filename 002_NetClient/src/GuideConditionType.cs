public enum GuideConditionType
{
}
