public enum ChatType
{
}
