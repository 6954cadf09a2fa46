public enum StageUnlockShowType
{
}
