public enum CompleteType
{
}
