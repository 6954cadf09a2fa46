public enum ChatSpecialType
{
}
